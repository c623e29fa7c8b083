/*
 * Covers wiring in connecting mode: the blaster to a charge, charges to one another up to five
 * slots, and cutting a line by clicking it. It also checks how each charge's total delay adds up
 * along the chain that fires it. Links gives each slot as a charge index, and charge texts give
 * the totals.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The firing sequence in the editor: from the blaster through the charges, with delays.
public class SequenceTests
{
    public SequenceTests() => Game.Start("ChargingV2");

    /// <summary>
    /// Every test here has exactly one blaster once a charge is laid.
    /// </summary>
    private static zenvevo_blasterNew Blaster() => Object.FindObjectOfType<zenvevo_blasterNew>();
    private static int[] Links(zenvevo_ChargeNew charge) => charge._connectedCharges.Select(c => c == null ? -1 : c.index).ToArray();

    [Fact]
    public void TheBlasterIsWiredToTheChargeItIsDraggedToAndToNothingOnOpenGround()
    {
        // Charges at (0, 1) and (2, 1); the blaster settles 5 below the charge it is wired to.
        Game.Do("click 500 600", "click 700 600", "frames 30", "key Tab", "drag 500 100 700 600", "frames 30");

        // The line ends at charge 1's position, drawn at z 2.5.
        LineRenderer line = Blaster().GetComponentInChildren<LineRenderer>();
        Assert.Same(Game.Charges()[1], Blaster()._connectedCharge);
        Assert.True(line.enabled);
        Game.Near(new Vector3(2f, 1f, 2.5f), line.GetPosition(1));
        Mesh wire = line.GetComponent<MeshCollider>().sharedMesh;
        Game.Do("frames 2");
        // With nothing changed, the collider keeps the same mesh object.
        Assert.Same(wire, line.GetComponent<MeshCollider>().sharedMesh);

        // Releasing on open ground drops the blaster's link and hides its line.
        string log = Game.Do("drag 700 100 900 900", "frames 2");

        Assert.Contains("No connection made: Invalid target", log);
        Assert.Null(Blaster()._connectedCharge);
        Assert.False(line.enabled);
    }

    [Fact]
    public void AChargeFiresAtMostFiveOthersAndAFreedSlotIsReused()
    {
        // Charge 0 at (0, 1), six more around it, 1.5 to 3 away.
        Game.Do("slider gridSliderX 0.5", "slider gridSliderY 0.5", "click 500 600", "click 800 600", "click 650 850", "click 350 850",
            "click 200 600", "click 350 350", "click 650 350", "key Tab");
        string log = Game.Do("drag 500 600 800 600", "drag 500 600 650 850", "drag 500 600 350 850", "drag 500 600 200 600",
            "drag 500 600 350 350", "drag 500 600 650 350");
        zenvevo_ChargeNew[] charges = Game.Charges();

        // The sixth drag finds all five slots full.
        Assert.Equal(5, log.Split('\n').Count(l => l.StartsWith("Connected")));
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Links(charges[0]));
        // Dragging back from charge 1 to charge 0 is refused because they are already wired.
        Assert.Contains("No connections were made, already connected", Game.Do("drag 800 600 500 600"));
        Assert.Contains("No connections were made, invalid target or connections are full", Game.Do("drag 500 600 500 600"));
        Assert.DoesNotContain("Connected", Game.Do("drag 500 600 900 900"));

        // Press on the line to charge 3, release on charge 6: the line is cut and its slot wired anew.
        Assert.Contains("Connected", Game.Do("drag 425 725 650 350"));
        Assert.Equal(new[] { 1, 2, 6, 4, 5 }, Links(charges[0]));
    }

    [Fact]
    public void AClickOnALineCutsItAndAClickOnTheBlastersLineUnwiresTheBlaster()
    {
        Game.Do("click 500 600", "click 700 600", "frames 30", "key Tab", "drag 500 600 700 600", "frames 2");
        Assert.Equal(new[] { 1 }, Links(Game.Charges()[0]));

        // (600, 600) is world (1, 1), halfway along the line from (0, 1) to (2, 1).
        Game.Do("click 600 600", "frames 2");
        Assert.Equal(new[] { -1 }, Links(Game.Charges()[0]));
        Assert.True(Game.Charges()[0]._selected);
        // A charge's lines sit two levels below it, so this counts charge 0's lines that are still
        // shown.
        Assert.Equal(0, Object.FindObjectsOfType<LineRenderer>().Count(l => l.enabled && l.transform.parent.parent == Game.Charges()[0].transform));

        // The blaster sits 5 below charge 0, at (0, -4), so its line passes world (0, -1.5).
        Game.Do("mouse 500 350", "press Mouse0");
        Assert.Null(Blaster()._connectedCharge);
        Assert.True(Blaster().GetConnecting());
        Game.Do("mouse 700 600", "release Mouse0");
        Assert.Same(Game.Charges()[1], Blaster()._connectedCharge);
    }

    [Fact]
    public void EachChargeFiresAfterTheChargeThatFiresItPlusItsOwnDelay()
    {
        // 0 at (0, 1) fires 1 at (1, 2) and 2 at (2, 1); 1 fires 3 at (1, 0); 4 at (3, 0) is not wired.
        Game.Do("click 500 600", "click 600 700", "click 700 600", "click 600 500", "click 800 500", "frames 30", "key Tab",
            "drag 500 600 600 700", "drag 500 600 700 600", "drag 600 700 600 500");
        string screen = Game.Do("frames 1", "screen");

        // 0 fires at 25; 1 and 2 at 25 + 25 = 50; 3 at 50 + 25 = 75; unwired 4 keeps its own 25.
        Assert.Equal(new[] { "25", "50", "50", "75", "25" }, Game.Texts(screen, "chargeText").Select(t => t.Split(": ").Last()));
        Assert.Equal(new[] { true, true, true, true, false }, Game.Charges().Select(c => c._connected));

        screen = Game.Do("click 600 700", "slider delaySlider 40", "frames 1", "screen");

        // A delay of 40 on charge 1 makes it 25 + 40 = 65, and charge 3 after it 65 + 25 = 90.
        Assert.Equal(new[] { "25", "65", "50", "90", "25" }, Game.Texts(screen, "chargeText").Select(t => t.Split(": ").Last()));
    }
}
