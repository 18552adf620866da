// Stand-in for Unity: time, input, screen and device settings, preferences, resources, textures and the web.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Arabic = 1, ChineseTraditional = 41, English = 10, Finnish = 13, French = 14, German = 15, Hungarian = 18,
		Indonesian = 20, Italian = 21, Japanese = 22, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
		Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Vietnamese = 39, Unknown = 42
	}
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TextureFormat { RGBA32 = 4 }
	public enum TextureWrapMode { Repeat, Clamp }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		internal static float fixedTime;
		public static float timeScale { get; set; }
		public static float realtimeSinceStartup { get { return (float)Host.clock.Elapsed.TotalSeconds; } }
	}

	/// <summary>Device settings: the host sets them; they start from environment variables.</summary>
	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static string bundleIdentifier { get; set; }
		public static string persistentDataPath { get; set; }
		public static string dataPath { get; set; }

		static string Env(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }

		internal static void Defaults()
		{
			Screen.width = int.Parse(Env("STUB_SCREEN_WIDTH", "1080"));
			Screen.height = int.Parse(Env("STUB_SCREEN_HEIGHT", "1920"));
			Screen.dpi = float.Parse(Env("STUB_SCREEN_DPI", "440"), System.Globalization.CultureInfo.InvariantCulture);
			platform = Enum.Parse<RuntimePlatform>(Env("STUB_PLATFORM", "Android"));
			internetReachability = Enum.Parse<NetworkReachability>(Env("STUB_REACHABILITY", "ReachableViaLocalAreaNetwork"));
			systemLanguage = Enum.Parse<SystemLanguage>(Env("STUB_LANGUAGE", "English"));
			bundleIdentifier = Env("STUB_BUNDLE_ID", "com.example.game");
			dataPath = Env("STUB_DATA_PATH", "Assets");
		}

		public static void OpenURL(string url) { Host.Print("OpenURL: " + url); }
		public static void Quit() { Host.Print("Application: quit"); Host.Quit = true; }
		public static void LoadLevelAsync(string name) { Host.Print("LoadLevelAsync: " + name); Host.pendingScene = name; }
	}

	/// <summary>Kept in a file under persistentDataPath, so they last over restarts.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
						values[line.Remove(line.IndexOf('\t'))] = Uri.UnescapeDataString(line.Substring(line.IndexOf('\t') + 1));
				return values;
			}
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static void Save() { File.WriteAllLines(FilePath, values.Select(v => v.Key + "\t" + Uri.EscapeDataString(v.Value))); }

		public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : string.Empty; }
		public static int GetInt(string key, int defaultValue = 0) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print("Debug.Log: " + message); }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.keyDown == key; }
		public static bool GetKeyUp(KeyCode key) { return Host.keyUp == key; }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>A TextAsset of Resources/path.bytes under dataPath, or null.</summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path + ".bytes");
			return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) } : null;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

		/// <summary>Reads a PNG's size from its header; false for other data.</summary>
		public bool LoadImage(byte[] data)
		{
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature)) return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		public void Apply() { }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime
	{
		internal float seconds;
		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>
	/// A real HTTP POST of the form. STUB_WEB_BASE, when set, takes the place of the URL's scheme and
	/// host: that is how runs reach the promo stand-in on this machine.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		public bool isDone { get { return done; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes); } }
		/// <summary>Has STATUS once the server answered; empty when it could not be reached.</summary>
		public Dictionary<string, string> responseHeaders { get; private set; }

		public WWW(string url, WWWForm form)
		{
			responseHeaders = new Dictionary<string, string>();
			string stubBase = Environment.GetEnvironmentVariable("STUB_WEB_BASE");
			if (!string.IsNullOrEmpty(stubBase)) url = stubBase.TrimEnd('/') + new Uri(url).PathAndQuery;
			Task.Run(async () =>
			{
				try
				{
					var answer = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
					bytes = await answer.Content.ReadAsByteArrayAsync();
					responseHeaders["STATUS"] = "HTTP/1.1 " + (int)answer.StatusCode + " " + answer.ReasonPhrase;
					if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
				}
				catch (Exception e) { error = e.Message; }
				done = true;
			});
		}
	}
}
