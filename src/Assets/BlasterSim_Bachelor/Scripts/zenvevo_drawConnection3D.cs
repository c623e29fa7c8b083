/*
 * Draws a zenvevo_charge's connections in 3D. Start builds six LineRenderers, each on its own
 * child object with a MeshCollider. Each frame, slot i draws a line from the charge's _position3d
 * to the i-th entry of its _connectedCharges and bakes a collider from that line.
 * HideConnectionLines collapses the lines and disables them.
 */
using System.Collections.Generic;
using UnityEngine;

public class zenvevo_drawConnection3D : MonoBehaviour
{
    private zenvevo_charge _chargeComponent;
    private List<zenvevo_charge> _connections;
    private LineRenderer[] _connectionLines;
    [SerializeField] private Material _lineRendererMaterial;
    private Vector3 _offset;
    
    // Start is called before the first frame update
    void Start()
    {
	    _chargeComponent = GetComponent<zenvevo_charge>();
	    _offset = zenvevo_GameWorld.GetOffset();
	    
	    InitLinerenderers();

    }

    // Update is called once per frame
    void Update()
    {
	    UpdateConnections();

    }

    public void HideConnectionLines()
    {

	    for (int i = 0; i < _chargeComponent._connectionLines.Length; i++)
	    {
		    // Both ends are set to the same point before the line is disabled, so a line shown
		    // again later does not briefly appear at its old ends.
		    _connectionLines[i].SetPosition(0, transform.position + new Vector3(0, 0, 1.5f));
		    _connectionLines[i].SetPosition(1, transform.position + new Vector3(0, 0, 1.5f));
		    _connectionLines[i].enabled = false;
	    }
	    
	    
    }

    void InitLinerenderers()
    {
	    // There are six slots and list index i uses slot i, so a charge with more than six entries
	    // would index past this array.
	    _connectionLines = new LineRenderer[6];

	    GameObject lineContainer = new GameObject();

	    lineContainer.transform.parent = transform;
	    lineContainer.transform.name = "3D LineRenderer container";

	    float width = 0.125f;

	    for (int i = 0; i < _connectionLines.Length; i++)
	    {
		    GameObject container = new GameObject();
		    container.transform.parent = lineContainer.transform;
		    container.transform.name = "LineRenderer";
		    
		    _connectionLines[i] = container.AddComponent<LineRenderer>();
		    _connectionLines[i].widthMultiplier = width;
		    _connectionLines[i].material = _lineRendererMaterial;
		    _connectionLines[i].enabled = false;
		    container.AddComponent<MeshCollider>();
	    }
    }
    
    

    public LineRenderer[] GetConnectionLines() => _connectionLines;

    void UpdateConnections()
    {
	    _connections = _chargeComponent._connectedCharges;

	    // Null entries hide their line and drop its collider. Slots past the list's count are not
	    // touched and keep their previous state.
	    for (int i = 0; i < _connections.Count; i++)
	    {
		    MeshCollider lineCollider = _connectionLines[i].GetComponent<MeshCollider>();

		    if (_connections[i] != null)
		    {
			    _connectionLines[i].positionCount = 2;

			    _connectionLines[i].SetPosition(0, this._chargeComponent._position3d);
			    _connectionLines[i].SetPosition(1, _connections[i]._position3d);
			
			    // Reuses the existing collider mesh if there is one. The collider object is moved
			    // to the origin so the baked vertices match the line's world positions.
			    Mesh newMesh = lineCollider.sharedMesh != null ? lineCollider.sharedMesh : new Mesh();
			    _connectionLines[i].BakeMesh(newMesh, false);
			    lineCollider.transform.position = Vector3.zero;
			    lineCollider.sharedMesh = newMesh;
			    
			    _connectionLines[i].enabled = true;
		    }
		    else
		    {
			    _connectionLines[i].enabled = false;
			    lineCollider.sharedMesh = null;
		    }
	    }
    }
}
