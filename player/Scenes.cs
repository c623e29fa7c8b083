// The game's scenes, built in code as Unity builds them from its scene files: the objects, their components, their
// serialized fields and the prefabs they point at. Art is left out: blank meshes, sprites, materials and particles.
// The screen is 1000 x 1000: the editors' 2D camera shows world (0, 0) at screen (500, 500), 100 pixels a unit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

internal static class Scenes
{
    // Where the 3D view of a 2D point (x, y) lies: (1000 - x, 11, 1000 - y), on the quarry's top bench.
    private static readonly Vector3 Offset = new Vector3(1000f, 11f, 1000f);
    /// <summary>
    /// Shared by the editors' 3D camera and the blasting scene's player: over the quarry's centre x
    /// (976 + 48 / 2 = 1000), 50 units up and 28 units in front of its near edge at z 978.
    /// </summary>
    private static readonly Vector3 CameraPosition = new Vector3(1000f, 50f, 950f);
    /// <summary>
    /// Pitched 38 degrees down about x, so the view looks along +z toward the quarry.
    /// </summary>
    private static readonly Quaternion CameraRotation = Quaternion.Euler(38f, 0f, 0f);
    // The layer of the ground under the quarry, which the editor's clicks leave out.
    private const int GroundLayer = 8;

    public static void Register()
    {
        // The current thread and any new thread use the invariant culture, so the game's own
        // number parsing and formatting read and write "2.5" on every machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Each name maps to a builder that Engine.Load runs after clearing the old scene; the
        // Player's scene argument and the game's LoadScene calls must use these names.
        SceneManager.Register("Splash", Splash);
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("ChargingV2", ChargingV2);
        SceneManager.Register("BlastingVR2", BlastingVR2);
        SceneManager.Register("Charging", Charging);
    }

    private static void Splash()
    {
        Transform canvas = Canvas().transform;
        // The splash component's _image field gets an Image on a child of the canvas, as a scene
        // file reference would.
        Add<zenvevo_SplashScreen>(Obj("zenvevo_SplashScreen"), ("_image", Add<Image>(Ui("_image", canvas))));
    }

    private static void MainMenu()
    {
        Transform canvas = Canvas().transform;
        Add<zenvevo_mainMenu>(Obj("zenvevo_mainMenu"),
            ("_blastingVR", Button("_blastingVR", canvas)), ("_editor", Button("_editor", canvas)), ("_exit", Button("_exit", canvas)));
    }

