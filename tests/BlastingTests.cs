/*
 * Checks the blasting scene against two plans that SavedPlans builds once in the ChargingV2
 * editor, saves to temporary files and deletes after the whole class has run. Each test reaches
 * the scene from MainMenu: OpenFromTheMenu clicks _blastingVR, types a plan path into the file
 * dialog and asks for two frames. Charges are read from the scene and ordered by total delay, so
 * the tests compare them in firing order.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Two plans saved by the editor, 76 mm x 20 m charges full of explosive: the first has 0 at (0, 0) firing 1 at (2, 0) and
// 2 at (-2, -2) not wired; the second has the blaster wired to 2 only.
public class SavedPlans : IDisposable
{
    /// <summary>
    /// Each SavedPlans instance gets its own pair of paths under the temp folder, so separate runs
    /// never share plan files. Both files stay until Dispose deletes them.
    /// </summary>
    public readonly string First = Path.Combine(Path.GetTempPath(), "plan-" + Guid.NewGuid() + ".json");
    public readonly string Second = Path.Combine(Path.GetTempPath(), "plan-" + Guid.NewGuid() + ".json");

    public SavedPlans()
    {
        // The sliders give the 20 m length and 100 of explosive that the charges later show. The
        // three clicks put charges at plan (0, 0), (2, 0) and (-2, -2), at 100 screen pixels per
        // metre. The drag from 500 500 to 700 500 wires charge 0 to charge 1 before First is
        // saved. Second is saved after one more drag, from screen (500, 0) to charge 2, on the
        // same field.
        Game.Start("ChargingV2");
        Game.Do("slider lengthSlider 20", "slider explosiveSlider 100", "click 500 500", "click 700 500", "click 300 300", "frames 30",
            "key Tab", "drag 500 500 700 500", "frames 1", "click _saveButton", "file " + First, "drag 500 0 300 300", "frames 1",
            "click _saveButton", "file " + Second);
    }

    public void Dispose()
    {
        // File.Delete does not throw for a file that is not there, so a save that never happened
        // does not break the cleanup.
        File.Delete(First);
        File.Delete(Second);
    }
}

public class BlastingTests : IClassFixture<SavedPlans>
{
    private readonly SavedPlans _plans;

    public BlastingTests(SavedPlans plans) => _plans = plans;

    /// <summary>
    /// Ordering by total delay puts the first charge to fire at index 0. In First that is charge 0,
    /// with charge 1 at 50 ms after it.
    /// </summary>
    private static zenvevo_chargeBlasting[] Charges() => Game.All<zenvevo_chargeBlasting>().OrderBy(c => c._totalDelay).ToArray();

    private string OpenFromTheMenu(string plan)
    {
        Game.Start("MainMenu");
        return Game.Do("click _blastingVR", "file " + plan, "frames 2");
    }

    [Fact]
    public void TheMenuOpensTheBlastingSceneWithThePlanTypedAndEachSceneReturnsToTheMenu()
    {
        Game.Start("MainMenu");
        // Cancelling the dialog logs Canceled and leaves MainMenu as the active scene.
        Assert.Contains("Canceled", Game.Do("click _blastingVR", "cancel"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Game.Do("click _blastingVR", "file " + _plans.First);
        Assert.Equal("BlastingVR2", SceneManager.GetActiveScene().name);
        // The path typed in the menu's dialog reaches the blasting scene through
        // zenvevo_SceneParameters.Path.
        Assert.Equal(_plans.First, zenvevo_SceneParameters.Path);

        // Each of the three scenes has a _button that goes back to MainMenu.
        foreach (string scene in new[] { "BlastingVR2", "ChargingV2", "Charging" })
        {
            Game.Start(scene);
            Game.Do("click _button");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void WithNoHeadsetTheDesktopPlayerSeesTheWiredChargesOfThePlanWhereTheyStand()
    {
        string log = OpenFromTheMenu(_plans.First);

        Assert.Contains("Pancake mode", log);
        Assert.Equal("PlayerPancake", Camera.main.name);
        Assert.False(GameObject.Find("PlayerVR"));
        zenvevo_chargeBlasting[] charges = Charges();
        // Only two charges appear: charge 2, which has no wire in First, is left out.
        Assert.Equal(2, charges.Length);
        // The blasting scene mirrors both plan axes about 1000, at height 11. Plan (0, 0) stands
        // at (1000, 11, 1000) and plan (2, 0) at (998, 11, 1000).
        Game.Near(new Vector3(1000f, 11f, 1000f), charges[0].transform.position);
        Game.Near(new Vector3(998f, 11f, 1000f), charges[1].transform.position);
        Assert.Equal((76f, 20f, 100f, 0f, 50f), (charges[1]._diameter, charges[1]._length, charges[1]._explosiveLength, charges[1]._angle, charges[1]._totalDelay));
    }

    [Fact]
    public void SpaceFiresEachChargeOnceAndTheResetsLetThemFireAgain()
    {
        OpenFromTheMenu(_plans.First);
        string untouched = Game.Face();

        // Pressing Space alone changes nothing; the blast comes with the release and the frames
        // after it.
        Game.Do("press Space");
        Assert.Equal(untouched, Game.Face());
        Game.Do("release Space", "frames 30");
        string blasted = Game.Face();
        Assert.NotEqual(untouched, blasted);
        Assert.NotEmpty(Game.All<zenvevo_debris>());
        Assert.True(Game.Muck() > 0f);
        // After one blast every charge waits for a reset, so a second Space leaves the face as it
        // was.
        Assert.All(Charges(), c => Assert.True(c._needReset));
        Game.Do("key Space", "frames 30");
        Assert.Equal(blasted, Game.Face());

        // R puts the face back, clears the debris and stops every particle system, and the charges
        // can then fire again.
        Game.Do("key R", "frames 10");
        Assert.Equal(untouched, Game.Face());
        Assert.Empty(Game.All<zenvevo_debris>());
        Assert.DoesNotContain(Game.All<ParticleSystem>(), p => p.isPlaying);
        Game.Do("key Space", "frames 30");
        Assert.NotEqual(untouched, Game.Face());

        // Button 4 of the button box also resets, and this is the reset checked to clear
        // _needReset and bring the muck back to 0.
        Game.Do("arduino 4", "frames 10");
        Assert.Equal(untouched, Game.Face());
        Assert.All(Charges(), c => Assert.False(c._needReset));
        Assert.Equal(0f, Game.Muck());
    }

    [Fact]
    public void AnotherPlanReplacesTheChargesAndResetsTheField()
    {
        OpenFromTheMenu(_plans.First);
        string untouched = Game.Face();
        Game.Do("key Space", "frames 30");

        // Return opens the load dialog; cancelling it keeps the two charges of First.
        Assert.Contains("Canceled", Game.Do("key Return", "cancel"));
        Assert.Equal(2, Charges().Length);

        // Loading Second leaves only charge 2, at plan (-2, -2), mirrored to (1002, 11, 1002). It
        // also returns the blasted face to its untouched state.
        Game.Do("click _loadButton", "file " + _plans.Second, "frames 10");

        zenvevo_chargeBlasting charge = Assert.Single(Charges());
        Game.Near(new Vector3(1002f, 11f, 1002f), charge.transform.position);
        Assert.Equal(untouched, Game.Face());
    }
}
