/*
 * Saves and restores a blasting scenario as JSON through SimpleFileBrowser dialogs. SaveScenario
 * gathers both camera controllers' state, the time scale, each charge's fields and the index of
 * the charge linked to the blaster into a SaveFileNew. Because object references cannot be stored
 * this way, links between charges are written as charge indexes. LoadScenario lets the user pick a
 * file, and HandleLoading parses it and calls ResetEnvironment to clear the scene. It then
 * restores the cameras and time scale, spawns charges and a new blaster from the creator's
 * prefabs, and rebuilds the links by matching indexes.
 */
using SimpleFileBrowser;
using System.IO;
using UnityEngine;

public class zenvevo_fileSystemNew : MonoBehaviour
{
    public static void SaveScenario()
    {
        zenvevo_cameraControls cameraControls = FindObjectOfType<zenvevo_cameraControls>();
        zenvevo_CameraControls3D cameraControls3D = FindObjectOfType<zenvevo_CameraControls3D>();

        Vector2 camera2dPos = cameraControls.GetCameraPos();
        float camera2dSize = cameraControls.GetCameraSize();

        Transform camera3dTransform = cameraControls3D.GetTransform();
        float camera3dSpeed = cameraControls3D.GetSpeed();

        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();

        struct_chargeNew[] chargesSave = new struct_chargeNew[charges.Length];

        for (int i = 0; i < charges.Length; i++)
        {
            chargesSave[i] = new struct_chargeNew();
            chargesSave[i]._index = charges[i].index;
            chargesSave[i]._selected = charges[i]._selected;
            chargesSave[i]._diameter = charges[i]._diameter;
            chargesSave[i]._length = charges[i]._length;
            chargesSave[i]._explosionAmount = charges[i]._explosiveLength;
            chargesSave[i]._angle = charges[i]._angle;
            chargesSave[i]._position3d = charges[i]._position3d;
            chargesSave[i]._position = charges[i].transform.position;
            chargesSave[i]._delay = charges[i]._delay;
            chargesSave[i]._totalDelay = charges[i]._totalDelay;
            chargesSave[i]._connectedCharges = charges[i]._connectedCharges;
            chargesSave[i]._connected = charges[i]._connected;
            // Six slots, with -1 marking both unused and null entries. Links [charge 3, null]
            // become [3,-1,-1,-1,-1,-1].
            chargesSave[i]._connectedIndexes = new int[] { -1, -1, -1, -1, -1, -1 };
            for (int j = 0; j < charges[i]._connectedCharges.Count; j++)
            {
                if (charges[i]._connectedCharges[j] != null)
                {
                    chargesSave[i]._connectedIndexes[j] = charges[i]._connectedCharges[j].index;
                }
                else
                {
                    chargesSave[i]._connectedIndexes[j] = -1;
                }
            }
        }

        SaveFileNew save = new SaveFileNew();
        save._charges = chargesSave;
        save._timeScale = Time.timeScale;
        save._camera2dPos = camera2dPos;
        save._camera2dSize = camera2dSize;
        save._camera3dPos = camera3dTransform.position;
        save._camera3dRot = camera3dTransform.rotation;
        save._camera3dSpeed = camera3dSpeed;

        zenvevo_blasterNew blaster = FindObjectOfType<zenvevo_blasterNew>();
        // Without a blaster in the scene, _startingIndex is not assigned here.
        if (blaster != null)
        {
            if (blaster._connectedCharge != null)
            {
                save._startingIndex = blaster._connectedCharge.index;
            }
            else
            {
                save._startingIndex = -1;
            }
        }

        // The JSON is built before the dialog opens, so the file holds the scene as it was when
        // saving began.
        string jsonData = JsonUtility.ToJson(save, true);

        FileBrowser.SetFilters(false, new FileBrowser.Filter("JSON", ".json"));
        FileBrowser.SetDefaultFilter(".json");
        FileBrowser.AddQuickLink("Data folder", Application.persistentDataPath, null);

        // The file is only written if the user confirms a path; cancelling discards the JSON.
        FileBrowser.ShowSaveDialog((path) =>
        {
            Debug.Log("Selected " + path);
            File.WriteAllText(path, jsonData);
        }, () =>
        {
            Debug.Log("Cancelled");
        }, false, Application.persistentDataPath, "Save File", "Save");
    }

    public static void LoadScenario()
    {
        FileBrowser.SetFilters(false, new FileBrowser.Filter("JSON", ".json"));
        FileBrowser.SetDefaultFilter(".json");
        FileBrowser.AddQuickLink("Data folder", Application.persistentDataPath, null);

        FileBrowser.ShowLoadDialog((path) =>
        {
            Debug.Log("Loaded " + path);

            HandleLoading(path);

        }, () =>
        {
            Debug.Log("Canceled");
        }, false, Application.persistentDataPath, "Load File", "Load");
    }

