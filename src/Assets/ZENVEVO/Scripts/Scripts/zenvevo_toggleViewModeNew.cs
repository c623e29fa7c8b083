/*
 * Switches the shared zenvevo_SelectedMode between 2D and 3D views. Any value other than view2D
 * becomes view2D.
 */
using UnityEngine;

public class zenvevo_toggleViewModeNew : MonoBehaviour
{
    private zenvevo_SelectedMode _mode;

    void Start()
    {
        _mode = FindObjectOfType<zenvevo_SelectedMode>();
    }

    public void ToggleViewMode()
    {
        if (_mode._viewMode == ViewMode.view2D)
        {
            _mode._viewMode = ViewMode.view3D;
            return;
        }

        _mode._viewMode = ViewMode.view2D;
    }
}
