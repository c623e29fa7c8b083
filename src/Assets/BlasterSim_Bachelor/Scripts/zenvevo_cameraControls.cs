/*
 * Pans, zooms and recentres an orthographic 2D camera while the file browser is closed. Dragging
 * with the middle mouse button pans by the mouse movement since the previous frame, scaled by the
 * zoom. The scroll wheel changes _cameraSize, which is written to the camera every frame. F sets a
 * target at the selected charges' centre, and MoveToSelected then eases the camera toward it over
 * the following frames.
 */
using UnityEngine;

public class zenvevo_cameraControls : MonoBehaviour
{
	[SerializeField] private Camera _camera;
	private float _cameraSize = 5;
	private bool _moving;
	private Vector3 _mouseStart;
	private Vector3 _deltaPos;
	private Vector3 _targetPos;
	private bool _movingToTarget;

    // Update is called once per frame
    void Update()
    {
	    if (SimpleFileBrowser.FileBrowser.IsOpen)
		    return;
	    
	    HandleZoom();
	    MoveCamera();
	    if (Input.GetKeyDown(KeyCode.F))
		    GetTarget();

	    MoveToSelected();
    }

    public Camera GetCameraComponent() => _camera;
    
    private void MoveCamera()
	{
		_moving = Input.GetKey(KeyCode.Mouse2);
		Vector3 cameraPos = _camera.transform.position;
		
		if (_moving)
		{
			// Start minus current reverses the drag, so the scene follows the cursor; dividing by
			// 1000/_cameraSize pans faster when zoomed out: at size 5 a 100-pixel drag moves 0.5
			// units, at size 25 it moves 2.5.
			_deltaPos = (_mouseStart - Input.mousePosition) / (1000/_cameraSize);

			cameraPos += _deltaPos;
			cameraPos.x = Mathf.Clamp(cameraPos.x, -100, 15);
			cameraPos.y = Mathf.Clamp(cameraPos.y, -15, 35);

			_camera.transform.position = cameraPos;
		}
		
		// Stored every frame, even when not dragging, so the first frame of a drag measures from
		// the last position and does not jump.
		_mouseStart = Input.mousePosition;
		
	}

	private void HandleZoom()
	{
		if (Input.mouseScrollDelta.magnitude != 0)
		{
			// A scroll of 1 changes the size by 0.5; scrolling up shrinks it, which zooms in.
			_cameraSize -= Input.mouseScrollDelta.y/2;
			_cameraSize = Mathf.Clamp(_cameraSize, 0.1f, 25);
		}

		_camera.orthographicSize = _cameraSize;
	}

	public Vector3 GetCameraPos() => _camera.transform.position;

	public float GetCameraSize() => _cameraSize;

	public void SetCameraSize(float size)
	{
		_cameraSize = size;
	}
	
    private void GetTarget()
    {
	    zenvevo_ChargeNew[] selectedCharges = FindObjectOfType<zenvevo_GameManagerNew>().GetSelectedCharges();
	    
	    if (selectedCharges.Length == 0)
	    {
		    Debug.Log("No selected charges found");
		    return;
	    }

	    if (selectedCharges.Length == 1)
	    {
		    _targetPos = selectedCharges[0].transform.position;
		    _targetPos.z = 0;
		    _movingToTarget = true;
		    Debug.Log("New target position is " + _targetPos);
		    return;
	    }

	    _targetPos = Vector3.zero;
	    for (int i = 0; i < selectedCharges.Length; i++)
		    _targetPos += selectedCharges[i].transform.position;

	    _targetPos /= selectedCharges.Length;
	    _targetPos.z = 0;
	    
	    _movingToTarget = true;

    }

    private void MoveToSelected()
    {
	    if(!_movingToTarget)
		    return;


	    // Moving a quarter of the remaining distance each frame slows the camera as it nears the
	    // target, and the move stops once it is within 0.1 units.
	    Vector3 newPos = Vector3.Lerp(_camera.transform.position, _targetPos, 0.25f);

	    _camera.transform.position = newPos;

	    if(Vector3.Distance(_camera.transform.position, _targetPos) < 0.1f)
		    _movingToTarget = false;

    }
}
