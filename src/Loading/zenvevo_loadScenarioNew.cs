/*
 * Builds blasting charges from a saved scenario. At start it reads a path or a JSON string from
 * zenvevo_SceneParameters; later it reads a file picked in a load dialog opened by the button or
 * Return. A dialog load first clears the scene and resets the field, rubble, audio and particles,
 * then rebuilds. Only charges marked connected are instantiated, under a new ChargeContainer
 * object, and each is tracked in _chargeList.
 */
using SimpleFileBrowser;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class zenvevo_loadScenarioNew : MonoBehaviour
{
    [SerializeField] private GameObject _chargePrefab;
    [SerializeField] private Button _loadButton;

    private SaveFileNew _saveFile;

    private List<zenvevo_chargeBlasting> _chargeList;

    private void Start()
    {
        if (_loadButton)
        {
            _loadButton.onClick.AddListener(() =>
            {
                LoadNewScenario();
            });
        }

        _chargeList = new List<zenvevo_chargeBlasting>();

        // If both Path and File are set, charges are built twice, once from each source, in two
        // separate containers.
        if (zenvevo_SceneParameters.Path != null)
        {
            _saveFile = JsonUtility.FromJson<SaveFileNew>(File.ReadAllText(zenvevo_SceneParameters.Path));
            CreateCharges();
        }

        if (zenvevo_SceneParameters.File != null)
        {
            // File holds the JSON text itself, not a path.
            _saveFile = JsonUtility.FromJson<SaveFileNew>(zenvevo_SceneParameters.File);
            CreateCharges();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            LoadNewScenario();
        }
    }

   private void LoadNewScenario()
    {
        if (!FileBrowser.IsOpen)
        {
            FileBrowser.SetFilters(false, new FileBrowser.Filter("JSON", ".json"));
            FileBrowser.SetDefaultFilter(".json");
            FileBrowser.AddQuickLink("Data folder", Application.persistentDataPath, null);

            FileBrowser.ShowLoadDialog((path) =>
            {
                Debug.Log("Loaded " + path);

                // The old list and scene are cleared before the new file is read, so a read or
                // parse failure leaves the scene empty.
                _chargeList.Clear();
                zenvevo_ClearScene.Clear();

                _saveFile = JsonUtility.FromJson<SaveFileNew>(File.ReadAllText(path));

                zenvevo_destructibleFieldNew field = FindObjectOfType<zenvevo_destructibleFieldNew>();
                if (field)
                {
                    field.Reset();
                }

                zenvevo_rubble rubble = FindObjectOfType<zenvevo_rubble>();
                if (rubble)
                {
                    rubble.Reset();
                }

                zenvevo_audioPool audioPool = FindObjectOfType<zenvevo_audioPool>();
                if (audioPool)
                {
                    audioPool.StopAudio();
                }

                // Stops and clears every particle system, children included, so old effects do not
                // remain over the new layout.
                ParticleSystem[] ps = FindObjectsOfType<ParticleSystem>();
                foreach (ParticleSystem p in ps)
                {
                    p.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                }

                CreateCharges();
            }, () =>
            {
                Debug.Log("Canceled");
            }, false, Application.persistentDataPath, "Load File", "Load");
        }
    }

    private void CreateCharges()
    {
        // A new container is created on every call, even when no charge is connected.
        GameObject container = new GameObject("ChargeContainer");

        for (int i = 0; i < _saveFile._charges.Length; i++)
        {
            struct_chargeNew charge = _saveFile._charges[i];

            if (charge._connected)
            {
                GameObject ch = Instantiate(_chargePrefab);
                ch.transform.parent = container.transform;

                zenvevo_chargeBlasting chScript = ch.GetComponent<zenvevo_chargeBlasting>();

                ch.transform.position = charge._position3d;
                ch.transform.rotation = charge._rotation;
                // Position and rotation come from the saved 3D pose. Diameter, length, angle,
                // total delay and explosion amount go to SetValues in that order.
                chScript.SetValues(charge._diameter, charge._length, charge._angle, charge._totalDelay, charge._explosionAmount);

                _chargeList.Add(chScript);
            }
        }
    }
}
