// Plain stand-in for Unity's Resources and asset types: files under Engine.ResourcesFolder loaded by path without
// extension; prefabs are GameObjects the host registers by path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] mBytes;
		public TextAsset(byte[] bytes) { mBytes = bytes; }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		public byte[] bytes { get { return mBytes; } }
		public string text { get { return Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF'); } }
	}

	public class Texture : Object
	{
		protected int mWidth, mHeight;
		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { mWidth = width; mHeight = height; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> sPrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		// Host: a prefab is built once, on first load, as an asset (not in any scene, no lifecycle).
		public static void RegisterPrefab(string path, Func<GameObject> build) { sPrefabBuilders[path] = build; sCache.Remove(path); }
		internal static void Reset() { sCache.Clear(); }

		public static Object Load(string path)
		{
			path = path.Replace('\\', '/');
			Object o;
			if (sCache.TryGetValue(path, out o)) return o;
			Func<GameObject> build;
			if (sPrefabBuilders.TryGetValue(path, out build))
			{
				Engine.BuildingAsset = true;
				try { o = build(); }
				finally { Engine.BuildingAsset = false; }
			}
			else o = LoadFile(path);
			if (o != null) { o.name = Path.GetFileName(path); sCache[path] = o; }
			return o;
		}
		/// <summary>
		/// Whatever Load finds first is cast, so a file of another type gives null, while Unity
		/// picks the asset of type T at that path.
		/// </summary>
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		static Object LoadFile(string path)
		{
			string dir = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
				byte[] data = File.ReadAllBytes(file);
				switch (Path.GetExtension(file).ToLowerInvariant())
				{
					case ".meta": continue;
					case ".png":
						// Only the width and height in the PNG header are read, and the pixels are
						// not loaded as they are in Unity.
						return new Texture2D(ReadBigEndian(data, 16), ReadBigEndian(data, 20));
					case ".wav":
						int bytesPerSec = BitConverter.ToInt32(data, 28);
						return new AudioClip { length = bytesPerSec > 0 ? (data.Length - 44) / (float)bytesPerSec : 0f };
					default:
						return new TextAsset(data);
				}
			}
			return null;
		}

		static int ReadBigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
	}
}
