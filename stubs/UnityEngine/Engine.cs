// Stand-in for Unity (the engine): a plain stand-in that lets the scripts run, not Unity itself.
// Time, input, application, logging, assets, web requests, bundles, scenes and the small built-in components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640 and settable here, while Unity's Screen.width and Screen.height only
		/// report the real size of the window or display.
		/// </summary>
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape = 27 }

	public struct Touch
	{
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) { return Host._keysUp.Contains(key); }
		public static int touchCount { get { return Host._touches.Count; } }
		public static Touch GetTouch(int index) { return Host._touches[index]; }
	}

	public enum SystemLanguage { English, Japanese }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "game-cache");
		public static string webSecurityHostUrl { get; set; } = string.Empty;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		/// <summary>The run ends after this frame; the host then sends OnApplicationQuit.</summary>
		public static void Quit() { Host.QuitRequested = true; }

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Log(Convert.ToString(message), Environment.StackTrace, LogType.Log); }
		public static void LogWarning(object message) { Application.Log(Convert.ToString(message), Environment.StackTrace, LogType.Warning); }
		public static void LogError(object message) { Application.Log(Convert.ToString(message), Environment.StackTrace, LogType.Error); }
		public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception); }
	}

	/// <summary>Writes and reads public and [SerializeField] fields, as Unity's serializer does.</summary>
	public static class JsonUtility
	{
		class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return Host.SerializedFields(objectType).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				return property;
			}
		}

		static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
		};

		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, _settings); }

		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, _settings); }
	}

	public class TextAsset : Object
	{
		readonly string _text;

		public TextAsset(string text) { _text = text; }

		public string text { get { return _text; } }
	}

	public class AudioClip : Object
	{
	}

	public class Font : Object
	{
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>A prefab the host registered under the path, else a file under the output's Resources folder.</summary>
		public static Object Load(string path, Type type)
		{
			Host._prefabs.TryGetValue(path, out Object asset);
			if (asset == null) asset = LoadFile(path);
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object LoadFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			// Every file that is not .wav, .ogg or .mp3 becomes a TextAsset of its text, so a font
			// file never loads as a Font here, as it would in Unity.
			Object asset = ext == ".wav" || ext == ".ogg" || ext == ".mp3" ? new AudioClip() : new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileName(path);
			return asset;
		}

		/// <summary>
		/// Frees nothing and is already done, where Unity unloads unreferenced assets over later
		/// frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; } = true;
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	/// <summary>A bundle file holds one asset: a TextAsset of its text, or a manifest when it is a .manifest file.</summary>
	public class AssetBundle : Object
	{
		public Object mainAsset { get; private set; }

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			string text = File.ReadAllText(path);
			Object asset = path.EndsWith(".manifest") ? new AssetBundleManifest(text) : new TextAsset(text);
			asset.name = Path.GetFileNameWithoutExtension(path);
			return new AssetBundle { name = asset.name, mainAsset = asset };
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
		}

		/// <summary>The asset is named after the asset path asked for, as Unity names assets; none when it is not of the type asked for.</summary>
		public Object LoadAsset(string name, Type type)
		{
			if (!type.IsInstanceOfType(mainAsset)) return null;
			mainAsset.name = Path.GetFileNameWithoutExtension(name);
			return mainAsset;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && mainAsset != null) mainAsset._destroyed = true;
			_destroyed = true;
		}
	}

	/// <summary>Its dependencies are the non-empty lines of the manifest file.</summary>
	public class AssetBundleManifest : Object
	{
		readonly string[] _dependencies;

		internal AssetBundleManifest(string text)
		{
			_dependencies = text.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
		}

		/// <summary>
		/// Ignores the bundle name and gives the same list for every bundle, where Unity gives the
		/// dependencies of the bundle named.
		/// </summary>
		public string[] GetAllDependencies(string assetBundleName) { return _dependencies; }
	}

	/// <summary>Reads file paths and file:// URLs from disk at once, and http:// URLs in the background.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient _client = new HttpClient();
		readonly Task<byte[]> _task;
		byte[] _bytes;
		string _error;

		public WWW(string url)
		{
			if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				_task = _client.GetByteArrayAsync(url);
				return;
			}
			try
			{
				_bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
		}

		public bool isDone { get { return _task == null || _task.IsCompleted; } }

		public string error
		{
			get
			{
				if (_task != null && _task.IsFaulted) return _task.Exception.InnerException.Message;
				return _error;
			}
		}

		public byte[] bytes
		{
			get
			{
				if (_task != null && _task.IsCompletedSuccessfully) return _task.Result;
				return _bytes ?? new byte[0];
			}
		}

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose() { }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			// Gives any Camera found, where Unity gives the first enabled camera tagged
			// MainCamera, or null.
			get { return (Camera)Object.FindObjectOfType(typeof(Camera)); }
		}

		/// <summary>A hundred pixels a unit around the screen's centre.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(Screen.width * 0.5f + d.x * 100f, Screen.height * 0.5f + d.y * 100f, d.z);
		}
	}

	public class AudioSource : Behaviour
	{
		public float minDistance;
		public float maxDistance;
		public bool loop;
		public float volume = 1f;
		public AudioClip clip;

		/// <summary>The host's: every clip it played, in order.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void Play() { played.Add(clip); }

		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	/// <summary>Emits while emission is on; its particles live one second after emission stops.</summary>
	public class ParticleSystem : Component
	{
		bool _emission = true;
		float _stoppedAt;

		public bool enableEmission
		{
			get { return _emission; }
			set
			{
				if (_emission && !value) _stoppedAt = Time.time;
				_emission = value;
			}
		}

		public int particleCount { get { return _emission || Time.time - _stoppedAt < 1f ? 10 : 0; } }
	}

	public class CharacterController : Component
	{
	}

	public class Animation : Behaviour
	{
		/// <summary>The host's: how often it was played.</summary>
		public int playCount;

		/// <summary>
		/// Always counts the play and returns true, where Unity returns false when there is no clip
		/// to play.
		/// </summary>
		public bool Play() { playCount++; return true; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		/// <summary>The host's: the scenes loaded, in order.</summary>
		public static readonly List<string> loaded = new List<string>();

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			// Only records the name and, for a single load, queues the scene's unkept root objects
			// for destruction at the end of the frame; no scene content is built, as Unity would
			// do.
			if (mode == LoadSceneMode.Single) Host.DropScene();
			loaded.Add(sceneName);
		}
	}
}