    private static void ChargingV2()
    {
        (Camera camera2D, Camera camera3D) = EditorCameras();
        Canvas canvas = Canvas();
        Transform ui = canvas.transform;

        // A prefab stays out of the scene, so its components are neither awoken nor updated; only
        // its clones made by Instantiate take part, with their serialized fields copied.
        GameObject charge = Engine.Prefab("Charge");
        // Radius 0.25 gives a body 0.5 units across, 50 pixels at 100 pixels a unit, for clicks to
        // hit.
        charge.AddComponent<SphereCollider>().radius = 0.25f;
        GameObject hole = Mesh("_mesh", charge.transform);
        Add<zenvevo_ChargeNew>(charge, ("_particle2d", Particles("_particle2d", charge.transform)),
            ("_particle3d", Particles("_particle3d", charge.transform)), ("_mesh", hole), ("_lineRendererMaterial", new Material()));
        // A child canvas carries the charge's label; zenvevo_ChargeText gets the text, the canvas
        // transform and the canvas object.
        GameObject textCanvas = Ui("Canvas", charge.transform);
        Add<zenvevo_ChargeText>(charge, ("_text", Text("chargeText", textCanvas.transform)),
            ("_canvas", textCanvas.transform), ("_canvasObject", textCanvas));
        Mesh("Sprite", charge.transform).AddComponent<zenvevo_chargeNewSprite>();

        GameObject blaster = Engine.Prefab("Blaster");
        blaster.AddComponent<SphereCollider>().radius = 0.5f;
        Add<zenvevo_blasterNew>(blaster, ("_lineRendererMaterial", new Material()));

        GameObject game = Obj("GameManager");
        Add<zenvevo_GameManagerNew>(game, ("_camera2D", camera2D), ("_camera3D", camera3D), ("_canvas", canvas));
        game.AddComponent<zenvevo_SelectedMode>();
        Add<zenvevo_cameraControls>(game, ("_camera", camera2D));
        Add<zenvevo_CameraControls3D>(game, ("_cameraComponent", camera3D));
        // 1 << 8 is 256, so the mask (-257) keeps every layer bit but layer 8, leaving out only
        // the ground.
        Add<zenvevo_selectNew>(game, ("layerMask", (LayerMask)~(1 << GroundLayer)));
        Add<zenvevo_ChargeCreator>(game, ("_chargePrefab", charge), ("_blasterPrefab", blaster));
        game.AddComponent<zenvevo_resetAndDetonate>();
        Add<zenvevo_ChargePool>(Obj("zenvevo_ChargePool"), ("_chargePrefab", charge), ("_poolSize", 300));

        GameObject panel = Ui("SettingsPanel", ui);
        // Fields, Sliders and Texts each yield (field name, value) pairs, joined so one Add sets
        // them all; slider tuples are name, minimum, maximum and start value, e.g. delay 0 to 500
        // starting at 25.
        Add<zenvevo_ChargeSettings>(Obj("zenvevo_ChargeSettings"), Fields(
            ("SettingsContainer", panel.transform), ("_rectTransform", panel.transform), ("resetButton", Button("resetButton", panel.transform)))
            .Concat(Sliders(panel.transform, ("gridSliderX", 0.1f, 5f, 1f), ("gridSliderY", 0.1f, 5f, 1f), ("diameterSlider", 38f, 140f, 76f),
                ("lengthSlider", 0f, 20f, 10f), ("explosiveSlider", 0f, 100f, 60f), ("angleSlider", 0f, 15f, 0f), ("delaySlider", 0f, 500f, 25f)))
            .Concat(Texts(panel.transform, "gridTextX", "gridTextY", "diameterText", "lengthText", "explosiveText", "angleText", "delayText")).ToArray());

        // Each toggle type gets one object under each camera, so the 2D and 3D views carry the
        // same six buttons.
        Type[] buttons = { typeof(zenvevo_toggleSettingsNew), typeof(zenvevo_togglePreview), typeof(zenvevo_toggleViewModeNew),
            typeof(zenvevo_toggleChargeMode), typeof(zenvevo_resetScene), typeof(zenvevo_detonateButton) };
        CameraButtons(camera2D, buttons);
        CameraButtons(camera3D, buttons);

        Preview(ui);
        GameObject modeText = Ui("zenvevo_modeText", ui);
        modeText.AddComponent<Text>();
        modeText.AddComponent<LocalizedText>();
        modeText.AddComponent<zenvevo_modeText>();
        // A null parent puts the grid at the scene root.
        Mesh("zenvevo_grid", null).AddComponent<zenvevo_grid>()._withCamera = true;
        GameObject speed = Ui("_container", ui);
        Add<zenvevo_cameraSpeedUI>(Obj("zenvevo_cameraSpeedUI"), ("_container", speed), ("_speedText", Text("_speedText", speed.transform)));
        Add<zenvevo_LoadSaveNew>(Obj("zenvevo_LoadSaveNew"), ("_loadButton", Button("_loadButton", ui)), ("_saveButton", Button("_saveButton", ui)));
        MenuAndTimeScale(ui);

        Obj("3D Offset").transform.position = Offset;
        zenvevo_destructibleFieldNew quarry = Quarry();
        // The ground at the quarry's base, under its whole area, where the boulder's ray down meets it. It is on its own
        // layer, which the editor's clicks leave out, so a click on open ground in 3D still deselects as before.
        GameObject ground = Obj("Ground");
        ground.layer = GroundLayer;
        // The quarry's position is its corner, (976, 0, 978).
        ground.transform.position = quarry.transform.position;
        Vector3 size = quarry._size;
        // Two triangles, (0, 1, 2) and (0, 2, 3), cover the rectangle from the quarry's corner
        // across its 48 x 48 footprint: x 976 to 1024, z 978 to 1026, at its base height.
        ground.AddComponent<MeshCollider>().sharedMesh = new Mesh
        {
            vertices = new[] { Vector3.zero, new Vector3(0f, 0f, size.z), new Vector3(size.x, 0f, size.z), new Vector3(size.x, 0f, 0f) },
            triangles = new[] { 0, 1, 2, 0, 2, 3 }
        };
        GameObject boulder = Obj("zenvevo_rikkoKivi");
        boulder.transform.position = new Vector3(4f, -4f, 1f);
        Add<zenvevo_rikkoKivi>(boulder, ("_mesh", Mesh("Boulder", boulder.transform)));
    }

