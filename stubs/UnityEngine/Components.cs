// Stand-in for the Unity engine (not Unity's code): the physics, rendering, audio and device components that src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 Centre => transform.position + transform.rotation * center;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    /// <summary>
    /// Only sphere colliders are tested, unlike Unity, which casts against every collider type.
    /// </summary>
    public static class Physics
    {
        /// <summary>The nearest enabled sphere that the ray enters within maxDistance; one that holds the origin is passed over.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (var sphere in Engine.Colliders())
            {
                var offset = ray.origin - sphere.Centre;
                float b = Vector3.Dot(offset, ray.direction), c = offset.sqrMagnitude - sphere.radius * sphere.radius;
                if (c <= 0 || b * b - c < 0) continue;
                float distance = -b - MathF.Sqrt(b * b - c);
                if (distance >= 0 && distance <= maxDistance && (hitInfo.collider is null || distance < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = sphere, distance = distance };
            }
            return !(hitInfo.collider is null);
        }
    }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

    /// <summary>
    /// Does no simulation here: useGravity and constraints are only stored, whereas Unity's
    /// Rigidbody moves the object.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    /// <summary>
    /// Emits no particles: rateOverTime is only stored and MainModule is empty, unlike Unity's
    /// particle system.
    /// </summary>
    public class ParticleSystem : Component
    {
        float rate;

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }

        public struct MainModule { }
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera on the first active object tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    /// <summary>Remembers what it was told to play, for the example to show and tests to check.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] readonly List<string> played = new List<string>();

        /// <summary>
        /// Stays true once Play has been called, whereas Unity's turns false when the clip ends;
        /// Play here needs no clip and always returns true.
        /// </summary>
        public bool isPlaying => played.Count > 0;
        public int playCount => played.Count;

        public bool Play() => Play("");

        public bool Play(string animation)
        {
            played.Add(animation);
            Engine.Say(("animation " + name + " " + animation).TrimEnd(), gameObject);
            return true;
        }

        public bool IsPlaying(string name) => played.Contains(name);
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] int plays;

        /// <summary>
        /// Stays true after the first Play, unlike Unity, where it turns false when the clip
        /// finishes; no clip is needed.
        /// </summary>
        public bool isPlaying => plays > 0;
        public int playCount => plays;

        public void Play()
        {
            plays++;
            Engine.Say("sound " + name, gameObject);
        }
    }

    public class AudioClip : Object
    {
        internal float[] samples = new float[0];
        internal int frequency;

        public bool GetData(float[] data, int offsetSamples)
        {
            if (samples.Length == 0) return false;
            for (int i = 0; i < data.Length; i++) data[i] = samples[(offsetSamples + i) % samples.Length];
            return true;
        }
    }

    /// <summary>One stand-in device, which hears Engine.microphoneLevel as it records.</summary>
    public sealed class Microphone
    {
        static AudioClip clip;
        static double started;
        static long written;

        public static string[] devices => new[] { "Stand-in microphone" };

        /// <summary>A looping clip whose write position advances with unscaled time.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            clip = new AudioClip { samples = new float[lengthSec * frequency], frequency = frequency };
            started = Engine.clock;
            written = 0;
            return clip;
        }

        public static void End(string deviceName) => clip = null;

        public static int GetPosition(string deviceName) => clip == null ? 0 : (int)(written % clip.samples.Length);

        internal static void Record()
        {
            if (clip == null) return;
            for (long due = (long)((Engine.clock - started) * clip.frequency); written < due; written++)
                clip.samples[written % clip.samples.Length] = Engine.microphoneLevel;
        }
    }
}
