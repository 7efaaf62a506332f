// Engine stand-in (not Unity): the host's side of the engine. Scene building with Awake held until
// the scene is set, the frame (input edges, Start, fixed steps with physics, Update, routines,
// animators, agents, sound and cameras, destroys and scene loads), messages found by name,
// routines and Instantiate. Members marked host-only are for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        /// <summary>Host-only: the length of one frame, in seconds.</summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> s_Objects = new();
        static readonly List<Component> s_HeldAwake = new();
        static readonly List<Coroutine> s_Routines = new();
        static readonly List<(Object target, float dueTime)> s_Destroys = new();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new();
        static bool s_Building;
        static float s_FixedAccumulator;
        internal static int frameCount;

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => s_Objects.Where(go => !go.destroyed && !go.IsPrefab).ToList();

        internal static IEnumerable<T> Live<T>() where T : Component =>
            SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        /// <summary>Host-only: builds a scene; every Awake waits until build returns, then runs in the order added.</summary>
        public static void Build(Action build)
        {
            s_Building = true;
            try { build(); }
            finally { s_Building = false; }
            var held = s_HeldAwake.ToList();
            s_HeldAwake.Clear();
            foreach (var c in held)
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.gameObject.IsPrefab) Awake(mb);
        }

        /// <summary>Host-only: destroys every object and clears the stand-in's static state.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            s_Objects.Clear(); s_HeldAwake.Clear(); s_Routines.Clear(); s_Destroys.Clear();
            s_FixedAccumulator = 0; frameCount = 0;
            Time.Reset(); Input.Reset(); Physics.Reset(); Physics2D.Reset(); SceneManager.Reset();
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
            Application.quitRequested = false; AudioListener.volume = 1;
            Random.InitState(1);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is not MonoBehaviour mb) return;
            if (s_Building) s_HeldAwake.Add(mb);
            else if (mb.gameObject.activeInHierarchy && !mb.gameObject.IsPrefab) Awake(mb);
        }

        internal static void AwakeHierarchy(GameObject root)
        {
            if (s_Building || root.IsPrefab) return;
            foreach (var go in root.Descendants().Where(g => g.activeInHierarchy).ToList())
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.awoken) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        /// <summary>Host-only: runs one frame of the given length.</summary>
        public static void Frame(float frameTime = FrameTime)
        {
            frameCount++;
            Input.NextFrame();

            // Start, for every enabled component of an active object that has not started.
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in Live<MonoBehaviour>())
                    if (mb.enabled && !mb.started && !mb.destroyed)
                    {
                        if (!mb.awoken) Awake(mb);
                        mb.started = any = true;
                        Send(mb, "Start");
                    }
            }

            Time.deltaTime = frameTime * Time.timeScale;
            Time.unscaledDeltaTime = frameTime;
            Time.time += Time.deltaTime;
            Time.unscaledTime += frameTime;

            s_FixedAccumulator += Time.deltaTime;
            // No cap on catching up: a long frame runs every fixed step it owes. Unity limits the
            // time one frame can feed into fixed steps by Time.maximumDeltaTime.
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                FixedStep();
            }

            foreach (var mb in Live<MonoBehaviour>())
                if (mb.enabled && mb.started && !mb.destroyed) Send(mb, "Update");

            ResumeRoutines(fixedStep: false);

            foreach (var a in Live<Animator>()) a.Advance(Time.deltaTime);
            foreach (var n in Live<AI.NavMeshAgent>()) n.Advance(Time.deltaTime);
            foreach (var s in Live<AudioSource>()) s.Advance(Time.deltaTime);
            foreach (var cam in Live<Camera>().Where(c => c.enabled))
                foreach (var mb in cam.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Send(mb, "OnRenderImage", new RenderTexture(), new RenderTexture());

            var due = s_Destroys.Where(d => d.dueTime <= Time.time).ToList();
            s_Destroys.RemoveAll(d => d.dueTime <= Time.time);
            foreach (var (target, _) in due) DestroyNow(target);

            SceneManager.ApplyPendingLoad();
        }

        /// <summary>Host-only: runs n frames.</summary>
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        static void FixedStep()
        {
            float frameDelta = Time.deltaTime;
            // Only deltaTime is switched for the fixed step, and Time.time keeps the frame's
            // value. Unity's Time.time inside FixedUpdate returns fixedTime.
            Time.deltaTime = Time.fixedDeltaTime;
            foreach (var mb in Live<MonoBehaviour>())
                if (mb.enabled && mb.started && !mb.destroyed) Send(mb, "FixedUpdate");
            // Routines waiting on WaitForFixedUpdate resume here, before the physics step. Unity
            // resumes them after the physics update and its trigger and collision messages.
            ResumeRoutines(fixedStep: true);
            Physics.Step(Time.fixedDeltaTime);
            Physics2D.Step(Time.fixedDeltaTime);
            Time.fixedTime += Time.fixedDeltaTime;
            Time.deltaTime = frameDelta;
        }

        internal static void ClearScene()
        {
            foreach (var go in s_Objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keptOnLoad).ToList())
                DestroyNow(go);
            s_Destroys.Clear();
        }

        // ---- messages -----------------------------------------------------------------------

        /// <summary>Calls the named message on one component, public or private; an exception ends only that call.</summary>
        public static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var method = FindMethod(mb.GetType(), message, args.Select(a => a?.GetType()).ToArray());
            if (method == null) return;
            try { method.Invoke(mb, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        }

        static MethodInfo FindMethod(Type type, string name, Type[] argTypes)
        {
            var key = (type, name + ":" + string.Join(",", argTypes.Select(t => t?.Name)));
            if (s_Methods.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && Fits(m.GetParameters(), argTypes));
            return s_Methods[key] = found;
        }

        static bool Fits(ParameterInfo[] ps, Type[] args) =>
            ps.Length == 0 || (ps.Length == args.Length && ps.Zip(args).All(p => p.Second == null || p.First.ParameterType.IsAssignableFrom(p.Second)));

        internal static void Report(Exception e) => Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");

        // ---- routines -----------------------------------------------------------------------

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            // A routine started on an inactive object comes back already done, with nothing
            // reported. Unity logs an error when a coroutine is started on an inactive object.
            if (routine == null || !owner.gameObject.activeInHierarchy) { co.done = true; return co; }
            co.stack.Push(routine);
            s_Routines.Add(co);
            Run(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (var co in s_Routines.Where(c => c.owner == (object)owner)) co.stopped = true;
        }

        internal static void StopRoutines(GameObject root)
        {
            var owners = root.Descendants().SelectMany(g => g.components).ToHashSet();
            foreach (var co in s_Routines.Where(c => owners.Contains(c.owner))) co.stopped = true;
        }

        static bool Alive(Coroutine co) =>
            !co.stopped && !co.done && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy;

        static void ResumeRoutines(bool fixedStep)
        {
            foreach (var co in s_Routines.ToList())
            {
                if (!Alive(co)) continue;
                bool ready = co.wait switch
                {
                    WaitForFixedUpdate => fixedStep,
                    _ when fixedStep => false,
                    float until => Time.time >= until - 1e-6f && frameCount > co.waitFrame,
                    Coroutine other => other.done || other.stopped,
                    _ => frameCount > co.waitFrame,
                };
                if (ready) Run(co);
            }
            s_Routines.RemoveAll(co => !Alive(co));
        }

        static void Run(Coroutine co)
        {
            try
            {
                while (co.stack.Count > 0)
                {
                    if (!Alive(co)) return;
                    var top = co.stack.Peek();
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        continue;
                    }
                    var current = top is CustomYieldInstruction ? null : top.Current;
                    switch (current)
                    {
                        case IEnumerator nested:
                            co.stack.Push(nested);
                            continue;
                        case WaitForSeconds w:
                            co.wait = Time.time + w.seconds;
                            break;
                        case Coroutine other when !other.done && !other.stopped:
                            co.wait = other;
                            break;
                        case Coroutine:
                            continue;
                        default:
                            co.wait = current as WaitForFixedUpdate;
                            break;
                    }
                    co.waitFrame = frameCount;
                    return;
                }
                co.done = true;
            }
            catch (Exception e)
            {
                co.done = true;
                Report(e);
            }
        }

        // ---- destroy and instantiate ----------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is null) return;
            s_Destroys.Add((obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in go.Descendants().ToList())
                {
                    StopRoutines(g);
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                s_Objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c && c is not Transform)
            {
                if (c is MonoBehaviour mb) StopRoutines(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var sourceGo = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(sourceGo, map);
            copy.name = sourceGo.name + "(Clone)";
            copy.prefab = false;
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var (from, to) in map.Where(p => p.Key is Component and not Transform).ToList())
                CopyFields((Component)from, (Component)to, map);
            if (!s_Building && copy.activeInHierarchy)
                foreach (var mb in copy.Descendants().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                    Awake(mb);
            else if (s_Building)
                s_HeldAwake.AddRange(copy.Descendants().SelectMany(g => g.components).OfType<MonoBehaviour>());
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true)!;
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            if (source.transform is RectTransform)
            {
                var rt = new RectTransform { gameObject = go };
                rt.sizeDelta = ((RectTransform)source.transform).sizeDelta;
                go.components[0] = rt;
                map[source.transform] = rt;
            }
            var t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool standIn = from.GetType().Assembly == typeof(StandIn).Assembly;
            for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        /// <summary>
        /// Only Object references, and arrays or generic lists of Objects, get new instances. Any
        /// other value stays shared with the original, such as a list of numbers or a serializable
        /// class instance. Unity's Instantiate gives the copy its own serialized data.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out var mapped):
                    return mapped;
                case Array array when array.GetType().GetElementType()!.IsSubclassOf(typeof(Object)):
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list when list.GetType().IsGenericType && list.GetType().GetGenericArguments()[0].IsSubclassOf(typeof(Object)):
                    var newList = (IList)Activator.CreateInstance(list.GetType())!;
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                default:
                    return value;
            }
        }
    }
}
