using System;
using System.IO;

// Plays the game as a user does: the player's scenes and its command reader, with the console read back.
internal static class Game
{
    public static string Start(string scene) => Capture(() => Player.Start(scene));

    public static string Do(params string[] commands) => Capture(() =>
    {
        foreach (string command in commands)
            Player.Command(command);
    });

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
