/*
 * Each frame, reads the grid spacing from two sliders and sets the material's tiling to its
 * reciprocal. The grid then either follows and scales with the camera, or stays at a fixed scale
 * of 1000.
 */
using UnityEngine;

public class zenvevo_grid : MonoBehaviour
{
    private zenvevo_cameraControls _cameraControls;
    private zenvevo_ChargeSettings _settings;
    private Material _material;

    private Vector2 gridSize;

    public bool _withCamera;

    private void Start()
    {
        _cameraControls = FindObjectOfType<zenvevo_cameraControls>();
        _settings = FindObjectOfType<zenvevo_ChargeSettings>();
        _material = GetComponent<Renderer>().material;
    }

    private void Update()
    {
        gridSize = new Vector2(_settings.gridSliderX.value, _settings.gridSliderY.value);

        if (_cameraControls != null && _withCamera)
        {
            // The grid sits 5 units in front of the camera along world forward.
            transform.position = _cameraControls.GetCameraComponent().transform.position + Vector3.forward * 5f;
        }
    }

    private void LateUpdate()
    {
        UpdateGridSize();

        if (_withCamera)
        {
            UpdateSize();
        }
        else
        {
            transform.localScale = Vector3.one * 1000;
        }
    }

    private void UpdateSize()
    {
        if (_cameraControls == null)
        {
            return;
        }

        float size = _cameraControls.GetCameraSize();

        transform.localScale = Vector3.one * size * 5;

        // Line thickness grows with the grid spacing and shrinks as the camera size grows. Spacing
        // 28 at size 100 gives 0.9 + 0.5 - 0.2 = 1.2.
        Vector2 tiling = new Vector2(0.9f + gridSize.x / 56 - size / 500, 0.9f + gridSize.y / 56 - size / 500);
        _material.SetVector("_gridThickness", tiling);
    }

    private void UpdateGridSize()
    {
        if (_settings == null)
        {
            return;
        }

        // Tiling is the reciprocal of the spacing, so a spacing of 4 gives 0.25 on that axis.
        Vector2 size = new Vector2(1f / gridSize.x, 1f / gridSize.y);
        _material.SetVector("_tiling", size);
    }
}
