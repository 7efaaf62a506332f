// Engine stand-in (not Unity): animators with clip data from the host, sound, navigation, the
// screen (no renderer), UI fields, TextMeshPro and scene loading. Written from
// ../shared/engine-stand-in.md and the callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        /// <summary>
        /// Compares with the bare state name only. Unity also accepts the name prefixed with its
        /// layer.
        /// </summary>
        public bool IsName(string name) => state == name;
    }

    /// <summary>Host-only clip data: an animation event calls method on the animator's GameObject at time.</summary>
    public record AnimationEvent(string state, float time, string method);

    public class Animator : Behaviour
    {
        /// <summary>Host-only: the state the animator starts in.</summary>
        public string defaultState = "";
        /// <summary>Host-only: each state's length in seconds; others last 1 s.</summary>
        public Dictionary<string, float> lengths = new();
        /// <summary>Host-only: the animation events of the clips.</summary>
        public List<AnimationEvent> events = new();
        public float speed = 1;

        [NonSerialized] string current;
        [NonSerialized] float time;
        [NonSerialized] (string state, float time)? pending;
        [NonSerialized] public string lastTrigger;
        [NonSerialized] public readonly Dictionary<string, float> floats = new();

        public string CurrentState => current ?? defaultState;
        float Length(string state) => lengths.TryGetValue(state, out var l) ? l : 1;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            pending = (stateName, normalizedTime);

        /// <summary>
        /// layerIndex is ignored, so every layer reports the one state. Unity keeps a state per
        /// layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new() { state = CurrentState, normalizedTime = time, length = Length(CurrentState) };

        /// <summary>
        /// Only records the name, and no state change follows from it. In Unity a trigger drives
        /// the controller's transitions.
        /// </summary>
        public void SetTrigger(string name) => lastTrigger = name;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;

        internal void Advance(float deltaTime)
        {
            if (!enabled) return;
            float before = time;
            if (pending is var (state, start))
            {
                pending = null;
                time = float.IsNegativeInfinity(start) ? (state == CurrentState ? time : 0) : start;
                before = time - 1e-6f;
                current = state;
            }
            time += deltaTime * speed / Length(CurrentState);
            foreach (var e in events.Where(e => e.state == CurrentState && e.time > before && e.time <= time).ToList())
                foreach (var mb in gameObject.components.OfType<MonoBehaviour>().ToList())
                    StandIn.Send(mb, e.method);
        }
    }

    /// <summary>Legacy animation: enabled only.</summary>
    public class Animation : Behaviour { }

    public class AnimationClip : Object { }

    public class AudioClip : Object
    {
        public float length { get; }
        /// <summary>Host-only: a blank clip of the given length.</summary>
        public AudioClip(string name, float length = 1) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        [NonSerialized] float remaining;
        /// <summary>Host-only: the clips started on this source, in order.</summary>
        [NonSerialized] public readonly List<string> played = new();

        public bool isPlaying => remaining > 0;
        public void Play() => Start(clip);
        public void PlayOneShot(AudioClip oneShot) => Start(oneShot);

        void Start(AudioClip c)
        {
            if (c == null) return;
            played.Add(c.name);
            if (played.Count > 64) played.RemoveAt(0);
            remaining = Mathf.Max(remaining, c.length);
        }

        internal void Advance(float deltaTime) => remaining -= deltaTime;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => StandIn.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new();
        /// <summary>Host-only: a blank shader.</summary>
        public Shader(string name) { this.name = name; }
        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new();
        public Shader shader { get; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public void SetFloat(int id, float value) => floats[id] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
    }

    public class RenderTexture : Object { }

    public static class Graphics
    {
        /// <summary>Copies nothing: there is no renderer.</summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class Sprite : Object
    {
        public Rect rect { get; }
        /// <summary>Host-only: a blank sprite of the given size in pixels.</summary>
        public Sprite(string name, float width = 32, float height = 32) { this.name = name; rect = new Rect(0, 0, width, height); }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size = Vector2.one;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration { get; set; }
            public float startSpeed { get; set; }
        }

        /// <summary>Host-only: the length of the effect.</summary>
        public float duration = 1;
        [NonSerialized] public bool isPlaying;
        /// <summary>
        /// Each read builds a fresh copy holding only duration, so setting its properties changes
        /// nothing and startSpeed reads 0. Unity's module writes through to the system.
        /// </summary>
        public MainModule main => new() { duration = duration };
        /// <summary>
        /// isPlaying stays true for good here. In Unity a non-looping system stops once its effect
        /// has ended.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    /// <summary>Placeholder so that src/'s using line resolves.</summary>
    public class GridLayoutGroup { }
}

namespace UnityEngine.Tilemaps
{
    public class TilemapRenderer : Renderer { }
    public class TilemapCollider2D : Collider2D { }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    /// <summary>Moves its transform straight toward the destination while enabled.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        [NonSerialized] Vector3? target;

        public Vector3 destination { get => target ?? transform.position; set => target = value; }
        /// <summary>
        /// Always accepts the point and reports a complete path. Unity returns false and other
        /// statuses when no path on the NavMesh reaches it.
        /// </summary>
        public bool SetDestination(Vector3 point) { target = point; return true; }
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        /// <summary>
        /// A straight-line distance, where Unity measures along the path.
        /// </summary>
        public float remainingDistance => target.HasValue ? (target.Value - transform.position).magnitude : 0;

        internal void Advance(float deltaTime)
        {
            if (!enabled || !target.HasValue) return;
            var to = target.Value - transform.position;
            float step = speed * deltaTime;
            // Turns to face where it goes, as an agent does by default.
            var flat = new Vector3(to.x, 0, to.z);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
            transform.position = to.magnitude <= step ? target.Value : transform.position + to.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene s_Active;
        static string s_Pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_Active;
        public static void LoadScene(string sceneName) => s_Pending = sceneName;

        /// <summary>Host-only: names the scene the host builds first.</summary>
        public static void SetActiveScene(string sceneName) => s_Active = new Scene { name = sceneName };

        internal static void ApplyPendingLoad()
        {
            if (s_Pending == null) return;
            var name = s_Pending;
            s_Pending = null;
            StandIn.ClearScene();
            s_Active = new Scene { name = name };
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            s_Pending = null;
            s_Active = default;
            sceneLoaded = null;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
