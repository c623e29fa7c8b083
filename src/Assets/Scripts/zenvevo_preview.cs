/*
 * Each frame this picks the selected charge from all charges in the scene, rebuilds a four-vertex
 * quad from its diameter, angle and length, and eases a UI panel toward its shown or hidden
 * position. A fixed ten-vertex mesh is built once in Start for a second mesh filter. Start must
 * run first, since it allocates the quad's points and mesh.
 */
using UnityEngine;

public class zenvevo_preview : MonoBehaviour
{
    public bool _visible;
    [SerializeField] private RectTransform _rectTransform;
    private Vector3 _visiblePosition;
    private Vector3 _hiddenPosition;
    private Vector3[] _points;
    private Vector3[] _pointsField;
    private int[] _triangles;
    private int[] _trianglesField;
    private Vector2[] _uvField;
    private Mesh _mesh;
    private Mesh _meshField;
    [SerializeField] private MeshFilter _meshFilter;
    [SerializeField] private MeshFilter _meshFilterField;
    private zenvevo_charge _selectedCharge;
    // Start is called before the first frame update
    void Start()
    {
        CreateFieldMesh();
        _points = new Vector3[4];
        _mesh = new Mesh();
        _visiblePosition = _rectTransform.anchoredPosition;
        // The hidden position is 500 units to the right of where the panel was placed, and the
        // panel starts there.
        _hiddenPosition = _rectTransform.anchoredPosition + Vector2.right * 500f;
        _rectTransform.anchoredPosition = _hiddenPosition;
    }
    void Update()
    {
        CheckSelectedCharge();
        UpdateMesh();
        UpdateVisibility();
    }
    private void CheckSelectedCharge()
    {
        // If no charge is selected the loop ends holding charges[0]; with no charges at all the
        // previous selection is kept.
        zenvevo_charge[] charges = FindObjectsOfType<zenvevo_charge>();
        for(int i = 0; i < charges.Length; i++)
        {
            if (charges[i]._selected)
            {
                _selectedCharge = charges[i];
                break;
            }
            else
            {
                _selectedCharge = charges[0];
            }
        }
    }
    private void CreateFieldMesh()
    {
        _meshField = new Mesh();
        _pointsField = new Vector3[10]
        {
            new Vector3(-250f, -207.5f, -1f),
            new Vector3(-250f, -75f, -1f),
            new Vector3(-50, -75, -1),
            new Vector3(-50f, -207.5f, -1f),
            new Vector3(50f, 75f, -1f),
            new Vector3(200f, 75f, -1f),
            new Vector3(200f, -75f, -1f),
            new Vector3(250f, 200f, -1f),
            new Vector3(250f, -207.5f, -1f),
            new Vector3(200f, -207.5f, -1f)
        };
        _trianglesField = new int[24]
        {
            0, 1, 2,
            2, 3, 0,
            2, 4, 5,
            5, 6, 2,
            5, 7, 8,
            8, 9, 5,
            2, 5, 9,
            9, 3, 2
        };
        _uvField = new Vector2[_pointsField.Length];
        for(int i = 0; i < _uvField.Length; i++)
        {
            // UVs are the vertex x and y divided by 100, so (-250, -207.5) maps to (-2.5, -2.075).
            _uvField[i] = new Vector2(_pointsField[i].x, _pointsField[i].y) / 100f;
        }
        _meshField.vertices = _pointsField;
        _meshField.triangles = _trianglesField;
        _meshField.uv = _uvField;
        _meshFilterField.mesh = _meshField;
    }
    private void UpdateMesh()
    {
        if(_selectedCharge == null)
        {
            return;
        }
        // The top edge is centred on (100, 75) with half-width diameter/100; a diameter of 500
        // gives x of 105 and 95.
        _points[0] = new Vector3(100f + _selectedCharge._diameter / 100f, 75f, -2f);
        _points[1] = new Vector3(100f - _selectedCharge._diameter / 100f, 75f, -2f);
        // Points straight down, rotated by the negated angle about z and scaled by length times
        // 10; angle 0 and length 3 give (0, -30, 0).
        Vector3 rotationVector = Quaternion.AngleAxis(-_selectedCharge._angle, Vector3.forward) * Vector3.down * _selectedCharge._length * 10f;
        // Same half-width as the top edge, turned with the charge so the bottom edge stays
        // perpendicular to its direction.
        Vector3 offSetVector = Quaternion.Euler(new Vector3(0f, 0f, -_selectedCharge._angle)) * Vector3.right * _selectedCharge._diameter / 100f;
        _points[2] = new Vector3(100f,75f, -2f) + rotationVector + offSetVector;
        _points[3] = new Vector3(100f,75f,-2f) + rotationVector- offSetVector;
        
        _triangles = new int[6]
        {
            0,3,1,
            3,0,2
        };
        _mesh.vertices = _points;
        _mesh.triangles = _triangles;
        _meshFilter.mesh = _mesh;
    }
    private void UpdateVisibility()
    {
        if (_visible)
        {
            // Covers a quarter of the remaining distance every frame, so the speed depends on
            // frame rate.
            _rectTransform.anchoredPosition = Vector3.Lerp(_rectTransform.anchoredPosition, _visiblePosition, 0.25f);
        }
        else
        {
            _rectTransform.anchoredPosition = Vector3.Lerp(_rectTransform.anchoredPosition, _hiddenPosition, 0.25f);
        }
    }
}
