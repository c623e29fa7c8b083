/*
 * Wires the load and save buttons to zenvevo_fileSystemNew's scenario load and save calls,
 * dropping clicks while a file dialog is open.
 */
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.UI;

public class zenvevo_LoadSaveNew : MonoBehaviour
{
    [SerializeField] private Button _loadButton;
    [SerializeField] private Button _saveButton;

    private void Start()
    {
        _loadButton.onClick.AddListener(() =>
        {
            LoadScene();
        });

        _saveButton.onClick.AddListener(() =>
        {
            SaveScene();
        });
    }

    private void LoadScene()
    {
        // The same IsOpen guard covers both buttons, so neither can start while any file dialog is
        // showing.
        if (!FileBrowser.IsOpen)
        {
            zenvevo_fileSystemNew.LoadScenario();
        }
    }

    private void SaveScene()
    {
        if (!FileBrowser.IsOpen)
        {
            zenvevo_fileSystemNew.SaveScenario();
        }
    }
}
