/*
 * The setup lays three charges, wires them and sets a delay and the time scale; Plan turns the
 * charges and the blaster's link into one comparable string. The tests save through the dialog,
 * cancel it, load a missing path, and load a saved plan back over an edited one. Dispose deletes
 * the per-test file afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Saving a blast plan from the editor as JSON and loading it back.
public class SaveLoadTests : IDisposable
{
    /// <summary>
    /// A fresh GUID per test keeps test runs from reading each other's file.
    /// </summary>
    private readonly string _path = Path.Combine(Path.GetTempPath(), "blastplan-" + Guid.NewGuid() + ".json");

    // Charge 0 at (0, 1) fires 1 at (1, 2) (delay 40) and 2 at (2, 1); the time scale is 0.5.
    public SaveLoadTests()
    {
        Game.Start("ChargingV2");
        // Charge 1 is selected last, so it is saved with its selected flag set.
        Game.Do("click 500 600", "click 600 700", "click 700 600", "frames 30", "key Tab", "drag 500 600 600 700", "drag 500 600 700 600",
            "click 600 700", "slider delaySlider 40", "slider _setting 2", "frames 1");
    }

    public void Dispose() => File.Delete(_path);

    /// <summary>
    /// Covers every field a load must restore, with -1 for an empty slot, and ends with the index
    /// of the charge the blaster is wired to.
    /// </summary>
    private static string Plan() => string.Join("\n", Game.Charges().Select(c =>
        $"{c.index} {c.transform.position} {c._diameter} {c._length} {c._explosiveLength} {c._angle} {c._delay} {c._totalDelay} {c._connected} " +
        string.Join(",", c._connectedCharges.Select(l => l == null ? -1 : l.index)))) + " blaster " + UnityEngine.Object.FindObjectOfType<zenvevo_blasterNew>()._connectedCharge.index;

    [Fact]
    public void TheSaveButtonWritesThePlanAsJsonToThePathTyped()
    {
        // Clicking save twice still writes the file once, at the typed path.
        Game.Do("click _saveButton", "click _saveButton", "file " + _path);

        string json = File.ReadAllText(_path);
        SaveFileNew plan = JsonUtility.FromJson<SaveFileNew>(json);
        Assert.Equal(0.5f, plan._timeScale);
        Assert.Equal(5f, plan._camera3dSpeed);
        Game.Near(new Vector3(1000f, 50f, 950f), plan._camera3dPos);
        Assert.Equal(0, plan._startingIndex);
        Assert.Equal(new[] { 0, 1, 2 }, plan._charges.Select(c => c._index));
        struct_chargeNew second = plan._charges[1];
        // Total delay 65 is charge 0's 25 plus its own 40; 60 is the explosive share of the length
        // in percent.
        Assert.Equal((true, 76f, 10f, 60f, 0f, 40f, 65f, true), (second._selected, second._diameter, second._length, second._explosionAmount,
            second._angle, second._delay, second._totalDelay, second._connected));
        Game.Near(new Vector3(1f, 2f, 1f), second._position);
        // 3D positions mirror x and y about 1000: (1, 2) becomes (999, _, 998).
        Game.Near(new Vector3(999f, 11f, 998f), second._position3d);
        // Unused slots are saved as -1.
        Assert.Equal(new[] { 1, 2, -1, -1, -1, -1 }, plan._charges[0]._connectedIndexes);
        Assert.Contains("\"instanceID\":", json);
        Assert.Contains("\"_viewMode\": 0", json);
    }

    [Fact]
    public void CancellingTheSaveDialogWritesNothing()
    {
        string log = Game.Do("click _saveButton", "cancel");

        Assert.Contains("Cancelled", log);
        Assert.False(File.Exists(_path));
    }

    [Fact]
    public void ALoadOfAPathThatIsNotThereIsLoggedAndPlayGoesOn()
    {
        string log = Game.Do("click _loadButton", "file " + _path, "key Tab", "click 300 300");

        // The missing file is logged, and the editor still lays a charge afterwards.
        Assert.Contains("Error: System.IO.FileNotFoundException", log);
        Assert.Contains("New Charge added succesfully", log);
    }

    [Fact]
    public void LoadingBringsBackThePlanAsItWasSaved()
    {
        Game.Do("click _saveButton", "file " + _path);
        string saved = Plan();
        // Tab returns to laying: the charge at (-2, -2) is added, charge 2 is selected and
        // deleted, and the time scale becomes 1.
        Game.Do("key Tab", "click 300 300", "click 700 600", "key Delete", "slider _setting 4", "frames 2");
        Assert.NotEqual(saved, Plan());

        Assert.Contains("Canceled", Game.Do("click _loadButton", "cancel"));
        Assert.NotEqual(saved, Plan());

        Game.Do("click _loadButton", "file " + _path, "frames 2");

        Assert.Equal(saved, Plan());
        // The saved time scale comes back with the plan.
        Assert.Equal(0.5f, Time.timeScale);
        // Loading replaces the blaster instead of adding a second one.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<zenvevo_blasterNew>());
        Assert.Contains("New Charge added succesfully", Game.Do("click 300 300"));
    }
}
