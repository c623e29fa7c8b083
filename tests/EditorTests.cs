/*
 * Drives the editor through the player's command reader and checks how charges are laid on the
 * grid, limited by a pool and deleted. It also checks how the sliders set and show values, and how
 * clicks, Ctrl, Shift and box drags select charges. Further tests cover Tab and the mode button,
 * and the 2D and 3D cameras and the time-scale slider. Results are read from the captured console,
 * the screen dump's named text lines and the charges' own fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The editor (ChargingV2): laying, setting up and selecting charges; modes, views and cameras. World (x, y) is screen (500 + 100 x, 500 + 100 y).
public class EditorTests
{
    /// <summary>
    /// Each test gets its own instance and so a freshly loaded editor.
    /// </summary>
    public EditorTests() => Game.Start("ChargingV2");

    [Fact]
    public void AClickLaysAChargeOnTheNearestGridPointAndShiftLaysOneAtEachPointPassed()
    {
        // With a 0.5 grid, (537, 522) is world (0.37, 0.22), which snaps to (0.5, 0). (530, 510)
        // snaps to the same point and is refused. The button click is refused as well. The Shift
        // drag lays at x = 1, 1.5 and 2 on y = -2; 660 gives 1.6, which snaps to 1.5 again, so it
        // adds nothing.
        string log = Game.Do("slider gridSliderX 0.5", "slider gridSliderY 0.5", "slider diameterSlider 90",
            "click 537 522", "click 530 510", "click zenvevo_togglePreview",
            "mouse 600 300", "press LeftShift", "press Mouse0", "mouse 650 300", "mouse 660 300", "mouse 700 300", "release Mouse0", "release LeftShift");

        zenvevo_ChargeNew[] charges = Game.Charges();
        Assert.Equal(new[] { new Vector3(0.5f, 0f, 1f), new Vector3(1f, -2f, 1f), new Vector3(1.5f, -2f, 1f), new Vector3(2f, -2f, 1f) },
            charges.Select(c => c.transform.position));
        Assert.All(charges, c => Assert.Equal(90f, c._diameter));
        Assert.Contains("Can't spawn charge, Charge(Clone)  is in the position", log);
        Assert.Contains("Can't spawn charge, hit zenvevo_togglePreview", log);
        // The blaster appears once and is wired to the first charge laid.
        Assert.Same(charges[0], Assert.Single(Object.FindObjectsOfType<zenvevo_blasterNew>())._connectedCharge);
    }

    [Fact]
    public void NoChargeIsLaidOnceThePoolIsUsedUp()
    {
        // Shift held with the mouse down lays a charge at each new grid point the mouse passes; 50
        // px is one 0.5 m step.
        Game.Do("slider gridSliderX 0.5", "slider gridSliderY 0.5", "mouse 0 50", "press LeftShift", "press Mouse0");
        // The sweep reaches 18 rows of 20 points, 360 in all, more than the 300 the pool allows.
        for (int y = 50; y < 950; y += 50)
            for (int x = 0; x < 1000; x += 50)
                if (Game.Do("mouse " + x + " " + y).Contains("Max limit reached"))
                {
                    Assert.Equal(300, Game.Charges().Length);
                    return;
                }
        // Reached only if no step ever logged the limit.
        Assert.Fail("The pool was never used up");
    }

    [Fact]
    public void DeleteRemovesTheSelectedChargesAndTheConnectionsToThem()
    {
        // Charges chain 0 → 1 → 2; in connecting mode the click on charge 1 selects it before
        // Delete.
        Game.Do("click 500 500", "click 600 500", "click 700 500", "key Tab", "drag 500 500 600 500", "drag 600 500 700 500",
            "click 600 500", "key Delete", "frames 1");

        string log = Game.Do("key Space", "frames 10", "screen");

        Assert.Equal(2, Game.Texts(log, "chargeText").Length);
        Assert.Contains("0: boom", log);
        // Charge 2 could only be reached through the deleted charge, so it stays silent.
        Assert.DoesNotContain("2: boom", log);
        Assert.All(Game.Charges()[0]._connectedCharges, c => Assert.Null(c));
    }

    [Fact]
    public void EachSliderSetsTheValueOfNewAndSelectedChargesAndShowsItWithItsUnit()
    {
        // The second click on (600, 500) selects charge 1 instead of laying, so the sliders change
        // it. The last click lays charge 2 with the new settings.
        Game.Do("click 500 500", "click 600 500", "click 600 500", "slider lengthSlider 12.34", "slider explosiveSlider 50",
            "slider angleSlider 7.77", "slider delaySlider 40.4", "slider diameterSlider 101.7", "slider gridSliderX 2.26", "click 700 500");

        string screen = Game.Do("frames 1", "screen");

        // Grid 2.26 shows as 2.3, angle 7.77 as 7.7 and diameter 101.7 as 101.
        Assert.Equal(new[] { "2.3 m" }, Game.Texts(screen, "gridTextX"));
        Assert.Equal(new[] { "101 mm" }, Game.Texts(screen, "diameterText"));
        Assert.Equal(new[] { "12.3 m" }, Game.Texts(screen, "lengthText"));
        // Explosive is a share of the length: 50 % of 12.34 m is 6.17, shown as 6.2; the default 6
        // of 10 is 60 %.
        Assert.Equal(new[] { "6.2 m" }, Game.Texts(screen, "explosiveText"));
        Assert.Equal(new[] { "7.7 °" }, Game.Texts(screen, "angleText"));
        Assert.Equal(new[] { "40 ms" }, Game.Texts(screen, "delayText"));
        Assert.Equal(new[]
        {
            "diameter: 76 / length: 10 / expl. length :6 / angle 0 / delay : 25",
            "diameter: 101 / length: 12.3 / expl. length :6.2 / angle 7.7 / delay : 25",
            "diameter: 101 / length: 12.3 / expl. length :6.2 / angle 7.7 / delay : 40"
        }, Game.Texts(screen, "chargeText"));
        Assert.Equal(40f, Game.Charges()[1]._delay);
    }

    [Fact]
    public void TheResetButtonClearsTheFieldAndTheToggleSlidesThePanelOutAndBack()
    {
        Game.Do("click 500 500", "click 600 500", "click resetButton");

        string screen = Game.Do("frames 1", "screen");

        Assert.Empty(Game.Texts(screen, "chargeText"));
        Assert.Null(Object.FindObjectOfType<zenvevo_blasterNew>());
        // The first seven lines of the dump are the slider texts in this order, back at their
        // reset values.
        Assert.Equal("gridTextX: 0.1 m|gridTextY: 0.1 m|diameterText: 38 mm|lengthText: 0 m|explosiveText: 0 m|angleText: 0 °|delayText: 0 ms",
            string.Join("|", screen.Replace("\r", "").Split('\n').Take(7)));

        var panel = (RectTransform)GameObject.Find("SettingsPanel").transform;
        Game.Do("click zenvevo_toggleSettingsNew", "frames 30");
        // Thirty frames are enough for the slide; 0.5 is the allowed error.
        Assert.Equal(-540f, panel.anchoredPosition.x, 0.5f);
        Game.Do("click zenvevo_toggleSettingsNew", "frames 30");
        Assert.Equal(0f, panel.anchoredPosition.x, 0.5f);
    }

    [Fact]
    public void ClicksAndDragsSelectChargesAndASelectedChargeLoadsItsValuesIntoTheSliders()
    {
        Game.Do("click 500 500", "click 600 500", "click 700 500", "click 600 500", "slider diameterSlider 120");
        // Selecting a single charge loads its own values into the sliders, so the diameter text
        // falls back to 76 mm.
        string screen = Game.Do("click 500 500", "screen");
        zenvevo_ChargeNew[] charges = Game.Charges();
        bool[] Selected() => charges.Select(Game.Highlighted).ToArray();

        Assert.Equal(new[] { false, true, false }, charges.Select(c => c._diameter == 120f));
        Assert.Equal(new[] { "76 mm" }, Game.Texts(screen, "diameterText"));
        Assert.Equal(new[] { true, false, false }, Selected());
        // Ctrl adds to the selection and Shift removes from it.
        Game.Do("press LeftControl", "click 700 500", "release LeftControl");
        Assert.Equal(new[] { true, false, true }, Selected());
        Game.Do("press LeftShift", "click 500 500", "release LeftShift");
        Assert.Equal(new[] { false, false, true }, Selected());
        // Adding charge 1 loads its values into the sliders and leaves charge 2 its own.
        Game.Do("press LeftControl", "click 600 500", "release LeftControl");
        Assert.Equal(new[] { false, true, false }, charges.Select(c => c._diameter == 120f));

        // In connecting mode the drag is a box from world (-0.5, -0.5) to (1.5, 0.5), which holds
        // charges 0 and 1.
        Game.Do("key Tab", "drag 450 450 650 550");
        Assert.Equal(new[] { true, true, false }, Selected());
        // A Shift box around only charge 1 takes it out.
        Game.Do("press LeftShift", "drag 550 450 650 550", "release LeftShift");
        Assert.Equal(new[] { true, false, false }, Selected());
        Game.Do("press LeftControl", "key A", "release LeftControl");
        Assert.Equal(new[] { true, true, true }, Selected());
    }

    [Fact]
    public void TabAndTheModeButtonSwitchBetweenLayingAndConnectingAndTheTextsFollow()
    {
        string screen = Game.Do("click 500 500", "key Tab", "screen");
        Assert.Equal(new[] { "Connecting charges" }, Game.Texts(screen, "zenvevo_modeText"));
        Assert.Equal(new[] { "diameter: 76 / length: 10 / expl. length :6 / angle 0 / delay : 25" }, Game.Texts(screen, "chargeText"));

        // In connecting mode a click on open ground lays nothing.
        Game.Do("click 700 500");
        Assert.Single(Game.Charges());

        screen = Game.Do("click zenvevo_toggleChargeMode", "click 700 500", "screen");
        Assert.Equal(new[] { "Charging" }, Game.Texts(screen, "zenvevo_modeText"));
        Assert.Equal(2, Game.Charges().Length);
    }

    [Fact]
    public void The2DCameraPansZoomsAndMovesToTheSelectionAndTheViewButtonSwitchesTo3D()
    {
        Game.Do("click 500 500", "click 700 500");
        // Newly laid charges are not selected, so F has nothing to move to.
        Assert.Contains("No selected charges found", Game.Do("key F"));

        // The middle-button drag pans the camera, and the grid follows it in x and y; scroll 2
        // zooms to size 4.
        Game.Do("press Mouse2", "mouse 400 500", "mouse 300 400", "release Mouse2", "scroll 2");
        Camera camera = Camera.main;
        Game.Near(new Vector3(2f, 0.5f, -10f), camera.transform.position);
        Assert.Equal(4f, camera.orthographicSize);
        Game.Near(new Vector3(2f, 0.5f, -5f), GameObject.Find("zenvevo_grid").transform.position);
        // Zooming out stops at an orthographic size of 25.
        Game.Do("scroll -100");
        Assert.Equal(25f, camera.orthographicSize);

        Game.Do("press LeftControl", "key A", "release LeftControl", "key F", "frames 40", "slider gridSliderX 2.5");
        // F centres the camera on the selection, halfway between (0, 0) and (2, 0).
        Game.Near(new Vector3(1f, 0f, 0f), camera.transform.position, 0.1f);
        // A 2.5 m grid gives a tiling of 1 / 2.5 = 0.4.
        Assert.Equal(0.4f, GameObject.Find("zenvevo_grid").GetComponent<Renderer>().material.GetVector("_tiling").x, 0.001f);

        Game.Do("click zenvevo_toggleViewModeNew", "click 500 500");
        Assert.Equal("Camera3D", Camera.main.name);
        // In 3D a click lays no charge.
        Assert.Equal(2, Game.Charges().Length);
    }

    [Fact]
    public void The3DCameraTurnsFliesWithinItsBoundsChangesSpeedAndFliesToTheSelection()
    {
        // The second click selects the first charge, which F later flies to.
        string screen = Game.Do("click 500 500", "click 500 500", "click zenvevo_toggleViewModeNew", "screen");
        Assert.Equal(new[] { "5" }, Game.Texts(screen, "_speedText"));
        Transform camera = Camera.main.transform;

        // One frame of look input with the middle button held turns the camera.
        Game.Do("press Mouse2", "axis Mouse X 10", "axis Mouse Y 4", "frames 1", "axis Mouse X 0", "axis Mouse Y 0");
        Game.Near(new Vector3(34f, 10f, 0f), camera.eulerAngles);
        Vector3 start = camera.position;
        Game.Do("axis Vertical 1", "frames 10", "axis Vertical 0");
        Game.Near(start + camera.forward * 5f, camera.position);
        Game.Do("axis UpDown 1000", "frames 1", "axis UpDown 0");
        // A huge climb input stops at height 250.
        Assert.Equal(250f, camera.position.y);

        // With the middle button held, scrolling changes the speed from 5 to 8.
        Game.Do("scroll 3", "release Mouse2");
        Assert.Equal(new[] { "8" }, Game.Texts(Game.Do("screen"), "_speedText"));
        start = camera.position;
        Game.Do("scroll 2");
        // Once the button is released, scrolling moves the camera instead: 2 steps at speed 8 is
        // 16 along forward.
        Game.Near(start + camera.forward * 16f, camera.position);

        Game.Do("key F", "frames 60");
        // F ends 5 m back from the selected charge's 3D position, along the view direction.
        Game.Near(Game.Charges()[0]._position3d - camera.forward * 5f, camera.position, 0.1f);
        screen = Game.Do("click zenvevo_toggleViewModeNew", "screen");
        Assert.Empty(Game.Texts(screen, "_speedText"));
    }

    [Fact]
    public void TheTimeScaleSliderSetsAQuarterOfItsValue()
    {
        // 2 / 4 = 0.5.
        string screen = Game.Do("slider _setting 2", "screen");

        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(new[] { "0.5" }, Game.Texts(screen, "timeScaleText"));
    }
}
