/*
 * Flies a Unity camera with keyboard and mouse while the middle mouse button is held, and glides
 * it toward the selected charges when F is pressed. Update does nothing while the
 * SimpleFileBrowser is open; otherwise it runs keyboard movement, then mouse look or scroll, then
 * target picking, then one step of the glide, in that order. _cameraBeingMoved is read from the
 * middle button at the start of each frame and decides whether the scroll wheel moves the camera
 * or changes its speed. _rotation adds up mouse movement as Euler angles, starting from the
 * camera's pose in Start.
 */
using UnityEngine;



public class zenvevo_CameraControls3D : MonoBehaviour
{
	private bool _cameraBeingMoved;
	private Vector3 _input;
	/// <summary>
	/// Starting speed, kept between 0.1 and 20 by the clamp in Update.
	/// </summary>
	private float _cameraSpeed = 5;
	public Vector3 _rotation;
	[SerializeField] private Camera _cameraComponent;
	private Vector3 _targetPos;
	private bool _movingToTarget;

    // Start is called before the first frame update
    void Start()
    {
	    _rotation = _cameraComponent.transform.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
	    if (SimpleFileBrowser.FileBrowser.IsOpen)
		    return;
	    
	    // The clamp runs before HandleMouseInput adds the scroll amount, so a speed set this frame
	    // by scrolling or by SetSpeed can sit outside the range until the next frame's clamp.
	    _cameraSpeed = Mathf.Clamp(_cameraSpeed, 0.1f, 20);
	    _cameraBeingMoved = Input.GetKey(KeyCode.Mouse2);
	    HandleKeyboardInput();
	    HandleMouseInput();
	    if (Input.GetKeyDown(KeyCode.F))
		    GetTarget();
	    MoveToSelected();
    }

    public Camera GetCameraComponent()
    {
	    return _cameraComponent;
    }

    public float GetSpeed() => _cameraSpeed;

    public void SetSpeed(float speed) => _cameraSpeed = speed;
    public Transform GetTransform() => _cameraComponent.transform;

    private void HandleKeyboardInput()
	{
		if(!_cameraBeingMoved)
			return;
		
		Transform cameraTransform = _cameraComponent.transform;
        _input = new Vector3(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"), Input.GetAxisRaw("UpDown"));
        
	    // Moves along the camera's own right, forward and up axes, and needs an "UpDown" input
	    // axis. The step is per frame: at speed 5, holding forward moves 0.5 units every frame.
	    cameraTransform.position += ((_input.x * cameraTransform.right) + (_input.y * cameraTransform.forward) + (_input.z * cameraTransform.up)) * _cameraSpeed/10;

	    
	    // Keeps the position inside a box with x and z in 500..1500 and y in -250..250. These
	    // bounds are applied only on this keyboard path.
	    if (cameraTransform.position.x > 1500)
		    cameraTransform.position = new Vector3(1500, cameraTransform.position.y, cameraTransform.position.z);
	    if (cameraTransform.position.x < 500)
		    cameraTransform.position = new Vector3(500, cameraTransform.position.y, cameraTransform.position.z);
	    
	    if (cameraTransform.position.y > 250)
		    cameraTransform.position = new Vector3(cameraTransform.position.x, 250, cameraTransform.position.z);
	    if (cameraTransform.position.y < -250)
		    cameraTransform.position = new Vector3(cameraTransform.position.x, -250, cameraTransform.position.z);
	    
	    if (cameraTransform.position.z > 1500)
		    cameraTransform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, 1500);
	    if (cameraTransform.position.z < 500)
		    cameraTransform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, 500);

    }

    private void HandleMouseInput()
    {
	    if (!_cameraBeingMoved)
	    {
		    // Without the middle button, scrolling moves the camera along its forward axis by
		    // speed times the scroll amount.
		    if(Input.GetAxisRaw("Mouse ScrollWheel") != 0)
			    _cameraComponent.transform.position += _cameraComponent.transform.forward * _cameraSpeed *Input.GetAxisRaw("Mouse ScrollWheel");
		    return;
	    }
	    
	    // With the middle button held, scrolling changes the speed instead.
	    if (Input.GetAxisRaw("Mouse ScrollWheel") != 0)
	    {
		    _cameraSpeed += Input.GetAxisRaw("Mouse ScrollWheel");
		    Debug.Log(_cameraSpeed);
	    }

		
		// Mouse Y is negated so that moving the mouse up tilts the view up. Roll stays at 0.
		_rotation += new Vector3(-Input.GetAxisRaw("Mouse Y"), Input.GetAxisRaw("Mouse X"), 0);

		Quaternion rot = Quaternion.Euler(_rotation);
		
		_cameraComponent.transform.rotation = rot;

    }

    /// <summary>
    /// One charge gives a target 5 units behind it along the current view direction. Several
    /// charges use their average instead: charges at (0,0,0) and (2,0,0) with forward (0,0,1) give
    /// (1,0,-5). No selection leaves any current glide unchanged.
    /// </summary>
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
		    _targetPos = selectedCharges[0]._position3d - _cameraComponent.transform.forward * 5;
		    _movingToTarget = true;
		    Debug.Log("New target position is " + _targetPos);
		    return;
	    }

	    _targetPos = Vector3.zero;
	    for (int i = 0; i < selectedCharges.Length; i++)
		    _targetPos += selectedCharges[i]._position3d;

	    _targetPos /= selectedCharges.Length;
	    _targetPos -= _cameraComponent.transform.forward * 5;

	    _movingToTarget = true;

    }

    private void MoveToSelected()
    {
	    if(!_movingToTarget)
		    return;


	    // Each frame covers a quarter of the remaining distance, so 10 units become 7.5, then
	    // 5.625, and so on. The glide stops once it is closer than 0.1 units.
	    Vector3 newPos = Vector3.Lerp(_cameraComponent.transform.position, _targetPos, 0.25f);

	    _cameraComponent.transform.position = newPos;

	    if(Vector3.Distance(_cameraComponent.transform.position, _targetPos) < 0.1f)
		    _movingToTarget = false;

    }
}
