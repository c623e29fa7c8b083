/*
 * Lets the user link this blaster to a charge with a mouse click, draws that link as a line, and
 * keeps the blaster hovering below the linked charge. Other code sets _connecting through
 * SetConnectingCharges; while it is set, Update waits for the left mouse release and
 * UpdateLineRenderer draws a line to the cursor. Once a charge is linked, the line runs from
 * blaster to charge and is baked into a MeshCollider. Every physics step, StartConnecting clears
 * the connected flag on all charges and then starts checking from the linked charge only.
 */
using UnityEngine;

public class zenvevo_blasterNew : MonoBehaviour
{
    private zenvevo_SelectedMode _mode;
    public zenvevo_ChargeNew _connectedCharge;
    private LineRenderer _connectionLine;

    private MeshCollider _lineCollider;

    [SerializeField] private Material _lineRendererMaterial;

    private bool _connecting;

    private void Start()
    {
        _mode = FindObjectOfType<zenvevo_SelectedMode>();
        InitLineRenderer();
    }

    private void Update()
    {
        if (_connecting)
        {
            ConnectCharge();
        }

        UpdateLineRenderer();

        if (_connectedCharge != null)
        {
            // Each frame moves a quarter of the remaining distance toward a point five units below
            // the charge: at 8 units away, one frame leaves 6. The step does not scale with frame
            // time.
            Vector3 targetPosition = _connectedCharge.transform.position - Vector3.up * 5;
            transform.position = Vector3.Lerp(transform.position, targetPosition, 0.25f);
            // Set here every frame as well, because StartConnecting clears the flag on all charges
            // every physics step.
            _connectedCharge._connected = true;
        }
    }

    private void FixedUpdate()
    {
        StartConnecting();
    }

    private void InitLineRenderer()
    {
        GameObject lineObj = new GameObject("LineRenderer");
        lineObj.transform.parent = transform;

        _connectionLine = lineObj.AddComponent<LineRenderer>();
        _connectionLine.widthMultiplier = .5f;
        _connectionLine.enabled = false;
        _connectionLine.alignment = LineAlignment.TransformZ;
        _connectionLine.material = _lineRendererMaterial;

        _lineCollider = lineObj.AddComponent<MeshCollider>();
    }

    private void ConnectCharge()
    {
        // Only the frame the button is released counts. A ray hit on a child collider falls back
        // to the nearest charge among its parents. A hit on something that is not a charge keeps
        // the previous link, while a miss clears it. Either way, connecting ends.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
            {
                zenvevo_ChargeNew ch = hit.transform.GetComponent<zenvevo_ChargeNew>();

                if (ch != null)
                {
                    _connectedCharge = ch;
                }
                else
                {
                    zenvevo_ChargeNew chParent = hit.transform.gameObject.GetComponentInParent<zenvevo_ChargeNew>();
                    if (chParent != null)
                    {
                        _connectedCharge = chParent;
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
            // While connecting outside 2D view mode, nothing is drawn here and the line keeps its
            // previous enabled state.
            if (_mode._viewMode == ViewMode.view2D)
            {
                _connectionLine.enabled = true;

                Vector3 start = transform.position;
                start.z = 1.5f;

                Vector3 end = Camera.main.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 1.5f;

                _connectionLine.SetPosition(0, start);
                _connectionLine.SetPosition(1, end);

                // Drags the blaster toward a point five units short of the cursor. With start
                // (0,0,1.5) and end (10,0,1.5), the target is (5,0,1.5) and one frame moves it to
                // (0.625,0,1.5).
                if (Vector3.Distance(start, end) > 5f)
                {
                    Vector3 direction = Vector3.Normalize(end - start);
                    transform.position = Vector3.Lerp(start, end - direction * 5, 0.125f);
                }
            }
        }
        else
        {
            if (_connectedCharge != null)
            {
                _connectionLine.enabled = true;

                _connectionLine.SetPosition(0, transform.position + Vector3.forward * 1.5f);
                _connectionLine.SetPosition(1, _connectedCharge.transform.position + Vector3.forward * 1.5f);

                // Reuses the collider's existing mesh, so a new Mesh is only created when the
                // collider has none.
                Mesh lineRendererMesh = _lineCollider.sharedMesh != null ? _lineCollider.sharedMesh : new Mesh();
                _connectionLine.BakeMesh(lineRendererMesh, false);
                _lineCollider.sharedMesh = lineRendererMesh;
                // The baked vertices are used without the line object's transform, so the collider
                // object is placed at the origin.
                _lineCollider.transform.position = Vector3.zero;
            }
            else
            {
                _connectionLine.enabled = false;
                _lineCollider.sharedMesh = null;
            }
        }
    }

    public void StartConnecting()
    {
        Debug.Log("Checking connections");
        // Searches the whole scene on every physics step.
        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();
        foreach (zenvevo_ChargeNew ch in charges)
        {
            ch._connected = false;
            ch._needsRecalculation = true;
        }

        if (_connectedCharge != null)
        {
            _connectedCharge._connected = true;
            _connectedCharge.CheckConnection();
            // The linked charge's total delay is seeded from its own delay before CalculateDelay
            // runs.
            _connectedCharge._totalDelay = _connectedCharge._delay;
            _connectedCharge.CalculateDelay();
        }
    }
}
