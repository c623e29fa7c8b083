using UnityEngine;

public class zenvevo_togglePreview : MonoBehaviour
{
    private zenvevo_preview _settings;
    void Start()
    {
        _settings = FindObjectOfType<zenvevo_preview>();
    }
    public void TogglePreview()
    {
        _settings._visible = !_settings._visible;
    }
}
