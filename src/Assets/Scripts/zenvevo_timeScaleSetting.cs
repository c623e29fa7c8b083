/*
 * Maps a slider to Unity's global time scale in quarter steps and shows the resulting scale in a
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

public class zenvevo_timeScaleSetting : MonoBehaviour
{
    [SerializeField] private Slider _setting;
    [SerializeField] private Text _text;
    // Start is called before the first frame update
    void Start()
    {
        _setting.onValueChanged.AddListener((a) => { ValueChanged(); });
    }
    private void ValueChanged()
    {
        // For example, a slider value of 4 gives 1, which is normal speed, and 2 gives half speed.
        Time.timeScale = _setting.value * 0.25f;
        _text.text = Time.timeScale.ToString();
        Debug.Log("Time scale changed to " + Time.timeScale);
    }
}
