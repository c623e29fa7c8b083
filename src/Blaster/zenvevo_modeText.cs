/*
 * Each frame, reads the charge mode from the scene's zenvevo_SelectedMode and points the
 * LocalizedText on this object at the matching key, then refreshes its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class zenvevo_modeText : MonoBehaviour
{
    private Text _text;
    private zenvevo_SelectedMode _mode;

    private LocalizedText _localizedText;

    private void Start()
    {
        _text = GetComponent<Text>();
        // The scene is expected to contain one zenvevo_SelectedMode.
        _mode = FindObjectOfType<zenvevo_SelectedMode>();

        _localizedText = GetComponent<LocalizedText>();
    }

    private void Update()
    {
        if (_mode._chargeMode == ChargeMode.createCharges)
        {
            _localizedText.Key = "_charging";
            _localizedText.SetText();
        }
        else
        {
            _localizedText.Key = "_connectCharges";
            _localizedText.SetText();
        }
    }
}
