/*
 * Builds one slab of destructible terrain as a marching-cubes mesh from a grid of corner values,
 * and lets explosions edit those values and rebuild the mesh. Start allocates the corner grid,
 * fills it with Init and meshes it. EditVoxel writes a value and schedules RebuildMesh after a
 * short delay; that rebuild copies solid values up each column, clears the vertex lists and meshes
 * again. Chunks form a chain through _prevChunk and _nextChunk: the cells at x = 0 read the
 * previous chunk's last plane, and an edit also rebuilds both neighbours.
 */
using System.Collections;
using System.Collections.Generic;
using MarchingCubes;
using UnityEngine;

[System.Serializable]
public class Voxel
{
    public bool state;
    public Vector3Int position;
}

[RequireComponent(typeof(MeshFilter))]
public class zenvevo_chunk : MonoBehaviour
{
    public float _voxelSize = 1f;
    public float _surface = 0.5f;
    public Vector3Int _chunkSize;

    List<Vector3> _vertices = new List<Vector3>();
    List<int> _triangles = new List<int>();

    /// <summary>
    /// Corner values indexed [x, y, z], one larger than _chunkSize on each axis so that every cell
    /// has all eight corners; values above _surface count as inside.
    /// </summary>
    public float[,,] _voxels;

    private Mesh _mesh;
    private MeshFilter _meshFilter;

    public zenvevo_chunk _prevChunk;
    public zenvevo_chunk _nextChunk;

    private bool _rebuilding;
    private bool _rebuildingNeighbors;

    void Start()
    {
        _voxels = new float[_chunkSize.x + 1, _chunkSize.y + 1, _chunkSize.z + 1];
        _mesh = new Mesh();
        _meshFilter = GetComponent<MeshFilter>();
        _meshFilter.sharedMesh = _mesh;

        Init();
        CreateMeshData();
    }

    void Update()
    {
    }

    public void Reset()
    {
        // _voxels is only allocated in Start, so a Reset that arrives before Start does nothing.
        if (_voxels == null) return;
        ClearMeshData();
        Init();

        StartCoroutine(DelayedCreateMeshData());
    }

    IEnumerator DelayedCreateMeshData()
    {
        yield return new WaitForSeconds(0.1f);

        CreateMeshData();
    }

    void Init()
    {
        for (int x = 0; x < _chunkSize.x + 1; x++)
        {
            for (int y = 0; y < _chunkSize.y + 1; y++)
            {
                for (int z = 0; z < _chunkSize.z + 1; z++)
                {
                    // The last chunk in the chain fills its far x plane with 1 at every height.
                    if (_nextChunk == null && x >= _chunkSize.x)
                    {
                        _voxels[x, y, z] = 1;
                        continue;
                    }

                    // y / 3 is integer division: with _chunkSize.z = 10, at y = 6 corners with z
                    // below 8 get 0 and the rest get 1; the top plane y = _chunkSize.y is always
                    // 1.
                    if (y < _chunkSize.y && _chunkSize.z - z > y / 3)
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
        for (int x = 0; x < _chunkSize.x; x++)
        {
            for (int y = 0; y < _chunkSize.y; y++)
            {
                for (int z = 0; z < _chunkSize.z; z++)
                {
                    float[] cube = new float[8];

                    for (int i = 0; i < 8; i++)
                    {
                        Vector3Int corner = new Vector3Int(x, y, z) + LookupTable.CornerTable[i];

                        cube[i] = _voxels[corner.x, corner.y, corner.z];

                        if (x == _chunkSize.x && _nextChunk != null && _nextChunk._voxels != null)
                        {
                            if (LookupTable.CornerTable[i].x == 1)
                            {
                                cube[i] = _nextChunk._voxels[0, corner.y, corner.z];
                            }
                        }

                        // Cells at x = 0 take their low-x corners from the previous chunk's last x
                        // plane, so both meshes use the same values along their shared face.
                        if (x == 0 && _prevChunk != null && _prevChunk._voxels != null)
                        {
                            if (LookupTable.CornerTable[i].x == 0)
                            {
                                cube[i] = _prevChunk._voxels[_chunkSize.x, corner.y, corner.z];
                            }
                        }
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

        // 0 means no corner is above _surface and 255 means all of them are, so no surface passes
        // through the cell.
        if (configIndex == 0 || configIndex == 255) return;

        int edgeIndex = 0;
        
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                int index = LookupTable.TriangleTable[configIndex, edgeIndex];

                // Each TriangleTable row holds up to five triangles as edge indices, and -1 ends
                // the row early.
                if (index == -1) return;

                Vector3 vertex1 = position + (LookupTable.EdgeTable[index, 0]);
                Vector3 vertex2 = position + (LookupTable.EdgeTable[index, 1]);

                // Vertices sit at the midpoint of each edge rather than being interpolated from
                // corner values, and each is added unshared, so every triangle has its own three
                // vertices.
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
                // Corner i sets bit i: if corners 0 and 3 are above the surface, the index is 1 |
                // 8 = 9.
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
    }

    void ClearMeshData()
    {
        _vertices.Clear();
        _triangles.Clear();
    }

    void CheckForFloatingChunks()
    {
        for (int x = 0; x <= _chunkSize.x; x++)
        {
            for (int y = 1; y < _chunkSize.y; y++)
            {
                for (int z = 0; z < _chunkSize.z; z++)
                {
                    // Only values exactly equal to 1 spread, and because y rises through the loop,
                    // a single 1 copies itself up to the top interior layer of that column.
                    if (_voxels[x, y - 1, z] == 1)
                    {
                        _voxels[x, y, z] = 1;
                    }
                }
            }
        }
    }

    public void EditVoxel(int x, int y, int z, float value)
    {
        _voxels[x, y, z] = value;

        // While a rebuild is pending, further edits only write their value and are picked up by
        // that same rebuild.
        if (_rebuilding == false)
        {
            StartCoroutine(RebuildMesh());
        }

        if (_rebuildingNeighbors == false)
        {
            _rebuildingNeighbors = true;

            StartCoroutine(ResetNeighborBuild());

            if (_prevChunk)
            {
                _prevChunk.PublicRebuildMesh();
            }

            if (_nextChunk)
            {
                _nextChunk.PublicRebuildMesh();
            }
        }
    }

    IEnumerator RebuildMesh()
    {
        Debug.Log("Rebuilding mesh");

        _rebuilding = true;

        // Waits for the frame time read when the coroutine starts, so edits made during the wait
        // are included in this rebuild.
        yield return new WaitForSeconds(Time.deltaTime);

        ClearMeshData();
        CheckForFloatingChunks();
        CreateMeshData();

        _rebuilding = false;
    }

    IEnumerator ResetNeighborBuild()
    {
        yield return new WaitForSeconds(Time.deltaTime);

        _rebuildingNeighbors = false;

        Debug.Log("Reset");
    }

    public void PublicRebuildMesh()
    {
        StartCoroutine(RebuildMesh());
    }


}
