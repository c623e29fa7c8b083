/*
 * Builds a single, unchunked terrain mesh with marching cubes and carves it with Explode. Start
 * sizes the corner grid from _editorPos divided by _voxelSize, fills it, and meshes it with UVs
 * taken from each vertex's x and z. Explode writes 1 into a box of corners around the blast point,
 * copies solid values up each column, and then clears the lists and meshes again.
 */
using System.Collections.Generic;
using UnityEngine;
using MarchingCubes;

[RequireComponent(typeof(MeshFilter))]
public class zenvevo_destructibleField : MonoBehaviour
{
    float _surface = 0.5f;
    public float _voxelSize = 1f;

    List<Vector3> _vertices = new List<Vector3>();
    List<int> _triangles = new List<int>();
    List<Vector2> _uvs = new List<Vector2>();

    [SerializeField] private float[,,] _voxels;

    private Mesh _mesh;
    private MeshFilter _meshFilter;

    public Vector3 _editorPos = Vector3.one;
    [SerializeField] private Vector3Int _size;
    [SerializeField] private int _chunkCount = 1;

    void Start()
    {
        // Example: _editorPos (10, 4, 6) with _voxelSize 0.5 gives 20 × 8 × 12 cells and a 21 × 9
        // × 13 corner grid.
        _size = Vector3Int.RoundToInt(_editorPos / _voxelSize);

        _voxels = new float[_size.x + 1, _size.y + 1, _size.z + 1];
        _mesh = new Mesh();
        _meshFilter = GetComponent<MeshFilter>();
        _meshFilter.sharedMesh = _mesh;

        Init();

        
        CreateMeshData();
        
    }

    void Init()
    {
        for (int x = 0; x < _size.x + 1; x++)
        {
            for (int y = 0; y < _size.y + 1; y++)
            {
                for (int z = 0; z < _size.z + 1; z++)
                {
                    

                    // y / 3 is integer division, so the region set to 1 reaches further toward low
                    // z as y rises, and the top plane is all 1.
                    if (y < _size.y && _size.z - z > y / 3)
                    {
                        _voxels[x, y, z] = 0;
                        continue;
                    }

                    _voxels[x, y, z] = 1;
                }
            }
        }
    }

    void CreateMeshData()
    {
        for (int x = 0; x < _size.x; x++)
        {
            for (int y = 0; y < _size.y; y++)
            {
                for (int z = 0; z < _size.z; z++)
                {
                    float[] cube = new float[8];

                    for (int i = 0; i < 8; i++)
                    {
                        Vector3Int corner = new Vector3Int(x, y, z) + LookupTable.CornerTable[i];

                        cube[i] = _voxels[corner.x, corner.y, corner.z];

                    }

                    MarchCube(new Vector3(x, y, z), cube);
                }
            }
        }

        BuildMesh();
    }

    void MarchCube(Vector3 position, float[] cube)
    {
        int configIndex = GetCubeConfig(cube);

        if (configIndex == 0 || configIndex == 255) return;

        int edgeIndex = 0;
        
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                int index = LookupTable.TriangleTable[configIndex, edgeIndex];

                if (index == -1) return;

                Vector3 vertex1 = position + (LookupTable.EdgeTable[index, 0]);
                Vector3 vertex2 = position + (LookupTable.EdgeTable[index, 1]);

                Vector3 vertPos = (vertex1 + vertex2) / 2f * _voxelSize;

                _vertices.Add(vertPos);
                _triangles.Add(_vertices.Count - 1);

                edgeIndex++;
            }
        }
    }

    int GetCubeConfig(float[] cube)
    {
        int configIndex = 0;

        for (int i = 0; i < 8; i++)
        {
            if (cube[i] > _surface)
            {
                configIndex |= 1 << i;
            }
        }

        return configIndex;
    }

    void BuildMesh()
    {
        _mesh.Clear();
        _mesh.vertices = _vertices.ToArray();
        _mesh.triangles = _triangles.ToArray();
        _mesh.RecalculateNormals();

        //Generate UVs
        for (int i = 0; i < _vertices.Count; i++)
        {
            // UVs are planar projections onto x and z, in the same units as vertex positions;
            // ClearMeshData empties _uvs along with the other lists, because this loop appends to
            // them.
            _uvs.Add(new Vector2(_vertices[i].x, _vertices[i].z));
        }

        _mesh.uv = _uvs.ToArray();
    }

    void ClearMeshData()
    {
        _vertices.Clear();
        _triangles.Clear();
        _uvs.Clear();
    }

    void CheckForFloatingChunks()
    {
        for (int x = 0; x < _size.x; x++)
        {
            for (int y = 1; y < _size.y; y++)
            {
                for (int z = 0; z < _size.z; z++)
                {
                    
                    if(_voxels[x, y - 1, z] == 1)
                    {
                        _voxels[x, y, z] = 1;
                    }
                }
            }
        }
    }

    public void Explode(int pointX, int pointY, int pointZ, int radius, int depth, int angle)
    {
        for (int x = 0; x < _size.x; x++)
        {
            for (int y = 0; y < _size.y; y++)
            {
                for (int z = 0; z < _size.z; z++)
                {
                    // The bounds are strict, so radius 3 around pointX 10 touches x 8 to 12; depth
                    // is divided by _voxelSize as a float.
                    if (x > pointX - radius && x < pointX + radius &&
                        z > pointZ - radius && z < pointZ + radius &&
                        y > pointY - depth / _voxelSize)
                    {
                        // The written z is shifted by RoundToInt(_voxelSize / 2 + 6 * angle / 30),
                        // where 6 * angle / 30 is integer division, minus Floor(sin(angle) * y /
                        // 2), and then clamped to 0.._size.z. Example with _voxelSize 1, angle 30
                        // and y 4: 6.5 rounds to the even value 6, and 0.5 × 4 / 2 = 1, so the
                        // corner at z + 5 becomes 1.
                        _voxels[x, y, Mathf.Clamp(z + Mathf.RoundToInt(_voxelSize / 2f + (6 * angle / 30)) - Mathf.FloorToInt(Mathf.Sin(angle * Mathf.Deg2Rad) * y / 2f), 0, _size.z)] = 1;
                    }
                }
            }
        }

        // Solid values are spread before the lists are cleared and the mesh is rebuilt; without
        // ClearMeshData the new triangles would be appended to the old ones.
        CheckForFloatingChunks();
        ClearMeshData();
        CreateMeshData();
    }
}
