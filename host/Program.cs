// The start: stands in for the engine loading the boot scene, then runs the frame loop until the game
// quits or the seconds of game time given on the command line (10 by default) have passed.
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        BootScene.Create();
        while (!Engine.QuitRequested && Time.time < seconds)
        {
            Engine.Frame();
        }
        Engine.Quit();
        Debug.Log("Stopped after " + Time.time + " s of game time in " + GameProcedure.GetActiveProcedure());
        return 0;
    }
}
