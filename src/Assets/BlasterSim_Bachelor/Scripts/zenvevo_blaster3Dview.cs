/*
 * Shows a 2D blaster in the 3D scene. Each frame it maps the object's 2D position into world
 * space, places _mesh there, and draws a line from the mesh. While zenvevo_blaster reports it is
 * connecting, the line goes to the mouse. If a charge is connected instead, it goes to that charge
 * and gets a collider. zenvevo_GameWorld supplies the offset and rotation.
 */
using UnityEngine;

public class zenvevo_blaster3Dview : MonoBehaviour
{

    [SerializeField] private GameObject _mesh;
    /// <summary>
    /// Read once in Start, while the rotation is read again every frame.
    /// </summary>
    private Vector3 _worldOffset;
    private zenvevo_blaster _blaster;
    private LineRenderer _connectionLine;
    private MeshCollider _lineCollider;
    [SerializeField] private Material _lineRendererMaterial;

    // Start is called before the first frame update
    void Start()
    {
	    _blaster = GetComponent<zenvevo_blaster>();
	    _worldOffset = zenvevo_GameWorld.GetOffset();
	    InitLineRenderer();
    }

    /// <summary>
    /// The line and its MeshCollider share one child object and stay hidden until UpdateConnection
    /// shows them.
    /// </summary>
    private void InitLineRenderer()
    {
	    
	    GameObject container = new GameObject("LineRenderer3D");
	    container.transform.parent = transform;
	    _connectionLine = container.AddComponent<LineRenderer>();
	    _connectionLine.widthMultiplier = 0.25f;
	    _connectionLine.enabled = false;
	    _connectionLine.material = _lineRendererMaterial;
	    _lineCollider = container.AddComponent<MeshCollider>();
	}
    
    // Update is called once per frame
    void Update()
    {
	    // The 2D x and y become the 3D x and z. The point is pushed 25 units along the rotated
	    // forward axis, then rotated and offset, and its height is fixed at 51.
	    Vector3 pos = new Vector3(transform.position.x, 0, transform.position.y) + zenvevo_GameWorld.GetOffsetRotation() * Vector3.forward * 25;

	    Vector3 newPos = _worldOffset + zenvevo_GameWorld.GetOffsetRotation() * pos;
	    newPos.y = 51;
	    
	    _mesh.transform.position = newPos;
	    
	    UpdateConnection();
    }

    void UpdateConnection()
    {
	    if (_blaster.GetConnecting())
	    {
		    RaycastHit hit;
		    Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100);

		    float dist = Vector3.Distance(Camera.main.transform.position, _mesh.transform.position);
		    
		    
		    // The end point lies on the mouse ray at the same distance from the camera as the
		    // mesh, so the loose end follows the cursor at the blaster's depth.
		    Vector3 endPoint = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(dist);
		    
		    
		    _connectionLine.SetPosition(0, _mesh.transform.position);
		    _connectionLine.SetPosition(1, endPoint);

		    _connectionLine.enabled = true;
	    }
	    else if (_blaster.GetConnectedCharge() != null)
	    {
		    _connectionLine.positionCount = 2;
		    _connectionLine.SetPosition(0, _mesh.transform.position);
		    _connectionLine.SetPosition(1, _blaster.GetConnectedCharge()._position3d);
		
		    // Reuses the collider's mesh if there is one, and bakes the line into it. The
		    // collider's object is moved to the origin so the baked shape lines up with the drawn
		    // line.
		    Mesh newMesh = _lineCollider.sharedMesh != null ? _lineCollider.sharedMesh : new Mesh();
		    _connectionLine.BakeMesh(newMesh, false);
		    _lineCollider.transform.position = Vector3.zero;
		    _lineCollider.sharedMesh = newMesh;
		    _connectionLine.enabled = true;
	    }
	    else
	    {
		    // Clearing the collider mesh means a hidden line cannot be hit by raycasts.
		    _connectionLine.enabled = false;
		    _lineCollider.sharedMesh = null;
	    }
    }
}
