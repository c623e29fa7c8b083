/*
 * Flips the `_visible` flag on the zenvevo_preview found in Start each time TogglePreview is
 * called.
 */
using UnityEngine;

public class zenvevo_togglePreview : MonoBehaviour
{
    private zenvevo_preview _preview;
    void Start()
    {
        _preview = FindObjectOfType<zenvevo_preview>();
    }
    public void TogglePreview()
    {
        _preview._visible = !_preview._visible;
    }
}
