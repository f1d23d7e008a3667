// Stand-in for the Unity engine's small services: attributes, Debug, Time, Input, Application, PlayerPrefs,
// Screen, assets (Material, Texture, AudioClip, AssetBundle), WWW, enums; plus UnityEngine.Analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// <summary>Writes one line to standard output per call.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine("[Log] " + message);
		public static void LogWarning(object message) => Console.Out.WriteLine("[Warning] " + message);
		public static void LogError(object message) => Console.Out.WriteLine("[Error] " + message);

		public static void Assert(bool condition, string message)
		{
			if (!condition) LogError("Assertion failed: " + message);
		}
	}

	/// <summary>Frame clock of the host's frame loop: 1/60 s per frame, scaled by timeScale.</summary>
	public static class Time
	{
		public static float time => (float)Engine.time;
		public static float deltaTime => Engine.deltaTime;
		public static float realtimeSinceStartup => (float)Engine.realtime;

		public static float timeScale
		{
			get { return Engine.timeScale; }
			set { Engine.timeScale = value < 0f ? 0f : value; }
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Keys and one finger (also the mouse's left button) fed by EngineHost, one event a frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Queue<(TouchPhase, float, float)> events = new Queue<(TouchPhase, float, float)>();
		static bool touching, buttonDown, buttonUp;
		static Touch current;

		internal static void Queue(TouchPhase p, float x, float y) => events.Enqueue((p, x, y));

		internal static void BeginFrame()
		{
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
			if (events.Count > 0)
			{
				var (p, x, y) = events.Dequeue();
				var pos = new Vector2(x, y);
				if (p == TouchPhase.Began || (p == TouchPhase.Moved && !touching))
				{
					touching = true;
					buttonDown = true;
					current = new Touch { fingerId = 0, position = pos, phase = TouchPhase.Began };
				}
				else if (p == TouchPhase.Moved)
				{
					current.position = pos;
					current.phase = TouchPhase.Moved;
				}
				else if (touching)
				{
					current.phase = TouchPhase.Ended;
					buttonUp = true;
				}
			}
			else if (touching && current.phase != TouchPhase.Ended)
			{
				current.phase = TouchPhase.Stationary;
			}
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			buttonDown = buttonUp = false;
			if (touching && current.phase == TouchPhase.Ended) touching = false;
		}

		internal static void ResetState()
		{
			pendingKeys.Clear();
			keysDown.Clear();
			events.Clear();
			touching = buttonDown = buttonUp = false;
			current = new Touch();
		}

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// Only button 0 ever reports here; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
		public static Vector3 mousePosition => new Vector3(current.position.x, current.position.y, 0f);
		public static int touchCount => touching ? 1 : 0;
		public static Touch[] touches => touching ? new[] { current } : new Touch[0];

		public static Touch GetTouch(int index)
		{
			if (index != 0 || !touching) throw new ArgumentException("Index out of bounds.");
			return current;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		C = 99,
		S = 115,
		V = 118,
		X = 120,
		Z = 122
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		tvOS = 31
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>
		/// Always Android whatever the host is; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string identifier => "com.b1.standin";
		public static string version => "1.0.0";
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The folder named by B1_DATA (default ./playerdata), made on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("B1_DATA");
				string dir = Path.GetFullPath(string.IsNullOrEmpty(env) ? "playerdata" : env);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>Recorded in EngineHost.OpenedUrls.</summary>
		public static void OpenURL(string url)
		{
			Engine.openedUrls.Add(url);
			Debug.Log("OpenURL " + url);
		}

		/// <summary>Recorded in EngineHost.QuitRequested.</summary>
		public static void Quit() { Engine.quitRequested = true; }
	}

	/// <summary>Kept in PlayerPrefs.json in Application.persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		internal static void ClearCache() { values = null; }

		static Dictionary<string, string[]> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string[]>();
				string file = FilePath;
				if (File.Exists(file))
				{
					try { values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) ?? values; }
					catch (JsonException e) { Debug.LogError("PlayerPrefs file unreadable: " + e.Message); }
				}
				return values;
			}
		}

		static void Set(string key, string kind, string value)
		{
			Values[key] = new[] { kind, value };
			// Every set writes the file at once; Unity keeps changes in memory until Save or quit.
			Save();
		}

		static string Get(string key, string kind) => Values.TryGetValue(key, out string[] v) && v.Length == 2 && v[0] == kind ? v[1] : null;

		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

		public static void SetInt(string key, int value) => Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "string", value ?? "");

		public static int GetInt(string key, int defaultValue) { string s = Get(key, "int"); return s != null ? int.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { string s = Get(key, "float"); return s != null ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;
	}

	public enum ScreenOrientation
	{
		Portrait = 1
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>A portrait screen of 720 x 1280 pixels.</summary>
	public static class Screen
	{
		public static int width => 720;
		public static int height => 1280;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum TransparencySortMode
	{
		Default,
		Orthographic
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>Built-in layers by their numbers; any other name gets the next free number (8 on).</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			// An unknown name is given a new layer number here; Unity returns -1 for a layer that
			// is not defined.
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public class RectOffset
	{
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
	}

	public class Material : Object
	{
		public Material() { }

		public Material(Material source)
		{
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	/// <summary>Reading the screen gives nothing.</summary>
	public class Texture2D : Texture
	{
		public Texture2D() { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

		/// <summary>
		/// Empty body, so no pixels are copied; Unity copies the screen region into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }
	}

	public class AudioClip : Object
	{
	}

	public class AssetBundle : Object
	{
		public void Unload(bool unloadAllLoadedObjects) { isDestroyed = true; }
	}

	/// <summary>Finishes at once: file:// URLs are read for real, any other URL ends with an error.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly byte[] data = new byte[0];
		readonly string errorText;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				try { data = File.ReadAllBytes(new Uri(url).LocalPath); }
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is UriFormatException) { errorText = e.Message; }
			}
			else errorText = "Cannot connect to destination host (no network in the engine stand-in)";
		}

		public bool isDone => true;
		public string error => errorText;
		public byte[] bytes => data;
		public string text => Encoding.UTF8.GetString(data);
		/// <summary>
		/// Always null; Unity loads the bundle from the downloaded data.
		/// </summary>
		public AssetBundle assetBundle => null;
		public override bool keepWaiting => !isDone;

		public void Dispose() { }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	/// <summary>Writes each event as one log line with its parameters.</summary>
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var sb = new StringBuilder("[Analytics] CustomEvent ").Append(customEventName);
			if (eventData != null)
				foreach (KeyValuePair<string, object> kv in eventData) sb.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
			Console.Out.WriteLine(sb.ToString());
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Console.Out.WriteLine("[Analytics] Transaction " + productId + " " + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}
