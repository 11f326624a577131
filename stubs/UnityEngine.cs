// Stand-in for the Unity engine: a plain frame loop and the members that src/ calls, not a rebuilt
// engine. Engine is the host's side: it loads a scene, runs frames and reports contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedLeft;

        class Routine { public MonoBehaviour owner; public IEnumerator body; public double until; public int frame; }

        public static IEnumerable<GameObject> Objects => live;

        public static void Reset()
        {
            live.Clear(); doomed.Clear(); routines.Clear(); fixedLeft = 0;
            Time.Reset(); Application.hasQuit = false; GUI.text = null;
            com.ootii.Messages.MessageDispatcher.Reset();
            DG.Tweening.DOTween.tweens.Clear();
            Rewired.ReInput.players = new Rewired.PlayerManager();
            PixelCrushers.DialogueSystem.ConversationTrigger.open = null;
        }

        /// <summary>Makes the scene's roots and their children live, as a scene load does.</summary>
        public static void Load(params GameObject[] roots)
        {
            foreach (var root in roots) Activate(root);
        }

        internal static void Activate(GameObject go)
        {
            go.isLive = true;
            live.Add(go);
            foreach (var c in go.components.ToArray()) Enable(c);
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Enable(Component c)
        {
            Call(c, "Awake");
            Call(c, "OnEnable");
        }

        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (var c in Components().Where(c => !c.started).ToArray())
            {
                c.started = true;
                Call(c, "Start");
            }
            float frameDelta = Time.deltaTime;
            for (fixedLeft += frameDelta; fixedLeft >= Time.fixedDeltaTime - 1e-5f; fixedLeft -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                // Bodies move only by their velocity here, with no gravity, drag or collisions,
                // unlike Unity's physics, where a Rigidbody falls under gravity by default.
                foreach (var rb in Components().OfType<Rigidbody>())
                    rb.position += rb.velocity * Time.fixedDeltaTime;
            }
            Time.deltaTime = frameDelta;
            CallAll("Update");
            com.ootii.Messages.MessageDispatcher.Update();
            DG.Tweening.DOTween.Update();
            foreach (var r in routines.ToArray())
            {
                if (!r.owner.gameObject.isLive) routines.Remove(r);
                else if (r.frame < Time.frameCount && Time.now >= r.until) Resume(r);
            }
            CallAll("LateUpdate");
            CallAll("OnGUI");
            foreach (var o in doomed.ToArray())
            {
                // Destroy calls only OnDisable in this stub; Unity also calls OnDestroy on the
                // destroyed components.
                if (o is GameObject go) Deactivate(go);
                else if (o is Component c && c.gameObject.components.Remove(c) && c.gameObject.isLive) Call(c, "OnDisable");
            }
            doomed.Clear();
        }

        static void Deactivate(GameObject go)
        {
            if (!go.isLive) return;
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
            foreach (var c in go.components) Call(c, "OnDisable");
            go.isLive = false;
            live.Remove(go);
            go.transform.parent?.children.Remove(go.transform);
        }

        internal static void Destroy(Object o) => doomed.Add(o);

        internal static void Start(MonoBehaviour owner, IEnumerator body) => Resume(new Routine { owner = owner, body = body });

        static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext()) return;
            // Any yielded value other than WaitForSeconds, including an IEnumerator, waits one
            // frame here, whereas Unity runs a yielded IEnumerator as a nested coroutine and waits
            // for it to finish.
            r.until = Time.now + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
            r.frame = Time.frameCount;
            routines.Add(r);
        }

        static IEnumerable<Component> Components() => live.ToArray().SelectMany(go => go.components.ToArray());

        static void CallAll(string name)
        {
            foreach (var c in Components()) Call(c, name);
        }

        /// <summary>Calls a message method by name, private ones included, as Unity does.</summary>
        internal static void Call(Component c, string name, params object[] args)
        {
            var key = (c.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var m))
            {
                m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = m = m?.GetParameters().Length == args.Length ? m : null;
            }
            m?.Invoke(c, args);
        }

        public static GameObject Find(string name) => live.FirstOrDefault(go => go.name == name);

        /// <summary>The physics reports that two objects touch: their own collider, or a child's.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            var ca = a?.GetComponentInChildren<Collider>();
            var cb = b?.GetComponentInChildren<Collider>();
            if (ca == null || cb == null || !ca.enabled || !cb.enabled) return;
            // Contacts here need no Rigidbody on either side. Unity sends OnTriggerEnter and
            // OnCollisionEnter only when at least one of the two has a Rigidbody.
            bool trigger = ca.isTrigger || cb.isTrigger;
            foreach (var (self, other) in new[] { (ca, cb), (cb, ca) })
                foreach (var c in self.gameObject.components.ToArray())
                    if (trigger) Call(c, "OnTriggerEnter", other);
                    else Call(c, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var clone = original.Clone(parent);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Activate(clone);
            return clone;
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool isLive;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (isLive) Engine.Enable(c);
            return c;
        }

        /// <summary>
        /// The Transform is not kept in components, so GetComponent&lt;Transform&gt;() gives null
        /// in this stub, unlike Unity, which returns the object's Transform.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject(name) { tag = tag, layer = layer };
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            foreach (var c in components)
            {
                // MemberwiseClone copies fields as they are, so a field that points at a component
                // or child of the original still points there. Unity's Instantiate redirects such
                // references to the matching parts of the copy.
                var copy = (Component)c.Copy();
                copy.gameObject = clone;
                copy.started = false;
                clone.components.Add(copy);
            }
            foreach (var child in transform.children) child.gameObject.Clone(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal object Copy() => MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // World position only adds the parents' local offsets and ignores their rotation,
            // which Unity applies along with scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HideInInspector : Attribute { }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            now = 0; deltaTime = unscaledDeltaTime = unscaledTime = 0; timeScale = 1f; frameCount = 0;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        /// <summary>
        /// This is an absolute tolerance of 1e-6; Unity scales the tolerance with the size of the
        /// operands.
        /// </summary>
        public static bool Approximately(float a, float b) => Math.Abs(a - b) < 1e-6f;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float sqrMagnitude => x * x + y * y;

        public void Normalize()
        {
            float length = (float)Math.Sqrt(sqrMagnitude);
            if (length > 0) { x /= length; y /= length; }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 back => new Vector3(0, 0, -1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var delta = target - current;
            float distance = delta.magnitude;
            return distance <= maxDistanceDelta ? target : current + delta * (maxDistanceDelta / distance);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.000}, {y:0.000}, {z:0.000})";
    }

    /// <summary>Keeps Euler angles, which is all that the scripts turn, lean or tween.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

        /// <summary>
        /// This interpolates Euler angles component by component. From z = 350 to z = 10 it passes
        /// through 180 instead of taking Unity's shortest 20-degree turn.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion { eulerAngles = a.eulerAngles + (b.eulerAngles - a.eulerAngles) * Mathf.Clamp(t, 0f, 1f) };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);

        public static Color LerpUnclamped(Color x, Color y, float t) =>
            new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);

        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;
        public void MovePosition(Vector3 position) => this.position = position;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class SphereCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class LayerMask
    {
        public static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out var layer) ? layer : -1;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Each state is a one-second clip; a trigger or Play enters the state of that name.</summary>
    public class Animator : Component
    {
        string state = "Idle";
        float enteredAt;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName)
        {
            state = stateName;
            enteredAt = Time.time;
        }

        /// <summary>
        /// A trigger switches state at once, with no transitions or conditions, and ResetTrigger
        /// does nothing. In Unity a trigger stays set until a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => Play(name);
        public void ResetTrigger(string name) { }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = state, normalizedTime = Time.time - enteredAt };
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1f;
        float startedAt = float.NegativeInfinity;
        float delayedTo = float.PositiveInfinity;

        public bool isPlaying => Time.unscaledTime < startedAt + clip.length;

        public void Play()
        {
            delayedTo = float.PositiveInfinity;
            startedAt = Time.unscaledTime;
            Console.WriteLine($"sound: {clip.name} at pitch {pitch:0.00}");
        }

        public void PlayDelayed(float delay) => delayedTo = Time.unscaledTime + delay;

        void Update()
        {
            if (Time.unscaledTime >= delayedTo - 1e-4f) Play();
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public static class Application
    {
        public static bool hasQuit { get; internal set; }

        public static void Quit()
        {
            Console.WriteLine("quit");
            hasQuit = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, whereas Unity reports the current screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The last label drawn, for the host to show.</summary>
        public static string text { get; internal set; }

        /// <summary>
        /// Only the text is stored here; nothing is drawn, and the position and style are ignored.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => GUI.text = text;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(string name) => this.name = name;

        /// <summary>
        /// This only prints the change; Unity blends the mixer's settings toward the snapshot over
        /// the given time.
        /// </summary>
        public void TransitionTo(float timeToReach) => Console.WriteLine($"mixer: {name} over {timeToReach:0.#} s");
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }

    public class Slider : Component
    {
        public float value;
    }
}
