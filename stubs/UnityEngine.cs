// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement and
// UnityEngine.Advertisements): the members the scripts call, and Engine, the frame loop that a
// caller steps. Nothing is rendered or simulated; what a player would see or hear is written as a
// line to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static List<(MonoBehaviour owner, IEnumerator body, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

        public static void Step(float frame)
        {
            Time.frameCount++;
            Time.deltaTime = frame * Time.timeScale;
            Time.time += Time.deltaTime;
            Awake();
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && b.enabled)
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
            foreach (MonoBehaviour b in Live())
            {
                if (b.started && b.enabled)
                {
                    Send(b, "Update", null);
                }
            }
            foreach (var r in routines.Where(r => r.until <= Time.time).ToList())
            {
                routines.Remove(r);
                // Routines of a destroyed owner stop, but those of a deactivated owner keep
                // running; Unity stops a GameObject's coroutines when it is deactivated.
                if (r.owner != null)
                {
                    Run(r.owner, r.body);
                }
            }
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(d);
                // Only GameObjects are destroyed here; any other Object passed to Destroy becomes
                // null in the cast and nothing happens, while Unity also destroys components and
                // assets.
                Kill(d.obj as GameObject);
            }
            if (SceneManager.pending != null)
            {
                string scene = SceneManager.pending;
                SceneManager.pending = null;
                objects.Where(g => !Kept(g)).ToList().ForEach(Kill);
                SceneManager.current = scene;
                Debug.Log("scene " + scene);
                SceneManager.scenes[scene]();
                Awake();
            }
        }

        public static void Reset()
        {
            objects.ToList().ForEach(Kill);
            destroys.Clear();
            routines.Clear();
            PlayerPrefs.values.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            SceneManager.pending = null;
        }

        static List<MonoBehaviour> Live()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Awake()
        {
            foreach (MonoBehaviour b in Live().Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake", null);
            }
        }

        static bool Kept(GameObject g)
        {
            return g.keep || g.transform.parent is Transform p && Kept(p.gameObject);
        }

        static void Kill(GameObject g)
        {
            if (g == null)
            {
                return;
            }
            objects.Remove(g);
            g.destroyed = true;
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                {
                    Send(b, "OnDestroy", null);
                }
            }
            objects.Where(o => ReferenceEquals(o.transform.parent, g.transform)).ToList().ForEach(Kill);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
            {
                routines.Add((owner, body, Time.time + ((body.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        // Calls a message by name, private methods included, and logs what it throws as the engine does.
        internal static bool Send(MonoBehaviour b, string message, object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (Exception e)
            {
                e = e.InnerException ?? e;
                Debug.LogError(e.GetType().Name + ": " + e.Message);
            }
            return true;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == (object)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Makes an empty object named after the original plus "(Clone)", with only a Transform
            // at the given place; Unity copies the original's components and children.
            return new GameObject(original.name + "(Clone)") { transform = { position = position, rotation = rotation } };
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj != null)
            {
                Engine.destroys.Add((obj, Time.time + t));
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        /// <summary>
        /// Casts to GameObject, so a component passed in throws here; Unity accepts a component and
        /// keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal bool keep;
        public List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
            foreach (Type t in types)
            {
                AddComponent(t);
            }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is not Transform p || p.gameObject.activeInHierarchy);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.name = name;
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Send(b, methodName, new[] { value });
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public void StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Engine.Run(this, (IEnumerator)m.Invoke(this, null));
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position is stored as given, so moving a parent doesn't move its children, unlike
        /// Unity's Transform.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;

        public Vector3 forward
        {
            get
            {
                float x = rotation.eulerAngles.x * MathF.PI / 180, y = rotation.eulerAngles.y * MathF.PI / 180;
                return new Vector3(MathF.Cos(x) * MathF.Sin(y), -MathF.Sin(x), MathF.Cos(x) * MathF.Cos(y));
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        public Dictionary<int, string> states = new Dictionary<int, string>();

        public void Play(string stateName, int layer = 0)
        {
            states[layer] = stateName;
            Debug.Log(name + " plays " + stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // A layer never played gives a null state, so IsName is false for every name; Unity
            // reports the layer's default state.
            return new AnimatorStateInfo { state = states.GetValueOrDefault(layerIndex) };
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void Play() => Debug.Log("sound " + name + " at " + transform.position);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("sound " + clip.name + " at " + position);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 force;
        /// <summary>
        /// Only records the last force given; Unity adds forces up and moves the body under
        /// physics.
        /// </summary>
        public void AddForce(Vector3 f) => force = f;
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1, fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory and cleared by Engine.Reset; Unity's PlayerPrefs persist between runs.
        /// </summary>
        public static Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("open " + url);
        public static void Quit() => Debug.Log("quit");
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string current;
        internal static string pending;

        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}

namespace UnityEngine.Advertisements
{
    // MainMenu names this namespace in a using and calls nothing in it.
    public static class Advertisement
    {
    }
}
