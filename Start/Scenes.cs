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
            ("TimeToSpinDouble", new string[0]),
            ("TimeToSpinWild", new string[0]),
            ("TimeToSpinRush", new string[0]),
            ("TimeToSpinExtreme", new string[0]),
            ("JokersDouble", new string[0]),
            ("JokersWild", new string[0]),
            ("SelnolixGame", new string[0]),
            ("SelnolixGameImpl", new string[0]),
            ("Global", new[] { "GlobalSceneManager" }),
        };

        static readonly System.Reflection.Assembly game = System.Reflection.Assembly.Load("Assembly-CSharp");

        /// <summary>Fills the engine's scene table.</summary>
        public static void Register()
        {
            SceneTable.Clear();
            foreach (var (name, components) in table)
            {
                var held = components;
                SceneTable.Add(name, () =>
                {
                    foreach (var typeName in held)
                    {
                        var type = game.GetType(typeName);
                        if (type == null) { Debug.LogWarning("Scene " + name + ": " + typeName + " is not in the build"); continue; }
                        new GameObject(type.Name).AddComponent(type);
                    }
                });
            }
        }
    }
}