    private static void BlastingVR2()
    {
        Transform ui = Canvas().transform;
        Obj("3D Offset").transform.position = Offset;
        Quarry();

        // This charge prefab has no collider and only a 3D particle effect;
        // zenvevo_loadScenarioNew gets it as the original for its charges.
        GameObject charge = Engine.Prefab("Charge");
        Mesh("Hole", charge.transform);
        Add<zenvevo_chargeBlasting>(charge, ("_particle3d", Particles("_particle3d", charge.transform)));
        Add<zenvevo_loadScenarioNew>(Obj("zenvevo_loadScenarioNew"), ("_chargePrefab", charge), ("_loadButton", Button("_loadButton", ui)));

        GameObject pancake = Obj("PlayerPancake");
        pancake.transform.position = CameraPosition;
        pancake.transform.rotation = CameraRotation;
        // The only camera in this scene, tagged MainCamera; the VR rig object has no camera
        // component.
        pancake.AddComponent<Camera>().tag = "MainCamera";
        GameObject vr = Obj("PlayerVR");
        vr.transform.position = CameraPosition;
        GameObject inspect = Obj("InspectPoint");
        inspect.transform.position = new Vector3(1000f, 2f, 1045f);
        Add<zenvevo_CheckVR>(Obj("zenvevo_CheckVR"), ("_playerPancake", pancake), ("_playerVR", vr));
        Obj("zenvevo_enableVR").AddComponent<zenvevo_enableVR>();
        Add<zenvevo_InspectPos>(Obj("zenvevo_InspectPos"), ("_inspectObj", inspect), ("_playerVR", vr), ("_player2D", pancake));
        // The Player's arduino command finds this object to set its button flags.
        Obj("ArduinoController").AddComponent<ArduinoController>();
        Obj("zenvevo_resetAndDetonate").AddComponent<zenvevo_resetAndDetonate>();
        Add<zenvevo_returnToMenu>(Obj("zenvevo_returnToMenu"), ("_button", Button("_button", ui)));
    }

    // The older editor: 250 holes on a 25 x 10 grid, hole x + 25 y at (2 x, 2 y), each as the sliders start (76 mm, 10 m, 60 %).
    private static void Charging()
    {
        (Camera camera2D, Camera camera3D) = EditorCameras();
        Canvas canvas = Canvas();
        Transform ui = canvas.transform;
        Obj("3D Offset").transform.position = Offset;
        Quarry();

        GameObject game = Obj("GameManager");
        Add<zenvevo_GameManager>(game, ("_camera2D", camera2D), ("_camera3D", camera3D), ("_canvas", canvas));
        // -1 sets every bit, so the older editor's clicks test every layer; this scene builds no
        // ground.
        Add<zenvevo_select>(game, ("layerMask", (LayerMask)(-1)));
        game.AddComponent<zenvevo_select3D>();
        Add<zenvevo_cameraControls>(game, ("_camera", camera2D));
        Add<zenvevo_CameraControls3D>(game, ("_cameraComponent", camera3D));

        GameObject hole = Engine.Prefab("Hole");
        hole.AddComponent<SphereCollider>();
        Add<zenvevo_charge>(hole, ("_particle2d", Particles("_particle2d", hole.transform)),
            ("_particle3d", Particles("_particle3d", hole.transform)), ("_lineRendererMaterial", new Material()),
            ("_diameter", 76f), ("_length", 10f), ("_explosiveAmount", 60f));
        Add<zenvevo_charge3Dview>(hole, ("_holeMesh", Mesh("_holeMesh", hole.transform)), ("_chargeMesh", Mesh("_chargeMesh", hole.transform)));
        Add<zenvevo_drawConnections>(hole, ("_lineRendererMaterial", new Material()));
        Add<zenvevo_drawConnection3D>(hole, ("_lineRendererMaterial", new Material()));
        hole.AddComponent<zenvevo_chargeSprite>();
        // A 100 x 100 pixel rectangle stands in for the sprite art.
        Obj("Sprite", hole.transform).AddComponent<SpriteRenderer>().sprite = new Sprite { rect = new Rect(0f, 0f, 100f, 100f) };
        // i % 25 is the column and i / 25 the row: hole 27 sits at (4, 2, 1). Engine.Instantiate
        // skips Awake while a scene is loading, and Load awakens the scene's objects only after
        // the builder returns, so setting _index after Instantiate still comes before Awake.
        for (int i = 0; i < 250; i++)
            UnityEngine.Object.Instantiate(hole, new Vector3(i % 25 * 2f, i / 25 * 2f, 1f), Quaternion.identity).GetComponent<zenvevo_charge>()._index = i;

        GameObject blaster = Obj("Blaster");
        // Three units below the first row, at x 0.
        blaster.transform.position = new Vector3(0f, -3f, 1f);
        blaster.AddComponent<SphereCollider>();
        Add<zenvevo_blaster>(blaster, ("_lineRendererMaterial", new Material()));
        Add<zenvevo_blaster3Dview>(blaster, ("_mesh", Mesh("_mesh", blaster.transform)), ("_lineRendererMaterial", new Material()));

        GameObject panel = Ui("SettingsPanel", ui);
        Add<zenvevo_settings>(Obj("zenvevo_settings"), Fields(
            ("SettingsContainer", panel.transform), ("_rectTransform", panel.transform), ("_resetButton", Button("_resetButton", panel.transform)),
            ("dropdown_chargeType", Add<Dropdown>(Ui("dropdown_chargeType", panel.transform))))
            .Concat(Sliders(panel.transform, ("slider_amountX", 1f, 25f, 5f), ("slider_amountY", 1f, 10f, 3f), ("slider_holeSize", 38f, 140f, 76f),
                ("slider_holeLength", 0f, 20f, 10f), ("slider_holeAngle", 0f, 15f, 0f), ("slider_distanceY", 0f, 5f, 2f), ("slider_distanceX", 0f, 5f, 2f),
                ("slider_delay", 1f, 500f, 25f), ("slider_explosiveAmount", 0f, 100f, 60f)))
            .Concat(Texts(panel.transform, "text_amountX", "text_amountY", "text_distanceX", "text_distanceY", "text_holeSize",
                "text_holeLength", "text_holeAngle", "text_chargeAmount", "text_delay", "text_explosiveAmount")).ToArray());

        // The older editor has three toggles, so its button rows are shorter.
        Type[] buttons = { typeof(zenvevo_toggleSettings), typeof(zenvevo_toggleViewMode), typeof(zenvevo_togglePreview) };
        CameraButtons(camera2D, buttons);
        CameraButtons(camera3D, buttons);
        Preview(ui);
        Add<zenvevo_LoadSave>(Obj("zenvevo_LoadSave"), ("_loadButton", Button("_loadButton", ui)), ("_saveButton", Button("_saveButton", ui)));
        MenuAndTimeScale(ui);
    }

