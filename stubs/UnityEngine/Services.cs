// Stand-in for the Unity engine's static services that the game's scripts call: Time, Application,
// Screen, QualitySettings, Input, PlayerPrefs, Resources, Debug, SceneManager, Social, WWW,
// AndroidJavaObject and the engine enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {

public static class Time {
	public static float time { get; internal set; }
	/// <summary>Fixed step of 1/60 s.</summary>
	public static float deltaTime => 1f / 60f;
	public static int frameCount { get; internal set; }
}

public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
public enum SystemLanguage { Chinese = 6, English = 10, German = 15, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41 }
public enum KeyCode { Escape = 27, Mouse0 = 323 }

public static class Application {
	public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
	public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
	public static bool isEditor => false;
	public static string persistentDataPath => EngineHost.DataPath;
	public static int targetFrameRate { get; set; } = -1;
	/// <summary>
	/// Only records the request through the host; Unity opens the link in the device's browser.
	/// </summary>
	public static void OpenURL(string url) => EngineHost.Record("open url: " + url);
	public static void Quit() => EngineHost.QuitRequested = true;
	/// <summary>Writes a blank PNG of the screen's size to persistentDataPath/filename at the end of the frame.</summary>
	public static void CaptureScreenshot(string filename, int superSize = 0) => EngineHost.pendingShots.Add(filename);
	internal static void ResetDefaults() {
		platform = RuntimePlatform.Android;
		internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		systemLanguage = SystemLanguage.English;
		targetFrameRate = -1;
	}
}

public static class Screen {
	/// <summary>
	/// These are fixed, settable sizes; Unity's Screen.width and height are read-only and report
	/// the actual display.
	/// </summary>
	public static int width { get; set; } = 640;
	public static int height { get; set; } = 1136;
}

public static class QualitySettings {
	public static int vSyncCount { get; set; } = 1;
}

public static class Input {
	static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
	public static Vector3 mousePosition { get; set; }
	public static bool GetKey(KeyCode key) => held.Contains(key);
	internal static void SetKey(KeyCode key, bool isDown) {
		if (isDown) held.Add(key);
		else held.Remove(key);
	}
	internal static void SetMouse(Vector3 pos, bool isDown) { mousePosition = pos; SetKey(KeyCode.Mouse0, isDown); }
	internal static void Clear() { held.Clear(); mousePosition = Vector3.zero; }
}

