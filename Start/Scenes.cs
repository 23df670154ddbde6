using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>The scene table: each scene of the game's SceneName enum, in its order, and the components it holds.</summary>
    public static class Scenes
    {
        // a casino scene's sound object, whose two scene sounds the casino loads its effects and music into
        const string CasinoSound = "/SceneSound SceneSoundBehaviour SceneSoundBehaviour";

        // scene name (in MJM.SceneName order) -> the game's components that the scene holds (with the assets it assigns to their fields)
        static readonly (string name, string[] components)[] table =
        {
            ("Boot", new[] { "Boot.BootSceneLoaderSequenceManager" }),
            ("Login", new[] { "LoginSequenceManager" }),
            ("Regist", new[] { "RegistSequenceManager" }),
            ("Menu", new[] { "MenuSequenceManager" }),
            ("Matching", new[] { "MatchingSequenceManager" }),
            ("Game", new[] { "FPSCalculator_Begin", "FPSCalculator_End", "GameSequenceManager",
                "GameConsole nakimessage_auth_asset=GAME/NAKIMESSAGE yaku_telop_auth_asset=GAME/YAKUTELOP navi_auth_asset=GAME/NAVI nameplate_auth_asset=GAME/NAMEPLATE"
                    + " center_console_base_prefab=OBJECT/INF/INF00/INF00_CONSOLE center_console_parts_prefab=OBJECT/INF/INF00/INF00_PARTS"
                    + " prop_parts_prefab=OBJECT/PROP/PROP_PARTS",
                "DispManager:DispManager", "PaiSpawner:PaiSpawner in_pai_models_open=OBJECT/PAI/PAI_OPEN in_pai_models_close=OBJECT/PAI/PAI_CLOSE in_pai_models_stand=OBJECT/PAI/PAI_STAND",
                "HandControl:HandControl in_hand_prefab=OBJECT/HAND/HAND", "OverlayCutin:OverlayCutin" }),
            ("Result", new[] { "ResultSequenceManager" }),
            ("TimeToSpinDouble", new[] { CasinoSound, "Casino.TTSD.TTSDSequenceManager" }),
            ("TimeToSpinWild", new[] { CasinoSound, "Casino.TTSW.TTSWSequenceManager" }),
            ("TimeToSpinRush", new[] { CasinoSound, "Casino.TTSR.TTSRSequenceManager" }),
            ("TimeToSpinExtreme", new[] { CasinoSound, "Casino.TTSE.TTSESequenceManager" }),
            ("JokersDouble", new[] { CasinoSound, "Casino.JokersDouble.JokersDoubleSequenceManager" }),
            ("JokersWild", new[] { CasinoSound, "Casino.JokersWild.JokersWildSequenceManager" }),
            ("SelnolixGame", new[] { CasinoSound, "Casino.Selnolix.SelnolixSequenceManager" }),
            ("SelnolixGameImpl", new[] { "/MainCanvas", "/UnderCanvas", "/RightCanvas", "/TopCanvas", "/TopCenterCanvas", "/EffectCanvas",
                "Selnolix.GameManager AssetNames=Selnolix/AssetBundlePath mLoadNames=Selnolix/DataLoadIdDatas mYakuDatas=Selnolix/YakuInfoDatas mPaiBackImageName=Selnolix/PaiBackImageNames",
                "SelnolixInput.GestureManager", "Trajectory.TrajectoryManager mEntryDatas=Selnolix/TrajectoryEntrys mGroupDatas=Selnolix/TrajectoryGroups",
                "UnityEngine.EventSystems.EventSystem" }),
            ("Global", new[] { "GlobalSceneManager", "TouchManagerBehaviour", "KeyboardWrapperBehaviour", "SoundManager", "InAppPurchaseBeh",
                "CustomURLSchemeSetter" }),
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
                // one object holds the scene's components, as the scene file would; like a loaded scene, its fields
                // are set before the components wake
                SceneTable.Add(name, () =>
                {
                    var holder = new GameObject(name);
                    holder.SetActive(false);
                    // the scene's Main Camera, tagged as the engine's new scene holds it (Camera.main finds it)
                    var mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
                    mainCamera.SetActive(false);
                    mainCamera.transform.position = new Vector3(0f, 1f, -10f);
                    var camera = mainCamera.AddComponent<Camera>();
                    // the Game scene's is the table's camera (the field of view that GameCamera gives its cameras): above
                    // the player's side, looking down on the table, whose centre (the world origin, where the centre
                    // console stands) it shows above the hand and the call buttons
                    if (name == "Game")
                    {
                        mainCamera.transform.position = new Vector3(0f, 20f, -20f);
                        mainCamera.transform.eulerAngles = new Vector3(50f, 0f, 0f);
                        camera.fieldOfView = 40f;
                    }
                    var objects = new System.Collections.Generic.List<GameObject> { holder, mainCamera };
                    foreach (var entry in held)
                    {
                        // "/Name Type …": an object of the scene whose art is missing, a blank placeholder (holding those components)
                        if (entry.StartsWith("/"))
                        {
                            var names = entry.Substring(1).Split(' ');
                            var blank = Placeholders.SceneObject(names[0]);
                            for (int i = 1; i < names.Length; i++) blank.AddComponent(game.GetType(names[i]));
                            continue;
                        }
                        // "[Object:]Type field=asset …": the component (of the game or the engine; on an object of its own
                        // when named) and the assets that the scene file assigns to its fields (a list of assets: "a,b")
                        var parts = entry.Split(' ');
                        var named = parts[0].Split(':');
                        var typeName = named[named.Length - 1];
                        var type = game.GetType(typeName) ?? typeof(GameObject).Assembly.GetType(typeName);
                        if (type == null) { Debug.LogWarning("Scene " + name + ": " + typeName + " is not in the build"); continue; }
                        var owner = holder;
                        if (named.Length > 1) { owner = new GameObject(named[0]); owner.SetActive(false); objects.Add(owner); }
                        var component = owner.AddComponent(type);
                        for (int i = 1; i < parts.Length; i++)
                        {
                            var pair = parts[i].Split('=');
                            var field = type.GetField(pair[0]);
                            var element = field.FieldType.GetElementType();
                            if (element == null) { field.SetValue(component, Resources.Load(pair[1], field.FieldType)); continue; }
                            var paths = pair[1].Split(',');
                            var assets = Array.CreateInstance(element, paths.Length);
                            for (int a = 0; a < paths.Length; a++) assets.SetValue(Resources.Load(paths[a], element), a);
                            field.SetValue(component, assets);
                        }
                    }
                    foreach (var o in objects) o.SetActive(true);
                });
            }
        }
    }
}
