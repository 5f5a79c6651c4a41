// Stand-in for the Unity engine: a plain scene, player loop and components that let the game's
// scripts run here. No rendering, sound, animation playback or collision detection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The running scene and its loop; the host loads the scene and steps it.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();

        /// <summary>
        /// Destroys the last scene's objects, except those given to DontDestroyOnLoad, then gives the
        /// new ones Awake and OnEnable, then Start.
        /// </summary>
        public static void LoadScene(params GameObject[] objects)
        {
            foreach (GameObject g in scene.Where(g => !g.keep).ToList())
            {
                Object.Destroy(g);
            }
            foreach (GameObject g in objects)
            {
                scene.Add(g);
                g.inScene = true;
            }
            foreach (GameObject g in objects.Where(g => g.activeInHierarchy))
            {
                g.Wake();
            }
            foreach (MonoBehaviour m in Live<MonoBehaviour>(objects))
            {
                m.Begin();
            }
        }

        internal static void Add(GameObject g)
        {
            scene.Add(g);
            g.inScene = true;
            if (g.activeInHierarchy)
            {
                g.Wake();
            }
        }

        /// <summary>
        /// One frame: physics, then Update, then coroutines, all in time scaled by timeScale.
        /// </summary>
        public static void Step(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            foreach (Rigidbody2D body in Live<Rigidbody2D>(scene))
            {
                body.Simulate();
            }
            foreach (MonoBehaviour m in Live<MonoBehaviour>(scene))
            {
                if (m.gameObject.inScene && m.gameObject.activeInHierarchy)
                {
                    m.Begin();
                    m.Call("Update");
                }
            }
            foreach (MonoBehaviour m in Live<MonoBehaviour>(scene))
            {
                m.Resume();
            }
        }

        internal static List<T> Live<T>(IEnumerable<GameObject> objects)
        {
            return objects.Where(g => g.inScene && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();
        }
    }

    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject g = original as GameObject;
            // Only a GameObject can be cloned here: a component passed in leaves g null and
            // throws, whereas Unity clones the component's whole object and returns the copy's
            // component.
            return Instantiate(g, g.transform.position, Quaternion.identity) as T;
        }

        /// <summary>
        /// Clones a template into the running scene; a field that points at a component of the
        /// template points at the clone's own.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.tag = original.tag;
            clone.active = original.active;
            foreach (Component c in original.components.Skip(1))
            {
                clone.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            for (int i = 0; i < original.components.Count; i++)
            {
                Component from = original.components[i];
                for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(from);
                        int index = original.components.IndexOf(value as Component);
                        f.SetValue(clone.components[i], index >= 0 ? clone.components[index] : value == original ? clone : value);
                    }
                }
            }
            clone.transform.position = position;
            Engine.Add(clone);
            return clone;
        }

        /// <summary>
        /// Only a GameObject is handled: a component throws here, whereas Unity removes just that
        /// component. The object also leaves the scene at once, with no OnDisable or OnDestroy,
        /// whereas Unity destroys it after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject g = obj as GameObject;
            Engine.scene.Remove(g);
            g.inScene = false;
        }

        /// <summary>
        /// A component argument throws on this cast, whereas Unity keeps that component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.Live<T>(Engine.scene).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool inScene;
        internal bool keep;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new Transform());
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Activating calls OnEnable; deactivating stops the object's coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            if (value && inScene)
            {
                Wake();
            }
            else if (!value)
            {
                foreach (MonoBehaviour m in components.OfType<MonoBehaviour>())
                {
                    m.routines.Clear();
                }
            }
        }

        internal void Wake()
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
            {
                m.Enable();
            }
        }

        /// <summary>
        /// Calls the named method on every behaviour of the object that has it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no behaviour handles is ignored here, whereas Unity by default logs
            // an error.
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
            {
                m.Call(methodName, value == null ? new object[0] : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();
        bool awake;
        bool started;

        internal void Call(string method, params object[] args)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }

        internal void Enable()
        {
            if (!awake)
            {
                awake = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        internal void Begin()
        {
            if (!started)
            {
                started = true;
                Call("Start");
            }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            routines[routine] = 0;
            Advance(routine);
        }

        void Advance(IEnumerator routine)
        {
            if (routine.MoveNext() && routines.ContainsKey(routine))
            {
                // WaitForSeconds counts scaled time; anything else waits one frame.
                routines[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0;
            }
            else
            {
                routines.Remove(routine);
            }
        }

        internal void Resume()
        {
            foreach (IEnumerator routine in routines.Keys.ToList())
            {
                if (routines.ContainsKey(routine) && (routines[routine] -= Time.deltaTime) <= 0.0001f)
                {
                    Advance(routine);
                }
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;

        /// <summary>
        /// Moves in the object's own axes, turned by its z rotation as in a 2D scene.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            float angle = eulerAngles.z * (float)Math.PI / 180;
            position = position + new Vector3(translation.x * (float)Math.Cos(angle) - translation.y * (float)Math.Sin(angle), translation.x * (float)Math.Sin(angle) + translation.y * (float)Math.Cos(angle), translation.z);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public static readonly Vector2 zero = new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 up = new Vector3(0, 1, 0);
        public static readonly Vector3 right = new Vector3(1, 0, 0);

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// The max is left out.
        /// </summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // The max is never returned here, since NextDouble stays below 1, while Unity's float
            // Range can return it.
            return min + (float)random.NextDouble() * (max - min);
        }

        public static int RandomRange(int min, int max)
        {
            return Range(min, max);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Animator : Component
    {
        Dictionary<string, int> parameters;

        public void SetInteger(string name, int value)
        {
            // Made on first use, so a clone never shares its template's parameters.
            parameters = parameters ?? new Dictionary<string, int>();
            parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            return parameters != null && parameters.TryGetValue(name, out int value) ? value : 0;
        }
    }

    /// <summary>
    /// Mass 1: AddForce is one 0.02 s physics step of force; each frame applies gravity and moves.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * 0.02f;
        }

        internal void Simulate()
        {
            velocity.y -= 9.81f * Time.deltaTime;
            transform.position = transform.position + new Vector3(velocity.x * Time.deltaTime, velocity.y * Time.deltaTime);
        }
    }

    public class Collider2D : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            return offsets.TryGetValue(name, out Vector2 value) ? value : Vector2.zero;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// There is no audio: each call writes a log line naming the clip.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("Play " + clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Debug.Log("Stop " + clip?.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("PlayOneShot " + clip?.name);
        }
    }

    /// <summary>
    /// Int values kept in a plain file in the working folder, written at each change, so they
    /// outlast a run.
    /// </summary>
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                return values ??= (File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>());
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// There is no renderer: an empty placeholder file stands for the picture.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, new byte[0]);
        }
    }
}
