/*
 * Drives a slide-in settings panel whose sliders edit a fixed grid of 25 by 10 charges. Start
 * collects the charges, sets the slider ranges and shows the starting grid, and only then
 * registers listeners. Each listener applies one slider to the charges and then refreshes every
 * label. Hole and explosive sliders write to the selected charges when any are selected, otherwise
 * to all charges. Update copies the first selected charge's values back into the sliders without
 * notifying, and eases the panel toward its visible or hidden position according to
 * settingsVisible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BitStrap;

public class zenvevo_settings : MonoBehaviour
{
    public Transform SettingsContainer;
    [SerializeField] private RectTransform _rectTransform;
    private Vector3 visiblePosition;
    private Vector3 hiddenPosition;
    public bool settingsVisible;
    [SerializeField] private Slider slider_amountX;
    [SerializeField] private Slider slider_amountY;
    [SerializeField] private Slider slider_holeSize;
    [SerializeField] private Slider slider_holeLength;
    [SerializeField] private Slider slider_holeAngle;
    [SerializeField] private Slider slider_distanceY;
    [SerializeField] private Slider slider_distanceX;
    [SerializeField] private Slider slider_delay;
    [SerializeField] private Slider slider_explosiveAmount;
    [SerializeField] private Text text_amountX;
    [SerializeField] private Text text_amountY;
    [SerializeField] private Text text_distanceX;
    [SerializeField] private Text text_distanceY;
    [SerializeField] private Text text_holeSize;
    [SerializeField] private Text text_holeLength;
    [SerializeField] private Text text_holeAngle;
    [SerializeField] private Text text_chargeAmount;
    [SerializeField] private Text text_delay;
    [SerializeField] private Text text_explosiveAmount;
    [SerializeField] private Dropdown dropdown_chargeType;
    [SerializeField] private Button _resetButton;
    /// <summary>
    /// Charges are indexed row-major as x + y * 25, so the grid methods need at least 250 entries
    /// here.
    /// </summary>
    [SerializeField] private List<zenvevo_charge> _charges;

    // Start is called before the first frame update
    void Start()
    {
        // FindCharges must run before OnChargeCountChange, which indexes _charges directly.
        FindCharges();
        InitSliders();
        InitDropdown();
        OnChargeCountChange();
        zenvevo_GameWorld.UpdateChargeDelays();
        visiblePosition = _rectTransform.anchoredPosition;
        // The hidden position is 500 units left of where the panel was placed, and the panel
        // starts there.
        hiddenPosition = _rectTransform.anchoredPosition + Vector2.left * 500f;
        _rectTransform.anchoredPosition = hiddenPosition;
        slider_distanceX.onValueChanged.AddListener((a) => { UpdateChargeLocation(); UpdateTexts(); });
        slider_distanceY.onValueChanged.AddListener((a) => { UpdateChargeLocation(); UpdateTexts(); });
        slider_amountX.onValueChanged.AddListener((a) => { OnChargeCountChange(); UpdateTexts(); });
        slider_amountY.onValueChanged.AddListener((a) => { OnChargeCountChange(); UpdateTexts(); });
        slider_delay.onValueChanged.AddListener((a) => { UpdateDelay(); UpdateTexts(); });
        slider_holeLength.onValueChanged.AddListener((a) => { UpdateHoleLength(); UpdateTexts(); });
        slider_holeAngle.onValueChanged.AddListener((a) => { UpdateHoleAngle(); UpdateTexts(); });
        slider_holeSize.onValueChanged.AddListener((a) => { UpdateHoleDiameter(); UpdateTexts();});
        slider_explosiveAmount.onValueChanged.AddListener((a) => { UpdateExplosiveAmount(); UpdateTexts(); });
        _resetButton.onClick.AddListener(() => { ResetValues(); UpdateTexts(); });
    }
    private void Update()
    {
        UpdateSettingsContainerLocation();
        UpdateSlidersIfSelection();
    }
    private void UpdateSettingsContainerLocation()
    {
        if (settingsVisible)
        {
            // Moving a quarter of the remaining distance each frame gives an easing that never
            // quite ends. For example, from 500 units away the gap shrinks to 375, then 281.25.
            _rectTransform.anchoredPosition = Vector3.Lerp(_rectTransform.anchoredPosition, visiblePosition, 0.25f);
        }
        else
        {
            _rectTransform.anchoredPosition = Vector3.Lerp(_rectTransform.anchoredPosition, hiddenPosition, 0.25f);
        }
    }
    private void UpdateSlidersIfSelection()
    {
        // Only the first selected charge in _charges is mirrored. SetValueWithoutNotify keeps the
        // slider listeners from writing that value back onto all selected charges every frame.
        if (zenvevo_GameWorld.CheckSelection())
        {
            List<zenvevo_charge> selectedCharges = new List<zenvevo_charge>();
            foreach(zenvevo_charge _charge in _charges)
            {
                if (_charge._selected)
                {
                    selectedCharges.Add(_charge);
                }
            }
            if(selectedCharges != null && selectedCharges.Count >= 1)
            {
                slider_holeAngle.SetValueWithoutNotify(selectedCharges[0]._angle);
                slider_holeLength.SetValueWithoutNotify(selectedCharges[0]._length);
                slider_holeSize.SetValueWithoutNotify(selectedCharges[0]._diameter);
                slider_explosiveAmount.SetValueWithoutNotify(selectedCharges[0]._explosiveAmount);
                slider_delay.SetValueWithoutNotify(selectedCharges[0]._delay);
                UpdateTexts();
            }
        }
    }
    private void FindCharges()
    {
        // Found charges are appended, so any entries already assigned to the list in the inspector
        // stay ahead of them and shift the grid indexing.
        zenvevo_charge[] allCharges = FindObjectsOfType<zenvevo_charge>();
        for(int i = 0; i < allCharges.Length; i++)
        {
            _charges.Add(allCharges[i]);
        }
       
    }
    public zenvevo_charge[] GetCharges()
    {
        // ToArray returns a new array, so callers cannot add to or remove from the internal list
        // through it.
        return _charges.ToArray();
    }
    public Vector2 GetAmount()
    {
        return new Vector2(slider_amountX.value, slider_amountY.value);
    }
    public Vector2 GetDistance()
    {
        return new Vector2(slider_distanceX.value, slider_distanceY.value);
    }
    public void SetAmount(int x, int y)
    {
        // Assigning value clamps it to the slider range and fires onValueChanged when it changes,
        // so the charges are reactivated or moved and the labels refreshed.
        slider_amountX.value = x;
        slider_amountY.value = y;
    }
    public void SetDistances(float x, float y)
    {
        slider_distanceX.value = x;
        slider_distanceY.value = y;
    }
    private void InitSliders()
    {
        slider_amountX.minValue = 1;
        // The X and Y maxima of 25 and 10 match the grid size used by OnChargeCountChange and
        // UpdateChargeLocation.
        slider_amountX.maxValue = 25;
        slider_amountY.minValue = 1;
        slider_amountY.maxValue = 10;
        slider_holeSize.minValue = 38;
        slider_holeSize.maxValue = 140;
        slider_holeLength.minValue = 0;
        slider_holeLength.maxValue = 20;
        slider_holeAngle.minValue = 0;
        slider_holeAngle.maxValue = 15;
        slider_distanceX.minValue = 0f;
        slider_distanceX.maxValue = 5f;
        slider_distanceY.minValue = 0f;
        slider_distanceY.maxValue = 5f;
        slider_delay.minValue = 1;
        slider_delay.maxValue = 500;
        // The explosive amount is a percentage of hole length; UpdateTexts turns it into metres.
        slider_explosiveAmount.minValue = 0;
        slider_explosiveAmount.maxValue = 100;

        UpdateTexts();
    }
    private void InitDropdown()
    {
        List<string> types = new List<string>(System.Enum.GetNames(typeof(ChargeType)));
        dropdown_chargeType.ClearOptions();
        dropdown_chargeType.AddOptions(types);
    }
    private void OnChargeCountChange()
    {
        for(int y = 0; y < 10; y++)
        {
            for(int x = 0; x < 25; x++)
            {
                // A charge is active only if both its column and its row fall inside the slider
                // counts. For example, amounts 3 by 2 activate indices 0, 1, 2, 25, 26 and 27.
                if(x < slider_amountX.value && y < slider_amountY.value)
                {
                    _charges[x + (y * 25)].gameObject.SetActive(true);
                }
                else
                {
                    _charges[x + (y * 25)].gameObject.SetActive(false);
                }
            }
        }
    }
    private void UpdateChargeLocation()
    {
        for(int y = 0; y < 10; y++)
        {
            for(int x = 0; x < 25; x++)
            {
                // Every grid slot is moved, active or not, to column times X spacing and row times
                // Y spacing. For example, index 27 is x 2, y 1, so spacing (1.5, 2) places it at
                // (3, 2, 0).
                _charges[x + (y * 25)].transform.position = new Vector3(x * slider_distanceX.value, y * slider_distanceY.value, 0f);
            }
        }
    }
    private void UpdateHoleDiameter()
    {
        // This selection test is the same pattern used in UpdateHoleLength, UpdateHoleAngle,
        // UpdateDelay and UpdateExplosiveAmount: selected charges only if any exist, otherwise
        // every charge in the list.
        if (CheckSelection())
        {

            foreach (zenvevo_charge _charge in _charges)
            {
                if (_charge._selected)
                {
                    _charge._diameter = slider_holeSize.value;
                }
            }
        }
        else
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                _charge._diameter = slider_holeSize.value;
            }
        }

    }
    private void UpdateHoleLength()
    {
        if (CheckSelection())
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                if (_charge._selected)
                {
                    _charge._length = slider_holeLength.value;
                }
            }
        }
        else
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                _charge._length = slider_holeLength.value;
            }
        }

    }
    private void UpdateHoleAngle()
    {
        if (CheckSelection())
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                if (_charge._selected)
                {
                    _charge._angle = slider_holeAngle.value;
                }

            }
        }
        else
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                _charge._angle = slider_holeAngle.value;
            }
        }

    }
    public void UpdateDelay()
    {
        // Needs a zenvevo_blaster in the scene, because GetConnectedCharge is called on it below.
        zenvevo_blaster _blaster = FindObjectOfType<zenvevo_blaster>();
        
        if (CheckSelection())
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                // `_totalDelay` is zeroed on every charge in both branches, even when only the
                // selected charges get a new delay.
                _charge._totalDelay = 0f;
                if (_charge._selected)
                {
                    _charge._delay = slider_delay.value;
                }
            }
        }
        else
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                _charge._totalDelay = 0f;
                _charge._delay = slider_delay.value;
            }
        }
        if(_blaster.GetConnectedCharge() != null)
        {
            // The charge connected to the blaster is seeded with its own delay before
            // CalculateDelay runs from it.
            _blaster.GetConnectedCharge()._totalDelay = _blaster.GetConnectedCharge()._delay;
            _blaster.GetConnectedCharge().CalculateDelay();
        }

    }
    private void UpdateExplosiveAmount()
    {
        if (CheckSelection())
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                if (_charge._selected)
                {
                    _charge._explosiveAmount = slider_explosiveAmount.value;
                }

            }
        }
        else
        {
            foreach (zenvevo_charge _charge in _charges)
            {
                _charge._explosiveAmount = slider_explosiveAmount.value;
            }
        }

    }

    
    private void ResetValues()
    {
        //Remove connections
        zenvevo_blaster _blaster = FindObjectOfType<zenvevo_blaster>();
        // Connections are removed before the sliders are reset.
        _blaster.RemoveConnection();
        foreach(zenvevo_charge _charge in _charges)
        {
            if(_charge._connectedCharges != null)
            {
                for (int i = 0; i < _charge._connectedCharges.Count; i++)
                {
                    _charge.RemoveConnection(i);
                }
                _charge.HideConnectionLines();
            }
        }

        // Each assignment that changes a value fires its listener. The grid shrinks to 1 by 1, all
        // slots move to the origin, and the hole, delay and explosive minimums go to the selected
        // charges if any are selected, otherwise to all.
        slider_amountX.value = slider_amountX.minValue;
        slider_amountY.value = slider_amountY.minValue;
        slider_distanceX.value = slider_distanceX.minValue;
        slider_distanceY.value = slider_distanceY.minValue;
        slider_holeSize.value = slider_holeSize.minValue;
        slider_holeLength.value = slider_holeLength.minValue;
        slider_holeAngle.value = slider_holeAngle.minValue;
        slider_delay.value = slider_delay.minValue;
        slider_explosiveAmount.value = slider_explosiveAmount.minValue;
        // Index 0 is the first ChargeType name added by InitDropdown.
        dropdown_chargeType.value =  0;
        zenvevo_debrisPool.SharedInstance.DeactivateAll();
        Debug.Log("All settings succesfully set to default");
    }
    /// <summary>
    /// Returns false when the list is empty or no charge has `_selected` set.
    /// </summary>
    public bool CheckSelection()
    {
        foreach(zenvevo_charge _charge in _charges)
        {
            if (_charge._selected)
            {
                return true;
            }
        }
        return false;
    }
    private void UpdateTexts()
    {
        text_amountX.text = Mathf.CeilToInt(slider_amountX.value).ToString();
        text_amountY.text = Mathf.CeilToInt(slider_amountY.value).ToString();
        // Distances are rounded to centimetres, so 1.234 displays as 1.23 m.
        text_distanceX.text = (Mathf.Round(slider_distanceX.value * 100f) / 100f).ToString() + " m";
        text_distanceY.text = (Mathf.Round(slider_distanceY.value * 100f) / 100f).ToString() + " m";
        text_holeSize.text = Mathf.FloorToInt(slider_holeSize.value).ToString() + " mm";
        text_holeLength.text = (Mathf.Floor(slider_holeLength.value * 10f)/10f).ToString() + " m";
        text_holeAngle.text = Mathf.FloorToInt(slider_holeAngle.value).ToString() + " °";
        text_delay.text = Mathf.FloorToInt(slider_delay.value).ToString() + " ms";
        // The explosive fill length is the percentage times the hole length, floored to one
        // decimal. For example, 50% of 12.3 m is 6.15 and displays as 6.1 m.
        float explosiveLength = (slider_explosiveAmount.value / 100f) * slider_holeLength.value;
        text_explosiveAmount.text = (Mathf.Floor(explosiveLength * 10f) / 10f).ToString() + " m";
        
    }
    public float GetDelayValue()
    {
        return slider_delay.value;
    }
}
