/*
 * Handles left-click selection. A click that hits the layer mask goes to zenvevo_checkSelection. A
 * click on empty space clears every charge's flags and starts a drag rectangle. While the drag
 * lasts, CheckSelection re-marks each charge every frame by whether its screen position is inside
 * the rectangle, and OnGUI draws that rectangle. The charge array is captured once in Start, so
 * only charges present then take part; all input is skipped while FileBrowser is open.
 */
using UnityEngine;
using BitStrap;
using SimpleFileBrowser;

public class zenvevo_select : MonoBehaviour
{
    private Vector2 mousePos;
    private Vector2 startPos;
    private bool multiSelect;
    private GUIStyle style;
    private zenvevo_charge[] charges;
    private zenvevo_GameManager _gameManager;
    [SerializeField] private LayerMask layerMask;
    // Start is called before the first frame update
    void Start()
    {
        _gameManager = FindObjectOfType<zenvevo_GameManager>();
        charges = FindObjectsOfType<zenvevo_charge>();
        InitStyle();
    }

    // Update is called once per frame
    void Update()
    {
        //return if filebrowser is open
        if (FileBrowser.IsOpen)
        {
            return;
        }
        mousePos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            //Raycast to detect if it hit a charge
            RaycastHit hit;
            // Rays reach at most 1000 units and only hit colliders on layerMask.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, layerMask))
            {
                zenvevo_checkSelection.CheckSelectedObject(hit, charges);
            }
            else
            {
                // A miss clears both flags on every charge before the drag begins, so a box
                // selection always starts from nothing selected.
                for (int i = 0; i < charges.Length; i++)
                {
                    charges[i]._connectingCharges = false;
                    charges[i]._selected = false;
                }

                multiSelect = true;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            multiSelect = false;
        }
        if (multiSelect)
        {
            CheckSelection();
        }
        else
        {
            // While no drag is active, startPos follows the cursor every frame, so when a drag
            // starts it holds the cursor position from the last frame before the press.
            startPos = mousePos;
        }
    }
    private void CheckSelection()
    {
        int chargesSelected = 0;
        if(charges.Length == 0)
        {
            Debug.Log("No holes found");
            return;
        }
        // The size can be negative when dragging left or down. For example, start (100,100) and
        // cursor (50,150) give width -50 and height 50; Contains with allowInverse true still
        // treats (75,120) as inside.
        Rect selection = new Rect(startPos, mousePos - startPos);
        for (int i = 0; i < charges.Length; i++)
        {
            zenvevo_charge _charge = charges[i].GetComponent<zenvevo_charge>();
            zenvevo_charge3Dview _3dview = charges[i].GetComponentInParent<zenvevo_charge3Dview>();
            // In 2D the charge's transform position is used with z forced to 0. `_position3d`
            // replaces it only if a zenvevo_charge3Dview is on the charge or a parent and the
            // manager is in view3D.
            Vector3 chargePos = new Vector3(charges[i].transform.position.x, charges[i].transform.position.y, 0);
            if (_3dview && _gameManager.GetViewMode() == ViewMode.view3D)
            {
                chargePos = charges[i]._position3d;
            }
            
            // WorldToScreenPoint and Input.mousePosition both use a bottom-left origin, so the
            // point and the rectangle are compared in the same space. Charges outside the box are
            // actively deselected.
            if (selection.Contains(Camera.main.WorldToScreenPoint(chargePos), true))
            {
                _charge._selected = true;
                chargesSelected++;
            }
            else
            {
                _charge._selected = false;
            }

        }
        Debug.Log(chargesSelected + " holes selected");
    }
    private void InitStyle()
    {
        style = new GUIStyle();
        Texture2D tex = new Texture2D(1, 1);
        // A single semi-transparent green pixel stretched as the box background.
        tex.SetPixel(0, 0, new Color(0f, 1f, 0f, 0.25f));
        tex.Apply();
        style.normal.background = tex;
    }
    private void OnGUI()
    {
        if (multiSelect)
        {
            int xdir = 1;
            int ydir = 1;

            if (mousePos.x > startPos.x)
            {
                xdir = -1;
            }
            else
            {
                xdir = 1;
            }
            if (mousePos.y > startPos.y)
            {
                ydir = 1;
            }
            else
            {
                ydir = -1;
            }
            style.border = new RectOffset(xdir, xdir, ydir, ydir);
            Vector2 sqrSize = mousePos - startPos;
            // GUI coordinates have a top-left origin, so y is flipped with Screen.height minus
            // startPos.y, and the height is negated to match.
            GUI.Box(new Rect(startPos.x, Screen.height - startPos.y, sqrSize.x, -sqrSize.y), GUIContent.none, style);
        }
    }
}
