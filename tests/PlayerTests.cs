/*
 * Covers the scenes themselves: the splash fades into the menu, whose editor button opens
 * ChargingV2, and each scene runs 600 frames with no error logged. It also checks that bad command
 * lines are reported one by one while the reader goes on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void TheSplashFadesInAndOutAndEndsInTheMenuWhoseEditorButtonBuildsTheEditor()
    {
        Game.Start("Splash");
        Image image = GameObject.Find("_image").GetComponent<Image>();
        // Alpha is sampled after 30 frames and again after 120, so it must have risen from
        // nonzero; by frame 200 it has fallen below half.
        Game.Do("frames 30");
        float fadingIn = image.color.a;
        Game.Do("frames 90");
        Assert.True(fadingIn > 0f && image.color.a > fadingIn);
        Game.Do("frames 80");
        Assert.True(image.color.a < 0.5f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        // The menu loads only after the fade ends, between frames 200 and 230.
        Game.Do("frames 30");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        string output = Game.Do("click _editor", "screen");

        Assert.Equal("ChargingV2", SceneManager.GetActiveScene().name);
        Assert.Contains("zenvevo_modeText: Charging", output);
        Assert.Contains("diameterText: 76 mm", output);
    }

    [Theory]
    [InlineData("Splash")]
    [InlineData("MainMenu")]
    [InlineData("ChargingV2")]
    [InlineData("BlastingVR2")]
    [InlineData("Charging")]
    public void EachSceneRunsSixHundredFramesWithoutAnError(string scene)
    {
        // Output of both loading and running is checked, since errors in either count.
        string output = Game.Start(scene) + Game.Do("frames 600");

        Assert.DoesNotContain("Error", output);
    }

    [Fact]
    public void AMistypedLineIsReportedAndTheReaderGoesOn()
    {
        Game.Start("MainMenu");

        string output = Game.Do("jump", "click _nothing", "press Fnord", "# a comment", "click _exit");

        Assert.Equal("Unknown command: jump\nUnknown object: _nothing\nCan't read: press Fnord\nExit\n", output.Replace("\r", ""));
        // A command missing its argument makes Command return false.
        Assert.False(Player.Command("frames"));
    }
}
