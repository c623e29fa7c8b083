/*
 * Inverts the _visible flag of the zenvevo_ChargeSettings found at Start.
 */
using UnityEngine;

public class zenvevo_toggleSettingsNew : MonoBehaviour
{
    private zenvevo_ChargeSettings _settings;

    void Start()
    {
        _settings = FindObjectOfType<zenvevo_ChargeSettings>();
    }

    public void ToggleSettings()
    {
        _settings._visible = !_settings._visible;
    }
}