    // A 2D camera looking along +z from (0, 0, -10) and a 3D camera over the quarry, both tagged MainCamera, one active.
    private static (Camera, Camera) EditorCameras()
    {
        Camera camera2D = Obj("Camera2D").AddComponent<Camera>();
        camera2D.transform.position = new Vector3(0f, 0f, -10f);
        camera2D.orthographic = true;
        camera2D.tag = "MainCamera";
        Camera camera3D = Obj("Camera3D").AddComponent<Camera>();
        camera3D.transform.position = CameraPosition;
        camera3D.transform.rotation = CameraRotation;
        camera3D.tag = "MainCamera";
        // The 3D camera starts inactive, so the 2D view is the one in use when the scene opens;
        // both carry the MainCamera tag.
        camera3D.gameObject.SetActive(false);
        return (camera2D, camera3D);
    }

    // Clickable 3D buttons in a row along the top of the camera's view, 2 units in front of it.
    private static void CameraButtons(Camera camera, Type[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject button = Obj(buttons[i].Name, camera.transform);
            // Orthographic rows start at x -4.5 and step 0.6, so six buttons run from -4.5 to -1.5
            // at y 4.5; in perspective they start at -1 and step 0.2, reaching 0 for six.
            button.transform.localPosition = camera.orthographic ? new Vector3(-4.5f + i * 0.6f, 4.5f, 2f) : new Vector3(-1f + i * 0.2f, 1f, 2f);
            button.transform.localRotation = Quaternion.identity;
            button.AddComponent(buttons[i]);
            // Both radii leave gaps between neighbours: 0.5 across against a 0.6 step in 2D, 0.16
            // against 0.2 in 3D.
            button.AddComponent<SphereCollider>().radius = camera.orthographic ? 0.25f : 0.08f;
        }
    }

