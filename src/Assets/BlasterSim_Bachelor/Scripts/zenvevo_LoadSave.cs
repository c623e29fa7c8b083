/*
 * Wires the load and save buttons to zenvevo_fileSystem's scenario loading and saving. A click is
 * ignored while a FileBrowser dialog is open, so no second load or save call is made while one is
 * showing.
 */
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using SimpleFileBrowser;

public class zenvevo_LoadSave : MonoBehaviour
{
    [SerializeField] private Button _loadButton;
    [SerializeField] private Button _saveButton;
    // Start is called before the first frame update
    void Start()
    {
        _loadButton.onClick.AddListener(() => { LoadScene(); });
        _saveButton.onClick.AddListener(() => { SaveScene(); });
    }
    private void LoadScene()
    {
        if (FileBrowser.IsOpen)
        {
            return;
        }
        zenvevo_fileSystem.LoadScenario();
    }
    private void SaveScene()
    {
        if (FileBrowser.IsOpen)
        {
            return;
        }
        zenvevo_fileSystem.SaveScenario();
    }
}
