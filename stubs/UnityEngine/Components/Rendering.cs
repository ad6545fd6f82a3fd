// Stand-in for the Unity engine (UnityEngine): rendering types as plain data holders; nothing is drawn. Camera.main finds the enabled camera tagged "MainCamera".
using System.Collections.Generic;
namespace UnityEngine
{
	public class Shader : Object { }
	public class Mesh : Object { }
	public class Sprite : Object { }
	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		HashSet<string> keywords = new HashSet<string>();
		public int renderQueue = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color c) { props[name] = c; }
		public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetFloat(string name, float f) { props[name] = f; }
		public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetTextureOffset(string name, Vector2 offset) { props[name + "_Offset"] = offset; }
		public void EnableKeyword(string k) { keywords.Add(k); }
		internal Material Copy() { return new Material { props = new Dictionary<string, object>(props), keywords = new HashSet<string>(keywords), renderQueue = renderQueue, name = name + " (Instance)" }; }
	}
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public int sortingOrder;
		Bounds? setBounds;
		[System.NonSerialized] Material own;
		// Reading material gives this renderer its own copy of a shared one, as the engine does; an assigned one is its own.
		public Material material { get { if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, own)) sharedMaterial = own = sharedMaterial.Copy(); return sharedMaterial; } set { sharedMaterial = own = value; } }
		public Bounds bounds { get { return setBounds ?? new Bounds(transform.position, transform.lossyScale); } set { setBounds = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}
	public class LineRenderer : Renderer
	{
		public Color startColor = Color.white, endColor = Color.white;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
	}
	public class Canvas : Behaviour { }
	public class Font : Object
	{
		// A font asset always carries its material.
		public Material material = new Material();
	}
	public class TextMesh : Component
	{
		public string text;
		public Font font;
	}
}
