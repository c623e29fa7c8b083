/*
 * Splits a destructible terrain volume into a row of zenvevo_chunk objects along x and routes
 * explosions to them. Start spawns _chunkCount chunk prefabs side by side and links each one to
 * its neighbours. Explode finds the chunk that contains the blast's x and edits corners in it
 * through EditVoxel, and also in a neighbour when the blast box crosses a boundary. It then passes
 * the blast to the first zenvevo_rubble found. Reset forwards to every chunk.
 */
using UnityEngine;

public class zenvevo_destructibleFieldNew : MonoBehaviour
{
    private Vector3Int _chunkSize;
    public Vector3 _size = Vector3.one;
    public float _voxelSize = 1f;
    [SerializeField] private int _chunkCount = 1;

    [SerializeField] private GameObject _chunkPrefab;

    private zenvevo_chunk[] _chunks;

    private zenvevo_rubble _rubble;
    
    

    void Start()
    {
        _chunks = new zenvevo_chunk[_chunkCount];

        _rubble = FindObjectOfType<zenvevo_rubble>();

        

        SpawnChunks();
    }

    void SpawnChunks()
    {
        for (int i = 0; i < _chunkCount; i++)
        {
            var obj = Instantiate(_chunkPrefab, transform.position, Quaternion.identity);

            _chunks[i] = obj.GetComponent<zenvevo_chunk>();

            // Example: _size (20, 5, 10), _chunkCount 4 and _voxelSize 1 give chunks of 5 × 5 × 10
            // cells, each placed 5 units further along local x. These fields are set right after
            // Instantiate, before the chunk's own Start allocates its grid from _chunkSize.
            _chunkSize = Vector3Int.CeilToInt(new Vector3(_size.x / _chunkCount, _size.y, _size.z) / _voxelSize);

            _chunks[i]._chunkSize = _chunkSize;
            _chunks[i].transform.parent = transform;
            _chunks[i].transform.localPosition = Vector3.zero + Vector3.right * i * _chunkSize.x * _voxelSize;
            _chunks[i]._voxelSize = _voxelSize;


        }

        for (int i = 0; i < _chunkCount; i++)
        {
            // The first chunk has no _prevChunk and the last has no _nextChunk, and zenvevo_chunk
            // uses those nulls to handle the ends of the row.
            if (i > 0)
            { 
                _chunks[i]._prevChunk = _chunks[i - 1];
            }

            if (i < _chunkCount - 1)
            {
                _chunks[i]._nextChunk = _chunks[i + 1];
            }
        }
    }
    
    public void Explode(int pointX, int pointY, int pointZ, int radius, int depth, int angle, float force)
    {
        // Integer division picks the chunk: pointX 12 with _chunkSize.x 5 gives chunk 2, and left
        // and right are then made local to it, so radius 3 gives left -1 and right 5.
        int chunk = pointX / _chunkSize.x;

        for (int x = 0; x <= _chunkSize.x; x++)
        {
            for (int y = 0; y < _chunkSize.y; y++)
            {
                for (int z = 0; z < _chunkSize.z; z++)
                {
                    var currentChunk = _chunks[chunk];

                    var left = pointX - radius - _chunkSize.x * chunk;
                    var right = pointX + radius - _chunkSize.x * chunk;
                    // radius / 2 is integer division and both z bounds are exclusive, so for
                    // radius 3 the box covers z from pointZ to pointZ + 5.
                    var back = pointZ - radius / 2;
                    var forward = pointZ + Mathf.RoundToInt(radius * 2);

                    if (x <= right && x >= left && z < forward && z > back && y >= pointY - depth / _voxelSize )
                    {
                        // Mathf.Abs on ints and / radius stay integer until / 15f: at x 1 with
                        // pointX 12, _chunkSize.x 5 and radius 3, |1 - 2| / 3 is 0, so nearness is
                        // the old value plus 1.
                        float nearness = currentChunk._voxels[x, y, z] + (x - Mathf.Abs(x - pointX / _chunkSize.x) / radius / 15f);

                        currentChunk.EditVoxel(Mathf.Clamp(x, 0, _chunkSize.x), Mathf.Clamp(y, 0, _chunkSize.y), Mathf.Clamp(z + Mathf.RoundToInt(_voxelSize / 2f + (6 * angle / 30)) - Mathf.FloorToInt(Mathf.Sin(angle * Mathf.Deg2Rad) * y / 2f), 0, _chunkSize.z), nearness);

                        if (right > _chunkSize.x)
                        {
                            if (chunk < _chunkCount - 1)
                            {
                                float nearness1 = _chunks[chunk+1]._voxels[x, y, z] + (x - Mathf.Abs(x - pointX / _chunkSize.x) / radius / 15f);

                                _chunks[chunk + 1].EditVoxel(Mathf.Clamp(x - _chunkSize.x + radius - 1, 0, _chunkSize.x), Mathf.Clamp(y, 0, _chunkSize.y), Mathf.Clamp(z + Mathf.RoundToInt(_voxelSize / 2f + (6 * angle / 30)) - Mathf.FloorToInt(Mathf.Sin(angle * Mathf.Deg2Rad) * y / 2f), 0, _chunkSize.z), nearness1);
                            }
                        }

                        if(left < 0)
                        {
                            if (chunk > 0)
                            {
                                _chunks[chunk - 1].EditVoxel(Mathf.Clamp(_chunkSize.x - x + 1, 0, _chunkSize.x), Mathf.Clamp(y, 0, _chunkSize.y), Mathf.Clamp(z + Mathf.RoundToInt(_voxelSize / 2f + (6 * angle / 30)) - Mathf.FloorToInt(Mathf.Sin(angle * Mathf.Deg2Rad) * y / 2f), 0, _chunkSize.z), nearness);
                            }
                        }
                        
                    }

                }
            }

            if (_rubble)
            {
                // This call sits inside the x loop, so the rubble receives the same EditMesh call
                // once per x plane.
                _rubble.EditMesh(Mathf.RoundToInt(pointX * _voxelSize), Mathf.RoundToInt(pointZ * _voxelSize), radius * 3, force, angle);
            }

            
        }
    }

    public void Reset()
    {
        // _chunks is created in Start, so a Reset before then does nothing.
        if (_chunks == null) return;
        foreach(zenvevo_chunk c in _chunks)
        {
            c.Reset();
        }
    }
}
