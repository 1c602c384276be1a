// Stand-in for the game engine's built-in components and assets (UnityEngine). Cameras, colliders,
// raycasts and terrain heights work for real; what the engine only renders or plays (renderers,
// lights, sound, animation, particles, materials, meshes, rigid bodies) is plain and keeps the
// state the scripts read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public float farClipPlane = 1000f, nearClipPlane = 0.3f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>The enabled camera, on an active object, tagged MainCamera.</summary>
        public static Camera main => Engine.AllObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 p)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float nx = (p.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            float ny = (p.y / Screen.height * 2 - 1) * tan;
            return new Ray(transform.position, transform.TransformDirection(new Vector3(nx, ny, 1)));
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;

        /// <summary>The distance along the ray to the box, or -1 when it misses.</summary>
        public float Intersect(Ray ray)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ray.direction[i]) < 1e-8f)
                {
                    if (ray.origin[i] < min[i] || ray.origin[i] > max[i]) return -1;
                    continue;
                }
                float a = (min[i] - ray.origin[i]) / ray.direction[i], b = (max[i] - ray.origin[i]) / ray.direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far ? near : -1;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>The collider's box in the object's own space (a unit cube unless set).</summary>
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// Only scale is applied here, so a rotated object keeps an unrotated box. Unity's bounds
        /// enclose the rotated collider.
        /// </summary>
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class TerrainCollider : Collider { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.MaxValue);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = maxDistance + 1e-3f;
            foreach (Collider c in Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()))
            {
                if (!c.enabled) continue;
                // A ray starting inside a box hits it at distance 0 in this stub. Unity's raycasts
                // do not hit a collider the ray starts inside.
                float d = c.bounds.Intersect(ray);
                if (d >= 0 && d < best) { best = d; hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c }; }
            }
            return hit.collider != null;
        }
    }

    public struct ContactPoint { public Collider thisCollider, otherCollider; public Vector3 point; }
    public class Collision { public ContactPoint[] contacts = new ContactPoint[0]; public GameObject gameObject; }

    public class Rigidbody : Component
    {
        public bool freezeRotation;
        public Vector3 velocity;
        /// <summary>
        /// Force goes straight into velocity here, with no mass or time step, unlike Unity.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force;
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; }
        /// <summary>
        /// The property name is ignored and the main texture is always set, unlike Unity, which
        /// sets the named property.
        /// </summary>
        public void SetTexture(string property, Texture texture) => mainTexture = texture;
    }
    public class Mesh : Object
    {
        /// <summary>The meshes merged into this one, with where each was placed.</summary>
        public List<CombineInstance> combined = new List<CombineInstance>();
        public void CombineMeshes(CombineInstance[] parts) => combined.AddRange(parts);
    }
    public struct CombineInstance { public Mesh mesh; public Matrix4x4 transform; public int subMeshIndex; }
    public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }
    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity = 1f, range = 10f;
        public Color color = Color.white;
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }
    public class AudioClip : Object { public float length; }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => lastOneShot = c;
        public void PlayOneShot(AudioClip c, float volumeScale) => lastOneShot = c;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string n, bool v) => parameters[n] = v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void Play(string state) => parameters["state"] = state;
    }
    public class AnimationState { public string name; public float speed = 1f; }
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        /// <summary>The clips' states, one each.</summary>
        public List<AnimationState> states = new List<AnimationState> { new AnimationState { name = "Default" } };
        public System.Collections.IEnumerator GetEnumerator() => states.GetEnumerator();
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
        /// <summary>
        /// Always reports playing, even for a clip name that does not exist; Unity returns false
        /// then.
        /// </summary>
        public bool Play(string clip) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        [Obsolete("use emission")]
        public float emissionRate;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class GUITexture : Behaviour { public Rect pixelInset; public Texture texture; }
    public class GUIStyle { }

    public static class RenderSettings
    {
        public static Material skybox;
        public static bool fog;
        public static Color fogColor;
        public static float fogEndDistance;
    }

    public static class QualitySettings
    {
        public static string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level = 3;
        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, names.Length - 1);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => SetQualityLevel(index);
    }

    public class SplatPrototype { public Texture2D texture; }

    public class TerrainData : Object
    {
        float[,] heights = new float[257, 257];
        public Vector3 size = new Vector3(1000, 600, 1000);
        public int alphamapResolution = 512;
        public SplatPrototype[] splatPrototypes = new SplatPrototype[0];
        public int alphamapLayers => splatPrototypes.Length;
        public int heightmapResolution
        {
            get => heights.GetLength(0);
            set => heights = new float[value, value];
        }
        [Obsolete("use heightmapResolution")] public int heightmapWidth => heightmapResolution;
        [Obsolete("use heightmapResolution")] public int heightmapHeight => heightmapResolution;

        /// <summary>Heights as [y, x], from the corner (x, y), each 0..1 of size.y.</summary>
        public float[,] GetHeights(int x, int y, int width, int height)
        {
            var result = new float[height, width];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) result[j, i] = heights[y + j, x + i];
            return result;
        }
        public void SetHeights(int x, int y, float[,] values)
        {
            for (int j = 0; j < values.GetLength(0); j++)
                for (int i = 0; i < values.GetLength(1); i++)
                    if (y + j < heightmapResolution && x + i < heightmapResolution) heights[y + j, x + i] = Mathf.Clamp01(values[j, i]);
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();
        /// <summary>The first enabled terrain on an active object.</summary>
        public static Terrain activeTerrain => Engine.AllObjects().Where(g => g.activeInHierarchy)
            .Select(g => g.GetComponent<Terrain>()).FirstOrDefault(t => t != null && t.enabled);
    }

    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class HideInInspector : Attribute { }

    /// <summary>The immediate-mode GUI: labels drawn this frame are kept for the host to print.</summary>
    public static class GUI
    {
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text) => labels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}
