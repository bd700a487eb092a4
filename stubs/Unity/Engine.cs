// Stand-in for the Unity engine (no graphics, no sound): the player loop that host/ drives. It wakes
// objects, runs frames (Starts, Updates, coroutines, invokes, tweens, triggers, destroys, scene loads)
// and sends the scripts' messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step, unlike Unity, whose frame time varies;
        /// there is also no separate fixed physics step.
        /// </summary>
        public const float deltaTime = 1f / 60;
        public static float time;
        public static int frame;
        public static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> pendingDestroy = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string activeScene = string.Empty;
        static string pendingScene;
        // Exceptions thrown by scripts: Unity logs them and goes on with the frame.
        public static List<Exception> errors = new List<Exception>();

        internal class Invocation
        {
            public MonoBehaviour owner; public string method; public float at, rate;
            public Invocation(MonoBehaviour owner, string method, float at, float rate) { this.owner = owner; this.method = method; this.at = at; this.rate = rate; }
        }
        internal class Routine
        {
            public MonoBehaviour owner; public IEnumerator steps;
            public object wait; public float since; public int frame;
        }

        public static void Reset()
        {
            time = 0; frame = 0; activeScene = string.Empty; pendingScene = null;
            roots.Clear(); pendingDestroy.Clear(); routines.Clear(); invokes.Clear(); contacts.Clear(); scenes.Clear(); errors.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Input.Release();
        }

        public static bool IsLive(GameObject go)
        {
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            return !go.destroyed && roots.Contains(go);
        }
        // Every live object, parents before children; only active ones when asked.
        public static IEnumerable<GameObject> LiveObjects(bool activeOnly)
        {
            Stack<GameObject> todo = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) todo.Push(roots[i]);
            while (todo.Count > 0)
            {
                GameObject go = todo.Pop();
                if (activeOnly && !go.activeSelf) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) todo.Push(go.transform.children[i].gameObject);
            }
        }
        static List<T> Live<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in LiveObjects(true)) list.AddRange(go.GetComponents<T>());
            return list;
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            // A message is a method of that name with no parameters, or only the message's one.
            for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) m = mi;
            return methods[(type, name)] = m;
        }
        public static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = Method(c.GetType(), message);
            if (m == null) return;
            if (!Call(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : args))) Console.WriteLine("  in " + c.GetType().Name + "." + message);
        }
        static bool Call(Action a)
        {
            try { a(); return true; }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                errors.Add(e);
                Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
                return false;
            }
        }

        // Awake (once, even for a disabled script) and OnEnable for an object that becomes active.
        internal static void Activate(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
                if (c is Behaviour && ((Behaviour)c).enabled && go.activeInHierarchy) Send(c, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }
        internal static void Deactivate(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
                if (c.awoken && c is Behaviour && ((Behaviour)c).enabled) Send(c, "OnDisable");
            routines.RemoveAll(r => r.owner.gameObject == go);
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            if (parent != null) { copy.transform._parent = parent; parent.children.Add(copy.transform); }
            // References from a script to parts of the copied hierarchy point at the copies.
            foreach (Object o in map.Values)
            {
                if (!(o is MonoBehaviour)) continue;
                // Only public instance fields that hold an object directly are remapped, whereas
                // Unity's Instantiate also remaps private serialized fields.
                foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    Object v = f.GetValue(o) as Object, to;
                    if (!ReferenceEquals(v, null) && map.TryGetValue(v, out to)) f.SetValue(o, to);
                }
            }
            return copy;
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject();
            go.name = src.name; go.tag = src.tag; go.active = src.active;
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component copy = c.Copy();
                copy.awoken = false; copy.started = false; copy.destroyed = false;
                go.AddComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform._parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        // The first step runs at once, as in Unity; the rest in the frames' coroutine phase.
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            Routine r = new Routine { owner = owner, steps = e };
            routines.Add(r);
            Step(r);
            // The returned Coroutine is empty, so a routine that yields it resumes on the next
            // frame and does not wait for the started routine to finish, unlike Unity.
            return new Coroutine();
        }
        static void Step(Routine r)
        {
            bool more = false;
            if (!Call(() => more = r.steps.MoveNext()) || !more) { routines.Remove(r); return; }
            r.wait = r.steps.Current; r.since = time; r.frame = frame;
        }
        static bool Ready(Routine r)
        {
            if (frame <= r.frame) return false;
            if (r.wait is WaitForSeconds) return time - r.since >= ((WaitForSeconds)r.wait).seconds - 1e-4f;
            if (r.wait is WWW) return ((WWW)r.wait).isDone;
            return true;
        }

        public static void LoadScene(string name) { pendingScene = name; }

        public static void Frame()
        {
            frame++;
            time += deltaTime;
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.enabled && b.awoken && !b.started && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.enabled && b.started && b.gameObject.activeInHierarchy && !b.destroyed) Send(b, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (routines.Contains(r) && Ready(r)) Step(r);
            }
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (!invokes.Contains(i) || time < i.at - 1e-4f) continue;
                if (i.rate < 0) invokes.Remove(i); else i.at += i.rate;
                MethodInfo m = Method(i.owner.GetType(), i.method);
                if (m != null) Call(() => m.Invoke(i.owner, null));
            }
            DG.Tweening.DOTween.Step(deltaTime);
            // Trigger messages are sent here, after Update, coroutines and invokes, whereas Unity
            // runs its physics step and trigger messages before Update.
            Triggers();
            foreach (GameObject go in pendingDestroy.ToArray()) DestroyNow(go);
            pendingDestroy.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in roots.ToArray()) if (!go.dontDestroy) DestroyNow(go);
                BuildScene(name);
            }
        }

        // Builds a registered scene, then wakes its new objects in build order.
        public static void BuildScene(string name)
        {
            activeScene = name;
            int first = roots.Count;
            scenes[name]();
            foreach (GameObject go in roots.GetRange(first, roots.Count - first)) Activate(go);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy && IsLive(go)) Deactivate(go);
            MarkDestroyed(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else roots.Remove(go);
        }
        static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.components) if (c.awoken) Send(c, "OnDestroy");
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            routines.RemoveAll(r => r.owner.gameObject == go);
            invokes.RemoveAll(i => i.owner.gameObject == go);
        }

        // Every enabled collider of an object with a Rigidbody against every other enabled collider.
        static void Triggers()
        {
            // There is no isTrigger flag, so every overlapping pair gets trigger messages, whereas
            // Unity sends them only when one of the two colliders is a trigger.
            List<Collider> all = Live<Collider>().FindAll(c => c.enabled);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                if (a.GetComponent<Rigidbody>() == null) continue;
                foreach (Collider b in all)
                    if (b.gameObject != a.gameObject && Overlap(a, b)) now.Add((a, b));
            }
            foreach ((Collider, Collider) pair in contacts)
            {
                if (now.Contains(pair)) continue;
                Collider a = pair.Item1, b = pair.Item2;
                // A collider disabled or destroyed while touching sends no exit.
                if (a.destroyed || b.destroyed || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                Message(a, b, "OnTriggerExit");
            }
            foreach ((Collider, Collider) pair in now)
                if (!contacts.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed && pair.Item1.enabled && pair.Item2.enabled)
                    Message(pair.Item1, pair.Item2, "OnTriggerEnter");
            contacts = now;
        }
        static void Message(Collider a, Collider b, string message)
        {
            // Only enabled scripts get trigger messages here, whereas Unity sends them to disabled
            // scripts too.
            foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>()) if (m.enabled) Send(m, message, b);
            foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>()) if (m.enabled) Send(m, message, a);
        }
        // A sphere against a box in the box's own turned frame.
        static bool Overlap(Collider a, Collider b)
        {
            SphereCollider s = a as SphereCollider ?? b as SphereCollider;
            BoxCollider box = b as BoxCollider ?? a as BoxCollider;
            // Only a sphere against a box can touch, so two boxes or two spheres never overlap
            // here, unlike Unity.
            if (s == null || box == null) return false;
            Vector3 ss = s.transform.lossyScale;
            float r = s.radius * Math.Max(Math.Abs(ss.x), Math.Max(Math.Abs(ss.y), Math.Abs(ss.z)));
            Transform t = box.transform;
            Vector3 scale = t.lossyScale;
            Vector3 d = Transform.Yaw(-t.yaw, s.transform.position - t.position);
            Vector3 c = Vector3.Scale(box.center, scale), h = Vector3.Scale(box.size, scale) * 0.5f;
            float dx = Gap(d.x - c.x, h.x), dy = Gap(d.y - c.y, h.y), dz = Gap(d.z - c.z, h.z);
            return dx * dx + dy * dy + dz * dz <= r * r;
        }
        static float Gap(float v, float half) { half = Math.Abs(half); return v > half ? v - half : v < -half ? -half - v : 0; }
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
