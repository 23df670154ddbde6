/*
 * Maps a sequence manager, or the active Unity scene, to its SceneName value. GetSceneName checks
 * the manager's exact runtime type against a fixed list, and GetCurrentSceneName compares the
 * active scene's name with each enum member's name. Both throw when no match is found.
 */
namespace MJM {
    using MJM.Sequence;
    using System;
    using UnityEngine.SceneManagement;

    /// <summary>SceneNameの取得が楽になるUtil</summary>
    public static class SceneNameUtil {
        /// <summary>
        /// Types are compared with ==, so a subclass of a listed manager does not match. Both boot
        /// managers map to Boot.
        /// </summary>
        public static SceneName GetSceneName<T>( SequenceManager<T> sequenceManager) where T : SequenceManager<T> {
            // A null manager throws here, before any comparison.
            var type = sequenceManager.GetType();
            if ( type == typeof(Boot.BootSequenceManager) || type == typeof(Boot.BootSceneLoaderSequenceManager) ) {
                return SceneName.Boot;
            } else if ( type == typeof(LoginSequenceManager) ) {
                return SceneName.Login;
            } else if ( type == typeof(RegistSequenceManager) ) {
                return SceneName.Regist;
            } else if ( type == typeof(MenuSequenceManager) ) {
                return SceneName.Menu;
            } else if ( type == typeof(MatchingSequenceManager) ) {
                return SceneName.Matching;
            } else if ( type == typeof(GameSequenceManager) ) {
                return SceneName.Game;
            } else if ( type == typeof(ResultSequenceManager) ) {
                return SceneName.Result;
            } else if ( type == typeof(global::Casino.TTSD.TTSDSequenceManager) ) {
                return SceneName.TimeToSpinDouble;
            } else if ( type == typeof(global::Casino.TTSW.TTSWSequenceManager) ) {
                return SceneName.TimeToSpinWild;
            } else if ( type == typeof(global::Casino.TTSR.TTSRSequenceManager) ) {
                return SceneName.TimeToSpinRush;
            } else if ( type == typeof(global::Casino.TTSE.TTSESequenceManager) ) {
                return SceneName.TimeToSpinExtreme;
            } else if ( type == typeof(global::Casino.JokersDouble.JokersDoubleSequenceManager) ) {
                return SceneName.JokersDouble;
            } else if ( type == typeof(global::Casino.JokersWild.JokersWildSequenceManager) ) {
                return SceneName.JokersWild;
            } else if ( type == typeof(global::Casino.Selnolix.SelnolixSequenceManager)  ) {
                return SceneName.SelnolixGame;
            } else {
                // The single-string ArgumentOutOfRangeException constructor takes a parameter
                // name, so this text ends up in ParamName.
                throw new ArgumentOutOfRangeException( type.Name + "に対応するSceneNameがない");
            }
        }

        public static SceneName GetCurrentSceneName() {
            // 現在のシーン名を取得
            var sceneName = SceneManager.GetActiveScene().name;

            // シーンから対応するEnum値を返す
            var sceneList = (SceneName[])Enum.GetValues(typeof(SceneName));
            foreach ( var scene in sceneList ) {
                // Names must match exactly, including case: a scene named "Game" returns
                // SceneName.Game, while "game" falls through to the exception.
                if (scene.ToString() == sceneName ) {
                    return scene;
                }
            }

            throw new ApplicationException( "failed to get scene name" );
        }
    }
}
