/*
 * Main menu that wires three buttons on Start: one opens a file browser to pick a JSON scenario
 * and loads the VR blasting scene, one loads the editor scene, and one quits the application.
 * Time.timeScale is set back to 1 first, because a loaded scenario may have changed it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using SimpleFileBrowser;


public class zenvevo_mainMenu : MonoBehaviour {
   [SerializeField] private Button _blastingVR;
   [SerializeField] private Button _editor;
   [SerializeField] private Button _exit;

   private void Start ()
   {
      Time.timeScale = 1f;

      _blastingVR.onClick.AddListener(() => {OnClickBlastingVR();});
      _editor.onClick.AddListener(() => {OnClickEditor();});
      _exit.onClick.AddListener(() => {OnClickExit();});
   }

   private void OnClickBlastingVR()
   {
      Debug.Log("Blasting VR");
      // Filters settings
      FileBrowser.SetFilters(false, new FileBrowser.Filter("JSON", ".json"));

      // Default filter settings
      FileBrowser.SetDefaultFilter(".json");

      // Quick links settings
      FileBrowser.AddQuickLink("Data folder", Application.persistentDataPath, null);

      // The scene loads only after a file is confirmed, and cancelling just logs.
      FileBrowser.ShowLoadDialog((string path) =>
         {
            Debug.Log("Loaded " + path);
            LoadScene(path);
         },
      () => { Debug.Log("Canceled"); }, false, Application.persistentDataPath, "Load  a Scene", "Load");
   }

   private void OnClickEditor()
   {
      SceneManager.LoadScene("Scenes/ChargingV2");
      Debug.Log("Editor");
   }

   private void OnClickExit()
   {
      Application.Quit();
      Debug.Log("Exit");
   }

   private void LoadScene(string path)
   {
      // XR is turned on before the scene switch, and the chosen path goes through the static
      // zenvevo_SceneParameters.Path, since this menu object does not carry over into the loaded
      // scene.
      XRSettings.enabled = true;
      zenvevo_SceneParameters.Path = path;
      SceneManager.LoadScene("Scenes/BlastingVR2");
   }
}
