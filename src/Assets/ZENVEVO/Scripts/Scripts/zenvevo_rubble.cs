using UnityEngine;

// The muck pile on the quarry floor: a grid of vertices one unit apart in the field's x and z, heaped up by the blasts.
[RequireComponent(typeof(MeshFilter))]
public class zenvevo_rubble : MonoBehaviour
{
    [SerializeField] private int _size = 64;
    [SerializeField] private float _heapHeight = 0.02f;

    private Mesh _mesh;

    void Start()
    {
        _mesh = new Mesh();
        GetComponent<MeshFilter>().sharedMesh = _mesh;

        // Six indices per grid cell make two triangles. Vertex rows hold _size + 1 entries, so i +
        // _size + 1 is the vertex one row further in z.
        int[] triangles = new int[_size * _size * 6];
        for (int z = 0, t = 0; z < _size; z++)
        {
            for (int x = 0; x < _size; x++, t += 6)
            {
                int i = z * (_size + 1) + x;
                triangles[t] = i;
                triangles[t + 1] = i + _size + 1;
                triangles[t + 2] = i + 1;
                triangles[t + 3] = i + 1;
                triangles[t + 4] = i + _size + 1;
                triangles[t + 5] = i + _size + 2;
            }
        }

        // The vertices must be set before the triangles, because Unity rejects triangle indices
        // past the vertex count.
        Reset();
        _mesh.triangles = triangles;
    }

    // Heaps rock around x, z in proportion to the force, thrown further forward the steeper the hole.
    public void EditMesh(int x, int z, int radius, float force, float angle)
    {
        Vector3[] vertices = _mesh.vertices;
        // Steeper holes push the heap centre forward in z: an angle of 30 moves it 6 units.
        Vector3 center = new Vector3(x, 0f, z + angle / 5f);

        for (int i = 0; i < vertices.Length; i++)
        {
            float distance = Vector3.Distance(new Vector3(vertices[i].x, 0f, vertices[i].z), center);
            if (distance < radius)
            {
                // Linear falloff to zero at the radius. Force 10 at half the radius adds 10 * 0.02
                // * 0.5 = 0.1. Repeated calls keep adding height.
                vertices[i].y += force * _heapHeight * (1f - distance / radius);
            }
        }

        _mesh.vertices = vertices;
        _mesh.RecalculateNormals();
    }

    public void Reset()
    {
        if (_mesh == null) return;
        Vector3[] vertices = new Vector3[(_size + 1) * (_size + 1)];
        for (int i = 0; i < vertices.Length; i++)
        {
            // Vertex i sits at x = i % (_size + 1), z = i / (_size + 1). With _size 64, i = 65 is
            // (0, 0, 1).
            vertices[i] = new Vector3(i % (_size + 1), 0f, i / (_size + 1));
        }

        _mesh.vertices = vertices;
        _mesh.RecalculateNormals();
    }
}
