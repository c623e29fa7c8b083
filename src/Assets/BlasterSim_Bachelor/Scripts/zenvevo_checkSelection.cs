/*
 * Turns one raycast hit into a selection change or a UI action. The hit is tested in turn against
 * a charge, a 3D charge view, a blaster, the settings, preview and view-mode toggles, and a
 * connection line. A plain charge hit, or a line owned by a charge, selects exclusively and
 * returns early; the other matches do not return, so several can act on one hit. The work is done
 * by setting the `_selected` and `_connectingCharges` flags on the charges, which zenvevo_select
 * and zenvevo_settings also read.
 */
using System;
using UnityEngine;

public class zenvevo_checkSelection : MonoBehaviour
{
    /// <summary>
    /// The charges array is the set whose flags get cleared before a new charge is selected, so it
    /// should hold every charge the caller tracks.
    /// </summary>
    public static void CheckSelectedObject(RaycastHit hit, zenvevo_charge[] charges)
    {
        Debug.Log("Raycast: " + hit.transform.name);
        //find if hit a charge
        zenvevo_charge checkHitCharge = hit.transform.GetComponent<zenvevo_charge>();
        // Direct hit on a charge: clear both flags on every charge first so the hit charge ends up
        // as the only selected and connecting one.
        if (checkHitCharge != null)
        {
            //select charge
            for (int i = 0; i < charges.Length; i++)
            {
                charges[i]._connectingCharges = false;
                charges[i]._selected = false;
            }
            checkHitCharge._selected = true;
            checkHitCharge._connectingCharges = true;
            return;
        }
        //find if hit a 3D charge
        zenvevo_charge3Dview check3DView = hit.transform.gameObject.GetComponentInParent<zenvevo_charge3Dview>();
        // The 3D view is searched upward from the hit object, and the zenvevo_charge on that
        // view's own object is selected. There is no return here, so the blaster, toggle and line
        // checks below still run for the same hit.
        if (check3DView != null)
        {
            //select charge
            for (int i = 0; i < charges.Length; i++)
            {
                charges[i]._connectingCharges = false;
                charges[i]._selected = false;
            }
            checkHitCharge = check3DView.GetComponent<zenvevo_charge>();
            checkHitCharge._selected = true;
            checkHitCharge._connectingCharges = true;

        }
        //find if hit a blaster
        zenvevo_blaster checkHitBlaster = hit.transform.GetComponent<zenvevo_blaster>();
        // A blaster hit directly also satisfies the GetComponentInParent check below, so
        // SetConnectingCharges(true) runs for both matches.
        if (checkHitBlaster != null)
        {
            //Set connecting charges
            checkHitBlaster.SetConnectingCharges(true);
        }
        //find if hit 3D blaster
        zenvevo_blaster hitBlaster3D = hit.transform.gameObject.GetComponentInParent<zenvevo_blaster>();
        if (hitBlaster3D != null)
        {
            hitBlaster3D.SetConnectingCharges(true);
        }
        //find if hit settings ui
        zenvevo_toggleSettings _settings = hit.transform.GetComponent<zenvevo_toggleSettings>();
        if(_settings != null)
        {
            _settings.ToggleSettings();
        }
        //find if hit preview ui
        zenvevo_togglePreview _preview = hit.transform.GetComponent<zenvevo_togglePreview>();
        if(_preview != null)
        {
            _preview.TogglePreview();
        }
        //find if hit toggle view button
        zenvevo_toggleViewMode _viewMode = hit.transform.GetComponent<zenvevo_toggleViewMode>();
        if(_viewMode != null)
        {
            _viewMode.ToggleViewMode();
        }
        //find connection line
        LineRenderer lineRenderer = hit.transform.GetComponent<LineRenderer>();
        // A hit line is matched to its owner by searching upward from the line's parent, not from
        // the line object itself.
        if (lineRenderer != null)
        {
            //get parent charge
            zenvevo_charge connectedCharge = lineRenderer.transform.parent.GetComponentInParent<zenvevo_charge>();
            if (connectedCharge != null)
            {
                Debug.Log("LineComponent hit: " + connectedCharge);
                // Connection lines live in different arrays per view mode: in 2D the index comes
                // from the charge's `_connectionLines`, in 3D from its zenvevo_drawConnection3D
                // component, and that index is what RemoveConnection receives.
                if (FindObjectOfType<zenvevo_GameManager>().GetViewMode() == ViewMode.view2D)
                {
                    int lineIndex = Array.IndexOf(connectedCharge._connectionLines, lineRenderer);
                    connectedCharge.RemoveConnection(lineIndex);
                }
                else
                {
                    zenvevo_drawConnection3D draw3D = connectedCharge.GetComponent<zenvevo_drawConnection3D>();
                    int index = Array.IndexOf(draw3D.GetConnectionLines(), lineRenderer);
                    connectedCharge.RemoveConnection(index);
                }
                // After the connection is removed, the owning charge is set selected and
                // connecting. Other charges' flags are not cleared here.
                connectedCharge._selected = true;
                connectedCharge._connectingCharges = true;
                return;
            }
            // When no charge owns the line, it is handled as the blaster's connection: that
            // connection is removed and the blaster goes back into connecting mode.
            zenvevo_blaster connectedBlaster = lineRenderer.transform.parent.GetComponentInParent<zenvevo_blaster>();
            connectedBlaster.RemoveConnection();
            connectedBlaster.SetConnectingCharges(true);
        }
    }
}
