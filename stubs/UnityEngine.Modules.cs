// Stand-in for Unity (UnityEngine): time, screen, input, cameras, application, physics 2D,
// PlayerPrefs, JsonUtility, and the components that only keep state (renderers, particles, sound).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1136;
		public static int height { get; internal set; } = 640;
	}

	public class Gyroscope
	{
		public bool enabled;
		public Quaternion attitude { get; internal set; } = Quaternion.identity;
	}

	public static class Input
	{
		internal static bool mouseUp;
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static Vector3 acceleration { get; internal set; }
		public static Gyroscope gyro { get; } = new Gyroscope();
		/// <summary>
		/// Only the left button, number 0, is ever reported here. Asking for 1 or 2 always gives
		/// false, while Unity reports a release of each mouse button.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public static class Application
	{
		public static bool isShowingSplashScreen { get { return false; } }
		/// <summary>The device's language; the host sets it.</summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; }

		/// <summary>Replaces the scene, but for DontDestroyOnLoad objects, at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.Load(name, null); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.Load(name, op);
			return op;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class Camera : Behaviour
	{
		internal static List<Camera> all = new List<Camera>();
		public bool orthographic = true;
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);

		public Camera() { all.Add(this); }

		/// <summary>
		/// A camera counts here as long as it is tagged MainCamera and its object is active, even
		/// if the component itself is disabled. Unity's Camera.main returns only enabled cameras.
		/// </summary>
		public static Camera main { get { return all.FirstOrDefault(c => c && c.tag == "MainCamera" && c.gameObject.activeInHierarchy); } }

		float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }

		/// <summary>
		/// The projection is purely orthographic around the camera's position. It ignores the
		/// camera's rotation, its orthographic flag and its viewport rect. Unity projects through
		/// the camera's full view and projection, so perspective or rotated cameras give other
		/// results there. For example, with the default size 5 on a 640-pixel-high screen there are
		/// 64 pixels per unit, so a point 1 unit right of the camera lands at x = 568 + 64 = 632.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(Screen.width / 2f + (p.x - c.x) * PixelsPerUnit, Screen.height / 2f + (p.y - c.y) * PixelsPerUnit, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var c = transform.position;
			return new Vector3(c.x + (s.x - Screen.width / 2f) / PixelsPerUnit, c.y + (s.y - Screen.height / 2f) / PixelsPerUnit, c.z + s.z);
		}
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			var world = cam == null ? (Vector3)(screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f)) : cam.ScreenToWorldPoint(screenPoint);
			localPoint = rect.worldToLocalMatrix.MultiplyPoint(world);
			return true;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

		/// <summary>
		/// An unknown layer name gets a new number in this stub, numbered 7 plus the count of
		/// layers known so far: the first new name gets 8 and the next gets 9. Unity returns -1 for
		/// a name that no layer has.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			if (!layers.TryGetValue(layerName, out layer))
				layers[layerName] = layer = 7 + layers.Count;
			return layer;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal abstract float WorldRadius { get; }
		internal bool Live { get { return !destroyed && enabled && go.activeInHierarchy; } }

		internal bool Overlaps(Vector2 center, float radius)
		{
			var d = (Vector2)transform.position - center;
			var r = WorldRadius + radius;
			return d.x * d.x + d.y * d.y < r * r;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			var found = new List<Collider2D>();
			foreach (var go in Engine.objects.ToArray())
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					found.AddRange(go.components.OfType<Collider2D>().Where(c => c.Live && c.Overlaps(point, radius)));
			return found.ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) { return OverlapCircleAll(point, radius, layerMask).FirstOrDefault(); }
	}

	public static class PlayerPrefs
	{
		static string file = "PlayerPrefs.json";
		static Dictionary<string, string> data;

		/// <summary>The file the prefs are kept in; setting it reads that file.</summary>
		public static string path { get { return file; } set { file = value; data = null; } }

		static Dictionary<string, string> Data
		{
			get
			{
				if (data == null)
					data = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return data;
			}
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Data.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { Data[key] = value; }
		public static void DeleteAll() { Data.Clear(); }
		public static void Save() { File.WriteAllText(file, JsonConvert.SerializeObject(Data)); }
	}

	public static class JsonUtility
	{
		// Public and [SerializeField] fields of the game's own types; no properties, no [NonSerialized].
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				var list = new List<MemberInfo>();
				for (var t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
					list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Engine.Serialized));
				return list;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		/// <summary>A blank placeholder of the given size in pixels.</summary>
		public Sprite(float width, float height) { rect = new Rect(0, 0, width, height); }
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Behaviour
	{
		[NonSerialized] Material own;
		public int sortingLayerID;
		public int sortingOrder;
		// Each renderer gets its own material, as Unity's accessor makes one on first use.
		public Material material { get { return own ?? (own = new Material()); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		/// <summary>A silent placeholder of the given length in seconds.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool playOnAwake;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// With a clip set, isPlaying stays true until Stop is called, however short the clip is.
		/// In Unity it turns false when a non-looping clip ends. With no clip set, Play leaves
		/// isPlaying false.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true;
	}

	public class Canvas : Behaviour { }
}