    // The quarry face (four chunks of 12 x 12 x 48 voxels), its muck pile, debris and sounds.
    private static zenvevo_destructibleFieldNew Quarry()
    {
        GameObject chunk = Engine.Prefab("Chunk");
        chunk.AddComponent<zenvevo_chunk>();
        chunk.AddComponent<MeshRenderer>();
        GameObject field = Obj("Quarry");
        // With _size 48 x 12 x 48 the field spans x 976 to 1024 and z 978 to 1026, centred at x
        // 1000 under the cameras.
        field.transform.position = new Vector3(976f, 0f, 978f);
        var quarry = Add<zenvevo_destructibleFieldNew>(field, ("_size", new Vector3(48f, 12f, 48f)), ("_chunkCount", 4), ("_chunkPrefab", chunk));
        GameObject rubble = Mesh("Rubble", null);
        // The rubble shares the field's corner position.
        rubble.transform.position = field.transform.position;
        rubble.AddComponent<zenvevo_rubble>();

        GameObject debris = Engine.Prefab("Debris");
        Mesh("Rock", debris.transform);
        debris.AddComponent<Rigidbody>();
        debris.AddComponent<zenvevo_debris>();
        // The pool's Start makes these 200 inactive debris copies.
        Add<zenvevo_debrisPool>(Obj("zenvevo_debrisPool"), ("_debrisPrefab", debris), ("_amountToPool", 200));
        GameObject audio = Obj("zenvevo_audioPool");
        audio.AddComponent<zenvevo_audioPool>();
        // Four sources under one parent; zenvevo_audioPool reaches them as its children.
        for (int i = 0; i < 4; i++)
            Obj("AudioSource", audio.transform).AddComponent<AudioSource>();
        return quarry;
    }

    private static void Preview(Transform ui)
    {
        GameObject preview = Ui("zenvevo_preview", ui);
        Add<zenvevo_preview>(preview, ("_rectTransform", preview.transform),
            ("_meshFilter", Mesh("Charge", preview.transform).GetComponent<MeshFilter>()), ("_meshFilterField", Mesh("Field", preview.transform).GetComponent<MeshFilter>()));
    }

    private static void MenuAndTimeScale(Transform ui)
    {
        Add<zenvevo_returnToMenu>(Obj("zenvevo_returnToMenu"), ("_button", Button("_button", ui)));
        Add<zenvevo_timeScaleSetting>(Obj("zenvevo_timeScaleSetting"), ("_setting", Slider("_setting", ui, 1f, 8f, 4f)), ("_text", Text("timeScaleText", ui)));
    }

    /// <summary>
    /// A null parent leaves the object at the scene root.
    /// </summary>
    private static GameObject Obj(string name, Transform parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent;
        return obj;
    }

    private static GameObject Ui(string name, Transform parent = null)
    {
        // UI objects get a RectTransform in place of a plain Transform, which Instantiate also
        // keeps on their copies.
        var obj = new GameObject(name, typeof(RectTransform));
        obj.transform.parent = parent;
        return obj;
    }

    private static GameObject Mesh(string name, Transform parent)
    {
        GameObject obj = Obj(name, parent);
        obj.AddComponent<MeshFilter>().mesh = new Mesh();
        obj.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        return obj;
    }

    private static Canvas Canvas() => Ui("Canvas").AddComponent<Canvas>();
    private static ParticleSystem Particles(string name, Transform parent) => Obj(name, parent).AddComponent<ParticleSystem>();
    private static Button Button(string name, Transform parent) => Ui(name, parent).AddComponent<Button>();
    private static Text Text(string name, Transform parent) => Ui(name, parent).AddComponent<Text>();

    private static Slider Slider(string name, Transform parent, float min, float max, float value) =>
        Add<Slider>(Ui(name, parent), ("m_MinValue", min), ("m_MaxValue", max), ("m_Value", value));

    /// <summary>
    /// Lets plain pairs be written as params and then joined with the output of Sliders and Texts.
    /// </summary>
    private static (string, object)[] Fields(params (string, object)[] fields) => fields;

    private static (string, object)[] Sliders(Transform parent, params (string name, float min, float max, float value)[] sliders) =>
        sliders.Select(s => (s.name, (object)Slider(s.name, parent, s.min, s.max, s.value))).ToArray();

    private static (string, object)[] Texts(Transform parent, params string[] names) =>
        names.Select(n => (n, (object)Text(n, parent))).ToArray();

    // Adds a component with its serialized fields set, as the scene file holds them.
    private static T Add<T>(GameObject obj, params (string name, object value)[] fields) where T : Component
    {
        T component = obj.AddComponent<T>();
        foreach ((string name, object value) in fields)
        {
            // Looked up on T by exact name, public or private; a name T lacks gives null here and
            // SetValue then throws, and each value must fit the field's type, as the LayerMask
            // casts do.
            var field = typeof(T).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            field.SetValue(component, value);
        }
        return component;
    }
}
