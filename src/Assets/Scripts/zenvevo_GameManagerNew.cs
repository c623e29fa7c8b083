/*
 * Every frame, applies the 2D or 3D view chosen in the zenvevo_SelectedMode component on this
 * object. The chosen view's camera is made active, the canvas is pointed at it, and only its
 * control script is enabled. It also gathers the selected charges. Start must find all three
 * components on this object, since later code uses them unchecked.
 */
using System.Collections.Generic;
using UnityEngine;

public class zenvevo_GameManagerNew : MonoBehaviour {
    [SerializeField]
    private Camera _camera2D;
    [SerializeField]
    private Camera _camera3D;
    [SerializeField]
    private Canvas _canvas;
    zenvevo_cameraControls _cameraControls;
    zenvevo_CameraControls3D _cameraControls3D;
    zenvevo_SelectedMode _mode;

    void Start () {
		_mode = GetComponent<zenvevo_SelectedMode>();
        _cameraControls = GetComponent<zenvevo_cameraControls>();
        _cameraControls3D = GetComponent<zenvevo_CameraControls3D>();
    }


    /// <summary>
    /// Because the mode is reapplied every frame, changing _viewMode anywhere is enough to switch
    /// views.
    /// </summary>
    void Update () {
		if(_mode._viewMode == ViewMode.view2D) {
			ChangeTo2D();
		} else {
			ChangeTo3D();
		}
    }

    #region ChangeModes
    void ChangeTo2D()
    {
        _camera2D.gameObject.SetActive(true);
        _camera3D.gameObject.SetActive(false);
        // Gives the canvas the active camera, so its UI does not keep the camera just deactivated.
        _canvas.worldCamera = _camera2D;
        _cameraControls.enabled = true;
        _cameraControls3D.enabled = false;
    }

    void ChangeTo3D()
    {
        _camera3D.gameObject.SetActive(true);
        _camera2D.gameObject.SetActive(false);
        _canvas.worldCamera = _camera3D;
        _cameraControls3D.enabled = true;
        _cameraControls.enabled = false;
    }
    #endregion

    /// <summary>
    /// Scans every active zenvevo_ChargeNew in the scene and keeps only those flagged _selected. If
    /// none are selected, it returns an empty array, not null.
    /// </summary>
    public zenvevo_ChargeNew[] GetSelectedCharges()
    {
        Debug.Log("Find all charges in the game world and return them in an array");
        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();
        List<zenvevo_ChargeNew> selectedCharges = new List<zenvevo_ChargeNew>();
        for (int i = 0; i < charges.Length; i++)
        {
            if (charges[i]._selected)
            {
                selectedCharges.Add(charges[i]);
            }
        }
        return selectedCharges.ToArray();
    }
}
