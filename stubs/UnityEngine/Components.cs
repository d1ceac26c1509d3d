// Stand-in for Unity's built-in components: Camera, SpriteRenderer, ParticleSystem, AudioSource, 2D physics, Animator, and the audio mixer (engine not available here).
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera tagged "MainCamera" on an active object of a loaded scene.
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.comps)
                {
                    if (c is Camera cam && !cam.IsDead && cam.enabled && cam.go.activeInHierarchy && cam.CompareTag("MainCamera") && !cam.go.Root.unloaded)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Always maps as an unrotated orthographic camera and ignores perspective and the viewport
        /// rect, unlike Unity; e.g. viewport (1, 1) with size 5 and aspect 2 lands 10 right of and
        /// 5 above the camera.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (position.x * 2f - 1f) * w, c.y + (position.y * 2f - 1f) * h, c.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
    }

    public class SpriteRenderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object
    {
    }

    // Nothing is drawn, and no system has bursts.
    public class ParticleSystem : Component
    {
        public EmissionModule emission => new EmissionModule();
        public void Play() { }
        public void Emit(int count) { }

        public struct EmissionModule
        {
            public int burstCount => 0;
            public int GetBursts(Burst[] bursts) => 0;
        }

        public struct Burst
        {
            public short minCount;
            public short maxCount;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }
        private bool paused;

        /// <summary>
        /// isPlaying stays true until Stop or Pause, since no clip ever ends here; in Unity a
        /// non-looping source stops when its clip finishes.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            paused = false;
        }

        public void Stop() => isPlaying = paused = false;

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;
    }

    // Moves its transform by velocity * deltaTime in the physics phase; no forces, no gravity.
    public class Rigidbody2D : Component
    {
        [field: SerializeField] public Vector2 velocity { get; set; }

        public Vector2 position => new Vector2(transform.position.x, transform.position.y);
    }

    // No curves: a trigger's clip is a list of event methods sent (SendMessage) on the next frame, then the state is "Idle" again.
    public class Animator : Behaviour
    {
        [SerializeField] private Dictionary<string, string[]> clips = new Dictionary<string, string[]>();
        [SerializeField] private Dictionary<string, float> floats = new Dictionary<string, float>();
        private string state = "Idle", pending;
        private int due;

        public void AddClip(string trigger, string[] events) => clips[trigger] = events;
        public void SetTrigger(string name) => Trigger(name, true);
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        internal void Trigger(string name, bool setState)
        {
            if (setState || clips.ContainsKey(name))
            {
                pending = name;
                due = Engine.frame + 1;
                state = setState ? name : state;
            }
        }

        internal void PlayDue(int frame)
        {
            if (pending == null || due > frame)
            {
                return;
            }
            string played = pending;
            pending = null;
            if (clips.TryGetValue(played, out string[] events))
            {
                foreach (string e in events)
                {
                    if (!IsDead)
                    {
                        go.SendMessage(e);
                    }
                }
            }
            if (pending == null)
            {
                state = "Idle";
            }
        }

        internal void Rewind()
        {
            pending = null;
            state = "Idle";
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name) => name == state;
        /// <summary>
        /// The tag is compared with the state's name, since states here have no tags; Unity checks
        /// the state's own tag.
        /// </summary>
        public bool IsTag(string tag) => tag == state;
    }
}

namespace UnityEngine.Audio
{
    // Nothing is heard: snapshots and parameters are not kept.
    public class AudioMixer : Object
    {
        /// <summary>
        /// Any name gives a fresh snapshot and SetFloat always returns true; Unity gives null for
        /// an unknown snapshot and false for a parameter that is not exposed.
        /// </summary>
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot();
        public bool SetFloat(string name, float value) => true;
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) { }
    }

    public class AudioMixerGroup : Object
    {
    }
}
