/*
 * Draws a charge's connections for the 2D view, with a collider on each line. It also draws a line
 * to the mouse while _connectingCharges is set. Six LineRenderers are built in Start. Each frame,
 * slot i joins this transform to the i-th connected charge's transform, with both ends shifted 1.5
 * along z. Slot 5 also carries the line to the mouse, and in 3D view mode that line's start is
 * mapped into world space.
 */
using System.Collections.Generic;
using UnityEngine;

public class zenvevo_drawConnections : MonoBehaviour
{
    private zenvevo_charge _chargeComponent;
    private zenvevo_GameManager _gameManager;
    private List<zenvevo_charge> _connectedCharges;
    private LineRenderer[] _connectionLines;
    [SerializeField] private Material _lineRendererMaterial;
    private bool _connectingCharges;

    // Start is called before the first frame update
    void Start()
    {
	    _chargeComponent = GetComponent<zenvevo_charge>();
	    _gameManager = FindObjectOfType<zenvevo_GameManager>();
	    
	    InitLineRenderers();
    }

	void InitLineRenderers()
	{
		// Slot 5 is used both for a sixth connection and for the line to the mouse. Both write to
		// it in the same frame, and the connection loop runs last.
		_connectionLines = new LineRenderer[6];

		GameObject lineContainer = new GameObject();

		lineContainer.transform.parent = transform;
		lineContainer.transform.name = "LineRenderer container";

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
    // Update is called once per frame
    void Update()
    {
	    _connectedCharges = _chargeComponent._connectedCharges;
	    
	    UpdateLineRenderers();

    }



    void UpdateLineRenderers()
	{
		
		//Connections to other charges
		if (_connectingCharges)
		{
			_connectionLines[5].enabled = true;
			if (_gameManager.GetViewMode() == ViewMode.view2D)
			{
				// Both ends get the same +1.5 z shift, so the line stays flat in the 2D layout
				// plane.
				_connectionLines[5].SetPosition(0, transform.position + new Vector3(0, 0, 1.5f));
				_connectionLines[5].SetPosition(1, Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 0, 1.5f));
			}
			else
			{
				// The 2D x and y become the 3D x and z at height 0, and the world offset is added
				// where the point is used.
				Vector3 pos = new Vector3(transform.position.x, 0, transform.position.y);
	    
				RaycastHit hit;
				Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100);

				float dist = Vector3.Distance(Camera.main.transform.position, pos + zenvevo_GameWorld.GetOffset());
		    
		    
				// The end lies on the mouse ray at the start point's distance from the camera, so
				// the line ends under the cursor at the charge's depth.
				Vector3 endPoint = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(dist);
		    

				_connectionLines[5].SetPosition(0, pos + zenvevo_GameWorld.GetOffset());
				_connectionLines[5].SetPosition(1, endPoint);
			}
			
		}
		else
		{
			_connectionLines[5].enabled = false;
		}
		
		
		// List index i uses slot i. Null entries hide their line and drop its collider so it
		// cannot be hit.
		for (int i = 0; i < _connectedCharges.Count; i++)
		{
			MeshCollider lineCollider = _connectionLines[i].GetComponent<MeshCollider>();

			if (_connectedCharges[i] != null)
			{
				_connectionLines[i].enabled = true;
				_connectionLines[i].SetPosition(0, (transform.position + new Vector3( 0, 0, 1.5f)));
				_connectionLines[i].SetPosition(1, (_connectedCharges[i].transform.position + new Vector3( 0, 0, 1.5f)));
			
				// Reuses the collider mesh if there is one. Moving the collider object to the
				// origin keeps the baked vertices in line with the drawn positions.
				Mesh newMesh = lineCollider.sharedMesh != null ? lineCollider.sharedMesh : new Mesh();
				_connectionLines[i].BakeMesh(newMesh, false);
				lineCollider.transform.position = Vector3.zero;
				lineCollider.sharedMesh = newMesh;

			}
			else
			{
				_connectionLines[i].enabled = false;
				lineCollider.sharedMesh = null;
			}
		}
	}
}
