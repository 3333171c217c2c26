// Stand-in for Unity's asset and render-side classes the scripts touch: ScriptableObject, TextAsset,
// Texture, Texture2D, Material, Renderer, ParticleSystem (plays for `duration` seconds of loop time),
// ParticleSystemRenderer, AudioClip, Collider, BoxCollider.
using System;
using System.Text;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        // MissionManager makes each mission as the class the mission data file names.
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Engine.CreateInstanceRaw(type);
            Engine.CallMessage(so, "Awake");
            Engine.CallMessage(so, "OnEnable");
            return so;
        }
    }

    public partial class TextAsset : Object
    {
        internal byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
    }

    public partial class Texture : Object { }

    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public partial class Material : Object
    {
        public int renderQueue = 2000;
    }

    public partial class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>This renderer's own material (made on first use).</summary>
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material { name = name + " (Instance)" }); }
            set { m_Material = value; }
        }
    }

    public partial class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public partial class ParticleSystem : Component
    {
        /// <summary>Seconds one play lasts.</summary>
        public float duration = 1f;
        internal bool m_Playing;
        internal float m_Elapsed;

        public bool isPlaying { get { return m_Playing; } }

        /// <summary>Plays this system and the ones under it.</summary>
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Playing = true;
                ps.m_Elapsed = 0f;
                Engine.s_Particles.Add(ps);
            }
        }
    }

    public partial class AudioClip : Object { }

    public partial class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public partial class BoxCollider : Collider { }
}