    private static void ResetEnvironment()
    {
        zenvevo_destructibleFieldNew field = FindObjectOfType<zenvevo_destructibleFieldNew>();
        if (field != null)
        {
            field.Reset();
        }

        zenvevo_rubble rubble = FindObjectOfType<zenvevo_rubble>();
        if (rubble != null)
        {
            rubble.Reset();
        }

        zenvevo_audioPool audioPool = FindObjectOfType<zenvevo_audioPool>();
        if (audioPool != null)
        {
            audioPool.StopAudio();
        }

        zenvevo_debrisPool debPool = FindObjectOfType<zenvevo_debrisPool>();

        if (debPool)
        {
            debPool.DeactivateAll();
        }

        ParticleSystem[] ps = FindObjectsOfType<ParticleSystem>();
        foreach (ParticleSystem p in ps)
        {
            p.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        // Destroy takes effect at the end of the frame, so the old blaster and charges still exist
        // while HandleLoading creates their replacements in the same call.
        zenvevo_blasterNew blaster = FindObjectOfType<zenvevo_blasterNew>();
        if (blaster)
        {
            Destroy(blaster.gameObject);
        }

        zenvevo_ChargeNew[] charges = FindObjectsOfType<zenvevo_ChargeNew>();
        foreach (zenvevo_ChargeNew charge in charges)
        {
            Destroy(charge.gameObject);
        }

        zenvevo_ChargeCreator creator = FindObjectOfType<zenvevo_ChargeCreator>();

        // Clearing the list keeps _chargeList in step with the local list in HandleLoading, whose
        // rebuild loop indexes both with the same i.
        creator._chargeList.Clear();
    }

    private static void HandleLoading(string path)
    {
        // The file is read and parsed before ResetEnvironment runs, so a read or JSON error leaves
        // the current scene untouched.
        SaveFileNew loaded = JsonUtility.FromJson<SaveFileNew>(File.ReadAllText(path));
        ResetEnvironment();

        zenvevo_cameraControls cameraControls = FindObjectOfType<zenvevo_cameraControls>();
        zenvevo_CameraControls3D cameraControls3D = FindObjectOfType<zenvevo_CameraControls3D>();

        System.Collections.Generic.List<zenvevo_ChargeNew> charges = new System.Collections.Generic.List<zenvevo_ChargeNew>();

        cameraControls.GetCameraComponent().transform.position = loaded._camera2dPos;
        cameraControls.SetCameraSize(loaded._camera2dSize);
        cameraControls3D.GetCameraComponent().transform.position = loaded._camera3dPos;
        cameraControls3D.GetCameraComponent().transform.rotation = loaded._camera3dRot;
        // Keeps the controller's stored rotation matching the restored camera rotation.
        cameraControls3D._rotation = loaded._camera3dRot.eulerAngles;
        cameraControls3D.SetSpeed(loaded._camera3dSpeed);

        Time.timeScale = loaded._timeScale;

        zenvevo_ChargeCreator chargeCreator = FindObjectOfType<zenvevo_ChargeCreator>();
        // New charges and the blaster are parented under the object found by this exact name.
        GameObject container = GameObject.Find("Charge Container");

        for (int i = 0; i < loaded._charges.Length; i++)
        {
            zenvevo_ChargeNew ch = Instantiate(chargeCreator._chargePrefab).GetComponent<zenvevo_ChargeNew>();
            ch.transform.parent = container.transform;

            charges.Add(ch);

            ch.transform.position = loaded._charges[i]._position;
            ch.index = loaded._charges[i]._index;
            ch._diameter = loaded._charges[i]._diameter;
            ch._length = loaded._charges[i]._length;
            ch._explosiveLength = loaded._charges[i]._explosionAmount;
            ch._angle = loaded._charges[i]._angle;
            ch._delay = loaded._charges[i]._delay;
            ch._totalDelay = loaded._charges[i]._totalDelay;
            ch._connected = loaded._charges[i]._connected;
            ch._selected = loaded._charges[i]._selected;

            // New charges are appended in file order, so charges[i] corresponds to
            // loaded._charges[i].
            chargeCreator._chargeList.Add(ch);
        }

        GameObject blasterObject = Instantiate(chargeCreator._blasterPrefab);
        zenvevo_blasterNew blaster = blasterObject.GetComponent<zenvevo_blasterNew>();
        blasterObject.transform.parent = container.transform;

        // This runs after every charge exists, so links can point at charges that appear later in
        // the file.
        for (int i = 0; i < chargeCreator._chargeList.Count; i++)
        {
            // The blaster is linked to a charge whose saved index equals _startingIndex. A value
            // of -1 links nothing unless some charge has index -1.
            if (charges[i].index == loaded._startingIndex)
            {
                blaster._connectedCharge = charges[i];
            }

            // Each of the six saved slots is compared against every new charge, and each match is
            // appended. If two charges share an index, both are added; -1 slots add nothing unless
            // a charge's index is -1.
            for (int j = 0; j <= 5; j++)
            {
                foreach (zenvevo_ChargeNew ch in charges)
                {
                    if (ch.index == loaded._charges[i]._connectedIndexes[j])
                    {
                        charges[i]._connectedCharges.Add(ch);
                        Debug.Log("Charge " + charges[i].index + " is connected to charge " + ch.index);
                        Debug.Log("charge " + charges[i].index + " : " + charges[i]._connectedCharges.Count);
                    }
                }
            }
        }
    }
}
