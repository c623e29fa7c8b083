/*
 * Each test starts from a fresh editor scene and lays and wires charges with scripted clicks,
 * drags and sliders. It then sets them off with the detonate button or Space and checks which
 * charges fire and when. It also checks how the quarry face, debris, muck and boulder change, and
 * that the reset button and R restore the face. Game.Do returns only the console text of its own
 * commands, so timing is read by splitting output between successive calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Detonating the editor's plan against the quarry, and resetting it.
public class DetonateTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test reloads ChargingV2.
    /// </summary>
    public DetonateTests() => Game.Start("ChargingV2");

    /// <summary>
    /// Single also fails the test if the scene holds no boulder or more than one.
    /// </summary>
    private static zenvevo_rikkoKivi Boulder() => Game.All<zenvevo_rikkoKivi>().Single();

    [Fact]
    public void In2DEachWiredChargeGoesOffAfterItsTotalDelayInTheOrderOfTheDelays()
    {
        // 0 at (0, 0) fires 1 at (1, 1) (delay 100) and 2 at (1, -1) (delay 10); 3 at (2, 1) is not wired; 4 at (2, -1) has no explosive.
        Game.Do("click 500 500", "click 600 600", "click 600 400", "click 700 600", "slider explosiveSlider 0", "click 700 400", "frames 30",
            "key Tab", "drag 500 500 600 600", "drag 500 500 600 400", "drag 600 400 700 400",
            "click 600 600", "slider delaySlider 100", "click 600 400", "slider delaySlider 10", "frames 1");

        // Only the booms of the first two frames land in this string, so a later charge shows up
        // in the next one.
        string soon = Game.Do("click zenvevo_detonateButton", "frames 2");
        string later = Game.Do("frames 10");

        // Lines not ending in "boom" are dropped; the order 0 then 2 follows their totals, 25 and
        // 35 (25 + 10), while charge 1 waits until 125 (25 + 100).
        Assert.Equal(new[] { "0: boom", "2: boom" }, soon.Split('\n').Where(l => l.EndsWith("boom")));
        Assert.Equal(new[] { "1: boom" }, later.Split('\n').Where(l => l.EndsWith("boom")));
        ParticleSystem[] particles = Game.Charges().Select(c => Game.Part<ParticleSystem>(c, "_particle2d")).ToArray();
        // Charge 3 is never fired, and charge 4 is wired through 2 but was laid after the
        // explosive slider went to 0.
        Assert.Equal(new[] { true, true, true, false, false }, particles.Select(p => p.isPlaying));
        Assert.Contains("0: boom", Game.Do("key Space", "frames 3"));
    }

    [Fact]
    public void In3DEachWiredChargeBlastsTheFaceOnceThrowingDebrisAndMuckAndBreakingTheBoulder()
    {
        // Charges at (0, 0), (2, 0) and (4, -3), a metre from the boulder at (4, -4), each 76 mm x 20 m, full of explosive.
        Game.Do("slider lengthSlider 20", "slider explosiveSlider 100", "click 500 500", "click 700 500", "click 900 200", "frames 30",
            "key Tab", "drag 500 500 700 500", "drag 700 500 900 200", "click zenvevo_toggleViewModeNew");
        // Boulder (4, -4) in 2D becomes (1000 - 4, 0, 1000 + 4), by the same mapping that puts (1,
        // 2) at (999, _, 998) in SaveLoadTests.
        Vector3 ground = new Vector3(996f, 0f, 1004f);
        Game.Near(ground, Game.Part<Transform>(Boulder(), "Boulder").position);
        string face = Game.Face();
        int[] vertices = Game.All<zenvevo_chunk>().Select(c => c.GetComponent<MeshFilter>().sharedMesh.vertices.Length).ToArray();

        Game.Do("key Space", "frames 30");

        Assert.NotEqual(face, Game.Face());
        int[] blasted = Game.All<zenvevo_chunk>().Select(c => c.GetComponent<MeshFilter>().sharedMesh.vertices.Length).ToArray();
        // Zip pairs the counts by position, so this relies on All returning the chunks in the same
        // order both times.
        Assert.Equal(2, vertices.Zip(blasted, (a, b) => a != b).Count(changed => changed));
        Assert.True(Game.Muck() > 0f);
        Assert.NotEmpty(Game.All<zenvevo_debris>());
        Assert.All(Game.Charges(), c => Assert.True(c._exploded && Game.Part<ParticleSystem>(c, "_particle3d").isPlaying));
        Assert.True(Boulder()._exploded);
        // Some debris lies within 5 m of the boulder's spot, so the boulder itself broke up.
        Assert.Contains(Game.All<zenvevo_debris>(), d => Vector3.Distance(ground, d.transform.position) < 5f);

        face = Game.Face();
        // Exploded charges stay spent, so a second Space leaves the face as it was.
        Game.Do("key Space", "frames 30");
        Assert.Equal(face, Game.Face());
    }

    [Fact]
    public void AResetRestoresTheFaceAndLetsThePlanGoOffAgain()
    {
        string untouched = Game.Face();
        Game.Do("slider lengthSlider 20", "slider explosiveSlider 100", "click 900 200", "frames 30", "click zenvevo_toggleViewModeNew",
            "key Space", "frames 30");
        Assert.NotEqual(untouched, Game.Face());

        Game.Do("click zenvevo_resetScene", "frames 10");

        Assert.Equal(untouched, Game.Face());
        Assert.Empty(Game.All<zenvevo_debris>());
        Assert.Equal(0f, Game.Muck());
        Assert.DoesNotContain(Game.All<ParticleSystem>(), p => p.isPlaying);
        // The reset button restores the face but leaves the boulder's flag set; R clears it below.
        Assert.True(Boulder()._exploded);

        Game.Do("key Space", "frames 30", "key R", "frames 10");
        Assert.Equal(untouched, Game.Face());
        Assert.False(Boulder()._exploded);

        // The plan survives R, so the same charge carves the face again.
        Game.Do("key Space", "frames 30");
        Assert.NotEqual(untouched, Game.Face());
    }
}
