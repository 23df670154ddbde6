using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>
    /// Runs the game as the engine would: registers the scenes, loads scene 0 (Boot) and runs frames.
    /// Usage: Start [frames] [--seconds S] [--scene NAME]   (default 600 frames, 10 s of game time, from Boot;
    /// --scene starts from another scene of the table, such as the test scenes)
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 600;
            string scene = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seconds" && i + 1 < args.Length) frames = (int)(float.Parse(args[++i], CultureInfo.InvariantCulture) / Time.Step);
                else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
                else int.TryParse(args[i], out frames);
            }
            Scenes.Register();
            EngineLoop.Boot(scene == null ? 0 : SceneTable.IndexOf(scene));
            EngineLoop.Run(frames);
            Debug.Log("Start: ran " + Time.frameCount + " frames; active scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            return 0;
        }
    }
}
