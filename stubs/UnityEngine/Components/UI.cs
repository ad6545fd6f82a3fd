// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine text layout): plain data holders; nothing is drawn. TextGenerator wraps lines approximately (a glyph is half the font size wide, rich-text tags none).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace UnityEngine
{
	public struct TextGenerationSettings
	{
		public Font font;
		public int fontSize, resizeTextMinSize, resizeTextMaxSize;
		public bool resizeTextForBestFit;
		public Vector2 generationExtents;
	}
	public struct UILineInfo
	{
		public int startCharIdx, height;
	}
	public class TextGenerator
	{
		List<UILineInfo> lines = new List<UILineInfo>();
		public int fontSizeUsedForBestFit { get; private set; }
		public UILineInfo[] GetLinesArray() { return lines.ToArray(); }
		public bool Populate(string str, TextGenerationSettings s)
		{
			int size = s.resizeTextForBestFit ? s.resizeTextMaxSize : s.fontSize;
			while (true)
			{
				Wrap(str, size, s.generationExtents.x);
				if (!s.resizeTextForBestFit || size <= s.resizeTextMinSize || lines.Count * size <= s.generationExtents.y) break;
				size--;
			}
			fontSizeUsedForBestFit = size;
			return true;
		}
		void Wrap(string t, int size, float width)
		{
			lines.Clear();
			lines.Add(new UILineInfo { startCharIdx = 0, height = size });
			int max = Math.Max(1, (int)(width / (size * 0.5f))), start = 0, space = -1, tags = 0, end;
			for (int i = 0; i < t.Length; i++)
			{
				// Rich-text tags take no width.
				if (t[i] == '<' && (end = t.IndexOf('>', i)) > i) { tags += end - i + 1; i = end; continue; }
				if (t[i] == '\n') { start = i + 1; space = -1; tags = 0; }
				else
				{
					if (t[i] == ' ') space = i;
					if (i - start - tags < max) continue;
					start = space > start ? space + 1 : i;
					space = -1;
					tags = 0;
				}
				lines.Add(new UILineInfo { startCharIdx = start, height = size });
			}
		}
	}
}
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14, resizeTextMinSize = 10, resizeTextMaxSize = 40;
		public bool resizeTextForBestFit;
		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { font = font, fontSize = fontSize, resizeTextMinSize = resizeTextMinSize, resizeTextMaxSize = resizeTextMaxSize, resizeTextForBestFit = resizeTextForBestFit, generationExtents = extents };
		}
	}
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		/// <summary>
		/// Does nothing here; Unity resizes the RectTransform to the sprite's pixel size.
		/// </summary>
		public void SetNativeSize() { }
	}
	public class RawImage : MaskableGraphic
	{
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	}
	public class Mask : MonoBehaviour { }
	public class Scrollbar : MonoBehaviour { }
	public class ScrollRect : MonoBehaviour
	{
		public float horizontalNormalizedPosition;
		/// <summary>
		/// The drag handlers do nothing here, while Unity's ScrollRect moves its content;
		/// horizontalNormalizedPosition is just a stored number.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
