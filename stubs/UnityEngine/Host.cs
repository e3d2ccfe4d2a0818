// Stand-in for Unity's player loop. The host (a test, the example) builds a scene with new GameObject /
// AddComponent, then advances it with Host.Frame / Host.Run; Host.Reset clears everything between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly List<(MonoBehaviour mb, string method, double at, float repeat)> invokes = new List<(MonoBehaviour, string, double, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static bool inFrame;
        internal static double time;
        internal static int frame;
        internal static string sceneToLoad;

        /// <summary>Clears every object, coroutine, input, saved pref and tween, and restarts time.</summary>
        public static void Reset(string sceneName = "")
        {
            objects.Clear(); behaviours.Clear(); pendingAwake.Clear(); coroutines.Clear(); destroys.Clear(); invokes.Clear();
            time = 0; frame = 0; sceneToLoad = null; inFrame = false;
            Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f; Time.deltaTime = 0f;
            SceneManager.Reset(sceneName);
            Input.Reset(); PlayerPrefs.DeleteAll(); AudioListener.volume = 1f;
            DG.Tweening.DOTween.Clear(); XInputDotNetPure.GamePad.Reset();
        }

        /// <summary>A prefab: an asset object whose scripts run only in its clones.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        public static void Run(float seconds) { for (int i = 0, n = (int)Math.Ceiling(seconds / 0.02f - 1e-4); i < n; i++) Frame(); }
        public static void Frame(int count) { for (int i = 0; i < count; i++) Frame(); }

        /// <summary>One frame of 0.02 s, scaled by Time.timeScale.</summary>
        public static void Frame()
        {
            inFrame = true;
            Input.BeginFrame();
            AwakePending();
            // Every frame here lasts 0.02 s times timeScale and runs exactly one FixedUpdate pass.
            // Unity's frames vary in length and may run zero or several fixed steps each.
            float dt = 0.02f * Time.timeScale;
            frame++;
            if (Time.timeScale > 0) time += dt;
            Time.deltaTime = dt;
            StartPending();
            if (Time.timeScale > 0)
            {
                foreach (var mb in Runnable()) if (mb.started) Call(mb, "FixedUpdate");
                foreach (var rb in Live<Rigidbody2D>()) rb.Step(dt);
                Resume(c => c.waitingOn is WaitForFixedUpdate);
            }
            StartPending();
            foreach (var mb in Runnable()) if (mb.started) Call(mb, "Update");
            Resume(c => c.waitingOn == null ? c.resumeFrame <= frame
                : c.waitingOn is WaitForSeconds ? c.resumeAt <= time + 1e-6
                : c.waitingOn is CustomYieldInstruction y ? !y.keepWaiting
                : c.waitingOn is Coroutine o ? o.done
                : !(c.waitingOn is WaitForFixedUpdate));
            foreach (var inv in invokes.Where(i => i.at <= time + 1e-6).ToList())
            {
                invokes.Remove(inv);
                if (inv.mb == null) continue;
                if (inv.repeat >= 0) invokes.Add((inv.mb, inv.method, inv.at + Math.Max(inv.repeat, 0.02f), inv.repeat));
                Message(inv.mb, inv.method, null);
            }
            foreach (var mb in Runnable()) if (mb.started) Call(mb, "LateUpdate");
            DG.Tweening.DOTween.ManualUpdate(dt);
            foreach (var d in destroys.Where(d => d.at <= time + 1e-6).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            inFrame = false;
            Input.EndFrame();
            if (sceneToLoad != null)
            {
                var name = sceneToLoad; sceneToLoad = null;
                foreach (var go in objects.Where(g => g.transform.parent == null && !g.isAsset && !g.keptOnLoad).ToList()) DestroyNow(go);
                SceneManager.Loaded(name);
            }
        }

        // Start runs before a behaviour's first FixedUpdate and before its first Update.
        static void StartPending()
        {
            foreach (var mb in Runnable().Where(m => !m.started).ToList())
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Message(mb, "Start", null); }
        }

        static List<MonoBehaviour> Runnable() => behaviours.Where(m => !m.destroyed && m.isActiveAndEnabled && m.awoken).ToList();

        static void AwakePending()
        {
            while (pendingAwake.Count > 0)
            {
                var list = pendingAwake.ToList(); pendingAwake.Clear();
                foreach (var mb in list) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>
        /// Outside a frame, a new behaviour gets Awake and OnEnable only at the start of the next
        /// Frame. Unity calls both inside AddComponent or Instantiate when the object is active.
        /// </summary>
        internal static void Created(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (mb.gameObject.IsAsset) return;
            if (inFrame) { if (mb.gameObject.activeInHierarchy) Wake(mb); }
            else pendingAwake.Add(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake", null); }
            if (!mb.destroyed && mb.isActiveAndEnabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Message(mb, "OnEnable", null); }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.IsAsset) return;
            var mbs = go.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m.gameObject.activeInHierarchy == nowActive).ToList();
            foreach (var mb in mbs)
            {
                if (nowActive)
                {
                    // In the same way, activating an object outside a frame defers a first Awake
                    // to the next Frame, whereas Unity runs it during SetActive.
                    if (!inFrame && !mb.awoken) { if (!pendingAwake.Contains(mb)) pendingAwake.Add(mb); }
                    else Wake(mb);
                }
                else
                {
                    StopCoroutines(c => c.owner == mb);
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Message(mb, "OnDisable", null); }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.onEnableCalled) { mb.onEnableCalled = true; Message(mb, "OnEnable", null); }
            else if (!mb.enabled && mb.onEnableCalled) { mb.onEnableCalled = false; Message(mb, "OnDisable", null); }
        }

        internal static IEnumerable<T> Live<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return objects.Where(g => !g.destroyed && g.activeInHierarchy && !g.IsAsset).Cast<T>().ToList();
            return objects.Where(g => !g.destroyed && g.activeInHierarchy && !g.IsAsset)
                .SelectMany(g => g.components).Where(c => !c.destroyed && c is T).Cast<T>().ToList();
        }

        internal static GameObject[] Roots() => objects.Where(g => !g.destroyed && !g.isAsset && g.transform.parent == null).ToArray();

        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            foreach (var go in objects)
            {
                if (go.destroyed || go.IsAsset || !go.activeInHierarchy || go.name != parts[^1]) continue;
                var t = go.transform; int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (!rooted || t.parent == null)) return go;
            }
            return null;
        }

        // Messages: found by name through the class and its bases, private ones too; an IEnumerator runs as a coroutine.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methodCache[(type, name)] = m;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            if (!mb.destroyed && mb.isActiveAndEnabled) Message(mb, name, null);
        }

        internal static void Message(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null || mb.destroyed) return;
            object result;
            try { result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null || owner == null || !owner.gameObject.activeInHierarchy)
            {
                // Unity reports this case as an error rather than a warning.
                Debug.LogWarning("Coroutine couldn't be started because the game object is inactive");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch { Finish(c); throw; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && (other.done || other == c)) continue;
                c.waitingOn = y;
                c.resumeFrame = frame + 1;
                if (y is WaitForSeconds w) c.resumeAt = time + w.seconds;
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                return;
            }
        }

        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner == null) { Finish(c); continue; }
                if (ready(c)) Advance(c);
            }
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(which).ToList()) Finish(c);
        }

        internal static void Invoke(MonoBehaviour mb, string method, float delay, float repeat) => invokes.Add((mb, method, time + delay, repeat));
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));

        // Destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            // Objects that are neither GameObjects nor Components are marked destroyed at once and
            // the delay is ignored. Unity defers every Destroy until at least the end of the
            // current frame.
            if (obj is GameObject || obj is Component) destroys.Add((obj, time + delay));
            else obj.destroyed = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Teardown(c);
                c.gameObject.components.Remove(c);
                return;
            }
            if (!(obj is GameObject go)) { obj.destroyed = true; return; }
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (var comp in go.components.ToList()) Teardown(comp);
            go.destroyed = true;
            go.transform.parentT?.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void Teardown(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(x => x.owner == mb);
                CancelInvoke(mb, null);
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Message(mb, "OnDisable", null); }
                if (mb.awoken) Message(mb, "OnDestroy", null);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // Instantiate: clones the hierarchy with its components and field values; references into the original point at the clone.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            bool wasInFrame = inFrame;
            GameObject CopyTree(GameObject g, Transform newParent)
            {
                var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer };
                copy.activeSelfFlag = g.activeSelfFlag;
                map[g] = copy;
                copy.components.Clear();
                foreach (var comp in g.components)
                {
                    var cc = (Component)CloneShallow(comp);
                    cc.gameObject = copy;
                    copy.components.Add(cc);
                    map[comp] = cc;
                    pairs.Add((comp, cc));
                }
                var t = copy.transform;
                t.children = new List<Transform>(); t.parentT = newParent; newParent?.children.Add(t);
                foreach (var ch in g.transform.children) CopyTree(ch.gameObject, t);
                return copy;
            }
            var root = CopyTree(srcGo, null);
            root.name = srcGo.name + "(Clone)";
            foreach (var (_, to) in pairs) Remap(to, map);
            var rt = root.transform;
            if (parent != null) { rt.parentT = parent; parent.children.Add(rt); if (position == null) { rt.localPosition = srcGo.transform.localPosition; } }
            if (position != null) rt.position = position.Value;
            if (rotation != null) rt.rotation = rotation.Value;
            foreach (var (_, to) in pairs) if (to is MonoBehaviour mb) Created(mb);
            return (Object)map[original];
        }

        static object CloneShallow(Component c)
        {
            // MemberwiseClone copies every field, private and non-serialized ones included.
            // Unity's Instantiate copies only serialized fields.
            var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
            if (copy is MonoBehaviour mb) { mb.awoken = mb.started = mb.onEnableCalled = false; }
            if (copy is Renderer r) r.ownMaterial = null;
            // The engine's own collections (played clips, animator parameters) belong to each clone.
            for (var t = c.GetType(); t != null; t = t.BaseType)
                if (t.Assembly == typeof(Host).Assembly)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(copy) is ICollection coll && f.FieldType.IsGenericType) f.SetValue(copy, Activator.CreateInstance(f.FieldType, coll));
            return copy;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var t = c.GetType(); t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v == null) continue;
                    if (v is Object && map.TryGetValue(v, out var m)) f.SetValue(c, m);
                    else if (v is Array arr && !(v is string))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) is object e && map.TryGetValue(e, out var me)) copy.SetValue(me, i);
                        f.SetValue(c, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list) copy.Add(e != null && map.TryGetValue(e, out var me) ? me : e);
                        f.SetValue(c, copy);
                    }
                }
        }
    }
}
