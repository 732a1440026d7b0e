// Stand-in for Unity's assets and loading: Resources (prefabs the host registered, text files and
// blank placeholder pictures from Resources/ beside the program), TextAsset, Sprite, Texture2D
// (keeps pixels and the PNG bytes it loaded), JsonUtility (over Newtonsoft.Json), WWW (file://
// addresses and the addresses a registered handler serves; anything else fails, as a phone
// without network does) and the yield instructions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load<Object>(path); }

		public static T Load<T>(string path) where T : Object
		{
			if (string.IsNullOrEmpty(path)) return null;
			GameObject prefab = Engine.Prefab(path);
			if (prefab != null) return prefab as T;
			Object asset;
			if (!cache.TryGetValue(path, out asset))
			{
				string file = Path.Combine(Folder, path);
				string text = new[] { ".json", ".txt" }.Select(e => file + e).FirstOrDefault(File.Exists);
				if (text != null) asset = new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
				else if (File.Exists(file + ".png"))
				{
					Texture2D texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
					texture.LoadImage(File.ReadAllBytes(file + ".png"));
					asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
				cache[path] = asset;
			}
			return asset as T;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] _pixels;
		byte[] _png;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// Takes PNG data; the size is read from its header.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			_png = data;
			_pixels = null;
			return true;
		}
		public byte[] EncodeToPNG() { return _png; }

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(Pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
			return block;
		}
		public Color GetPixel(int x, int y) { return Pixels[y * width + x]; }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(colors, row * blockWidth, Pixels, (y + row) * width + x, blockWidth);
		}
		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }
		/// The pixels are already where they are read from: there is no graphics card to upload to.
		public void Apply(bool updateMipmaps = true) { }

		Color[] Pixels { get { return _pixels ?? (_pixels = new Color[width * height]); } }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class WWWForm
	{
		internal readonly List<(string field, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add((fieldName, contents, fileName, mimeType));
		}
	}

	public class WWW : IDisposable
	{
		static readonly Dictionary<string, Func<string, WWWForm, byte[]>> handlers = new Dictionary<string, Func<string, WWWForm, byte[]>>();

		/// Serves the addresses that start with prefix (the stand-in's own, for the backend's uploads).
		public static void RegisterHandler(string prefix, Func<string, WWWForm, byte[]> handler) { handlers[prefix] = handler; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			isDone = true;
			try
			{
				var handler = handlers.FirstOrDefault(h => url != null && url.StartsWith(h.Key));
				if (handler.Value != null) bytes = handler.Value(url, form);
				else if (url != null && url.StartsWith("file://")) bytes = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
				else error = "Cannot resolve destination host";
			}
			catch (Exception e) { error = e.Message; }
		}

		public string url { get; }
		public bool isDone { get; }
		public string error { get; }
		public byte[] bytes { get; }
		public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url) };
				t.LoadImage(bytes);
				return t;
			}
		}
		public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
		/// The bytes were read at once: there is no native request to release.
		public void Dispose() { }
	}
}
