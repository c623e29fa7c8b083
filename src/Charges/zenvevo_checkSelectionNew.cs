/*
 * Routes a raycast hit by what was hit. A charge is selected, a blaster starts connecting, toggles
 * and buttons fire, and a connection line is removed. The two-argument overload handles charges
 * and modifier keys, then falls back to the one-argument overload, which tries component types in
 * a fixed order and acts on the first one found. Scene objects are looked up on every call.
 */
using UnityEngine;

public class zenvevo_checkSelectionNew : MonoBehaviour
{
    /// <summary>
    /// The checks run in order and only the first match acts, so an object carrying several of
    /// these components responds only to the earliest one in this chain.
    /// </summary>
    public static void CheckSelectedObject(RaycastHit hit)
    {
        zenvevo_blasterNew blaster = hit.transform.GetComponent<zenvevo_blasterNew>();

        if (blaster != null)
        {
            blaster.SetConnectingCharges(true);
        }
        else
        {
            // Unlike the other checks, this one also searches parents, so hitting a child part of
            // a zenvevo_blaster still reaches it.
            zenvevo_blaster selBlaster = hit.transform.gameObject.GetComponentInParent<zenvevo_blaster>();

            if (selBlaster != null)
            {
                selBlaster.SetConnectingCharges(true);
            }
            else
            {
                zenvevo_toggleSettingsNew settings = hit.transform.GetComponent<zenvevo_toggleSettingsNew>();

                if (settings != null)
                {
                    settings.ToggleSettings();
                }
                else
                {
                    zenvevo_togglePreview preview = hit.transform.GetComponent<zenvevo_togglePreview>();

                    if (preview != null)
                    {
                        preview.TogglePreview();
                    }
                    else
                    {
                        zenvevo_toggleViewModeNew viewMode = hit.transform.GetComponent<zenvevo_toggleViewModeNew>();

                        if (viewMode != null)
                        {
                            viewMode.ToggleViewMode();
                        }
                        else
                        {
                            zenvevo_toggleChargeMode chargeMode = hit.transform.GetComponent<zenvevo_toggleChargeMode>();

                            if (chargeMode != null)
                            {
                                chargeMode.ToggleMode();
                            }
                            else
                            {
                                zenvevo_resetScene resetter = hit.transform.GetComponent<zenvevo_resetScene>();

                                if (resetter != null)
                                {
                                    resetter.Reset();
                                }
                                else
                                {
                                    zenvevo_detonateButton detonateButton = hit.transform.GetComponent<zenvevo_detonateButton>();

                                    if (detonateButton != null)
                                    {
                                        detonateButton.Detonate();
                                    }
                                    else
                                    {
                                        // A line hit counts only in connect mode. In create mode,
                                        // or when nothing matches, the hit does nothing.
                                        LineRenderer lr = hit.transform.GetComponent<LineRenderer>();
                                        zenvevo_SelectedMode mode = FindObjectOfType<zenvevo_SelectedMode>();

                                        if (lr != null && mode._chargeMode == ChargeMode.connectCharges)
                                        {
                                            zenvevo_ChargeNew ch = lr.transform.parent.GetComponentInParent<zenvevo_ChargeNew>();
                                            if (ch != null)
                                            {
                                                Debug.Log("LineComponent hit: " + ch);
                                                // The index is looked up in the charge's own
                                                // _connectionLines in 2D view, but in
                                                // zenvevo_drawConnection3D's lines in 3D view.
                                                // IndexOf returns -1 when lr is not in the searched
                                                // array.
                                                if (mode._viewMode == ViewMode.view2D)
                                                {
                                                    ch.RemoveConnection(System.Array.IndexOf(ch._connectionLines, lr));
                                                }
                                                else
                                                {
                                                    zenvevo_drawConnection3D line = ch.GetComponent<zenvevo_drawConnection3D>();
                                                    ch.RemoveConnection(System.Array.IndexOf(line.GetConnectionLines(), lr));
                                                }

                                                // After the removal the owning charge becomes
                                                // selected and connecting, without clearing the
                                                // flags of other charges.
                                                ch._selected = true;
                                                ch._connectingCharges = true;
                                            }
                                            else
                                            {
                                                // When no charge owns the line, it is treated as a
                                                // blaster's line: the blaster's connection is
                                                // removed and the blaster is put back into
                                                // connecting state.
                                                zenvevo_blasterNew bl = lr.transform.parent.GetComponentInParent<zenvevo_blasterNew>();
                                                bl.RemoveConnection();
                                                bl.SetConnectingCharges(true);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The charges array is the set whose flags are cleared on a plain click, so a plain click
    /// leaves ch exclusively selected only if the array holds every charge.
    /// </summary>
    public static void CheckSelectedObject(RaycastHit hit, zenvevo_ChargeNew[] charges)
    {
        zenvevo_ChargeSettings settings = FindObjectOfType<zenvevo_ChargeSettings>();

        zenvevo_ChargeNew ch = hit.transform.GetComponent<zenvevo_ChargeNew>();

        bool ctrl = Input.GetKey(KeyCode.LeftControl);
        bool shift = Input.GetKey(KeyCode.LeftShift);

        if (ch != null)
        {
            // A plain click clears both flags on all charges, then makes ch the single selected,
            // connecting charge. Left Ctrl adds ch to the selection, Left Shift removes it, and
            // holding both changes no flags.
            if (!ctrl && !shift)
            {
                for (int i = 0; i < charges.Length; i++)
                {
                    charges[i]._connectingCharges = false;
                    charges[i]._selected = false;
                }
                ch._selected = true;
                ch._connectingCharges = true;
            }
            else if (ctrl && !shift)
            {
                ch._selected = true;
            }
            else if (!ctrl && shift)
            {
                ch._selected = false;
            }

            // The settings are loaded from ch in every modifier case, including Shift-deselect and
            // Ctrl+Shift.
            settings.SetValuesFromSelected(ch);
        }
        else
        {
            CheckSelectedObject(hit);
        }
    }
}
