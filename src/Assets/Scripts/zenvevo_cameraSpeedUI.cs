/*
 * Shows the 3D camera speed in a label and hides the container entirely in 2D view. Both
 * references are found once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class zenvevo_cameraSpeedUI : MonoBehaviour
{
    private zenvevo_SelectedMode _mode;
    private zenvevo_CameraControls3D _cameraController;
    [SerializeField] private GameObject _container;
    [SerializeField] private Text _speedText;
    // Start is called before the first frame update
    void Start()
    {
        _mode = FindObjectOfType<zenvevo_SelectedMode>();
        _cameraController = FindObjectOfType<zenvevo_CameraControls3D>();
    }

    // Update is called once per frame
    void Update()
    {

        if (_mode._viewMode == ViewMode.view2D)
        {
            _container.SetActive(false);
            return;
        }
        _container.SetActive(true);
        // The speed is rounded to one decimal and then clamped to 0.1–20. For example, 0.04 rounds
        // to 0 and displays as 0.1.
        float speed = Mathf.Round(_cameraController.GetSpeed() * 10f) / 10f;
        speed = Mathf.Clamp(speed, 0.1f, 20f);
        _speedText.text = speed.ToString();
    }
}
