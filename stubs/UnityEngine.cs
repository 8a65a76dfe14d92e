// Stand-in for the Unity engine, which is not rebuilt: only the members that the game, its example and its tests call,
// with the behaviour the game relies on. No rendering, animation, sound output, physics bodies or editor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspectorAttribute : Attribute { }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.SetActive(original.activeSelf);
            clone.transform.position = position;
            // Only the original's own components are copied, shallowly, onto a fresh Transform,
            // and no children are cloned; Unity clones the whole hierarchy under the object.
            foreach (Component c in original.components) clone.Add(c.CloneTo(clone));
            return clone;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Marks a GameObject destroyed at the start of the first Frame after t seconds, and
            // that Frame drops it from the scene. The cast makes a component argument throw, where
            // Unity destroys just that component.
            Engine.Later(t, () => ((GameObject)obj).destroyed = true);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal Component CloneTo(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.Later(time, () => Engine.Send(this, methodName));
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws for a tag not defined in its
        /// tag list.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform = new Transform();
        internal List<Component> components = new List<Component>();
        internal bool destroyed;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes, and behaviours on an object first activated after load get no
        /// Awake; Unity sends Awake and OnEnable on activation.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!Engine.loading && activeInHierarchy) Engine.Send(c, "Awake");
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag).ToArray(); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float d = Distance(current, target);
            return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    // A box collider: its centre is its transform's position.
    public class Collider : Component
    {
        public Vector3 size;

        // The distance along the ray at which it enters the box, or -1 when it misses.
        internal float Hit(Ray ray)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float a = (transform.position[i] - size[i] / 2 - ray.origin[i]) / ray.direction[i];
                float b = (transform.position[i] + size[i] / 2 - ray.origin[i]) / ray.direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            // A ray starting inside the box counts as a hit at distance 0 here; Unity's raycast
            // does not report a collider the ray starts inside.
            return near <= far ? near : -1;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float d = c.Hit(ray);
                if (d >= 0 && d <= maxDistance)
                {
                    maxDistance = d;
                    hitInfo.collider = c;
                    hitInfo.point = ray.origin + ray.direction * d;
                }
            }
            return hitInfo.collider != null;
        }
    }

    // A camera looking straight down on the field, one world unit to a screen pixel.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { GameObject cam = GameObject.FindGameObjectWithTag("MainCamera"); return cam == null ? null : cam.GetComponent<Camera>(); }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 eye = transform.position;
            return new Ray(new Vector3(eye.x + pos.x - Screen.width / 2f, eye.y, eye.z + pos.y - Screen.height / 2f), new Vector3(0, -1, 0));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 480, where Unity reports the real screen size.
        /// </summary>
        public static int width = 800;
        public static int height = 480;
    }

    public struct Touch { public int fingerId; }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool tapped;

        public static bool GetMouseButtonDown(int button) { return tapped && button == 0; }
        /// <summary>
        /// A tap counts as one touch as well as a left click; Unity reports touches only from a
        /// touch screen.
        /// </summary>
        public static int touchCount { get { return tapped ? 1 : 0; } }
        public static Touch GetTouch(int index) { return new Touch { fingerId = index }; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for this process only; Unity saves PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        internal static float time;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        bool paused;

        public void Play() { isPlaying = true; paused = false; }
        /// <summary>
        /// Plays nothing, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void Pause() { paused = isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
    }

    // Unity's frame loop, driven by the host.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
        internal static bool loading;

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.activeInHierarchy); }

        internal static void Later(float delay, Action action)
        {
            later.Add(new KeyValuePair<float, Action>(Time.time + delay, action));
        }

        // Calls a behaviour's message, private ones too; like Unity, an exception is logged and the game goes on.
        internal static void Send(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { if (m != null) m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        // Empties the scene; PlayerPrefs are kept.
        public static void Clear()
        {
            objects.Clear();
            later.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            SceneManagement.SceneManager.requested = null;
        }

        // Loads a scene: builds its objects, then wakes those that are active.
        public static void Load(int buildIndex, Action build)
        {
            Clear();
            loading = true;
            build();
            loading = false;
            SceneManagement.SceneManager.active = buildIndex;
            foreach (Component c in Object.FindObjectsOfType<MonoBehaviour>()) Send(c, "Awake");
        }

        // One frame of the given length, with a tap at a screen point when one is given.
        public static void Frame(float seconds, Vector3? tap = null)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.tapped = tap.HasValue;
            if (tap.HasValue) Input.mousePosition = tap.Value;
            List<KeyValuePair<float, Action>> due = later.Where(l => l.Key <= Time.time).ToList();
            foreach (KeyValuePair<float, Action> l in due) { later.Remove(l); l.Value(); }
            objects.RemoveAll(g => g.destroyed);
            MonoBehaviour[] running = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
            foreach (MonoBehaviour b in running.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in running) if (b.gameObject.activeInHierarchy) Send(b, "Update");
            Input.tapped = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public EventSystem() { current = this; }

        // The taps that the host sends fall on the field, never on a UI element.
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    // A load asked for is kept for the host to carry out.
    public static class SceneManager
    {
        public static int? requested;
        internal static int active;

        public static void LoadScene(int sceneBuildIndex) { requested = sceneBuildIndex; }
        public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }
    }
}
