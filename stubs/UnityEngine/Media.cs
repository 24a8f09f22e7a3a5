// Stand-in for the engine's (UnityEngine) particles, sound, cameras, lights, renderers and meshes:
// they keep the state the game sets and reads; nothing is drawn or heard.
namespace UnityEngine
{
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public class ParticleSystem : Component
    {
        bool playing;
        MinMaxCurve rateOverTime, forceX, forceY;
        MinMaxGradient startColor;

        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;

        public EmissionModule emission => new EmissionModule { ps = this };
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule { ps = this };
        public MainModule main => new MainModule { ps = this };

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve { constant = value };
        }

        public struct MinMaxGradient
        {
            public Gradient gradient;
            public ParticleSystemGradientMode mode;

            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; mode = ParticleSystemGradientMode.Gradient; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
        }

        public struct ForceOverLifetimeModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve x { get => ps.forceX; set => ps.forceX = value; }
            public MinMaxCurve y { get => ps.forceY; set => ps.forceY = value; }
        }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop is called; in Unity it turns false by itself once a clip
        /// that doesn't loop ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class Light : Behaviour
    {
        public float range = 10f;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        bool instanced;
        Material _material;

        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material sharedMaterial { get => _material; set { _material = value; instanced = false; } }

        /// <summary>As in the engine, the first read gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    _material = _material == null ? new Material() : (Material)_material.ShallowCopy();
                    instanced = true;
                }
                return _material;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];

        public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
    }

    public class MeshFilter : Component
    {
        bool instanced;
        Mesh _mesh;

        public Mesh sharedMesh { get => _mesh; set { _mesh = value; instanced = false; } }

        /// <summary>As in the engine, the first read gives this filter its own copy of the mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (!instanced)
                {
                    Mesh copy = new Mesh();
                    if (_mesh != null) copy.vertices = _mesh.vertices;
                    _mesh = copy;
                    instanced = true;
                }
                return _mesh;
            }
        }
    }

    public class BoxCollider : Component
    {
    }
}
