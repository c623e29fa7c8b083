using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Plays the game as a user does: the player's scenes and its command reader, with the console read back.
internal static class Game
{
    public static string Start(string scene) => Capture(() => Player.Start(scene));

    /// <summary>
    /// The output of all the commands comes back as one string, in the order they ran.
    /// </summary>
    public static string Do(params string[] commands) => Capture(() =>
    {
        foreach (string command in commands)
            Player.Command(command);
    });

    // The charges on the field, in the order they were laid.
    public static zenvevo_ChargeNew[] Charges() => UnityEngine.Object.FindObjectsOfType<zenvevo_ChargeNew>().OrderBy(c => c.index).ToArray();

    public static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    // The quarry face as its chunks' meshes show it, and the height of the muck pile.
    public static string Face() => string.Join("|", All<zenvevo_chunk>().Select(c => string.Join(" ", c.GetComponent<MeshFilter>().sharedMesh.vertices)));
    /// <summary>
    /// Single throws unless the scene holds exactly one rubble object.
    /// </summary>
    public static float Muck() => All<zenvevo_rubble>().Single().GetComponent<MeshFilter>().sharedMesh.vertices.Max(v => v.y);

    // The child part of that name, as the scene names it.
    public static T Part<T>(Component owner, string name) where T : Component => owner.GetComponentsInChildren<T>().Single(c => c.name == name);

    // Whether a charge shows as selected (its sprite's highlight).
    public static bool Highlighted(zenvevo_ChargeNew charge) =>
        charge.GetComponentInChildren<zenvevo_chargeNewSprite>().GetComponent<Renderer>().material.GetInt("_selected") == 1;

    /// <summary>
    /// Passes when the points are at most `within` apart. With 0.01, (1, 2, 1) against (1, 2.005,
    /// 1) passes.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) =>
        Xunit.Assert.True(Vector3.Distance(expected, actual) <= within, "Expected " + expected + ", got " + actual);

    // The lines the screen command printed for the texts of that name.
    public static string[] Texts(string screen, string name) =>
        screen.Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2).TrimEnd('\r')).ToArray();

    /// <summary>
    /// Console.Out is put back in the finally block, so a command that throws does not leave later
    /// tests writing into this buffer. The exception then reaches the test and nothing is returned.
    /// </summary>
    private static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
