/*
 * Saves and loads a blasting scenario as a JSON file chosen through a file browser dialog.
 * SaveScenario reads the camera, view mode, time scale, grid settings, blaster link and charges
 * from the scene and turns them into a SaveFile, which is serialized before the dialog opens.
 * LoadScenario applies a chosen file back onto the scene objects through HandleLoading and then
 * calls ResetEnvironment to clear leftover destruction, rubble, audio, debris and particles. Both
 * paths find their scene objects with FindObjectOfType on every call and keep no state of their
 * own.
 */
using System.IO;
using UnityEngine;

using SimpleFileBrowser;

public class zenvevo_fileSystem : MonoBehaviour
{
    public static void SaveScenario()
    {
        // Accessing scripts in the scene
        zenvevo_cameraControls _2dCamCtrl = FindObjectOfType<zenvevo_cameraControls>();
        zenvevo_CameraControls3D _3dCamCtrl = FindObjectOfType<zenvevo_CameraControls3D>();
        zenvevo_GameManager _gameManager = FindObjectOfType<zenvevo_GameManager>();
        zenvevo_settings _settings = FindObjectOfType<zenvevo_settings>();
        zenvevo_blaster _blaster = FindObjectOfType<zenvevo_blaster>();

        // Accessing variables in scripts
        Vector2 _2dCamPos = _2dCamCtrl.GetCameraPos();
        float _2dCamSize = _2dCamCtrl.GetCameraSize();

        Transform _3dCamTransform = _3dCamCtrl.GetTransform();
        float _3dCamSpeed = _3dCamCtrl.GetSpeed();

        // The snapshot has a fixed 250 slots, and each slot i is filled from _charges[i], so
        // GetCharges must return at least 250 charges in the same order every time it is called.
        struct_charge[] _chargesSave = new struct_charge[250];

        zenvevo_charge[] _charges = _settings.GetCharges();
        for (int i = 0; i < _chargesSave.Length; i++)
        {
            _chargesSave[i] = new struct_charge();
            _chargesSave[i]._index = _charges[i]._index;
            _chargesSave[i]._active = _charges[i].gameObject.activeInHierarchy;
            _chargesSave[i]._selected = _charges[i]._selected;
            _chargesSave[i]._diameter = _charges[i]._diameter;
            _chargesSave[i]._length = _charges[i]._length;
            _chargesSave[i]._angle = _charges[i]._angle;
            _chargesSave[i]._position3d = _charges[i]._position3d;
            _chargesSave[i]._rotation = _charges[i].transform.rotation;
            _chargesSave[i]._explosionAmount = _charges[i]._explosiveAmount;
            _chargesSave[i]._delay = _charges[i]._delay;
            _chargesSave[i]._totalDelay = _charges[i]._totalDelay;
            _chargesSave[i]._connectedCharges = _charges[i]._connectedCharges;
            // Each charge has room for six links, and unused slots stay -1; links are stored by
            // the target's _index, so loading can find targets again without object references.
            _chargesSave[i]._connectedIndexes = new int[6] {-1, -1, -1, -1, -1, -1};
            for (int j = 0; j < _charges[i]._connectedCharges.Count; j++)
            {
                if (_charges[i]._connectedCharges[j] != null)
                {
                    _chargesSave[i]._connectedIndexes[j] = _charges[i]._connectedCharges[j]._index;
                }
                else
                {
                    _chargesSave[i]._connectedIndexes[j] = -1;
                }
            }
        }

        SaveFile _saveFile = new SaveFile();
        _saveFile._viewMode = _gameManager.GetViewMode();
        _saveFile._timeScale = Time.timeScale;
        _saveFile._camera2dPos = _2dCamPos;
        _saveFile._camera2dSize = _2dCamSize;
        _saveFile._camera3dPos = _3dCamTransform.position;
        _saveFile._camera3dRot = _3dCamTransform.rotation;
        _saveFile._camera3dSpeed = _3dCamSpeed;
        // Rounds the grid amount up to whole cells, so a value of 3.2 is stored as 4.
        _saveFile._amountX = Mathf.CeilToInt(_settings.GetAmount().x);
        _saveFile._amountY = Mathf.CeilToInt(_settings.GetAmount().y);
        _saveFile._distanceX = _settings.GetDistance().x;
        _saveFile._distanceY = _settings.GetDistance().y;
        // -1 marks that the blaster has no connected charge.
        if (_blaster.GetConnectedCharge() != null)
        {
            _saveFile._startingIndex = _blaster.GetConnectedCharge()._index;
        }
        else
        {
            _saveFile._startingIndex = -1;
        }
        _saveFile._charges = _chargesSave;

        // The JSON is built now, so the file holds the scene as it was when saving began, even if
        // the scene changes while the dialog is open.
        string jsonData = JsonUtility.ToJson(_saveFile, true);

        // Filters settings
        FileBrowser.SetFilters(false, new FileBrowser.Filter("JSON", ".json"));

        // Default filter settings
        FileBrowser.SetDefaultFilter(".json");

        // Quick links settings
        FileBrowser.AddQuickLink("Data folder", Application.persistentDataPath, null);

       // The file is written only in the success callback, so cancelling the dialog leaves the
       // disk untouched.
       FileBrowser.ShowSaveDialog(
           (string path) =>
           {
               Debug.Log("Selected " + path);
               File.WriteAllText(path, jsonData);
           },
           () => { Debug.Log("Cancelled"); }, false,
           Application.persistentDataPath, "Save File", "Save");
    }

