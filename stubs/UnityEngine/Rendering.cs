// Stand-in for the Unity engine's cameras, meshes, renderers, effects, bodies and raycasts. Nothing is drawn, heard or
// simulated: cameras only project points, colliders only answer Physics.Raycast, bodies only keep their velocities.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        private float TanHalfFov => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

        // The camera-space point (x right, y up, z forward) of a screen point at depth z.
        private Vector3 ViewPoint(Vector3 screen)
        {
            float x = screen.x / Screen.width * 2f - 1f, y = screen.y / Screen.height * 2f - 1f;
            return orthographic
                ? new Vector3(x * orthographicSize * aspect, y * orthographicSize, screen.z)
                : new Vector3(x * TanHalfFov * aspect * screen.z, y * TanHalfFov * screen.z, screen.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * ViewPoint(position);

        /// <summary>
        /// Rays start on the camera's own plane when orthographic, or at its position when
        /// perspective. Unity starts them on the near clip plane, which this stub does not have.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => orthographic
            ? new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward)
            : new Ray(transform.position, transform.rotation * ViewPoint(new Vector3(position.x, position.y, 1f)));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfWidth = orthographic ? orthographicSize * aspect : TanHalfFov * aspect * v.z;
            float halfHeight = orthographic ? orthographicSize : TanHalfFov * v.z;
            return new Vector3((v.x / halfWidth + 1f) / 2f * Screen.width, (v.y / halfHeight + 1f) / 2f * Screen.height, v.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = normals = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }

        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]];
                Vector3 face = Vector3.Cross(vertices[triangles[i + 1]] - a, vertices[triangles[i + 2]] - a);
                for (int j = i; j < i + 3; j++) normals[triangles[j]] += face;
            }
            normals = normals.Select(Vector3.Normalize).ToArray();
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        /// <summary>
        /// Both properties share one field here. In Unity, the first read of mesh gives the filter
        /// its own copy of sharedMesh.
        /// </summary>
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { _properties = new Dictionary<string, object>(source._properties); }
        public void SetInt(string name, int value) => _properties[name] = value;
        public void SetVector(string name, Vector3 value) => _properties[name] = value;
        public int GetInt(string name) => _properties.TryGetValue(name, out object v) ? (int)v : 0;
        public Vector3 GetVector(string name) => _properties.TryGetValue(name, out object v) ? (Vector3)v : Vector3.zero;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public Material sharedMaterial;
        private Material _material;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get => _material ??= sharedMaterial == null ? new Material() : new Material(sharedMaterial);
            set => _material = sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public enum LineAlignment { View, TransformZ }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];
        public float widthMultiplier = 1f;
        public LineAlignment alignment;

        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];

        // A quad of the line's width around each segment, facing the camera (View) or along the transform's z.
        public void BakeMesh(Mesh mesh, bool useTransform = false)
        {
            // The useTransform argument is ignored here, so the baked vertices are the stored
            // positions whatever it is.
            Vector3 facing = alignment == LineAlignment.View && Camera.main != null ? Camera.main.transform.forward : transform.forward;
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            for (int i = 0; i + 1 < m_Positions.Length; i++)
            {
                Vector3 a = m_Positions[i], b = m_Positions[i + 1];
                Vector3 side = Vector3.Cross(b - a, facing).normalized * (widthMultiplier / 2f);
                int n = vertices.Count;
                vertices.AddRange(new[] { a - side, a + side, b + side, b - side });
                triangles.AddRange(new[] { n, n + 1, n + 2, n, n + 2, n + 3 });
            }
            mesh.Clear();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        /// <summary>
        /// Both arguments are ignored and no particles exist. Play and Stop only flip isPlaying.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => isPlaying = false;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Only Impulse differs here: Acceleration and VelocityChange are handled like Force,
        /// though Unity ignores mass for both and applies VelocityChange without time. The change
        /// also lands at once, scaled by Time.deltaTime, where Unity waits for the next physics
        /// step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Impulse ? force / mass : force * (Time.deltaTime / mass);
        /// <summary>
        /// Torque is divided by mass here, while Unity divides it by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) =>
            angularVelocity += mode == ForceMode.Impulse ? torque / mass : torque * (Time.deltaTime / mass);
    }

    public class AudioSource : Behaviour
    {
        public void Stop() { }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        internal virtual float Hit(Ray ray) => float.PositiveInfinity;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override float Hit(Ray ray)
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 toOrigin = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(toOrigin, ray.direction), c = Vector3.Dot(toOrigin, toOrigin) - r * r;
            float distance = -b - Mathf.Sqrt(b * b - c);
            return c > 0f && b * b >= c && distance >= 0f ? distance : float.PositiveInfinity;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override float Hit(Ray ray)
        {
            float nearest = float.PositiveInfinity;
            if (sharedMesh == null) return nearest;
            Vector3[] v = sharedMesh.vertices.Select(transform.TransformPoint).ToArray();
            int[] t = sharedMesh.triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = v[t[i]], e1 = v[t[i + 1]] - a, e2 = v[t[i + 2]] - a;
                Vector3 p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                // Triangles are hit from both faces here, while Unity's raycasts do not hit the
                // back faces of a mesh collider.
                if (Math.Abs(det) < 1e-9f) continue;
                Vector3 s = ray.origin - a, q = Vector3.Cross(s, e1);
                float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(ray.direction, q) / det, d = Vector3.Dot(e2, q) / det;
                if (u >= 0f && w >= 0f && u + w <= 1f && d >= 0f && d < nearest) nearest = d;
            }
            return nearest;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance);

        // The nearest active collider within maxDistance on the mask's layers.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                float d = c.Hit(ray);
                if (d <= maxDistance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            if (hitInfo.collider == null) hitInfo = default;
            return hitInfo.collider != null;
        }
    }

    // Immediate-mode GUI: inert, nothing is drawn.
    public static class GUI
    {
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
    }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent();
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public RectOffset border = new RectOffset(0, 0, 0, 0);
        public GUIStyleState normal = new GUIStyleState();
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
        /// <summary>
        /// Pixels are not stored and Apply does nothing, unlike Unity, where SetPixel writes the
        /// texture and Apply uploads it to the GPU.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }
}
