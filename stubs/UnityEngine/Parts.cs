// Stand-in for the engine: the parts that only keep their state (animation, sound, sprites, particles, canvases)
// and the plain 2D physics parts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal readonly List<ClipEvent> events = new List<ClipEvent>();
        [NonSerialized] internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>A clip event set on this trigger sends its method to the object when the clip ends.</summary>
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            foreach (var clipEvent in events)
                if (clipEvent.trigger == name)
                    Engine.Schedule(clipEvent.seconds, () =>
                    {
                        if (this) Engine.SendToObject(gameObject, clipEvent.method);
                    });
        }

        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public int GetInteger(string name) => parameters.TryGetValue(name, out var value) ? (int)value : 0;

        internal sealed class ClipEvent
        {
            internal string trigger;
            internal float seconds;
            internal string method;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] internal bool playing;

        public AudioClip clip { get; set; }

        public float pitch { get; set; } = 1f;

        public void Play() => playing = true;

        /// <summary>
        /// Pause and Stop both only clear the flag, while in Unity Stop also rewinds, so a later
        /// Play starts from the beginning, and after Pause it resumes.
        /// </summary>
        public void Pause() => playing = false;

        public void Stop() => playing = false;
    }

    public class AudioClip : Object
    {
        internal float seconds;

        public float length => seconds;
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Behaviour
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1, 1, 1);

        public bool flipX { get; set; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] internal bool playing;
        internal float duration = 5f;

        public MainModule main => new MainModule(this);

        public void Play() => playing = true;

        public void Stop() => playing = false;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public float duration
            {
                get => system.duration;
                // A new duration is taken at any time here, while Unity refuses it while the
                // system is playing.
                set => system.duration = value;
            }
        }
    }

    public class Rigidbody : Component
    {
    }

    /// <summary>Moved by its velocity every frame of scaled time.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>A box turned with its object; the smallest upright box around it is tested, scale is not counted.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        public Vector2 offset { get; set; }

        internal bool Overlaps(BoxCollider2D other)
        {
            var (a, aHalf) = Bounds();
            var (b, bHalf) = other.Bounds();
            return Math.Abs(a.x - b.x) < aHalf.x + bHalf.x && Math.Abs(a.y - b.y) < aHalf.y + bHalf.y;
        }

        private (Vector2 center, Vector2 half) Bounds()
        {
            var turn = transform.rotation;
            var ex = turn * new Vector3(size.x / 2, 0, 0);
            var ey = turn * new Vector3(0, size.y / 2, 0);
            return (transform.position + turn * offset, new Vector2(Math.Abs(ex.x) + Math.Abs(ey.x), Math.Abs(ex.y) + Math.Abs(ey.y)));
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;

        public bool blocksRaycasts { get; set; } = true;

        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.Audio
{
    using System.Collections.Generic;

    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Always stores the value and returns true, while Unity returns false for a parameter the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}
