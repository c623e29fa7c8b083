/*
 * Switches the game manager between views: from view2D it sets view3D, and from any other mode it
 * sets view2D. The manager is found once in Start.
 */
using UnityEngine;

public class zenvevo_toggleViewMode : MonoBehaviour
{
    private zenvevo_GameManager _gameManager;
    // Start is called before the first frame update
    void Start()
    {
        _gameManager = FindObjectOfType<zenvevo_GameManager>();
    }

    public void ToggleViewMode()
    {
        if(_gameManager.GetViewMode() == ViewMode.view2D)
        {
            _gameManager.SetViewMode(ViewMode.view3D);
        }
        else
        {
            _gameManager.SetViewMode(ViewMode.view2D);
        }
    }
}
