// Stand-in for Unity's built-in components: colliders with a box raycast (no physics
// simulation), Rigidbody, WheelCollider, Camera, renderers, particle systems, audio, sprites and
// the attributes the scripts use.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public class WheelCollider : Collider
    {
        public float brakeTorque;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    /// <summary>What the host hands to OnCollisionEnter: the contact points of one hit.</summary>
    public class Collision
    {
        public ContactPoint[] contacts { get; }
        public Collision(params Vector3[] points) { contacts = points.Select(p => new ContactPoint { point = p }).ToArray(); }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider (an axis-aligned world box) on a layer in the mask; a box that holds the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                // Each box is tested as axis-aligned in world space with only its scale applied,
                // so a rotated transform does not turn it, and colliders other than BoxCollider
                // are never hit, unlike Unity, which casts against every collider type along its
                // oriented shape.
                var center = box.transform.TransformPoint(box.center);
                var s = Vector3.Scale(box.size, box.transform.lossyScale);
                var extents = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
                if (Enter(ray, center - extents, center + extents, out float distance) && distance <= maxDistance
                    && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { distance = distance, point = ray.GetPoint(distance) };
                }
            }
            return found;
        }

        static bool Enter(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0; return false; }
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            distance = near;
            return near <= far && near >= 0;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>The mesh's box in local space; bounds is its world box.</summary>
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds
        {
            get
            {
                // Rotation is ignored here, because the local box is only scaled and moved, unlike
                // Unity, whose world bounds grow to enclose the rotated mesh.
                var s = Vector3.Scale(localBounds.size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(localBounds.center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool enableEmission;
        public float emissionRate, startSpeed, startSize;
    }

    /// <summary>A blank placeholder for art.</summary>
    public class Sprite : Object
    {
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => (float)samples / frequency;

        /// <summary>A silent clip of the given length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    /// <summary>No sound is made: a clip counts as playing for its length in real time, or until stopped when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public AudioClip clip;
        AudioClip playing, oneShot;
        bool playingLoops;
        float playStart, oneShotStart;

        /// <summary>The clip last started by Play or PlayOneShot.</summary>
        public AudioClip playedClip { get; private set; }

        public bool isPlaying =>
            (playing != null && (playingLoops || Time.unscaledTime < playStart + playing.length))
            || (oneShot != null && Time.unscaledTime < oneShotStart + oneShot.length);

        public void Play()
        {
            if (clip == null) return;
            playedClip = playing = clip;
            playingLoops = loop;
            playStart = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip shot)
        {
            if (shot == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            playedClip = oneShot = shot;
            oneShotStart = Time.unscaledTime;
        }

        public void Stop() => playing = oneShot = null;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// These attribute constructors drop their arguments, unlike Unity's attributes, which keep
    /// them in fields such as RangeAttribute's min and max.
    /// </summary>
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
