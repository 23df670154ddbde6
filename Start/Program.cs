using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>
    /// Runs the game as the engine would: registers the scenes, loads scene 0 (Boot) and runs frames.
    /// Usage: Start [frames] | Start --seconds S   (default 600 frames, 10 s of game time)
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 600;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seconds" && i + 1 < args.Length) frames = (int)(float.Parse(args[++i], CultureInfo.InvariantCulture) / Time.Step);
                else int.TryParse(args[i], out frames);
            }
            Scenes.Register();
            EngineLoop.Boot();
            EngineLoop.Run(frames);
            Debug.Log("Start: ran " + Time.frameCount + " frames; active scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            return 0;
        }
    }
}
