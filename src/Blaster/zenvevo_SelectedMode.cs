/*
 * Holds the current charge mode and view mode for other scripts to read. Pressing Tab flips the
 * charge mode between creating and connecting charges.
 */
using UnityEngine;

public class zenvevo_SelectedMode : MonoBehaviour
{
    public ChargeMode _chargeMode;
    public ViewMode _viewMode;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (_chargeMode == ChargeMode.createCharges)
            {
                _chargeMode = ChargeMode.connectCharges;
            }
            else
            {
                _chargeMode = ChargeMode.createCharges;
            }
        }
    }
}
