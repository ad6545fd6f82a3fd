/*
 * A dialog view that sets its Image to the sprite mapped to the line's speaker and resizes it to
 * the sprite's native size. Speakers with no mapping keep the previous sprite, and Clear leaves
 * the image unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DialogImage : DialogView
{
	[Serializable]
	public struct SpeakerImageMapping {
		public string SpeakerId;
		public Sprite SpeakerImage;
	}

	public SpeakerImageMapping[] ImageMappings;

	public override void Say(Dialog.Line line, DialogView.LineContext context)
	{
		for (int i = 0; i < ImageMappings.Length; i++) {
			if (ImageMappings[i].SpeakerId == line.speaker) {
				Image image = RGCommon.Find.ComponentOnGameObject<Image>(this);
				image.sprite = ImageMappings[i].SpeakerImage;
				image.SetNativeSize();
			}
		}
	}

	public override void Clear()
	{
	}
}
