// Stand-in for the Unity engine (UnityEngine): only the members that the game calls, and Engine,
// the host that the example and the tests use to run frames as Unity would.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			return IsAlive(a) ? ReferenceEquals(a, b) : !IsAlive(b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static void Destroy(Object o)
		{
			// Destruction takes effect at once here: a destroyed GameObject leaves Engine.objects
			// and marks each of its components, whereas Unity delays the destruction until the end
			// of the current frame.
			GameObject go = o as GameObject;
			if (go != null) {
				Engine.objects.Remove(go);
				go.components.ForEach(c => c.destroyed = true);
			}
			o.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			// The host loads one scene per run, so there is no later load to survive.
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Activating only sends Awake to components not yet awoken; unlike Unity, neither OnEnable
		/// nor OnDisable is ever called.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Engine.Wake(this);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		/// <summary>
		/// The name must match whole and only the object's own active flag is checked; Unity also
		/// takes a path with slashes and skips objects that are inactive in the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeSelf);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName)
		{
			Engine.Send(gameObject, methodName, new object[0]);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(gameObject, methodName, new[] { value });
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value == null ? new object[0] : new[] { value }), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(Tuple.Create(Time.time + time, this, methodName));
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	/// <summary>
	/// The host: what Unity's player does around the game's scripts. Only example/ and the tests call it.
	/// </summary>
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static bool loading, quitting;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Tuple<float, MonoBehaviour, string>> invokes = new List<Tuple<float, MonoBehaviour, string>>();
		private static List<Action> later = new List<Action>();
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static int frame;

		/// <summary>
		/// A new run of the app on the default device: no objects, time 0, a portrait screen.
		/// </summary>
		public static void Reset()
		{
			objects.ToList().ForEach(Object.Destroy);
			coroutines.Clear();
			invokes.Clear();
			later.Clear();
			DG.Tweening.DOTween.tweens.Clear();
			Input.released.Clear();
			Time.time = 0f;
			Time.timeScale = 1f;
			quitting = false;
			Screen.width = 1080;
			Screen.height = 1920;
			Screen.orientation = ScreenOrientation.Portrait;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		/// <summary>
		/// Ends the scene's loading: each active object wakes, as on a scene load.
		/// </summary>
		public static void Activate()
		{
			loading = false;
			objects.ToList().ForEach(Wake);
		}

		/// <summary>
		/// Runs one frame of the given length in real seconds.
		/// </summary>
		public static void Frame(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			List<Action> answers = later;
			later = new List<Action>();
			answers.ForEach(a => a());
			foreach (Component c in Live().Where(c => !c.started)) {
				c.started = true;
				Call(c, "Start");
			}
			foreach (Component c in Live().Where(c => c.started)) {
				Call(c, "Update");
			}
			foreach (var invoke in invokes.Where(i => i.Item1 <= Time.time).ToList()) {
				invokes.Remove(invoke);
				if (invoke.Item2 != null) {
					Call(invoke.Item2, invoke.Item3);
				}
			}
			StepCoroutines(false);
			DG.Tweening.DOTween.Step(Time.deltaTime);
			StepCoroutines(true);
			Input.released.Clear();
		}

		public static void ReleaseKey(KeyCode key)
		{
			Input.released.Add(key);
		}

		public static void Pause(bool paused)
		{
			Live().ForEach(c => Call(c, "OnApplicationPause", paused));
		}

		public static void Quit()
		{
			Live().ForEach(c => Call(c, "OnApplicationQuit"));
		}

		/// <summary>
		/// Runs the action on the next frame, as a plug-in answers through its manager object.
		/// </summary>
		public static void Later(Action action)
		{
			later.Add(action);
		}

		private static List<Component> Live()
		{
			return objects.Where(o => o.activeSelf).SelectMany(o => o.components).Where(c => c.awoken && !c.destroyed).ToList();
		}

		internal static void Wake(GameObject go)
		{
			if (loading || !go.activeSelf) {
				return;
			}
			foreach (Component c in go.components.Where(c => !c.awoken).ToList()) {
				c.awoken = true;
				Call(c, "Awake");
			}
		}

		internal static void Send(GameObject go, string methodName, object[] args)
		{
			List<Component> receivers = go.components.Where(c => Find(c.GetType(), methodName, args) != null).ToList();
			if (receivers.Count == 0) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
			receivers.ForEach(c => Call(c, methodName, args));
		}

		/// <summary>
		/// Calls a method by name, private ones included, as Unity calls Awake, Update and messages.
		/// An exception is logged, as Unity does, and the frame goes on.
		/// </summary>
		internal static object Call(object target, string methodName, params object[] args)
		{
			MethodInfo method = Find(target.GetType(), methodName, args);
			if (method == null) {
				return null;
			}
			ParameterInfo[] parameters = method.GetParameters();
			try {
				return method.Invoke(target, parameters.Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray());
			}
			catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		private static MethodInfo Find(Type type, string methodName, object[] args)
		{
			string key = type.FullName + "." + methodName + "/" + string.Join(",", args.Select(a => a == null ? "" : a.GetType().Name));
			MethodInfo found;
			if (!methods.TryGetValue(key, out found)) {
				for (Type t = type; t != null && found == null; t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == methodName && Fits(m.GetParameters(), args));
				}
				methods[key] = found;
			}
			return found;
		}

		private static bool Fits(ParameterInfo[] parameters, object[] args)
		{
			// A method without parameters takes any message, as in Unity.
			return parameters.Length == 0 || parameters.Length >= args.Length && parameters.Skip(args.Length).All(p => p.IsOptional) && args.Select((a, i) => a == null || parameters[i].ParameterType.IsInstanceOfType(a)).All(b => b);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine coroutine = new Coroutine { owner = owner, name = name };
			coroutine.stack.Push(routine);
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList()) {
				object wait = c.wait;
				bool ready = endOfFrame ? wait is WaitForEndOfFrame
					: wait is WaitForSeconds ? Time.time >= c.until
					: wait is WWW ? ((WWW)wait).isDone
					: !(wait is WaitForEndOfFrame) && c.frame != frame;
				if (!ready || !coroutines.Contains(c)) {
					continue;
				}
				if (c.owner == null) {
					coroutines.Remove(c);
					continue;
				}
				Advance(c);
			}
		}

		private static void Advance(Coroutine c)
		{
			try {
				while (c.stack.Count > 0) {
					IEnumerator routine = c.stack.Peek();
					if (!routine.MoveNext()) {
						c.stack.Pop();
					}
					else if (routine.Current is IEnumerator) {
						c.stack.Push((IEnumerator)routine.Current);
					}
					else {
						c.wait = routine.Current;
						c.frame = frame;
						WaitForSeconds seconds = c.wait as WaitForSeconds;
						c.until = seconds != null ? Time.time + seconds.seconds : 0f;
						return;
					}
				}
			}
			catch (Exception e) {
				Debug.LogError(e);
			}
			coroutines.Remove(c);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Transform parent { get; set; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
		public static readonly Vector3 one = new Vector3(1f, 1f, 1f);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>
		/// Unlike Unity's Vector3.Lerp, t is not clamped to 0..1, so t = 2 from (0, 0, 0) to (1, 1,
		/// 1) gives (2, 2, 2).
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public static readonly Color black = new Color(0f, 0f, 0f, 1f);
		public static readonly Color white = new Color(1f, 1f, 1f, 1f);
		public static readonly Color yellow = new Color(1f, 0.92f, 0.016f, 1f);

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>
		/// t is not clamped here either, unlike Unity's Color.Lerp.
		/// </summary>
		public static Color Lerp(Color from, Color to, float t)
		{
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public struct Rect
	{
		public float xMin, yMin, width, height;

		public Rect(float x, float y, float width, float height)
		{
			xMin = x;
			yMin = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum KeyCode { None, Escape, H, S, U, Menu }

	public enum TextureFormat { RGB24, RGBA32 }

	public class Camera : Behaviour
	{
		public int pixelWidth { get { return Screen.width; } }

		public int pixelHeight { get { return Screen.height; } }
	}

	public static class Screen
	{
		public static int width, height;
		public static ScreenOrientation orientation;
		public static bool fullScreen;

		public static Resolution[] resolutions
		{
			get { return new[] { new Resolution { width = width, height = height } }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1f;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> released = new HashSet<KeyCode>();

		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}
	}

	public static class Application
	{
		public static readonly bool isEditor;
		public static NetworkReachability internetReachability;
		public static string persistentDataPath;
		public static bool runInBackground;

		/// <summary>
		/// Only logs the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// Only raises Engine.quitting; Unity ends the player and sends OnApplicationQuit, which
		/// here only Engine.Quit sends.
		/// </summary>
		public static void Quit()
		{
			Engine.quitting = true;
		}
	}

	/// <summary>
	/// Kept as a file of keys and values under persistentDataPath.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string loadedPath;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (loadedPath != FilePath) {
					loadedPath = FilePath;
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static string GetString(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : string.Empty;
		}

		/// <summary>
		/// Each set writes the whole file at once; Unity keeps changes in memory until
		/// PlayerPrefs.Save or a normal quit.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}
	}

	/// <summary>
	/// Downloads http:// and https:// addresses in the background; a file:// address is read at once.
	/// </summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();
		private Task<byte[]> download;

		public WWW(string url)
		{
			if (url.StartsWith("file://")) {
				download = new Task<byte[]>(() => File.ReadAllBytes(new Uri(url).LocalPath));
				download.RunSynchronously();
			}
			else {
				download = client.GetByteArrayAsync(url);
			}
		}

		public bool isDone { get { return download.IsCompleted; } }

		public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }

		public byte[] bytes { get { return download.Result; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D textureNonReadable
		{
			get
			{
				Texture2D texture = new Texture2D(1, 1);
				return texture.LoadImage(bytes) ? texture : null;
			}
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		private static readonly byte[] PNG_SIGNATURE = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = false)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Takes the size of a PNG image; bytes that are no PNG image are refused.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(PNG_SIGNATURE)) {
				return false;
			}
			// Only the width and height are read, from the PNG header's IHDR chunk at bytes 16 and
			// 20; Unity also decodes JPG and loads the pixels.
			width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			return true;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float spatialBlend;
		public float volume = 1f;
		public bool isPlaying;

		public void Play()
		{
			// Nothing is heard here; the source only takes the state of playing its clip.
			isPlaying = clip != null;
		}
	}

	public class BoxCollider : Component
	{
	}

	public class HideInInspector : Attribute
	{
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets()
		{
			// The stand-in loads no assets, so there are none to unload.
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		/// <summary>
		/// Unity reports the device's memory in megabytes; here it is the memory that the .NET
		/// garbage collector sees as available, shifted right by 20 bits to give megabytes.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Min(float a, float b)
		{
			return Math.Min(a, b);
		}

		public static int Min(int a, int b)
		{
			return Math.Min(a, b);
		}

		public static float Max(float a, float b)
		{
			return Math.Max(a, b);
		}

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized }

	public static class Analytics
	{
		/// <summary>
		/// Always answers Ok and only logs the event; Unity sends it to its analytics service and
		/// can answer with other results.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Unity Analytics event: " + customEventName + " " + string.Join(", ", eventData));
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public int pixelDragThreshold = 5;
	}
}
