using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>The scene table: each scene of the game's SceneName enum, in its order, and the components it holds.</summary>
    public static class Scenes
    {
        // scene name (in MJM.SceneName order) -> the game's components that the scene holds
        static readonly (string name, string[] components)[] table =
        {
            ("Boot", new[] { "Boot.BootSceneLoaderSequenceManager" }),
            ("Login", new[] { "LoginSequenceManager" }),
            ("Regist", new[] { "RegistSequenceManager" }),
            ("Menu", new[] { "MenuSequenceManager" }),
            ("Matching", new[] { "MatchingSequenceManager" }),
            ("Game", new[] { "GameSequenceManager" }),
            ("Result", new[] { "ResultSequenceManager" }),
            ("TimeToSpinDouble", new[] { "Casino.TTSD.TTSDSequenceManager" }),
            ("TimeToSpinWild", new[] { "Casino.TTSW.TTSWSequenceManager" }),
            ("TimeToSpinRush", new[] { "Casino.TTSR.TTSRSequenceManager" }),
            ("TimeToSpinExtreme", new[] { "Casino.TTSE.TTSESequenceManager" }),
            ("JokersDouble", new[] { "Casino.JokersDouble.JokersDoubleSequenceManager" }),
            ("JokersWild", new[] { "Casino.JokersWild.JokersWildSequenceManager" }),
            ("SelnolixGame", new[] { "Casino.Selnolix.SelnolixSequenceManager" }),
            ("SelnolixGameImpl", new[] { "Selnolix.GameManager", "SelnolixInput.GestureManager", "Trajectory.TrajectoryManager" }),
            ("Global", new[] { "GlobalSceneManager", "TouchManagerBehaviour", "KeyboardWrapperBehaviour", "SoundManager", "InAppPurchaseBeh" }),
            // the test scenes, after the game's own: each holds the behaviour of its name
            ("SceneLoader", new[] { "SceneLoaderSequenceManager" }),
            ("TestCharaChangeAPI", new[] { "TestCharaChangeAPI" }),
            ("TestVoiceChange", new[] { "TestVoiceChange" }),
        };

        static readonly System.Reflection.Assembly game = System.Reflection.Assembly.Load("Assembly-CSharp");

        /// <summary>Fills the engine's scene table.</summary>
        public static void Register()
        {
            SceneTable.Clear();
            foreach (var (name, components) in table)
            {
                var held = components;
                // one object holds the scene's components, as the scene file would
                SceneTable.Add(name, () =>
                {
                    var holder = new GameObject(name);
                    foreach (var typeName in held)
                    {
                        var type = game.GetType(typeName);
                        if (type == null) { Debug.LogWarning("Scene " + name + ": " + typeName + " is not in the build"); continue; }
                        holder.AddComponent(type);
                    }
                });
            }
        }
    }
}
