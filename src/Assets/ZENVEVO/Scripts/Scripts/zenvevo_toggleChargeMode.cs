/*
 * A UI callback that flips the shared zenvevo_SelectedMode between creating and connecting
 * charges. Any mode other than createCharges switches to createCharges.
 */
using UnityEngine;

public class zenvevo_toggleChargeMode : MonoBehaviour
{
    private zenvevo_SelectedMode _mode;

    void Start()
    {
        _mode = FindObjectOfType<zenvevo_SelectedMode>();
    }

    public void ToggleMode()
    {
        if (_mode._chargeMode == ChargeMode.createCharges)
        {
            _mode._chargeMode = ChargeMode.connectCharges;
            return;
        }

        _mode._chargeMode = ChargeMode.createCharges;
    }
}