/// <summary>Kept in one file, EngineHost.DataPath/PlayerPrefs.txt (loaded lazily; Save writes it).</summary>
public static class PlayerPrefs {
	static Dictionary<string, object> prefs;
	static string FilePath => Path.Combine(EngineHost.DataPath, "PlayerPrefs.txt");
	internal static void Unload() => prefs = null;
	static Dictionary<string, object> Prefs {
		get {
			if (prefs != null) return prefs;
			prefs = new Dictionary<string, object>();
			if (File.Exists(FilePath))
				foreach (var line in File.ReadAllLines(FilePath)) {
					var p = line.Split('\t');
					if (p.Length != 3) continue;
					string k = Unescape(p[1]), v = Unescape(p[2]);
					prefs[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
			return prefs;
		}
	}
	static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
	static string Unescape(string s) {
		var sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++) {
			if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
			char c = s[++i];
			sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
		}
		return sb.ToString();
	}
	public static void SetInt(string key, int value) => Prefs[key] = value;
	public static void SetFloat(string key, float value) => Prefs[key] = value;
	public static void SetString(string key, string value) => Prefs[key] = value ?? "";
	public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
	public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
	public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
	public static bool HasKey(string key) => Prefs.ContainsKey(key);
	public static void DeleteKey(string key) => Prefs.Remove(key);
	public static void DeleteAll() => Prefs.Clear();
	/// <summary>
	/// Prefs reach the file only through this method. Unity also writes them on application quit,
	/// so changes are lost here if Save is skipped before Unload drops the cache.
	/// </summary>
	public static void Save() {
		Directory.CreateDirectory(EngineHost.DataPath);
		File.WriteAllLines(FilePath, Prefs.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
			+ Escape(kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
	}
}

public static class Resources {
	internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
	public static Object Load(string path) => Load(path, typeof(Object));
	public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
	/// <summary>GameObject: a prefab the host registered; Sprite/Texture2D (.png), AudioClip (.wav), TextAsset (any other file): a file under EngineHost.ResourcesPath.</summary>
	public static Object Load(string path, Type type) {
		if (type.IsAssignableFrom(typeof(GameObject)) && EngineHost.GetPrefab(path) is GameObject p) return p;
		string key = type.FullName + "|" + path;
		if (cache.TryGetValue(key, out var o) && o) return o;
		string dir = Path.Combine(EngineHost.ResourcesPath, Path.GetDirectoryName(path) ?? ""), name = Path.GetFileName(path);
		if (!Directory.Exists(dir)) return null;
		foreach (var file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)) {
			if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) continue;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object r = null;
			if (ext == ".png") {
				if (type != typeof(Sprite) && !type.IsAssignableFrom(typeof(Texture2D))) continue;
				var tex = new Texture2D(1, 1);
				tex.LoadImage(File.ReadAllBytes(file));
				tex.name = name;
				r = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
			} else if (ext == ".wav") {
				// A .wav file yields an AudioClip without samples, and the file is never read;
				// Unity loads the audio data.
				if (type.IsAssignableFrom(typeof(AudioClip))) r = new AudioClip();
			} else if (type.IsAssignableFrom(typeof(TextAsset)))
				r = new TextAsset(File.ReadAllBytes(file));
			if (r == null) continue;
			r.name = Path.GetFileNameWithoutExtension(file);
			return cache[key] = r;
		}
		return null;
	}
}

public static class Debug {
	static string Str(object m) => m?.ToString() ?? "Null";
	/// <summary>
	/// Messages go only to the host's LogSink and are dropped while it is null; Unity writes them
	/// to its console and log.
	/// </summary>
	public static void Log(object message) => EngineHost.LogSink?.Invoke(Str(message));
	public static void LogWarning(object message) => EngineHost.LogSink?.Invoke("Warning: " + Str(message));
	public static void LogError(object message) => EngineHost.LogSink?.Invoke("Error: " + Str(message));
	public static void LogException(Exception e) => EngineHost.LogSink?.Invoke("Exception: " + e);
}

/// <summary>GET of http(s) through HttpClient in the background, or file:// read from disk. Yieldable.</summary>
public class WWW : CustomYieldInstruction {
	static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	readonly Task task;
	bool waited;
	byte[] data;
	public string url { get; }
	public WWW(string url) {
		this.url = url;
		if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
			try { data = File.ReadAllBytes(new Uri(url).LocalPath); } catch (Exception) { }
			task = Task.CompletedTask;
		} else task = Task.Run(async () => {
			try {
				using var resp = await http.GetAsync(url);
				data = await resp.Content.ReadAsByteArrayAsync();
			} catch (Exception) { }
		});
	}
	public bool isDone {
		get {
			// The first read of isDone while the request runs blocks the caller for up to the
			// 10-second timeout, and Unity's isDone returns at once. Because waited stays set,
			// later reads don't block again.
			if (!task.IsCompleted && !waited) { waited = true; task.Wait(http.Timeout); }
			return task.IsCompleted;
		}
	}
	public override bool keepWaiting => !isDone;
	public byte[] bytes => isDone ? data ?? new byte[0] : new byte[0];
	public string text { get { var b = bytes; int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(b, skip, b.Length - skip); } }
	public Texture2D texture { get { var t = new Texture2D(8, 8); t.LoadImage(bytes); return t; } }
}

public class AndroidJavaObject {
	/// <summary>Host-set return values by method (or field) name.</summary>
	public readonly Dictionary<string, object> Returns = new Dictionary<string, object>();
	/// <summary>Recorded calls: "method(arg, ...)".</summary>
	public readonly List<string> Calls = new List<string>();
	/// <summary>
	/// The class name and arguments are ignored and no Java object exists. Calls are only recorded
	/// and answered from Returns, where Unity would call into Java.
	/// </summary>
	public AndroidJavaObject(string className, params object[] args) { }
	object Note(string method, object[] args) { Calls.Add(method + "(" + string.Join(", ", args ?? new object[0]) + ")"); return Returns.TryGetValue(method, out var v) ? v : null; }
	public void Call(string methodName, params object[] args) => Note(methodName, args);
	public T Call<T>(string methodName, params object[] args) => Note(methodName, args) is T t ? t : default;
}

/// <summary>Sign-in and leaderboards: sign-in succeeds locally; scores are recorded.</summary>
public static class Social {
	static readonly SocialPlatforms.LocalUser user = new SocialPlatforms.LocalUser();
	static readonly List<string> reported = new List<string>();
	public static SocialPlatforms.ILocalUser localUser => user;
	public static void ReportScore(long score, string board, Action<bool> callback) {
		if (!user.authenticated) { callback?.Invoke(false); return; }
		reported.Add(board + " " + score);
		EngineHost.Record("leaderboard: " + board + " " + score);
		callback?.Invoke(true);
	}
	public static void ShowLeaderboardUI() => EngineHost.Record("leaderboard shown: " + (reported.Count == 0 ? "(no scores)" : string.Join(", ", reported)));
	internal static void Clear() { reported.Clear(); user.authenticated = false; }
}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate(System.Action<bool> callback);
		bool authenticated { get; }
	}
	public sealed class LocalUser : ILocalUser {
		public bool authenticated { get; internal set; }
		public void Authenticate(System.Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>Loads at the end of the frame: destroys objects not kept, builds the registered scene.</summary>
		public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;
	}
}
