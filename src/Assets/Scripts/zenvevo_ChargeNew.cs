/*
 * Models one placed blast charge: it holds the charge's size, explosive fill, angle and delay, and
 * lets the user link it to up to five other charges with the mouse. Each frame Update re-derives
 * force, the 3D position and the line visuals from those fields. A chain reaction uses shared
 * flags: CheckConnection marks every reachable charge as connected, and CalculateDelay adds each
 * charge's own delay onto its parent's total. StartExplode runs the timed Explode coroutine, which
 * turns the fields into a voxel explosion through CalculateEffect, then scatters pooled debris
 * through SpawnDebris.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class zenvevo_ChargeNew : MonoBehaviour {

	public int index;
	public bool _selected;
	public Vector3 _position3d;

	zenvevo_SelectedMode _mode;
	zenvevo_destructibleFieldNew _field;

	/// <summary>
	/// One baked mesh per line renderer; it is used as that line's collider shape.
	/// </summary>
	Mesh[] linemesh = new Mesh[6];
   
    // effects
    [SerializeField]
    private ParticleSystem _particle2d;
    [SerializeField]
    private ParticleSystem _particle3d;

    // visual representation
    [SerializeField]
	private GameObject _mesh;

    /// <summary>
    /// Diameter appears to be in mm; the settings panel labels it that way, and UpdateMesh divides
    /// it by 200 for the visual scale.
    /// </summary>
    public float _diameter;
    public float _length;
    /// <summary>
    /// Percentage (0–100) of _length that is filled with explosive; SpawnDebris and CalculateEffect
    /// divide it by 100.
    /// </summary>
    public float _explosiveLength;
    public float _angle;
    public float _delay;
    /// <summary>
    /// Accumulated delay in milliseconds from the chain start; Explode divides it by 1000 to wait
    /// in seconds.
    /// </summary>
    public float _totalDelay;

    public float _force;

    public bool _connected;
    public bool _connectingCharges;
    /// <summary>
    /// Read and cleared by CalculateDelay; it stops a charge from being revisited on the same pass.
    /// </summary>
    public bool _needsRecalculation;
    /// <summary>
    /// Slot list aligned by index with _connectionLines; removed links are left as null so later
    /// indices keep their line renderer.
    /// </summary>
    public List<zenvevo_ChargeNew> _connectedCharges;
    /// <summary>
    /// Six renderers: slots 0–4 draw links to _connectedCharges, and slot 5 draws the rubber-band
    /// line while a link is being dragged.
    /// </summary>
    public LineRenderer[] _connectionLines;
    [SerializeField]
    private Material _lineRendererMaterial;

    /// <summary>
    /// Set once on the first 3D explosion; it hides the mesh and blocks a second detonation.
    /// </summary>
    public bool _exploded;

    private void Awake()
    {
        _connectedCharges = new List<zenvevo_ChargeNew>();

		_mode = FindObjectOfType<zenvevo_SelectedMode>();
		_field = FindObjectOfType<zenvevo_destructibleFieldNew>();
        InitLineRenderers();
    }


    private void Update()
    {
        if(_connectingCharges)
            ConnectCharge();

        UpdateLineRenderers();
		
		UpdateMesh();
		
		// Example: length 10, diameter 100 and explosive 50 give 10·100·50/50000 = 1.
		_force = (_length * _diameter * _explosiveLength) / 50000f;
		// Maps the 2D layout onto the 3D world: screen x becomes −x and screen y becomes −z, on
		// the ground plane, then the result is rotated and offset by the game world.
		_position3d = zenvevo_GameWorld.GetOffsetRotation() * (new Vector3(-transform.position.x, 0f, -transform.position.y)) + zenvevo_GameWorld.GetOffset();
    }

    private void InitLineRenderers()
    {
        _connectionLines = new LineRenderer[6];
        // All line objects are parented under the charge, so they go away with it.
        GameObject lineContainer = new GameObject();
        lineContainer.transform.parent = transform;
        lineContainer.transform.name = "Linerenderer Container";
        for (int i = 0; i < _connectionLines.Length; i++)
        {
			linemesh[i] = new Mesh();
            GameObject container = new GameObject();
            container.transform.parent = lineContainer.transform;
            container.transform.name = "Linerenderer";
            _connectionLines[i] = container.AddComponent<LineRenderer>();
            _connectionLines[i].widthMultiplier = 0.5f;
            _connectionLines[i].material = _lineRendererMaterial;
            _connectionLines[i].alignment = LineAlignment.TransformZ;
            _connectionLines[i].enabled = false;
            // Each line gets a MeshCollider so that raycasts can hit the line itself once
            // UpdateLineRenderers assigns its baked mesh.
            container.AddComponent<MeshCollider>();
        }
    }

    private void ConnectCharge()
    {
        // Acts only when the mouse button is released, which ends a drag that began elsewhere.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            RaycastHit hitInfo;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo))
            {
                zenvevo_ChargeNew charge = hitInfo.transform.GetComponent<zenvevo_ChargeNew>();
                if (charge == null)
                {
                    // The ray may hit a child such as the mesh, so the charge is also looked up on
                    // parents.
                    charge = hitInfo.transform.GetComponentInParent<zenvevo_ChargeNew>();
                    Debug.Log("Checking if parent has a charge component");
                }
                if (charge != null && hitInfo.transform.gameObject != gameObject && charge != this)
                {
                    // A link in either direction counts as existing, which keeps A→B and B→A from
                    // both being stored.
                    if (!_connectedCharges.Contains(charge) && !charge._connectedCharges.Contains(this))
                    {
                        if (_connectedCharges.Count < 5)
                        {
                            _connectedCharges.Add(charge);
                            Debug.Log("Connected");
                        }
                        else
                        {
                            // When five slots exist, the new link reuses the first null slot. If
                            // none is free, the click is ignored.
                            for (int i = 0; i < 5; i++)
                            {
                                if (_connectedCharges[i] == null)
                                {
                                    _connectedCharges.RemoveAt(i);
                                    _connectedCharges.Insert(i, charge);
                                    Debug.Log("Connected");
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("No connections were made, already connected");
                    }
                }
                else
                {
                    Debug.Log("No connections were made, invalid target or connections are full");
                }
            }
            // Connecting mode ends on any release, even when the ray hit nothing. The whole chain
            // from the blaster's first charge is then re-flagged and re-timed, so the new link
            // takes part.
            _connectingCharges = false;
            zenvevo_blasterNew blaster = FindObjectOfType<zenvevo_blasterNew>();
            if (blaster && blaster._connectedCharge)
            {
                blaster._connectedCharge.CheckConnection();
                blaster._connectedCharge.CalculateDelay();
            }
        }
    }

    private void UpdateLineRenderers()
    {
        if (_connectingCharges)
        {
            _connectionLines[5].enabled = true;
			// In 2D the line runs from the charge to the mouse, 1.5 units forward. In 3D it runs
			// to the mouse ray point at the camera-to-charge distance, so the end stays at about
			// the charge's depth.
			if(_mode._viewMode == ViewMode.view2D) {
				_connectionLines[5].SetPosition(0, transform.position + Vector3.forward * 1.5f);
	            _connectionLines[5].SetPosition(1, Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 1.5f);
			} else {
				float distance = Vector3.Distance(Camera.main.transform.position, _position3d);
				Vector3 targetPoint = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(distance);
				_connectionLines[5].SetPosition(0, _position3d);
				_connectionLines[5].SetPosition(1, targetPoint);
			}
        }
        else
        {
            _connectionLines[5].enabled = false;
        }
        for (int i = 0; i < _connectedCharges.Count; i++)
        {
            MeshCollider collider = _connectionLines[i].GetComponent<MeshCollider>();
            if (_connectedCharges[i] != null)
            {
                _connectionLines[i].enabled = true;
                _connectionLines[i].SetPosition(0, transform.position + Vector3.forward * 1.5f);
                _connectionLines[i].SetPosition(1, _connectedCharges[i].transform.position + Vector3.forward * 1.5f);
                // The mesh is re-baked every frame because either end may have moved.
                _connectionLines[i].BakeMesh(linemesh[i], false);
                collider.transform.position = Vector3.zero;
                collider.sharedMesh = linemesh[i];
            }
            else
            {
                _connectionLines[i].enabled = false;
                // Clearing the mesh leaves nothing for the collider of an unlinked slot to hit.
                linemesh[i].Clear();
            }
        }
    }
	
	private void UpdateMesh() {
		// Only x and z follow the diameter (100 mm gives 0.5); the height stays 0.25.
		Vector3 size = Vector3.one * _diameter / 200f;
		size.y = .25f;
		_mesh.transform.position = _position3d;
		_mesh.transform.localScale = size;
		_mesh.SetActive(!_exploded);
	}

    public void HideConnectionLines()
    {
        for (int i = 0; i < _connectedCharges.Count; i++)
        {
            // Both ends are moved onto one point before disabling, so no stale segment shows if
            // the line is enabled again.
            _connectionLines[i].SetPosition(0, transform.position + Vector3.forward * 1.5f);
            _connectionLines[i].SetPosition(1, transform.position + Vector3.forward * 1.5f);
            _connectionLines[i].enabled = false;
        }
    }

    public void RemoveConnection(int index)
    {
        if (index < 0)
        {
            return;
        }
        // Removal writes null in place rather than shrinking the list, which keeps later links on
        // their own renderers. Negative indices are ignored.
        if (_connectedCharges[index] != null)
        {
            _connectedCharges.RemoveAt(index);
            _connectedCharges.Insert(index, null);
        }
    }

    public void CheckConnection()
    {
        if (_connectedCharges.Count > 0)
        {
            foreach (zenvevo_ChargeNew connectedCharge in _connectedCharges)
            {
                // The _connected check stops the recursion from looping on cycles. The charge that
                // CheckConnection is called on is not itself marked.
                if (connectedCharge != null && !connectedCharge._connected)
                {
                    connectedCharge._connected = true;
                    connectedCharge.CheckConnection();
                }
            }
        }
    }

    public void CalculateDelay()
    {
        _needsRecalculation = false;
        if (_connectedCharges.Count > 0)
        {
            foreach (zenvevo_ChargeNew connectedCharge in _connectedCharges)
            {
                if (connectedCharge != null && connectedCharge._needsRecalculation)
                {
                    // Example: parent total 100 ms and child delay 25 ms give a child total of 125
                    // ms. The child then clears its own flag and passes its total down.
                    connectedCharge._totalDelay = _totalDelay + connectedCharge._delay;
                    connectedCharge.CalculateDelay();
                }
            }
        }
    }
	
	internal static void SpawnDebris(Transform transform, Vector3 _position3d, float _length, float _explosiveLength, float _angle, float _force)
    {
        // Unfilled length: 10 m at 80 % explosive leaves 2 m.
        float newLength = _length - (_length * (_explosiveLength / 100f));
        newLength = Mathf.Clamp(newLength, 0, _length);
        // The angle tilts the throw forward: 15 gives forward 0.5 per unit up.
        Vector3 direction = (Vector3.up + transform.forward * (_angle / 30f));
        
        // Stronger blasts make smaller and more numerous pieces. Force 2 gives a size of 0.25
        // before the random factor and the clamp, so about 4 pieces, then 2–6 after the random
        // factor.
        float debrisSize = 0.5f / _force;
        debrisSize *= Random.Range(0.5f, 1.5f);
        debrisSize = Mathf.Clamp(debrisSize, 0.01f, 0.5f);
        int amount = Mathf.FloorToInt(1f / debrisSize);
        amount = Mathf.RoundToInt(amount * Random.Range(0.5f, 1.5f));
        for (int i = 0; i < amount; i++)
        {
            // The pool may return null; that piece is then skipped, so fewer pieces can spawn than
            // amount.
            GameObject pooledDebris = zenvevo_debrisPool.SharedInstance.GetPooledObject();

            if (pooledDebris != null)
            {
                Vector3 force;
                // With at most 0.5 of unfilled length, the first half of the pieces (integer
                // amount/2) fly almost straight up, and the rest follow the angled direction with
                // wider scatter.
                if (newLength <= 0.5f && i <= amount / 2)
                {
                    force = Vector3.Normalize(Vector3.up + Vector3.left * Random.Range(-0.25f, 0.25f) + Vector3.forward * Random.Range(-0.25f, 0.25f) + Vector3.up * Random.Range(-0.25f, 0.25f));
                }
                else
                {
                    force = Vector3.Normalize(direction + Vector3.left * Random.Range(-0.5f, 0.5f) + Vector3.forward * Random.Range(-0.5f, 0.5f) + Vector3.up * Random.Range(-0.5f, 0.5f));
                }
               
                pooledDebris.SetActive(true);
                Vector3 debrisOffset = new Vector3(Random.value, Random.value * 2f, Random.value);
                pooledDebris.transform.position = _position3d + debrisOffset * Random.Range(-2.5f, 2.5f);
                pooledDebris.GetComponent<zenvevo_debris>().SetSize(debrisSize);

                Rigidbody rb = pooledDebris.GetComponent<Rigidbody>();
                // Pooled bodies keep old motion, so velocity and rotation are reset before the new
                // impulse.
                rb.velocity = Vector3.zero;
                rb.rotation = Quaternion.identity;
                rb.AddForce(force * 3500f, ForceMode.Impulse);
                Vector3 torque = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                rb.AddTorque((force + torque) * 7500f);
            }
        }
    }

    private IEnumerator Explode()
    {
    	// Force is recomputed here rather than taken from the last Update, so values set this
    	// frame are used.
    	_force = (_length * _diameter * _explosiveLength) / 50000f;
    	
    	FindObjectOfType<zenvevo_blasterNew>().StartConnecting();
        // Example: _totalDelay 250 ms waits 0.25 s.
        yield return new WaitForSeconds(_totalDelay / 1000f);
        // Charges the chain never reached (_connected false) or with zero force do nothing.
        if (_connected && _force > 0f)
        {
            Debug.Log(index + ": boom");
			if(_mode._viewMode == ViewMode.view2D) {
				if(_particle2d) {
					_particle2d.Play();
				}
			} else {
				if(!_exploded) {
					_exploded = true;
					
					if(_particle3d) {
						_particle3d.transform.position = _position3d + Vector3.down * 15f;
						_particle3d.Play();
					}
					
					if(_field) {
						// World position becomes a voxel index: the offset from the field origin
						// is divided by voxel size and rounded.
						Vector3Int position_local = Vector3Int.RoundToInt(((_position3d - _field.transform.position) / _field._voxelSize));
						int length;
						int radius;
						// CalculateEffect also rescales _force, so the debris check below uses the
						// adjusted value.
						CalculateEffect(_explosiveLength, _length, _diameter, ref _force, out radius, out length);
						_field.Explode(position_local.x, position_local.y, position_local.z, radius, length, Mathf.RoundToInt(_angle), _force);
						if(_force >= 1f) {
							SpawnDebris(transform, _position3d, _length, _explosiveLength, _angle, _force);
						}
					}
				}
			}
        }
    }
	
	internal static void CalculateEffect(float _explosiveLength, float _length, float _diameter, ref float _force, out int radius, out int length) {
		float maxCharge = 1522.5f;
		// Depth is the explosive mass relative to 1522.5, and 1 is the ideal. Example: explosive
		// 100 %, length 15 and diameter 101.5 give 15·101.5/1522.5 = 1, the optimal branch, with
		// radius round(100·101.5/2500)+1 = 5 and length 15.
		float depth = (_explosiveLength * _length / 100f) * _diameter / maxCharge;
		
		// optimal
		if(depth >= 0.9f && depth <= 1.1f) {
			radius = Mathf.RoundToInt(_explosiveLength * _diameter / 2500f) + 1;
			length = Mathf.RoundToInt(_length);
		}
		// too shallow
		else if(depth >= 0.5f && depth < 0.9f) {
			radius = Mathf.RoundToInt(_explosiveLength * _diameter / 5000f) + 1;
			length = Mathf.RoundToInt(_length / Random.Range(1f, 3f));
			// Under-charged tiers shrink the radius through larger divisors, shorten the length
			// and divide the force (by 1.5, or by 2.5 below 0.5). Over-charged tiers widen the
			// radius with random spread and multiply the force by 1.25 or 1.5.
			_force /= 1.5f;
		} else if(depth < 0.5f) {
			radius = Mathf.RoundToInt(Random.value * _explosiveLength * _diameter / 7500f) + 1;
			length = Mathf.RoundToInt(_length / 3f);
			_force /= 2.5f;
		// overshot
		} else if(depth > 1.1f && depth <= 1.5f) {
			radius = Mathf.RoundToInt((_explosiveLength * _diameter / 2000f) * Random.Range(1f, 1.25f)) + 1;
			length = Mathf.RoundToInt((_length));
			_force *= 1.25f;
		}
		// big overshoot
		else if(depth > 1.5f) {
			radius = Mathf.RoundToInt((_explosiveLength * _diameter / 1500f) * Random.Range(0.5f, 1.5f)) + 1;
			length = Mathf.RoundToInt(_length + Random.value);
			_force *= 1.5f;
		} else {
			radius = 0;
			length = 0;
		}
	}

    public void StartExplode()
    {
        // Explode is a coroutine, so it has to be started through StartCoroutine for its wait to
        // work.
        StartCoroutine(Explode());
    }
}
