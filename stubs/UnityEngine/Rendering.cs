// Plain stand-in for Unity's rendering types (renderers, sprites, materials, shaders, GL, TextMesh, GUITexture): holds state, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
		/// <summary>
		/// An unknown name still makes and caches a new Shader, where Unity's Shader.Find returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!sShaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; sShaders[name] = s; }
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, object> mProps = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var kv in source.mProps) mProps[kv.Key] = kv.Value;
		}

		T Get<T>(string key, T def) { object v; return mProps.TryGetValue(key, out v) ? (T)v : def; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string n, Color c) { mProps[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float v) { mProps[n] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetInt(string n, int v) { mProps[n] = (float)v; }
		public int GetInt(string n) { return (int)Get(n, 0f); }
		public void SetTexture(string n, Texture t) { mProps[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTextureOffset(string n, Vector2 v) { mProps[n + "_ST_Offset"] = v; }
		public void SetTextureScale(string n, Vector2 v) { mProps[n + "_ST_Scale"] = v; }
		/// <summary>
		/// Only properties already set count here, while Unity answers from the properties the
		/// shader declares.
		/// </summary>
		public bool HasProperty(string n) { return mProps.ContainsKey(n); }
		/// <summary>
		/// Does nothing and always returns true, where Unity activates the pass for drawing.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Sprite : Object
	{
		Texture2D mTexture;
		Rect mRect;
		Vector2 mPivot;
		float mPixelsPerUnit;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			var s = new Sprite();
			s.mTexture = texture;
			s.mRect = rect;
			s.mPivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.mPixelsPerUnit = pixelsPerUnit;
			return s;
		}
		public Texture2D texture { get { return mTexture; } }
		public Rect rect { get { return mRect; } }
		public Vector2 pivot { get { return mPivot; } }
		public float pixelsPerUnit { get { return mPixelsPerUnit; } }
		public Bounds bounds
		{
			get
			{
				Vector2 size = mRect.size / mPixelsPerUnit;
				return new Bounds((Vector3)(mRect.size * 0.5f - mPivot) / mPixelsPerUnit, new Vector3(size.x, size.y, 0));
			}
		}
	}

	public class Renderer : Component
	{
		bool mEnabled = true;
		Material mSharedMaterial;
		int mMaterialOwner;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		// Unity hands each renderer its own copy of the shared material on first access.
		public Material material
		{
			get
			{
				if (mMaterialOwner != GetInstanceID())
				{
					mSharedMaterial = mSharedMaterial == null ? new Material(Shader.Find("Standard")) : new Material(mSharedMaterial);
					mMaterialOwner = GetInstanceID();
				}
				return mSharedMaterial;
			}
			set { mSharedMaterial = value; mMaterialOwner = GetInstanceID(); }
		}
		/// <summary>
		/// Holds only one material: the getter returns a one-element array and the setter keeps
		/// just the first, while Unity keeps a material for each slot.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer
	{
		// No meshes here: a unit cube scaled by the transform.
		public override Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}


	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public Vector2 size;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = sprite.bounds;
				Vector3 mn = local.min, mx = local.max;
				if (flipX) { float t = mn.x; mn.x = -mx.x; mx.x = -t; }
				if (flipY) { float t = mn.y; mn.y = -mx.y; mx.y = -t; }
				var b = new Bounds(transform.TransformPoint(mn), Vector3.zero);
				b.Encapsulate(transform.TransformPoint(new Vector3(mx.x, mn.y, 0)));
				b.Encapsulate(transform.TransformPoint(new Vector3(mn.x, mx.y, 0)));
				b.Encapsulate(transform.TransformPoint(mx));
				return b;
			}
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] mPositions = new Vector3[0];
		public bool loop;
		public Color startColor = Color.white, endColor = Color.white;

		public int positionCount { get { return mPositions.Length; } set { System.Array.Resize(ref mPositions, value); } }
		public Vector3 GetPosition(int index) { return mPositions[index]; }
		public void SetPositions(Vector3[] positions) { System.Array.Copy(positions, mPositions, System.Math.Min(positions.Length, mPositions.Length)); }
	}

	/// <summary>
	/// All of these calls are empty, so nothing is drawn, where Unity's GL issues immediate-mode
	/// drawing.
	/// </summary>
	public static class GL
	{
		public const int LINES = 1, TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINE_STRIP = 2;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(UnityEngine.Color c) { }
	}

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// Screen pixels: the transform's position is in viewport units, its scale a fraction of the screen, plus the inset.
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			return new Rect(p.x * Screen.width - w * 0.5f + pixelInset.x, p.y * Screen.height - h * 0.5f + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
	public enum CullMode { Off = 0, Front = 1, Back = 2 }
	public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}
