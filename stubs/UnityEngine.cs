// Stand-in for the Unity engine (a host program, not rebuilt): only the members that the game's
// scripts and the start program call, run frame by frame by Engine. It has no renderer and no
// contact solver; a trigger collider is a level plane at its y.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Unity runs Awake on an active clone during Instantiate; here the clone's components are
        /// shallow copies whose Awake and Start wait for the next frame.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.tag = original.tag;
            clone.SetActive(original.activeSelf);
            clone.transform.position = original.transform.position;
            foreach (Component component in original.components)
            {
                Component copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            foreach (Transform child in original.transform.children)
            {
                Instantiate(child.gameObject).transform.parent = clone.transform;
            }
            return clone;
        }

        // Takes the object and its children out of the running scene.
        public static void Destroy(GameObject obj)
        {
            // Unity removes a destroyed object only after the current frame's updates; here it
            // leaves the scene at once.
            obj.inScene = false;
            Engine.scene.Remove(obj);
            foreach (Transform child in obj.transform.children)
            {
                Destroy(child.gameObject);
            }
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.scene.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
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

    public class Transform : Component
    {
        /// <summary>
        /// Unlike Unity, position is always world space and moving a parent does not move its
        /// children.
        /// </summary>
        public Vector3 position;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        // Runs the coroutine at once up to its first yield; each yield resumes at the end of a frame.
        public void StartCoroutine(string methodName)
        {
            // Unlike Unity, the yielded value is never read, so every yield, a WaitForSeconds
            // included, resumes after one frame.
            IEnumerator routine = (IEnumerator)Send(methodName);
            if (routine.MoveNext())
            {
                Engine.calls.Add(new Engine.Call { owner = this, name = methodName, routine = routine });
            }
        }

        public void StopCoroutine(string methodName)
        {
            Engine.calls.RemoveAll(c => c.owner == this && c.name == methodName && c.routine != null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.calls.Add(new Engine.Call { owner = this, name = methodName, time = time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.calls.RemoveAll(c => c.owner == this && c.name == methodName && c.routine == null);
        }

        internal object Send(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(this, args);
        }
    }

    /// <summary>
    /// The driver: runs frames, queues a click for the next frame and clears the scene.
    /// </summary>
    public static class Engine
    {
        internal class Call
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator routine;
            public float time;
        }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Call> calls = new List<Call>();
        static Vector3? click;

        public static void Click(float x, float y)
        {
            click = new Vector3(x, y, 0);
        }

        public static void Clear()
        {
            scene.Clear();
            calls.Clear();
            click = null;
        }

        public static void Run(int frames, float deltaTime)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Input.buttonDown = click.HasValue;
            Input.mousePosition = click ?? Input.mousePosition;
            click = null;

            List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.inScene))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.inScene && b.gameObject.activeInHierarchy))
            {
                behaviour.Send("Update");
            }

            Collider[] planes = Object.FindObjectsOfType<Collider>().Where(c => c.isTrigger).ToArray();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity.y -= 9.81f * deltaTime;
                }
                float lastY = body.transform.position.y;
                body.transform.position += body.velocity * deltaTime;
                foreach (Collider plane in planes.Where(p => lastY >= p.transform.position.y && body.transform.position.y < p.transform.position.y))
                {
                    body.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send("OnTriggerEnter", plane));
                }
            }

            foreach (Call call in calls.ToList().Where(c => calls.Contains(c)))
            {
                if (call.routine != null)
                {
                    if (!call.routine.MoveNext())
                    {
                        calls.Remove(call);
                    }
                }
                else if ((call.time -= deltaTime) <= 0)
                {
                    calls.Remove(call);
                    call.owner.Send(call.name);
                }
            }
            DG.Tweening.ShortcutExtensions.Step(deltaTime);
            Input.buttonDown = false;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;

        // Unity's default force mode over one 0.02 s physics step, on a mass of 1.
        public void AddForce(Vector3 force)
        {
            velocity += force * 0.02f;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Camera : Component
    {
        public float orthographicSize;
        /// <summary>
        /// These are read-only in Unity; here the scene sets them to fix the screen size.
        /// </summary>
        public int pixelWidth;
        public int pixelHeight;

        // Orthographic: orthographicSize world units from the middle of the screen to its top edge.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2 / pixelHeight;
            Vector3 middle = transform.position;
            return new Vector3(middle.x + (position.x - pixelWidth / 2f) * unitsPerPixel,
                middle.y + (position.y - pixelHeight / 2f) * unitsPerPixel, middle.z + position.z);
        }
    }

    public class SpriteRenderer : Component
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public static class Input
    {
        internal static bool buttonDown;
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && buttonDown;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The maximum is excluded.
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
    }

    public class WaitForEndOfFrame
    {
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Kept in a plain file in the working folder, so values survive a restart of the program.
    /// </summary>
    public static class PlayerPrefs
    {
        const string path = "playerprefs.txt";

        static Dictionary<string, int> Load()
        {
            if (!File.Exists(path))
            {
                return new Dictionary<string, int>();
            }
            return File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Load().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Load();
            values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            File.Delete(path);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public float fillAmount;
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
    }
}
