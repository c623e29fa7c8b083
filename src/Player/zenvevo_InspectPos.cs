using System.Collections;
using UnityEngine;
using Valve.VR;

public class zenvevo_InspectPos : MonoBehaviour
{
    private ArduinoController _controller;
    private bool _arduinoPressed;

    private Vector3 _defaultPos;
    private Quaternion _defaultRot;
    private Transform _inspectTransform;

    [SerializeField] private GameObject _inspectObj;
    [SerializeField] private GameObject _playerVR;
    [SerializeField] private GameObject _player2D;

    public bool _inspecting;
    private bool _canToggle = true;

    private void Start()
    {
        _controller = FindObjectOfType<ArduinoController>();

        // The start pose is captured once here, and toggling back returns both players to it.
        _defaultPos = _playerVR.transform.position;
        _defaultRot = _playerVR.transform.rotation;
        _inspectTransform = _inspectObj.transform;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.I) || _controller.button3 && !_arduinoPressed)
        {
            _arduinoPressed = true;
            ToggleInspecting();
        }

        if (!_controller.button3)
        {
            _arduinoPressed = false;
        }
    }

    public void ToggleInspecting()
    {
        if (_canToggle)
        {
            _canToggle = false;
            // The flag flips before the coroutine starts, so the teleport reads the new target.
            _inspecting = !_inspecting;

            if (SystemInfo.deviceType == DeviceType.Handheld)
            {
                StartCoroutine(TeleportAndroid());
            }
            else
            {
                StartCoroutine(TeleportPC());
            }
        }
    }

    private IEnumerator TeleportPC()
    {
        SteamVR_Fade.View(Color.black, 0.25f);
        // Waits 0.5 s, twice the 0.25 s fade, before moving, so the move happens behind full
        // black.
        yield return new WaitForSeconds(0.5f);

        if (_inspecting)
        {
            _playerVR.transform.position = _inspectTransform.position;
            _playerVR.transform.rotation = _inspectTransform.rotation;

            if (_player2D)
            {
                _player2D.transform.position = _inspectTransform.position;
                _player2D.transform.rotation = _inspectTransform.rotation;
            }
        }
        else
        {
            _playerVR.transform.position = _defaultPos;
            _playerVR.transform.rotation = _defaultRot;

            if (_player2D)
            {
                _player2D.transform.position = _defaultPos;
                _player2D.transform.rotation = _defaultRot;
            }
        }

        SteamVR_Fade.View(Color.clear, 0.25f);
        yield return new WaitForSeconds(0.25f);

        // Toggling reopens about 0.75 s after a desktop toggle starts, and 0.25 s after a handheld
        // one.
        _canToggle = true;
    }

    private IEnumerator TeleportAndroid()
    {
        if (_inspecting)
        {
            _playerVR.transform.position = _inspectTransform.position;
            _playerVR.transform.rotation = _inspectTransform.rotation;
        }
        else
        {
            _playerVR.transform.position = _defaultPos;
            _playerVR.transform.rotation = _defaultRot;
        }

        yield return new WaitForSeconds(0.25f);

        _canToggle = true;
    }
}
