/*
 * Each frame, writes the stats of the zenvevo_ChargeNew on the same object into a UI text and
 * scales the canvas with the camera size from zenvevo_cameraControls.
 */
using UnityEngine;
using UnityEngine.UI;

public class zenvevo_ChargeText : MonoBehaviour {

    zenvevo_ChargeNew _charge;
    zenvevo_cameraControls _camera;
	[SerializeField]
    private Text _text;
	[SerializeField]
    private RectTransform _canvas;
	[SerializeField]
    private GameObject _canvasObject;
    void Start()
    {
        _charge = GetComponent<zenvevo_ChargeNew>();
        _camera = FindObjectOfType<zenvevo_cameraControls>();
    }


    void Update()
    {
		UpdateText();
		UpdateSize();
    }

    public void UpdateText()
    {
        // The explosive length is the product divided by 100, rounded to one decimal: for example,
        // 0.4 × 300 = 120, then 120 / 10 = 12, which rounds to 12 and divides to 1.2.
        string text = "diameter: " + _charge._diameter +
                    "\nlength: " + _charge._length +
                    "\nexpl. length :" + Mathf.RoundToInt((_charge._explosiveLength * _charge._length) / 10f) / 10f +
                    "\nangle " + _charge._angle +
                    "\ndelay : " + _charge._totalDelay;
        _text.text = text;
        _text.gameObject.SetActive(true);
    }
	
	private void UpdateSize() {
		if(_camera == null) {
			return;
		}
		float cameraSize = _camera.GetCameraSize();
		// Scale is proportional to camera size but kept within 0.01 to 1. For example, size 250
		// gives 0.5, size 1000 is capped at 1, and size 2 is raised to 0.01.
		float scaleFactor = Mathf.Clamp(cameraSize / 500f, 0.01f, 1f);
		_canvas.localScale = Vector3.one * scaleFactor;
	}
}
