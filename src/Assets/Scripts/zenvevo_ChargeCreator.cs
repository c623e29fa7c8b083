/*
 * A charge creator places pooled charges on a snapped grid when the mouse is clicked in
 * charge-creation mode with the 2D view. Each placed charge gets the current diameter, length,
 * explosive length, angle and delay, and a blaster is spawned beside the first charge if none
 * exists. Charges are kept in _chargeList, and deleted slots become null so the indices stay
 * stable. The Delete key hides the selected charges and cuts every link to them.
 * UpdateChargeDelays resets total delays and applies the chosen delay before asking the blaster to
 * reconnect. All input handling stops while the file browser is open.
 */
using SimpleFileBrowser;
using System.Collections.Generic;
using UnityEngine;

public class zenvevo_ChargeCreator : MonoBehaviour
{
    public GameObject _chargePrefab;
    public GameObject _blasterPrefab;

    private GameObject _chargeContainer;
    public List<zenvevo_ChargeNew> _chargeList;

    private zenvevo_SelectedMode _mode;
    private zenvevo_ChargeSettings _settings;

    private Vector2 _pos;

    //Grid size
    public Vector2 _gridSize;

    //ChargeValues
    public float _diameter;
    public float _length;
    public float _explosiveLength;
    public float _angle;
    public float _delay;

    private void Start()
    {
        _chargeContainer = new GameObject("Active Charge Container");
        _chargeList = new List<zenvevo_ChargeNew>();
        _mode = FindObjectOfType<zenvevo_SelectedMode>();
        _settings = FindObjectOfType<zenvevo_ChargeSettings>();
    }

    private void Update()
    {
        if (FileBrowser.IsOpen)
        {
            return;
        }

        GetSnappedPosition();

        if (_mode._chargeMode == ChargeMode.createCharges)
        {
            // && binds tighter than ||, so this fires on a single click or on every frame while
            // Shift and the mouse are held. Holding both paints charges along the drag.
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKey(KeyCode.Mouse0) && Input.GetKey(KeyCode.LeftShift))
            {
                CreateCharge();
            }
        }

        if (Input.GetKeyDown(KeyCode.Delete))
        {
            DestroyCharges();
        }
    }

    private void FixedUpdate()
    {
        if (FileBrowser.IsOpen)
        {
            return;
        }
    }

    private void GetSnappedPosition()
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The mouse position is rounded to the nearest grid point. Example: with a grid of 0.5, x
        // = 1.3 gives round(2.6) = 3, which becomes 1.5.
        _pos = new Vector2(Mathf.RoundToInt(mousePos.x / _gridSize.x), Mathf.RoundToInt(mousePos.y / _gridSize.y)) * _gridSize;
    }

    private void CreateCharge()
    {
        if (_mode._viewMode == ViewMode.view3D)
            return;

        //Check raycast to avoid creation on creation
        RaycastHit hit;
        // A hit within 5 units on anything other than a LineRenderer object blocks placement.
        // Lines do not block it.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 5.0f) && hit.transform.GetComponent<LineRenderer>() == null)
        {
            Debug.Log("Can't spawn charge, hit " + hit.transform.name);
            return;
        }
        // The ray starts at z = -1 and looks 5 units forward, so it reaches a charge already
        // placed at z = 1 on this grid point.
        if (Physics.Raycast(new Vector3(_pos.x, _pos.y, 0) - Vector3.forward, Vector3.forward, out hit, 5.0f) && hit.transform.GetComponent<LineRenderer>() == null)
        {
            //Don't spawn new if charge already exists
            Debug.Log("Can't spawn charge, " + hit.transform.name + "  is in the position");
            return;
        }

        //Spawn charge if not limit reached
        GameObject newCharge = zenvevo_ChargePool.Instance.GetPooledCharge();
        if (!newCharge)
        {
            Debug.Log("Max limit reached");
            return;
        }

        newCharge.SetActive(true);
        newCharge.transform.position = new Vector3(_pos.x, _pos.y, 1);
        newCharge.transform.parent = _chargeContainer.transform;

        zenvevo_ChargeNew charge = newCharge.GetComponent<zenvevo_ChargeNew>();
        // The index is the list Count, and Count includes the null slots left by deletions. New
        // charges therefore never reuse an old index.
        charge.index = _chargeList.Count;
        _chargeList.Add(charge);

        //Save charge settings
        charge._diameter = _diameter;
        charge._length = _length;
        charge._explosiveLength = _explosiveLength;
        charge._angle = _angle;
        charge._delay = _delay;
        // A new charge starts with a total equal to its own delay until the delays are recomputed.
        charge._totalDelay = _delay;

        //If there's currently no blaster, spawn one
        if (FindObjectOfType<zenvevo_blasterNew>() == null)
        {
            GameObject newBlaster = Instantiate(_blasterPrefab);
            // The blaster is placed 3 units below the first charge and linked directly to it.
            newBlaster.transform.position = newCharge.transform.position - Vector3.up * 3;
            newBlaster.transform.parent = _chargeContainer.transform;

            newBlaster.GetComponent<zenvevo_blasterNew>()._connectedCharge = charge;
            Debug.Log("No blaster object found, creating a new one");
        }

        Debug.Log("New Charge added succesfully");
    }

    private void DestroyCharges()
    {
        //Remove Charges from list
        foreach (zenvevo_ChargeNew c in _chargeList.ToArray())
        {
            if (c != null && c._selected)
            {
                int itemIndex = _chargeList.IndexOf(c);
                _chargeList.RemoveAt(itemIndex);
                // The null placeholder keeps the index of every other charge matching its place in
                // the list.
                _chargeList.Insert(itemIndex, null);

                //Remove connections with destroyed charge
                for (int i = 0; i < c._connectedCharges.Count; i++)
                {
                    c.RemoveConnection(i);
                }
                c.gameObject.SetActive(false);
            }
        }

        //Remove all connections with destroyed charges
        foreach (zenvevo_ChargeNew c in FindObjectsOfType<zenvevo_ChargeNew>())
        {
            for (int i = 0; i < c._connectedCharges.Count; i++)
            {
                Debug.Log("ASDF");
                if (c._connectedCharges[i] != null && c._connectedCharges[i].gameObject.activeInHierarchy == false)
                {
                    c.RemoveConnection(i);
                }
            }
        }
    }

    public void UpdateChargeDelays()
    {
        // The loop breaks at the first selected charge, so hasSelected ends true if any charge is
        // selected. Null slots do not count.
        bool hasSelected = false;

        foreach (zenvevo_ChargeNew c in _chargeList)
        {
            if (c != null && c._selected)
            {
                hasSelected = true;
                break;
            }
            else
            {
                hasSelected = false;
            }
        }

        //If anything is selected, set the selected charges delay to chosen delay amount
        //Else, set everything to chosen delay amount
        if (hasSelected)
        {
            foreach (zenvevo_ChargeNew c in _chargeList)
            {
                if (c == null)
                    continue;

                // Every total is reset to 0, including charges that are not selected. Only the
                // selected charges take the new delay.
                c._totalDelay = 0.0f;
                if (c._selected)
                {
                    c._delay = _delay;
                }
            }
        }
        else
        {
            foreach (zenvevo_ChargeNew c in _chargeList)
            {
                if (c == null)
                    continue;

                c._totalDelay = 0.0f;
                c._delay = _delay;
            }
        }

        zenvevo_blasterNew blaster = FindObjectOfType<zenvevo_blasterNew>();
        if(blaster != null && blaster._connectedCharge != null)
        {
            // The blaster is asked to reconnect only when it exists and has a linked charge.
            blaster.StartConnecting();
        }           
    }
}
