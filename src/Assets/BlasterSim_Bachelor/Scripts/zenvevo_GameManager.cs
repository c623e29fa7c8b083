/*
 * Switches the scene between a 2D and a 3D view and binds the keys for saving and loading a
 * scenario. Start caches the charges and the selection and camera-control components on this
 * object. Update then reapplies the camera, canvas and control state for the current view mode
 * every frame, so a SetViewMode call takes effect on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;



public class zenvevo_GameManager : MonoBehaviour
{
	[SerializeField] private Camera _camera2D;
	[SerializeField] private Camera _camera3D;
	[SerializeField] private Canvas _canvas;

	private zenvevo_select _select;
	private zenvevo_select3D _select3D;
	private zenvevo_cameraControls _cameraControls;
	private zenvevo_CameraControls3D _cameraControls3D;

	private ViewMode _viewMode;
	/// <summary>
	/// Filled once in Start, so charges created later are not in the array GetCharges returns.
	/// </summary>
	private zenvevo_charge[] _charges;


	// Start is called before the first frame update
	void Start()
	{
		_charges = FindObjectsOfType<zenvevo_charge>();
		_select = GetComponent<zenvevo_select>();
		_select3D = GetComponent<zenvevo_select3D>();
		_cameraControls = GetComponent<zenvevo_cameraControls>();
		_cameraControls3D = GetComponent<zenvevo_CameraControls3D>();

	}

	// Update is called once per frame
	void Update()
	{
		if (_viewMode == ViewMode.view2D)
		{
			ChangeTo2D();
		}
		else
		{
			ChangeTo3D();
		}


		if (Input.GetKeyDown(KeyCode.Return))
			zenvevo_fileSystem.SaveScenario();

		if (Input.GetKeyDown(KeyCode.Backspace))
			zenvevo_fileSystem.LoadScenario();

	}

	public zenvevo_charge[] GetCharges() => _charges;

	public ViewMode GetViewMode() => _viewMode;

	public void SetViewMode(ViewMode viewMode)
	{
		_viewMode = viewMode;
	}

	private void ChangeTo2D()
    {
	    _camera2D.gameObject.SetActive(true);
	    _camera3D.gameObject.SetActive(false);
	    _canvas.worldCamera = _camera2D;
	    _cameraControls.enabled = true;
	    _cameraControls3D.enabled = false;
    }
	
    private void ChangeTo3D()
    {
	    _camera3D.gameObject.SetActive(true);
	    _camera2D.gameObject.SetActive(false);
	    _canvas.worldCamera = _camera3D;
	    _cameraControls3D.enabled = true;
	    _cameraControls.enabled = false;

    }
    
    

}
