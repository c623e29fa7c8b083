using UnityEngine;

public class zenvevo_toggleSettings : MonoBehaviour
{
    private zenvevo_settings _settings;
    // Start is called before the first frame update
    void Start()
    {
        // The settings object is looked up once here, so ToggleSettings depends on Start having
        // run.
        _settings = FindObjectOfType<zenvevo_settings>();
    }
    public void ToggleSettings()
    {
        _settings.settingsVisible = !_settings.settingsVisible;
    }
}
