using UnityEngine;

/// <summary>
/// The 2D blaster. A click links it to one charge, it follows that charge below it, and it draws a
/// line to it.
/// </summary>
public class zenvevo_blaster : MonoBehaviour
{
	
	private zenvevo_GameManager _gameManager;
	private zenvevo_charge _connectedCharge;
	private LineRenderer _connectionLine;
	private MeshCollider _lineCollider;
	[SerializeField] private Material _lineRendererMaterial;
	private bool _connecting;

	// Start is called before the first frame update
	void Start()
	{
		_gameManager = FindObjectOfType<zenvevo_GameManager>();
		InitLineRenderer();
	}

	// Update is called once per frame
	void Update()
	{
		if (_connecting)
		{
			ConnectCharge();
		}

		UpdateLineRenderer();
		if (_connectedCharge != null)
		{
			Vector3 pos = _connectedCharge.transform.position;
			// It eases toward y -3 under the linked charge. With no charge and no connection in
			// progress it eases back to (0,-3,0).
			pos.y = -3;
			transform.position = Vector3.Lerp(transform.position, pos, 0.25f);
		}
		else if(_connectedCharge == null && !_connecting)
		{
			Vector3 pos = new Vector3(0, -3, 0);
			transform.position = Vector3.Lerp(transform.position, pos, 0.25f);
		}
	}

	private void InitLineRenderer()
	{
		GameObject container = new GameObject("LineRenderer");
		container.transform.parent = transform;
		_connectionLine = container.AddComponent<LineRenderer>();
		_connectionLine.widthMultiplier = 0.125f;
		_connectionLine.enabled = false;
		_connectionLine.material = _lineRendererMaterial;
		// This collider lets raycasts hit the drawn line. Its mesh is rebaked from the line while
		// a charge is linked.
		_lineCollider = container.AddComponent<MeshCollider>();
	}

	private void ConnectCharge()
	{
		// The link is made on mouse release. A hit that is neither a charge nor inside one keeps
		// the old link, a miss clears it, and connecting ends either way.
		if (Input.GetKeyUp(KeyCode.Mouse0))
		{
			RaycastHit hit;

			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			{
				zenvevo_charge charge = hit.transform.GetComponent<zenvevo_charge>();

				if (charge != null)
				{
					_connectedCharge = charge;
				}
				else
				{
					zenvevo_charge parentCharge = hit.transform.gameObject.GetComponentInParent<zenvevo_charge>();
					
					if (parentCharge != null)
					{
						_connectedCharge = parentCharge;
					}
				}

			}
			else
			{
				Debug.Log("No connection made: Invalid target");
				_connectedCharge = null;
			}

			_connecting = false;
		}

		// This runs every frame while connecting, not only when the link changes.
		zenvevo_GameWorld.UpdateChargeDelays();
		
	}

	public void SetConnectingCharges(bool value)
	{
		_connecting = value;
	}

	public void RemoveConnection()
	{
		_connectedCharge = null;
	}

	public bool GetConnecting()
	{
		return _connecting;
	}

	private void UpdateLineRenderer()
	{
		if (_connecting)
		{
			
			if (_gameManager.GetViewMode() == ViewMode.view2D)
			{
				_connectionLine.enabled = true;
				_connectionLine.SetPosition(0, (transform.position + new Vector3( 0, 0, 1.5f)));
				_connectionLine.SetPosition(1, Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3( 0, 0, 1.5f));
			}
		}
		else
		{
			if (_connectedCharge != null)
			{
				_connectionLine.enabled = true;
				_connectionLine.SetPosition(0, (transform.position + new Vector3( 0, 0,1.5f)));
				_connectionLine.SetPosition(1, (_connectedCharge.transform.position + new Vector3( 0, 0, 1.5f)));
			
				// The existing collider mesh is reused rather than allocating a new one each
				// frame.
				Mesh newMesh = _lineCollider.sharedMesh != null ? _lineCollider.sharedMesh : new Mesh();
				_connectionLine.BakeMesh(newMesh, false);
				_lineCollider.sharedMesh = newMesh;
				// The baked vertices are the line's world-space points, so the container is moved
				// to the origin to keep the collider on the line.
				_lineCollider.transform.position = Vector3.zero;
			}
			else
			{
				_connectionLine.enabled = false;
				_lineCollider.sharedMesh = null;
			}
		}

		
	}


	public zenvevo_charge GetConnectedCharge() => _connectedCharge;

	public void SetConnectedCharge(zenvevo_charge charge)
	{
		_connectedCharge = charge;
	}
		
	/// <summary>
	/// Every charge's _connected flag is cleared first. Then CheckConnection starts from the linked
	/// charge. With no link, all flags stay cleared.
	/// </summary>
	public void StartConnecting()
	{
		Debug.Log("Checking connections");
		zenvevo_charge[] charges = FindObjectsOfType<zenvevo_charge>();
		
		foreach (zenvevo_charge charge in charges)
		{
			charge._connected = false;
		}

		if (_connectedCharge != null)
		{
			_connectedCharge._connected = true;

			_connectedCharge.CheckConnection();
		}
	}
		
}
