// Stands in for Unity's engine: renderers, particles, lights, audio and animators only keep their
// state; cameras project; colliders and rigidbodies take part in the physics queries.
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        [SerializeField]
        Material m_Material;
        bool instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        /// <summary>Like Unity, the first read gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!instanced && m_Material != null)
                    m_Material = new Material(m_Material);
                instanced = true;
                return m_Material;
            }
            set
            {
                m_Material = value;
                instanced = true;
            }
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField]
        Color m_StartColor = Color.white;
        [SerializeField]
        float m_Duration = 1;

        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule(this); } }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient { color = system.m_StartColor }; }
                set { system.m_StartColor = value.color; }
            }

            public float duration { get { return system.m_Duration; } }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
        }
    }

    public class Light : Behaviour
    {
        [SerializeField]
        float m_Intensity = 1;

        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        AudioClip m_Clip;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool isPlaying { get; private set; }
        /// <summary>The clip and volume of the last PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }
        public float lastVolumeScale { get; private set; }

        public void Play()
        {
            // The flag stays true until the host resets it, unlike Unity, where isPlaying turns
            // false once a non-looping clip reaches its end.
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            lastOneShot = clip;
            lastVolumeScale = volumeScale;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    /// <summary>A perspective camera over the vertical field of view and the screen size.</summary>
    public class Camera : Behaviour
    {
        [SerializeField]
        float m_FieldOfView = 60;

        public float fieldOfView { get { return m_FieldOfView; } }

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        float Focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + p.x / p.z * Focal, Screen.height / 2f + p.y / p.z * Focal, p.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var local = new Vector3(pos.x - Screen.width / 2f, pos.y - Screen.height / 2f, Focal);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        [SerializeField]
        bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual Vector3 Center { get { return transform.position; } }
        /// <summary>
        /// A collider of any type but SphereCollider counts here as a point at its object's
        /// position, unlike Unity, where every collider shape has a volume in the queries.
        /// </summary>
        internal virtual float Radius { get { return 0; } }

        internal bool Overlaps(Vector3 center, float radius)
        {
            return (Center - center).sqrMagnitude < (Radius + radius) * (Radius + radius);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField]
        Vector3 m_Center;
        [SerializeField]
        float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Vector3 Center { get { return transform.TransformPoint(m_Center); } }

        internal override float Radius
        {
            get
            {
                var s = transform.lossyScale;
                return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Rigidbody : Component
    {
        [SerializeField]
        bool m_IsKinematic;
        [SerializeField]
        float m_MaxAngularVelocity = 7;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = value; } }
        public Vector3 angularVelocity { get; set; }

        /// <summary>An angular acceleration in local space, applied over this frame.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // The mode is ignored and every call acts as ForceMode.Acceleration over
            // Time.deltaTime, unlike Unity, where ForceMode.Force is divided by the inertia tensor
            // and applied at the physics step.
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + transform.rotation * torque * Time.deltaTime, maxAngularVelocity);
        }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public static class Physics
    {
        static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction query)
        {
            return Engine.components.OfType<Collider>().Where(c => c.enabled && Engine.Live(c)
                && (layerMask & 1 << c.gameObject.layer) != 0 && !(c.isTrigger && query == QueryTriggerInteraction.Ignore));
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Query(layerMask, queryTriggerInteraction).Where(c => c.Overlaps(position, radius)).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            int count = 0;
            foreach (var c in OverlapSphere(position, radius, layerMask, QueryTriggerInteraction.UseGlobal).Take(results.Length))
                results[count++] = c;
            return count;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            // Only collider and distance are filled in this stub, unlike Unity, which also gives
            // the hit point and normal.
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var c in Query(layerMask, queryTriggerInteraction))
            {
                var oc = ray.origin - c.Center;
                float b = Vector3.Dot(oc, ray.direction), disc = b * b - oc.sqrMagnitude + c.Radius * c.Radius;
                if (disc < 0)
                    continue;
                float t = -b - (float)Math.Sqrt(disc);
                // When the origin lies inside a sphere, the far side counts as a hit here, unlike
                // Unity, which does not detect a collider that contains the ray's origin.
                if (t < 0)
                    t = -b + (float)Math.Sqrt(disc);
                if (t >= 0 && t <= maxDistance && t < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = t };
            }
            return hitInfo.collider != null;
        }
    }
}
