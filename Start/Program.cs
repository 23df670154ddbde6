using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>
    /// Runs the game as the engine would: registers the scenes, loads scene 0 (Boot) and runs frames.
    /// Usage: Start [frames] [--seconds S] [--scene NAME] [--tap F:X,Y]... [--press F:X,Y,FRAMES]... [--type F:TEXT]... [--link F:URL] [--show F]... [--drawn F]...
    /// (default 600 frames, 10 s of game time, run at the engine's pace of 60 frames a real second, from Boot; --scene starts from another scene of the table, such as the
    /// test scenes; --tap touches the screen at X,Y (pixels from the bottom left of 1136x640) at frame F, --press holds
    /// that touch FRAMES frames before it lifts (a long press), and --type
    /// enters TEXT on the on-screen keyboard at frame F, as a player would; --link hands URL at frame F to the Global
    /// scene's object, as the platform hands over a link that opened the game; --show prints at frame F what can be
    /// touched on the screen and where, --drawn what it draws as text and marks)
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 600;
            string scene = null;
            var input = new System.Collections.Generic.List<(int frame, Action feed)>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seconds" && i + 1 < args.Length) frames = (int)(float.Parse(args[++i], CultureInfo.InvariantCulture) / Time.Step);
                else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
                else if ((args[i] == "--tap" || args[i] == "--press") && i + 1 < args.Length)
                {
                    var at = args[++i].Split(':', ',');
                    float x = float.Parse(at[1], CultureInfo.InvariantCulture), y = float.Parse(at[2], CultureInfo.InvariantCulture);
                    int hold = at.Length > 3 ? int.Parse(at[3]) : 0;
                    input.Add((int.Parse(at[0]), () => InputFeed.Tap(new Vector2(x, y), hold)));
                }
                else if (args[i] == "--show" && i + 1 < args.Length) { int at = int.Parse(args[++i]); input.Add((at, Show.Print)); }
                else if (args[i] == "--drawn" && i + 1 < args.Length) { int at = int.Parse(args[++i]); input.Add((at, Drawn.Print)); }
                else if (args[i] == "--type" && i + 1 < args.Length)
                {
                    var at = args[++i].Split(new[] { ':' }, 2);
                    input.Add((int.Parse(at[0]), () => InputFeed.TypeOnKeyboard(at[1])));
                }
                else if (args[i] == "--link" && i + 1 < args.Length)
                {
                    var at = args[++i].Split(new[] { ':' }, 2);
                    input.Add((int.Parse(at[0]), () => InputFeed.SendMessage("Global", "setURLFromCustomURLScheme", at[1])));
                }
                else int.TryParse(args[i], out frames);
            }
            EngineLoop.BeforeFrame += () => { foreach (var step in input) if (step.frame == Time.frameCount) step.feed(); };
            Scenes.Register();
            EngineLoop.Boot(scene == null ? 0 : SceneTable.IndexOf(scene));
            // frames at the engine's pace, 1/60 s of real time each, so that waits on the real clock (logo, timeouts) see the time pass
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < frames && !Application.quitRequested; i++)
            {
                EngineLoop.Frame();
                double ahead = (i + 1) * Time.Step - clock.Elapsed.TotalSeconds;
                if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
            Debug.Log("Start: ran " + Time.frameCount + " frames; active scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            return 0;
        }
    }
}
