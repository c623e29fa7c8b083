/*
 * Each charge is a component that draws, links and detonates itself. Every frame Update runs the
 * link drag, refreshes the connection lines, recomputes _force from length, diameter and explosive
 * amount, and maps the 2D position into 3D for the cylinder view. A Space press starts Explode on
 * every charge at once; each one waits its own _totalDelay and then plays particles. In 3D view it
 * also carves the destructible field and throws pooled debris. CheckConnection and CalculateDelay
 * walk the link graph recursively through _connectedCharges, spreading the connected flag and
 * summed delays from charge to charge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class zenvevo_charge : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particle2d;
    [SerializeField]
    private ParticleSystem _particle3d;
    [SerializeField]
    private Material _lineRendererMaterial;

    public int _index = 0;
    public bool _selected = false;
    public bool _connected = false;

    //Datapoints
    public float _diameter = 10.0f;
    public float _angle = 0.0f;
    public float _length = 0.0f;
    public float _force = 0.0f;
    public float _delay = 0.0f;
    public float _totalDelay = 0.0f;

    public float _explosiveAmount;
    public Vector3 _position3d;

    //Connected charges
    public bool _connectingCharges;
    /// <summary>
    /// Slots 0 to 4 pair one-to-one with _connectionLines 0 to 4. Removed links become null instead
    /// of being taken out, so the indices stay aligned. The list is null until Start runs.
    /// </summary>
    public List<zenvevo_charge> _connectedCharges = null;
    /// <summary>
    /// True only while this charge's CalculateDelay is running. It stops the walk from looping back
    /// into a charge that is already in the current recursion chain.
    /// </summary>
    private bool _calculatingDelay;

    //Lines
    public LineRenderer[] _connectionLines;

    private zenvevo_charge3Dview _3dView;
    private zenvevo_drawConnection3D _3dConnections;
    private zenvevo_GameManager _gameManager;

    private zenvevo_destructibleFieldNew _field;

    private void Start()
    {
        // InitLineRenderers and UpdateLineRenderers both rely on this list and the lines existing,
        // so both are created here, before the first Update.
        _connectedCharges = new List<zenvevo_charge>();
        _gameManager = FindObjectOfType<zenvevo_GameManager>();
        _3dView = GetComponent<zenvevo_charge3Dview>();
        _3dConnections = GetComponent<zenvevo_drawConnection3D>();

        _field = FindObjectOfType<zenvevo_destructibleFieldNew>();
        InitLineRenderers();
    }

    private void Update()
    {
        //Connect charges
        if (_connectingCharges)
        {
            // Runs every frame while a link is being dragged, so the preview and the delays stay
            // current until the mouse is released.
            ConnectCharge();
        }

        UpdateLineRenderers();

        //Calculate charge force
        _force = ((_length * _diameter * _explosiveAmount) / 50000.0f);

        //Set 3D position
        _position3d = zenvevo_GameWorld.GetOffsetRotation() * new Vector3(transform.position.x, 0, -transform.position.y) + zenvevo_GameWorld.GetOffset();

        //Set 3D cylinder values
        _3dView.SetValues(_diameter, _length, _angle);

        if (Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(Explode());
        }
    }

    private void InitLineRenderers()
    {
        _connectionLines = new LineRenderer[6];

        GameObject baseLinerenderers = new GameObject();
        baseLinerenderers.transform.parent = this.transform;
        baseLinerenderers.transform.name = "Linerenderer Container";

        for (int i = 0; i < _connectionLines.Length; i++)
        {
            GameObject lineRenderer = new GameObject();
            lineRenderer.transform.parent = baseLinerenderers.transform;
            lineRenderer.transform.name = "Linerenderer";
            _connectionLines[i] = lineRenderer.AddComponent<LineRenderer>();
            _connectionLines[i].widthMultiplier = 0.125f;
            _connectionLines[i].material = _lineRendererMaterial;
            _connectionLines[i].alignment = LineAlignment.View;
            _connectionLines[i].enabled = false;

            // The collider lets a raycast hit a connection line. Its mesh is filled in by
            // UpdateLineRenderers.
            lineRenderer.AddComponent<MeshCollider>();
        }
    }

    private void ConnectCharge()
    {
        // Linking ends on mouse release. _connectingCharges is cleared even when the ray hits
        // nothing.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit))
            {
                zenvevo_charge newCharge = hit.transform.GetComponent<zenvevo_charge>();

                if (newCharge == null)
                {
                    // A hit on a connection line lands on an object nested under a charge, so the
                    // parent lookup resolves it to the owning charge. The newCharge != this test
                    // then rejects a charge's own lines.
                    newCharge = hit.transform.GetComponentInParent<zenvevo_charge>();
                    Debug.Log("Checking if parent has a charge component");
                }

                if (newCharge != null && hit.transform.gameObject != this.gameObject && newCharge != this)
                {
                    // The check runs both ways, so a pair is never linked twice in either order.
                    if (!_connectedCharges.Contains(newCharge) && !newCharge._connectedCharges.Contains(this))
                    {
                        // With five slots in use, the new charge can only fill the first null slot
                        // that RemoveConnection left behind. If no slot is null, nothing is added.
                        if (_connectedCharges.Count >= 5)
                        {
                            for (int i = 0; i < 5; i++)
                            {
                                if (_connectedCharges[i] == null)
                                {
                                    _connectedCharges.RemoveAt(i);
                                    _connectedCharges.Insert(i, newCharge);
                                    Debug.Log("Connected");
                                    break;
                                }
                            }
                        }
                        else
                        {
                            _connectedCharges.Add(newCharge);
                            Debug.Log("Connected");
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
            _connectingCharges = false;
        }

        // Delays are recomputed every frame while linking, so the timing stays current during the
        // drag.
        zenvevo_GameWorld.UpdateChargeDelays();
    }

    private void UpdateLineRenderers()
    {
        if (_connectingCharges)
        {
            _connectionLines[5].enabled = true;

            if (_gameManager.GetViewMode() == ViewMode.view2D)
            {
                // In 2D the preview runs from the charge to the mouse point in the world. Both
                // ends are pushed 1.5 units along z.
                _connectionLines[5].SetPosition(0, transform.position + Vector3.forward * 1.5f);
                _connectionLines[5].SetPosition(1, Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 1.5f);
            }
            else
            {
                // In 3D the mouse ray is cut at the same distance as the camera is from the
                // charge. This keeps the preview's far end at a depth similar to the charge's.
                float distance = Vector3.Distance(Camera.main.transform.position, _position3d);
                var target = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(distance);

                _connectionLines[5].SetPosition(0, _position3d);
                _connectionLines[5].SetPosition(1, target);
            }
        }
        else
        {
            _connectionLines[5].enabled = false;
        }

        // Only as many lines as there are slots are touched. Line i follows slot i, and null slots
        // hide their line and drop its collider mesh.
        for (int i = 0; i < _connectedCharges.Count; i++)
        {
            var collider = _connectionLines[i].GetComponent<MeshCollider>();

            if (_connectedCharges[i] != null)
            {
                _connectionLines[i].enabled = true;
                _connectionLines[i].SetPosition(0, transform.position + Vector3.forward * 1.5f);
                _connectionLines[i].SetPosition(1, _connectedCharges[i].transform.position + Vector3.forward * 1.5f);

                // The mesh already on the collider is reused, so a new Mesh is made only the first
                // time.
                Mesh mesh = collider.sharedMesh != null ? collider.sharedMesh : new Mesh();
                _connectionLines[i].BakeMesh(mesh, false);

                // The line's points are world positions. Keeping the object at the origin stops
                // the baked collider from being shifted away from the drawn line.
                collider.transform.position = Vector3.zero;
                collider.sharedMesh = mesh;
            }
            else
            {
                _connectionLines[i].enabled = false;
                collider.sharedMesh = null;
            }
        }
    }

    public void HideConnectionLines()
    {
        for (int i = 0; i < _connectedCharges.Count; i++)
        {
            // Both ends are collapsed onto the charge before the line is disabled, so no old span
            // is left in the line's positions.
            _connectionLines[i].SetPosition(0, transform.position + Vector3.forward * 1.5f);
            _connectionLines[i].SetPosition(1, transform.position + Vector3.forward * 1.5f);
            _connectionLines[i].enabled = false;
        }
    }

    /// <summary>
    /// A negative index is ignored. Otherwise the slot is set to null rather than removed, which
    /// keeps later slots on their own lines and keeps Count unchanged.
    /// </summary>
    public void RemoveConnection(int index)
    {
        if (index < 0)
            return;

        if (_connectedCharges[index] != null)
        {
            _connectedCharges.RemoveAt(index);
            _connectedCharges.Insert(index, null);
        }
    }

    /// <summary>
    /// This is a depth-first walk. A charge sets _connected on its neighbours and recurses into
    /// them. A charge that is already connected is skipped, which stops cycles. This charge's own
    /// flag is not set here.
    /// </summary>
    public void CheckConnection()
    {
        if (_connectedCharges.Count > 0)
        {
            foreach (zenvevo_charge charge in _connectedCharges)
            {
                if (charge != null && !charge._connected)
                {
                    charge._connected = true;
                    charge.CheckConnection();
                }
            }
        }
    }

    /// <summary>
    /// The walk pushes totals along the links. Each neighbour gets this charge's total plus its own
    /// _delay. Example: A has a total of 0, B has a delay of 100 and C has a delay of 50, so A→B→C
    /// gives B 100 and C 150. A charge reached by two paths keeps the value from the last visit.
    /// </summary>
    public void CalculateDelay()
    {
        _calculatingDelay = true;
        if (_connectedCharges.Count > 0)
        {
            foreach (zenvevo_charge charge in _connectedCharges)
            {
                if (charge != null && !charge._calculatingDelay)
                {
                    charge._totalDelay = _totalDelay + charge._delay;
                    charge.CalculateDelay();
                }
            }
        }
        _calculatingDelay = false;
    }

    //Debris animation
    private void SpawnDebris()
    {
        // This is the share of length left after the explosive share is taken off. Example: length
        // 10 with amount 40 leaves 10 - 4 = 6. The clamp keeps the result between 0 and _length.
        float newLength = _length - ((_length * (_explosiveAmount / 100)));
        newLength = Mathf.Clamp(newLength, 0.0f, _length);
        // The base throw tilts forward by _angle/30. For example, an angle of 30 gives up plus
        // forward.
        Vector3 direction = (Vector3.up + (transform.forward * (_angle / 30)));

        // Stronger charges make smaller pieces. Example: force 2 gives 0.5, scaled by 0.5 to 1.5
        // and clamped to [0.01, 1].
        float debrisSize = (1 / _force);
        debrisSize *= Random.Range(0.5f, 1.5f);
        debrisSize = Mathf.Clamp(debrisSize, 0.01f, 1.0f);

        // Smaller pieces mean more of them. A size of 0.5 gives floor(3/0.5) = 6, then it is
        // randomly scaled and rounded. The minimum size of 0.01 allows up to about 450 pieces.
        int amount = Mathf.FloorToInt(3 / debrisSize);
        amount = Mathf.RoundToInt(amount * Random.Range(0.5f, 1.5f));

        for (int i = 0; i < amount; i++)
        {
            // A null from the pool skips that piece, so fewer pieces can appear than the amount.
            GameObject debris = zenvevo_debrisPool.SharedInstance.GetPooledObject();
            if (debris != null)
            {
                Vector3 directionNew;
                // When almost no length is left (0.5 or less), about the first half of the pieces
                // shoot nearly straight up with small jitter. The rest follow the tilted base
                // direction with wider jitter.
                if (newLength <= 0.5f && i <= amount / 2)
                {
                    directionNew = Vector3.Normalize(
                        (Vector3.up) +
                        (Vector3.left * Random.Range(-0.25f, 0.25f)) +
                        (Vector3.forward * Random.Range(-0.25f, 0.25f)) +
                        (Vector3.up * Random.Range(-0.25f, 0.25f)));
                }
                else
                {
                    directionNew = Vector3.Normalize(
                        (direction) +
                        (Vector3.left * Random.Range(-0.5f, 0.5f)) +
                        (Vector3.forward * Random.Range(-0.5f, 0.5f)) +
                        (Vector3.up * Random.Range(-0.5f, 0.5f)));
                }
                debris.SetActive(true);

                // Y gets twice the random range, so pieces scatter taller than wide around the 3D
                // position.
                Vector3 debrisOffset = new Vector3(Random.value, Random.value * 2, Random.value);
                debris.transform.position = _position3d + (debrisOffset * Random.Range(-2.5f, 2.5f));
                debris.GetComponent<zenvevo_debris>().SetSize(debrisSize);

                Rigidbody rb = debris.GetComponent<Rigidbody>();
                rb.AddForce(directionNew * 7500, ForceMode.Impulse);
                Vector3 torque = new Vector3(
                Random.Range(-1f, 1f),
                Random.Range(-1f, 1f),
                Random.Range(-1f, 1f));
                rb.AddTorque((directionNew + torque) * 7500);
            }
        }
    }

    private IEnumerator Explode()
    {
        // StartConnecting is called on the blaster before the delay wait begins.
        FindObjectOfType<zenvevo_blaster>().StartConnecting();

        // _totalDelay is in milliseconds. For example, 250 waits 0.25 s.
        yield return new WaitForSeconds(_totalDelay / 1000.0f);

        // Nothing happens unless both particle systems are set, the charge was reached by
        // CheckConnection and the force is positive. This also keeps the division by _force in
        // SpawnDebris away from zero.
        if (_particle2d != null && _particle3d != null && _connected && _force > 0)
        {
            if (_gameManager.GetViewMode() == ViewMode.view2D)
            {
                _particle2d.Play();
            }
            else
            {
                // The 3D effect plays 15 units below the charge's 3D position.
                _particle3d.transform.position = _position3d + (Vector3.down * 15.0f);
                _particle3d.Play();

                if (_field)
                {
                    //Get position
                    var fieldPos = Vector3Int.RoundToInt((_position3d - _field.transform.position) / _field._voxelSize);
                    // This must run before _field.Explode and SpawnDebris, because it rescales
                    // _force for both calls.
                    CalculateEffect(out int radius, out int length);

                    //Explode
                    _field.Explode(fieldPos.x, fieldPos.y, fieldPos.z, radius, length, Mathf.RoundToInt(_angle), _force);
                    SpawnDebris();
                }
            }
        }
    }

    //Formula to calculate the blast effect of the charge
    private void CalculateEffect(out int radius, out int length)
    {
        float maxCharge = 1522.50f;
        // Example: amount 30, length 100 and diameter 50 give 30*100/100*50/1522.5 ≈ 0.985. That
        // falls in the 0.9 to 1.1 band, so radius = round(30*50/3500)+1 = 1 and length = 100.
        float result = _explosiveAmount * _length / 100 * _diameter / maxCharge;

        if (result >= 0.9f && result <= 1.1f)
        {
            //Right amount of explosive
            radius = (Mathf.RoundToInt(_explosiveAmount * _diameter / 3500)) + 1;
            length = (Mathf.RoundToInt(_length));
            return;
        }
        else if (result >= 0.5f && result < 0.9)
        {
            //Slightly under
            radius = (Mathf.RoundToInt(_explosiveAmount * _diameter / 7500)) + 1;
            length = (Mathf.RoundToInt(_length / Random.Range(1.0f, 3.0f)));
            _force /= 1.5f;
            return;
        }
        else if (result < 0.5f)
        {
            //Way under
            radius = (Mathf.RoundToInt((Random.value) * (_explosiveAmount * _diameter / 10000))) + 1;
            length = (Mathf.RoundToInt(_length / 3));
            _force /= 2.5f;
            return;
        }
        else if (result > 1.1f && result <= 1.5f)
        {
            //Slightly over
            radius = (Mathf.RoundToInt((_explosiveAmount * _diameter / 3500) * (Random.Range(1.0f, 1.25f)))) + 1;
            length = (Mathf.RoundToInt(_length));
            _force *= 1.25f;
            return;
        }
        else if (result > 1.5f)
        {
            //way over
            radius = (Mathf.RoundToInt((_explosiveAmount * _diameter / 3000) * (Random.Range(0.5f, 1.5f)))) + 1;
            length = (Mathf.RoundToInt(_length + (Random.value)));
            _force *= 1.5f;
            return;
        }
        else
        {
            radius = 0;
            length = 0;
        }
    }
}
