/*
 * Drives the Charging editor by screen clicks, drags, sliders, keys and scrolls, and checks the
 * holes it ends with: which are shown, selected and wired, their sizes and delays, the 3D view,
 * the preview panel, a save and load, and firing. xUnit builds a new instance for each test, so
 * each starts a fresh Charging scene in the constructor and gets its own plan path, removed in
 * Dispose. The helpers read every hole through the scene's single zenvevo_settings, ordered by
 * _index.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The older editor: 250 holes on a 25 x 10 grid, hole x + 25 y at (2 x, 2 y) (screen (500 + 200 x, 500 + 200 y)), the blaster below
// hole 0 at screen (500, 200). Each hole starts 76 mm wide, 10 m long and 60 % full, with a delay of 25 ms.
public class ChargingTests : IDisposable
{
    /// <summary>
    /// A fresh file name per test under the temp folder. Only the save test writes it, and
    /// File.Delete does not throw when nothing was saved.
    /// </summary>
    private readonly string _path = Path.Combine(Path.GetTempPath(), "oldplan-" + Guid.NewGuid() + ".json");

    public ChargingTests() => Game.Start("Charging");

    public void Dispose() => File.Delete(_path);

    // All 250 holes, shown or hidden, as the settings panel holds them.
    private static zenvevo_charge[] Holes() => Game.All<zenvevo_settings>().Single().GetCharges().OrderBy(h => h._index).ToArray();
    /// <summary>
    /// Hole(i) indexes the ordered array, so it is hole i of the grid, x + 25 y, whether it is
    /// shown or not.
    /// </summary>
    private static zenvevo_charge Hole(int index) => Holes()[index];
    private static zenvevo_blaster Blaster() => Game.All<zenvevo_blaster>().Single();
    private static int[] Shown() => Holes().Where(h => h.gameObject.activeSelf).Select(h => h._index).ToArray();
    private static int[] Selected() => Holes().Where(h => h._selected).Select(h => h._index).ToArray();
    /// <summary>
    /// A cut wire leaves a null in its slot, which shows here as -1. Cutting the wire to 1 from
    /// hole 0's wires {1, 25} gives {-1, 25}.
    /// </summary>
    private static int[] Links(int index) => Hole(index)._connectedCharges.Select(h => h == null ? -1 : h._index).ToArray();

    [Fact]
    public void TheSlidersShowAndSpaceTheGridAndSetTheSelectedHolesOrAll()
    {
        // Three by two shows holes 0 to 2 and 25 to 27. The 1.5 m spacing changes only x, so hole
        // 27 (x 2, y 1) stands at (3, 2). The 100 mm size, set before any selection, reaches every
        // hole.
        Game.Do("slider slider_amountX 3", "slider slider_amountY 2", "slider slider_distanceX 1.5", "slider slider_holeSize 100");
        // At 1.5 m spacing hole 1 sits at screen x 650, so this click selects it alone, and the
        // length and explosive sliders change only hole 1. The explosive text reads 7.5 m, which
        // is 50 % of its 15 m.
        string screen = Game.Do("click 650 500", "slider slider_holeLength 15", "slider slider_explosiveAmount 50", "screen");

        Assert.Equal(new[] { 0, 1, 2, 25, 26, 27 }, Shown());
        Game.Near(new Vector3(3f, 2f, 0f), Hole(27).transform.position);
        Assert.All(Holes(), h => Assert.Equal(100f, h._diameter));
        Assert.Equal(new[] { (10f, 60f), (15f, 50f), (10f, 60f) }, Holes().Take(3).Select(h => (h._length, h._explosiveAmount)));
        Assert.Equal(new[] { "3", "2", "1.5 m", "100 mm", "15 m", "7.5 m" }, new[] { "text_amountX", "text_amountY", "text_distanceX",
            "text_holeSize", "text_holeLength", "text_explosiveAmount" }.Select(t => Game.Texts(screen, t).Single()));
        Assert.Equal(new[] { "None / Dynamite / ANFO (0)" }, Game.Texts(screen, "dropdown_chargeType"));

        // Selecting holes 0 and 1 shows the first one's values and leaves each hole its own.
        screen = Game.Do("drag 450 450 750 550", "frames 1", "screen");
        // The rectangle from (450, 450) to (750, 550) takes in screen x 500 and 650 at y 500,
        // which are holes 0 and 1.
        Assert.Equal(new[] { (10f, 60f), (15f, 50f) }, Holes().Take(2).Select(h => (h._length, h._explosiveAmount)));
        Assert.Equal(new[] { "10 m" }, Game.Texts(screen, "text_holeLength"));
    }

    [Fact]
    public void ResetRemovesTheWiresAndSetsEverySliderToItsMinimumAndTheToggleSlidesThePanel()
    {
        // The first drag, from the blaster at screen (500, 200) to hole 0, wires the blaster; the
        // second wires 0 to 1. The 30 frames let the settings panel slide to anchored x 0.
        Game.Do("drag 500 200 500 500", "drag 500 500 700 500", "click zenvevo_toggleSettings", "frames 30");
        var panel = (RectTransform)GameObject.Find("SettingsPanel").transform;
        Game.Near(Vector3.zero, panel.anchoredPosition, 0.1f);

        // Reset keeps hole 0's wire slot as a null, so Links(0) is {-1}. It shows only hole 0, and
        // every slider text drops to its minimum.
        string screen = Game.Do("click _resetButton", "screen");

        Assert.Null(Blaster().GetConnectedCharge());
        Assert.Equal(new[] { -1 }, Links(0));
        Assert.Equal(new[] { 0 }, Shown());
        Assert.Equal(new[] { "1", "1", "0 m", "38 mm", "0 m", "0 °", "1 ms" }, new[] { "text_amountX", "text_amountY", "text_distanceX",
            "text_holeSize", "text_holeLength", "text_holeAngle", "text_delay" }.Select(t => Game.Texts(screen, t).Single()));
        // A second toggle slides the panel back to anchored x -500.
        Game.Do("click zenvevo_toggleSettings", "frames 30");
        Game.Near(new Vector3(-500f, 0f, 0f), panel.anchoredPosition, 0.1f);
    }

    [Fact]
    public void AClickSelectsAHoleAndADragOverOpenGroundSelectsTheHolesInTheRectangle()
    {
        // Screen (700, 500) is hole 1.
        Game.Do("click 700 500");
        Assert.Equal(new[] { 1 }, Selected());

        // The rectangle from (450, 450) to (750, 750) takes in screen x 500 and 700 at y 500 and
        // 700, which are holes 0, 1, 25 and 26.
        string log = Game.Do("drag 450 450 750 750");

        Assert.Equal(new[] { 0, 1, 25, 26 }, Selected());
        Assert.Contains("4 holes selected", log);
    }

    [Fact]
    public void TheBlasterFiresTheFirstHoleEachHoleTheNextAndTheTotalDelaysFollowTheWires()
    {
        // Wires the blaster to 0, 0 to 1, 1 to 2 and 0 to 25, then selects hole 2 with the click
        // and gives it 40 ms. Each total sums the delays along the path from the blaster: 25 for
        // hole 0, 25 + 25 = 50 for hole 1, 50 + 40 = 90 for hole 2 and 50 for hole 25.
        Game.Do("drag 500 200 500 500", "drag 500 500 700 500", "drag 700 500 900 500", "drag 500 500 500 700", "click 900 500", "slider slider_delay 40");

        Assert.Same(Hole(0), Blaster().GetConnectedCharge());
        Assert.Equal(new[] { 1, 25 }, Links(0));
        Assert.Equal(new[] { 25f, 50f, 90f, 50f }, new[] { 0, 1, 2, 25 }.Select(i => Hole(i)._totalDelay));

        // The cut selects hole 0 too, and a selected hole takes the delay slider's 40 ms.
        Game.Do("click 600 500");
        // Screen (600, 500) is the middle of the wire from 0 to 1, and the click cuts it. Hole 0
        // now has 40 ms and hole 25 gets 40 + 25 = 65. Holes 1 and 2, no longer reached from the
        // blaster, drop to 0.
        Assert.Equal(new[] { -1, 25 }, Links(0));
        Assert.Equal(new[] { 40f, 0f, 0f, 65f }, new[] { 0, 1, 2, 25 }.Select(i => Hole(i)._totalDelay));

        // Screen (500, 350) is the middle of the blaster's wire to hole 0. Cutting it leaves hole
        // 0 unreached, at 0 ms.
        Game.Do("click 500 350");
        Assert.Null(Blaster().GetConnectedCharge());
        Assert.Equal(0f, Hole(0)._totalDelay);
    }

    [Fact]
    public void AHoleTakesFiveWiresAndNoneBackToItselfOrAlongAnotherOfItsLines()
    {
        // Hole 0 is wired to 1, 2, 25, 26 and 27, and the sixth drag, to hole 51 at (700, 900),
        // adds nothing. The last three drags try 1 back to 0, hole 26 onto itself, and the blaster
        // onto open ground at (300, 300).
        string log = Game.Do("drag 500 500 700 500", "drag 500 500 900 500", "drag 500 500 500 700", "drag 500 500 700 700",
            "drag 500 500 900 700", "drag 500 500 700 900", "drag 700 500 500 500", "drag 700 700 700 700", "drag 500 200 300 300");

        Assert.Equal(new[] { 1, 2, 25, 26, 27 }, Links(0));
        Assert.Contains("No connections were made, already connected", log);
        Assert.Contains("No connections were made, invalid target or connections are full", log);
        Assert.Contains("No connection made: Invalid target", log);
        // No hole past 0 gets a wire, so the drag from 1 back to 0 was refused rather than added
        // to hole 1.
        Assert.All(Holes().Skip(1), h => Assert.Empty(h._connectedCharges));

        // The line to hole 1 lies on the one to hole 2: the click cuts one, and the release on the other wires nothing.
        Game.Do("click 600 500");
        // Only slot 0, the wire to hole 1, is cut.
        Assert.Equal(new[] { -1, 2, 25, 26, 27 }, Links(0));
    }

    [Fact]
    public void The3DViewShowsEachHoleBySizeLengthAndAngleAndJoinsTheWiredOnes()
    {
        // With nothing selected, the angle and size sliders give hole 0 its 10° and 100 mm. The
        // drags wire the blaster to 0 and 0 to 1 before the view switches to 3D.
        Game.Do("slider slider_holeAngle 10", "slider slider_holeSize 100", "drag 500 200 500 500", "drag 500 500 700 500", "click zenvevo_toggleViewMode", "frames 1");
        // Each wire's 2D and 3D lines keep one collider mesh from frame to frame.
        Mesh[] Wires() => Game.All<MeshCollider>().Select(c => c.sharedMesh).Where(m => m != null).ToArray();
        Mesh[] wires = Wires();
        Game.Do("frames 2");
        // Five collider meshes exist, and the same five instances remain two frames later.
        Assert.Equal(5, wires.Length);
        Assert.Equal(wires, Wires());

        Assert.Equal("Camera3D", Camera.main.name);
        Transform hole = Game.Part<Transform>(Hole(0), "_holeMesh"), charge = Game.Part<Transform>(Hole(0), "_chargeMesh");
        // The 3D view puts plan (0, 0) at (1000, 11, 1000) and adds plan x without mirroring. Hole
        // 1, at plan (2, 0), is the wire end at (1002, 11, 1000).
        Game.Near(new Vector3(1000f, 11f, 1000f), hole.position);
        Game.Near(new Vector3(0.2f, 0.025f, 0.2f), hole.localScale);
        // The charge's x and z scale of 0.1 is 100 mm in metres, and its y scale of 5 is half the
        // 10 m length. The 10° angle reads as an x rotation of 350, which is what eulerAngles
        // gives for -10, since it adds 360 to negatives.
        Game.Near(new Vector3(0.1f, 5f, 0.1f), charge.localScale);
        Game.Near(new Vector3(350f, 0f, 0f), charge.eulerAngles);
        LineRenderer wire = Hole(0).GetComponent<zenvevo_drawConnection3D>().GetConnectionLines()[0];
        Assert.True(wire.enabled);
        Game.Near(new Vector3(1002f, 11f, 1000f), wire.GetPosition(1));
        // The blaster's own 3D line runs from its _mesh to hole 0.
        LineRenderer first = Game.Part<LineRenderer>(Blaster(), "LineRenderer3D");
        Game.Near(Game.Part<Transform>(Blaster(), "_mesh").position, first.GetPosition(0));
        Game.Near(new Vector3(1000f, 11f, 1000f), first.GetPosition(1));

        // Toggling again makes Camera2D the main camera.
        Game.Do("click zenvevo_toggleViewMode");
        Assert.Equal("Camera2D", Camera.main.name);
    }

    [Fact]
    public void ThePreviewSlidesInASideViewOfTheSelectedHole()
    {
        // Hole 1 alone is selected and given 15 m before the preview slides in over 30 frames to
        // anchored position 0.
        Game.Do("click 700 500", "slider slider_holeLength 15", "click zenvevo_togglePreview", "frames 30");

        var preview = Game.All<zenvevo_preview>().Single();
        Game.Near(Vector3.zero, ((RectTransform)preview.transform).anchoredPosition, 0.1f);
        Vector3[] points = Game.Part<MeshFilter>(preview, "Charge").mesh.vertices;
        // Points 0 and 2 differ only in y, 75 against -75. The 150 between them is ten times the
        // 15 m set on hole 1.
        Game.Near(new Vector3(100.76f, 75f, -2f), points[0]);
        Game.Near(new Vector3(100.76f, -75f, -2f), points[2]);
    }

    [Fact]
    public void SavingWritesAllTheHolesAndLoadingPutsThePlanBackAndResetsTheQuarry()
    {
        // Camera.main is still the 2D camera here, and its transform is kept to check where
        // loading puts it.
        Transform camera2D = Camera.main.transform;
        // The drags wire the blaster to 0 and 0 to 1, and the click selects hole 2 alone for the
        // 120 mm size. The scroll leaves the 2D camera size at 4. The saved plan shows three rows
        // as well as the three columns set here.
        Game.Do("slider slider_amountX 3", "drag 500 200 500 500", "drag 500 500 700 500", "click 900 500", "slider slider_holeSize 120", "scroll 2");
        Assert.Contains("Cancelled", Game.Do("key Return", "cancel"));
        Game.Do("click _saveButton", "file " + _path);

        SaveFile plan = JsonUtility.FromJson<SaveFile>(File.ReadAllText(_path));
        // All 250 holes are written, hidden ones too. Hole 0's six link slots hold 1 and then -1
        // for each empty one, and _startingIndex 0 is the blaster's hole.
        Assert.Equal(250, plan._charges.Length);
        Assert.Equal((3, 3, 2f, 4f, 0), (plan._amountX, plan._amountY, plan._distanceX, plan._camera2dSize, plan._startingIndex));
        Assert.Equal(new[] { 1, -1, -1, -1, -1, -1 }, plan._charges[0]._connectedIndexes);
        Assert.Equal((true, 120f), (plan._charges[2]._selected, plan._charges[2]._diameter));

        string face = Game.Face();
        // Shrinks the grid, resizes hole 0 and cuts its wire to 1 with the click at (600, 500). It
        // then blasts in 3D, so the face differs from the saved one.
        Game.Do("slider slider_amountX 1", "click 500 500", "slider slider_holeSize 50", "click 600 500", "click zenvevo_toggleViewMode",
            "key Space", "frames 30");
        Assert.NotEqual(face, Game.Face());

        // Loading restores the nine holes, both wires, hole 0's 76 mm and the face. It also
        // removes the debris and moves the 2D camera back to (0, 0, -10).
        Game.Do("key Backspace", "file " + _path, "frames 10");

        Assert.Equal(new[] { 0, 1, 2, 25, 26, 27, 50, 51, 52 }, Shown());
        Assert.Equal(new[] { 1 }, Links(0));
        Assert.Same(Hole(0), Blaster().GetConnectedCharge());
        Assert.Equal(new[] { 76f, 76f, 120f }, Holes().Take(3).Select(h => h._diameter));
        Assert.Equal(face, Game.Face());
        Assert.Empty(Game.All<zenvevo_debris>());
        Assert.Equal(new Vector3(0f, 0f, -10f), camera2D.position);
    }

    [Fact]
    public void SpaceFiresTheWiredHolesInTheOrderOfTheirDelaysAndIn3DBlastsTheFace()
    {
        // The holes are wired in a ring, 0 to 1 to 2 and back to 0: each takes the delay of the blaster's path to it.
        Game.Do("drag 500 200 500 500", "drag 500 500 700 500", "drag 700 500 900 500", "drag 900 500 500 500", "click 900 500", "slider slider_explosiveAmount 0");
        Assert.Equal(new[] { 0 }, Links(2));
        // The wire from 2 back to 0 does not raise hole 0 above its own 25 ms. The totals are 25,
        // 50 and 75, one 25 ms step per hole along the blaster's path.
        Assert.Equal(new[] { 25f, 50f, 75f }, Holes().Take(3).Select(h => h._totalDelay));
        ParticleSystem[] flashes = Holes().Take(4).Select(h => Game.Part<ParticleSystem>(h, "_particle2d")).ToArray();

        // Flashes follow the delays. After one frame only hole 0 plays; five frames later hole 1
        // plays too. Hole 2, at 75 ms, and hole 3, never wired, stay stopped.
        Game.Do("key Space", "frames 1");
        Assert.Equal(new[] { true, false, false, false }, flashes.Select(p => p.isPlaying));
        Game.Do("frames 5");
        Assert.Equal(new[] { true, true, false, false }, flashes.Select(p => p.isPlaying));

        string face = Game.Face();
        Game.Do("click zenvevo_toggleViewMode", "key Space", "frames 30");
        Assert.NotEqual(face, Game.Face());
        Assert.NotEmpty(Game.All<zenvevo_debris>());
        // In 3D, holes 0 and 1 play their 3D particles after 30 frames, and hole 2, the one with
        // no explosive, does not.
        Assert.Equal(new[] { true, true, false }, Holes().Take(3).Select(h => Game.Part<ParticleSystem>(h, "_particle3d").isPlaying));
    }
}