    public static void LoadScenario()
    {
        // Filters settings
        FileBrowser.SetFilters(false, new FileBrowser.Filter("JSON", ".json"));

        // Default filter settings
        FileBrowser.SetDefaultFilter(".json");

        // Quick links settings
        FileBrowser.AddQuickLink("Data folder", Application.persistentDataPath, null);

        FileBrowser.ShowLoadDialog((string path) =>
            {
                Debug.Log("Loaded " + path);
                // The file data is applied first, and the destruction and effects are cleared
                // after it.
                HandleLoading(path);
                ResetEnvironment();
            },
            () => { Debug.Log("Canceled"); }, false, Application.persistentDataPath, "Load File", "Load");
    }

    /// <summary>
    /// Each scene component is reset only if it is present, so this runs without error in scenes
    /// that lack any of them.
    /// </summary>
    private static void ResetEnvironment()
    {
        // Accessing scripts in the scene
        zenvevo_destructibleFieldNew _destructibleField = FindObjectOfType<zenvevo_destructibleFieldNew>();
        zenvevo_rubble _rubble = FindObjectOfType<zenvevo_rubble>();
        zenvevo_audioPool _audioPool = FindObjectOfType<zenvevo_audioPool>();
        zenvevo_debrisPool _debrisPool = FindObjectOfType<zenvevo_debrisPool>();

        // Resetting destruction and dissolving on the quarries
        if (_destructibleField != null)
        {
            _destructibleField.Reset();
        }

        // Resetting rubble
        if (_rubble != null)
        {
            _rubble.Reset();
        }

        // Stopping any audio
        if (_audioPool != null)
        {
            _audioPool.StopAudio();
        }

        // Deactivating debris
        if (_debrisPool) { _debrisPool.DeactivateAll(); }

        // Stopping any particle systems
        ParticleSystem[] allParticleSystems = FindObjectsOfType<ParticleSystem>();
        foreach (ParticleSystem particleSystem in allParticleSystems)
        {
            // StopEmittingAndClear, with children included, also removes particles that are
            // already alive, not just new emission.
            particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    private static void HandleLoading(string path)
    {
        // Retrieving save data
        SaveFile _saveFile = JsonUtility.FromJson<SaveFile>(File.ReadAllText(path));

        // Accessing scripts in the scene
        zenvevo_cameraControls _2dCamCtrl = FindObjectOfType<zenvevo_cameraControls>();
        zenvevo_CameraControls3D _3dCamCtrl = FindObjectOfType<zenvevo_CameraControls3D>();
        zenvevo_GameManager _gameManager = FindObjectOfType<zenvevo_GameManager>();
        zenvevo_settings _settings = FindObjectOfType<zenvevo_settings>();
        zenvevo_charge[] _charges = _settings.GetCharges();
        zenvevo_blaster _blaster = FindObjectOfType<zenvevo_blaster>();

        // Restoring environment settings
        _2dCamCtrl.GetCameraComponent().transform.position = new Vector3(_saveFile._camera2dPos.x, _saveFile._camera2dPos.y, _2dCamCtrl.GetCameraPos().z);
        _2dCamCtrl.SetCameraSize(_saveFile._camera2dSize);

        _3dCamCtrl.GetCameraComponent().transform.position = _saveFile._camera3dPos;
        _3dCamCtrl.GetCameraComponent().transform.rotation = _saveFile._camera3dRot;
        // Keeps the controller's stored Euler angles in step with the restored rotation.
        _3dCamCtrl._rotation = _saveFile._camera3dRot.eulerAngles;
        _3dCamCtrl.SetSpeed(_saveFile._camera3dSpeed);

        // The saved time scale is applied directly, so a scenario saved while paused or slowed
        // loads the same way.
        Time.timeScale = _saveFile._timeScale;

        _settings.SetAmount(_saveFile._amountX, _saveFile._amountY);
        _settings.SetDistances(_saveFile._distanceX, _saveFile._distanceY);

        // The blaster is linked to the first charge whose _index matches. If none matches, as with
        // -1 when no charge uses that index, the current link is kept.
        foreach (zenvevo_charge charge in _charges)
        {
            if (charge._index == _saveFile._startingIndex)
            {
                _blaster.SetConnectedCharge(charge);
                break;
            }
        }

        // Saved charges map to scene charges by array position, so the scene must have at least as
        // many charges as the file.
        for (int i = 0; i < _saveFile._charges.Length; i++)
        {
            // Resetting charges
            for (int j = 0; j < _charges[i]._connectedCharges.Count; j++)
            {
                _charges[i].HideConnectionLines();
                _charges[i].RemoveConnection(j);
            }

            _charges[i].gameObject.SetActive(_saveFile._charges[i]._active);
            _charges[i]._diameter = _saveFile._charges[i]._diameter;
            _charges[i]._length = _saveFile._charges[i]._length;
            _charges[i]._angle = _saveFile._charges[i]._angle;
            _charges[i]._selected = _saveFile._charges[i]._selected;
            _charges[i]._delay = _saveFile._charges[i]._delay;
            _charges[i]._totalDelay = _saveFile._charges[i]._totalDelay;
            _charges[i]._explosiveAmount = _saveFile._charges[i]._explosionAmount;
            _charges[i].transform.rotation = _saveFile._charges[i]._rotation;

            // Restoring connections
            var connectedCharges = new System.Collections.Generic.List<zenvevo_charge>();
            // Covers the six link slots written at save time, and -1 slots are skipped.
            for (int j = 0; j <= 5; j++)
            {
                if (_saveFile._charges[i]._connectedIndexes[j] != -1)
                {
                    // Targets are found by _index rather than by array position, so every charge
                    // with a matching index is added.
                    foreach (zenvevo_charge item in _charges)
                    {
                        if (item._index == _saveFile._charges[i]._connectedIndexes[j])
                        {
                            connectedCharges.Add(item);
                        }
                    }
                }
                _charges[i]._connectedCharges = connectedCharges;
            }
        }
    }
}
