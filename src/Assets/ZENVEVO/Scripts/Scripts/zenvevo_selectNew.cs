/*
 * Handles mouse selection of charges. A click raycasts against layerMask and passes any hit to
 * zenvevo_checkSelectionNew. A click on empty space in connect mode starts a drag box instead.
 * While the box is active, CheckSelection marks the charges whose screen position falls inside it,
 * and OnGUI draws the box. Left Ctrl adds to the selection, Left Shift removes from it, and Ctrl+A
 * selects every charge.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class zenvevo_selectNew : MonoBehaviour
{
    private Vector2 mousePos;
    private Vector2 startPos;

    public bool multiSelect;
    
    bool add, subtract;

    GUIStyle style;

    zenvevo_ChargeNew[] charges;

    private zenvevo_SelectedMode _mode;
    private zenvevo_ChargeSettings _settings;

    [SerializeField] private LayerMask layerMask;

    void Start()
    {
        _mode = FindObjectOfType< zenvevo_SelectedMode>();
        _settings = FindObjectOfType<zenvevo_ChargeSettings>();

        InitStyle();
    }

    void Update()
    {
        // All input is ignored while the file browser is open.
        if (SimpleFileBrowser.FileBrowser.IsOpen == true) return;

        mousePos = Input.mousePosition;

        add = Input.GetKey(KeyCode.LeftControl);
        subtract = Input.GetKey(KeyCode.LeftShift);

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // The charge list is captured on each click and reused by CheckSelection for the whole
            // drag.
            charges = FindObjectsOfType<zenvevo_ChargeNew>();

            RaycastHit hit;

            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, layerMask))
            {
                zenvevo_checkSelectionNew.CheckSelectedObject(hit, charges);
            }
            else   //Only create area select when not clicked present gameobject
            {
                if (_mode._chargeMode == ChargeMode.connectCharges)
                {
                    // Without Ctrl or Shift, a new box replaces the selection, so every charge is
                    // cleared first.
                    if(add == false && subtract == false)
                    {
                        for (int i = 0; i < charges.Length; i++)
                        {
                            charges[i]._connectingCharges = false;
                            charges[i]._selected = false;
                        }
                    }
                    
                    multiSelect = true;
                }
            }
        }
        if (Input.GetKeyUp(KeyCode.Mouse0))
            multiSelect = false;
        
        // Until a box starts, startPos follows the cursor every frame, so it stays fixed where the
        // drag began.
        if (multiSelect)
            CheckSelection();
        else
            startPos = mousePos;


        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.A))
        {
            charges = FindObjectsOfType<zenvevo_ChargeNew>();

            foreach (zenvevo_ChargeNew charge in charges)
            {
                charge._selected = true;
            }
        }
    }

    void CheckSelection()
    {
        int selected = 0;

        if (charges.Length == 0)
        {
            Debug.Log("No holes found");
            return;
        }

        // Dragging left or down gives a negative width or height. Contains with allowInverse true
        // still matches, e.g. a drag from (300,200) to (100,50) gives size (-200,-150).
        Rect selectSquare = new Rect(startPos, mousePos - startPos);

        for (int i = 0; i < charges.Length; i++)
        {
            var charge = charges[i].GetComponent<zenvevo_ChargeNew>();

            var view3d = charges[i].GetComponentInParent<zenvevo_charge3Dview>();

            // In 2D the charge's world x and y with z set to 0 are projected. A charge under a 3D
            // view uses _position3d instead while the view mode is 3D.
            var chargePos = new Vector3(charges[i].transform.position.x, charges[i].transform.position.y, 0);

            if (view3d && _mode._viewMode == ViewMode.view3D) 
            {
                chargePos = charges[i]._position3d;
            }

            if (!selectSquare.Contains(Camera.main.WorldToScreenPoint(chargePos), true))
                continue;
            else
            {
                if (!subtract)
                {
                    charge._selected = true;
                    selected++;
                }
                else
                {
                    charge._selected = false;
                    selected--;
                }

                _settings.SetValuesFromSelected(charge);
            }
        }

        Debug.Log(selected + " holes selected");
    }

    void InitStyle()
    {
        style = new GUIStyle();
        Texture2D background = new Texture2D(1, 1);
        background.SetPixel(0, 0, new Color(0, 1, 0, 0.25f));
        background.Apply();
        style.normal.background = background;
    }

    void OnGUI()
    {
        if (multiSelect)
        {
            int x = 1, y = 1;

            if (mousePos.x > startPos.x)
                x = -1;
            else
                x = 1;

            if (mousePos.y > startPos.y)
                y = 1;
            else
                y = -1;

            style.border = new RectOffset(x, x, y, y);

            Vector2 scale = mousePos - startPos;

            // GUI space has its origin at the top left, while mouse coordinates start at the
            // bottom left, so y is flipped. On a 1080-pixel-high screen a start y of 100 becomes
            // 980, and the height is negated.
            GUI.Box(new Rect(startPos.x, Screen.height - startPos.y, scale.x, -scale.y), GUIContent.none, style);
            
        }
    }
}
