// Stand-in for Unity's object model: Object (a destroyed one equals null), GameObject, Component, Transform,
// Behaviour, MonoBehaviour (lifecycle messages, coroutines, Invoke) and ScriptableObject. Host.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && this == null;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Returns only the name, while Unity's Object.ToString also appends the type in
        /// parentheses, so logged text differs.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Host.ScheduleDestroy(obj, t);
        }
        /// <summary>
        /// Marks the root of whatever object is passed, whereas Unity honors this only for root
        /// GameObjects (or components on them) and merely logs a warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, null, null, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Host.Clone(original, position, rotation, parent);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation, null);

        public static T[] FindObjectsOfType<T>() where T : Object => Host.Live<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => Host.Live<T>().FirstOrDefault();
        public static T FindFirstObjectByType<T>() where T : Object => Host.Live<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, keptOnLoad, isAsset;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponentInternal(typeof(Transform));
            Host.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject.isAsset;
        public bool CompareTag(string t) => tag == t;

        internal Component AddComponentInternal(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                // A RectTransform takes the place of the plain Transform, as in Unity.
                var old = transform;
                var rt = new RectTransform { gameObject = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, parentT = old.parentT, children = old.children };
                components[0] = rt;
                if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
                foreach (var child in rt.children) child.parentT = rt;
                return rt;
            }
            var c = AddComponentInternal(type);
            if (c is MonoBehaviour mb) Host.Created(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                found.AddRange(g.GetComponents<T>());
                foreach (var ch in g.transform.children) Walk(ch.gameObject);
            }
            Walk(this);
            return found.ToArray();
        }
        /// <summary>
        /// Walks every parent whether or not it is active, while Unity's GetComponentInParent by
        /// default skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, activeInHierarchy);
        }

        public void SendMessage(string method, object value = null)
        {
            foreach (var mb in GetComponents<MonoBehaviour>()) Host.Message(mb, method, value);
        }

        public static GameObject Find(string path) => Host.Find(path);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// Matches any tag string and gives null when none match, while Unity throws for a tag that
        /// is not defined in the project's tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.Live<GameObject>().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live<GameObject>().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT == null ? local : parentT.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var p = (parentT == null ? w : parentT.InverseTransformPoint(w)) - localPosition;
            p = Quaternion.Inverse(localRotation) * p;
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 right
        {
            get => rotation * Vector3.right;
            // Keeps only the x-y direction as a rotation about z, dropping value.z and any
            // existing x or y rotation, whereas Unity sets the rotation that turns the right axis
            // onto the given vector in 3D.
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? rotation * v : v;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler, Space space = Space.Self)
        {
            if (space == Space.Self) localRotation = localRotation * Quaternion.Euler(euler);
            else rotation = Quaternion.Euler(euler) * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (wasActive != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !wasActive);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; Host.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator routine;
        internal string methodName;
        internal object waitingOn;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Host.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Host.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(c => c.owner == this && c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(c => c == routine);
        public void StopCoroutine(string methodName) => Host.StopCoroutines(c => c.owner == this && c.methodName == methodName);

        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time, -1f);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the instance: unlike Unity, no Awake or OnEnable is sent to it here.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
