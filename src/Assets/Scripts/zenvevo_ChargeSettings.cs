/*
 * Drives a slide-in settings panel whose sliders set the default charge parameters on the charge
 * creator and, outside multi-select, copy each changed value onto the selected charges. Each
 * slider event first rounds the value and stores it on the creator, then pushes it to the charges.
 * Update shows the creator's values as text and eases the panel toward its shown or hidden
 * position. SetValuesFromSelected goes the other way, loading one charge's values into the
 * sliders. ResetSettings clears the scene's charges and blaster and returns the sliders to their
 * minimums.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class zenvevo_ChargeSettings : MonoBehaviour {

    private zenvevo_ChargeCreator chargeCreator;
    public Transform SettingsContainer;
    public bool _visible = true;

    [SerializeField]
    private RectTransform _rectTransform;
    private Vector3 _visiblePos;
    private Vector3 _hiddenPos;

	public Slider gridSliderX;
    public Slider gridSliderY;
    [SerializeField]
    private Slider diameterSlider;
    [SerializeField]
    private Slider lengthSlider;
    [SerializeField]
    private Slider explosiveSlider;
    [SerializeField]
    private Slider angleSlider;
    [SerializeField]
    private Slider delaySlider;

    [SerializeField]
    private Text gridTextX;
    [SerializeField]
    private Text gridTextY;
    [SerializeField]
    private Text diameterText;
    [SerializeField]
    private Text lengthText;
    [SerializeField]
    private Text explosiveText;
    [SerializeField]
    private Text angleText;
    [SerializeField]
    private Text delayText;

    [SerializeField]
    private Button resetButton;

    void Start () {
        chargeCreator = FindObjectOfType<zenvevo_ChargeCreator>();
        InitSliders();

        _visiblePos = _rectTransform.anchoredPosition;
        // The hidden position is 540 units to the left of the position the panel starts in.
        _hiddenPos = _rectTransform.anchoredPosition + Vector2.left * 540f;
    }
	
	void Update () {
        UpdateTexts();
        UpdateLocation();
    }

    private void UpdateLocation() {
		if(_visible) {
			// Each frame moves a quarter of the remaining gap, so the slide eases out.
			_rectTransform.anchoredPosition = Vector3.Lerp(_rectTransform.anchoredPosition, _visiblePos, 0.25f);
		} else {
			_rectTransform.anchoredPosition = Vector3.Lerp(_rectTransform.anchoredPosition, _hiddenPos, 0.25f);
		}
    }

    private void InitSliders()
    {
        gridSliderX.minValue = 0.1f;
        gridSliderX.maxValue = 5f;
        gridSliderY.minValue = 0.1f;
        gridSliderY.maxValue = 5f;
        // Ranges are set before listeners are attached and before the initial update calls, so the
        // first values read are already clamped.
        diameterSlider.minValue = 38;
        diameterSlider.maxValue = 140;
        lengthSlider.minValue = 0;
        lengthSlider.maxValue = 20;
        explosiveSlider.minValue = 0;
        explosiveSlider.maxValue = 100;
        angleSlider.minValue = 0;
        angleSlider.maxValue = 15;
        delaySlider.minValue = 0;
        delaySlider.maxValue = 500;

		gridSliderX.onValueChanged.AddListener(delegate { GridXUpdate(); });
        gridSliderY.onValueChanged.AddListener(delegate { GridYUpdate(); });
        // Each parameter slider first updates the creator's default and then writes that default
        // onto the selected charges. The grid sliders change only the creator.
        diameterSlider.onValueChanged.AddListener(delegate { DiameterUpdate(); UpdateChargeDiameter(); });
        lengthSlider.onValueChanged.AddListener(delegate { LengthUpdate(); UpdateChargeLength(); });
        explosiveSlider.onValueChanged.AddListener(delegate { ExplosiveUpdate(); UpdateChargeExpLength(); });
        angleSlider.onValueChanged.AddListener(delegate { AngleUpdate(); UpdateChargeAngle(); });
        delaySlider.onValueChanged.AddListener(delegate { DelayUpdate(); UpdateChargeDelay(); });
        resetButton.onClick.AddListener (() => { ResetSettings();});

		// Copies the starting slider values into the creator without touching any charge.
		GridXUpdate();
		GridYUpdate();
        DiameterUpdate();
        LengthUpdate();
        ExplosiveUpdate();
        AngleUpdate();
        DelayUpdate();
    }

	private void GridXUpdate()
	{
		// Rounds to 0.1, for example 1.23 to 1.2, and writes the result back to the slider. The
		// rounded value rounds to itself, so the write settles.
		float value = Mathf.Round(gridSliderX.value * 10f) / 10f;
        gridSliderX.value = value;
        chargeCreator._gridSize.x = value;
	}

    private void GridYUpdate() {
        float value = Mathf.Round(gridSliderY.value * 10f) / 10f;
        gridSliderY.value = value;
        chargeCreator._gridSize.y = value;
    }

    private void DiameterUpdate()
    {
        int value = Mathf.FloorToInt(diameterSlider.value);
        chargeCreator._diameter = value;
    }

    private void LengthUpdate()
    {
    	// Rounded to 0.1 m. The explosive value is re-stored as well, because its displayed metres
    	// depend on the length.
    	float value = Mathf.Round(lengthSlider.value * 10f) / 10f;
        chargeCreator._length = value;
        ExplosiveUpdate();
    }

    private void ExplosiveUpdate() {
        float value = explosiveSlider.value;
        chargeCreator._explosiveLength = value;
    }

    private void AngleUpdate() {
        // Floors to 0.1, so 7.38 becomes 7.3.
        float value = Mathf.FloorToInt(angleSlider.value * 10) / 10f;
        chargeCreator._angle = value;
    }

    private void DelayUpdate()
    {
        int value = Mathf.RoundToInt(delaySlider.value);
        chargeCreator._delay = value;
    }

    private void UpdateTexts()
    {
        gridTextX.text = chargeCreator._gridSize.x.ToString() + " m";
        gridTextY.text = chargeCreator._gridSize.y.ToString() + " m";
        diameterText.text = chargeCreator._diameter.ToString() + " mm";
        lengthText.text = chargeCreator._length.ToString() + " m";
        // Shows the explosive fill as metres to 0.1. Length 12 at 75 % gives round(1.2·75)/10 = 9.
        explosiveText.text = (Mathf.RoundToInt(chargeCreator._length / 10f * chargeCreator._explosiveLength) / 10f).ToString() + " m";
        angleText.text = chargeCreator._angle.ToString() + " °";
        delayText.text = chargeCreator._delay.ToString() + " ms";
    }

    private void UpdateChargeDiameter()
    {
        List<zenvevo_ChargeNew> selectedCharges = GetSelectedCharges();
        // A null list means multi-select is on, in which case slider changes reach only the
        // creator.
        if (selectedCharges == null)
        {
            return;
        }
        foreach (zenvevo_ChargeNew charge in selectedCharges)
        {
            charge._diameter = chargeCreator._diameter;
        }
    }

    private void UpdateChargeLength()
    {
        List<zenvevo_ChargeNew> selectedCharges = GetSelectedCharges();
        if (selectedCharges == null)
        {
            return;
        }
        foreach (zenvevo_ChargeNew charge in selectedCharges)
        {
            charge._length = chargeCreator._length;
        }
    }

    private void UpdateChargeExpLength() {
        List<zenvevo_ChargeNew> selectedCharges = GetSelectedCharges();
        if (selectedCharges == null) {
            return;
        }
        foreach (zenvevo_ChargeNew charge in selectedCharges) {
            charge._explosiveLength = chargeCreator._explosiveLength;
        }
    }

    private void UpdateChargeAngle()
    {
        List<zenvevo_ChargeNew> selectedCharges = GetSelectedCharges();
        if (selectedCharges == null)
        {
            return;
        }
        foreach (zenvevo_ChargeNew charge in selectedCharges)
        {
            charge._angle = chargeCreator._angle;
        }
    }

    private void UpdateChargeDelay()
    {
        List<zenvevo_ChargeNew> selectedCharges = GetSelectedCharges();
        if (selectedCharges == null)
        {
            return;
        }
        foreach (zenvevo_ChargeNew charge in selectedCharges)
        {
            charge._delay = chargeCreator._delay;
        }
        // Changing a delay reruns the chain timing from the blaster's first charge, so the total
        // delays stay current.
        var blaster = FindObjectOfType<zenvevo_blasterNew>();
        if (blaster && blaster._connectedCharge)
        {
            blaster._connectedCharge.CalculateDelay();
        }
    }
    
    private List<zenvevo_ChargeNew> GetSelectedCharges()
    {
        // Every charge in the scene is scanned on each call and filtered by its _selected flag.
        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();
        List<zenvevo_ChargeNew> selectedCharges = new List<zenvevo_ChargeNew>();
        if (!FindObjectOfType<zenvevo_selectNew>().multiSelect)
        {
            foreach (zenvevo_ChargeNew charge in charges)
            {
                if (charge._selected)
                {
                    selectedCharges.Add(charge);
                }
            }
            return selectedCharges;
        }
        return null;
    }
	
	public void SetValuesFromSelected(zenvevo_ChargeNew charge) {
		// Uses SetValueWithoutNotify so that loading a charge does not fire the listeners and
		// write the value back onto the selected charges. The update calls then copy the values
		// into the creator, and LengthUpdate also refreshes the explosive value.
		diameterSlider.SetValueWithoutNotify(charge._diameter);
        lengthSlider.SetValueWithoutNotify(charge._length);
        explosiveSlider.SetValueWithoutNotify(charge._explosiveLength);
        angleSlider.SetValueWithoutNotify(charge._angle);
        delaySlider.SetValueWithoutNotify(charge._delay);
        DiameterUpdate(); LengthUpdate(); AngleUpdate(); DelayUpdate();
	}

    private void ResetSettings() {
        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();
        foreach (zenvevo_ChargeNew charge in charges) {
            // The charges are deactivated, not destroyed. FindObjectsOfType skips inactive
            // objects, so later searches no longer find them.
            charge.gameObject.SetActive(false);
        }

        zenvevo_ChargeCreator chargeCreator = FindObjectOfType<zenvevo_ChargeCreator>();
        chargeCreator._chargeList.Clear();

        zenvevo_blasterNew blaster = FindObjectOfType<zenvevo_blasterNew>();
        if (blaster != null) {
            Destroy(blaster.gameObject);
        }
        // These assignments fire the slider listeners when a value changes, which resets the
        // creator's defaults.
        gridSliderX.value = gridSliderX.minValue;
        gridSliderY.value = gridSliderY.minValue;
        diameterSlider.value = diameterSlider.minValue;
        lengthSlider.value = lengthSlider.minValue;
        explosiveSlider.value = explosiveSlider.minValue;
        angleSlider.value = angleSlider.minValue;
        delaySlider.value = delaySlider.minValue;
    }
}
