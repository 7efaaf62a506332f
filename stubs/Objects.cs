// Engine stand-in (not Unity): objects, game objects, components and transforms, written from
// ../shared/engine-stand-in.md and the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        [NonSerialized] readonly int id = ++s_NextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && IsNull(this);
        public override int GetHashCode() => id;
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => StandIn.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => StandIn.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            StandIn.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            StandIn.Clone(original, parent, position, rotation);

        public static void Destroy(Object obj, float t = 0) => StandIn.ScheduleDestroy(obj, t);
        /// <summary>
        /// A child object marks its root as kept in this stub, unlike Unity, which only accepts
        /// root objects and warns when given a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : class => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : class =>
            StandIn.SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new();
        [NonSerialized] internal bool keptOnLoad;
        /// <summary>Host-only: a template that takes no part in the scene; Instantiate makes scene objects of it.</summary>
        [NonSerialized] public bool prefab;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            StandIn.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        internal bool IsPrefab => transform.root.gameObject.prefab;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) StandIn.AwakeHierarchy(this);
            else StandIn.StopRoutines(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true)!;
            c.gameObject = this;
            if (c is Transform t) { ReplaceTransform(t); return t; }
            components.Add(c);
            StandIn.ComponentAdded(c);
            return c;
        }

        void ReplaceTransform(Transform t)
        {
            var old = transform;
            t.CopyPlacement(old);
            components[0] = t;
            foreach (var child in t.children) child.parentTransform = t;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Descendants().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        /// <summary>
        /// GetComponentInParent looks at inactive objects too in this stub, unlike Unity, whose
        /// overload without includeInactive returns only components on active GameObjects.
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

        internal IEnumerable<GameObject> Descendants()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var go in child.gameObject.Descendants())
                    yield return go;
        }

        /// <summary>
        /// The whole name is compared here, so a path such as "Parent/Child" finds nothing in this
        /// stub, unlike Unity, whose Find walks a path separated by slashes.
        /// </summary>
        public static GameObject Find(string name) => StandIn.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        /// <summary>
        /// A tag that is not defined simply gives null in this stub, unlike Unity, which throws a
        /// UnityException for an unknown tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) => StandIn.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string t) => owner.tag == t;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Since enabled is a plain field, setting it runs no code in this stub, unlike Unity,
        /// which calls OnEnable or OnDisable when a Behaviour is switched.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => StandIn.StartRoutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void StopAllCoroutines() => StandIn.StopRoutines(this);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// CreateInstance here only constructs the object, unlike Unity, which also calls Awake and
        /// OnEnable on the new ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true)!;
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 scale = Vector3.one;

        internal void CopyPlacement(Transform other)
        {
            localPos = other.localPos; localRot = other.localRot; scale = other.scale;
            parentTransform = other.parentTransform;
            children.AddRange(other.children);
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale);

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPos + localRot * Vector3.Scale(scale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRot) * (inParent - localPos);
            return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>
        /// With worldPositionStays only position and rotation are kept; the local scale is left as
        /// it was, unlike Unity, which also adjusts localScale to keep the world scale.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position);
        public void LookAt(Transform target) => LookAt(target.position);

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.World) rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            else localRot = localRot * Quaternion.AngleAxis(angle, axis);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.World) rotation = Quaternion.Euler(eulers) * rotation;
            else localRot = localRot * Quaternion.Euler(eulers);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new(100, 100);
        /// <summary>
        /// The value goes straight into localPosition, ignoring anchors, unlike Unity, where
        /// anchoredPosition is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// The rect is always centred on the local origin, as with a pivot of (0.5, 0.5); Unity
        /// places it by the RectTransform's pivot, which this stub lacks.
        /// </summary>
        public Rect rect => new(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new();
        internal MonoBehaviour owner;
        internal bool stopped, done;
        internal object wait;
        internal int waitFrame;
        internal Coroutine() { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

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

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
}
