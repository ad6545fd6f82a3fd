using UnityEngine;

namespace RGCommon
{
	/// <summary>
	/// Camera fade settings: the colour faded from, over fadeTime seconds, drawn with fadeShader.
	/// </summary>
	public class Fader : MonoBehaviour
	{
		public Color color;
		public float fadeTime;
		public Shader fadeShader;
	}
}
