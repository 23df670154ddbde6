/*
 * Defines the first two steps of the scene loader. LoadScene waits until the global scene manager
 * reports loading done and then moves on. SelectSceneSequence shows a grid of scene names; once
 * one is clicked, it returns a sequence that loads that scene, wrapped in the back-button
 * decorator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MJM;
using MJM.Sequence;
using UnityEngine;
using TestScene.SceneLoader.Internal;
using Object = UnityEngine.Object;

namespace TestScene.SceneLoader
{
    class LoadScene : SequenceBase<SceneLoaderSequenceManager>
    {
        public LoadScene(SceneLoaderSequenceManager parent) : base(parent)
        {
        }

        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            return new SelectSceneSequence(parent);
        }

        public override bool IsFinish()
        {
            return GlobalSceneManager.IsLoaded;
        }

        public override void OnEntry()
        {
            base.OnEntry();
        }
    }

    // ==============================
    // シーン選択画面
    // ==============================
    class SelectSceneSequence : SequenceBase<SceneLoaderSequenceManager>
    {
        private SequenceBase<SceneLoaderSequenceManager> next;

        public SelectSceneSequence(SceneLoaderSequenceManager parent) : base(parent)
        {
        }

        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnGUI()
        {
            base.OnGUI();

            var rect = default(Rect);
            var offset = 10;
            rect.x = offset;
            rect.y = 50;
            rect.width = Screen.width - offset * 2;
            rect.height = Screen.height - 124;
            // Boot, Global and Matching are removed from the choices, so only the remaining
            // SceneName members become buttons, four per row.
            var strings = Enum.GetNames(typeof(SceneName)).ToList();
            strings.Remove(SceneName.Boot.ToString());
            strings.Remove(SceneName.Global.ToString());
            strings.Remove(SceneName.Matching.ToString());

            // Passing -1 draws no button as selected. The grid returns the clicked button's index
            // only in the pass where a click happens.
            var index = -1;
            index = GUI.SelectionGrid(rect, index, strings.ToArray(), 4);
            if (index != -1)
            {
                // Setting next makes IsFinish true, and CreateNextSequence hands on the same
                // instance.
                next = createSequence((SceneName)Enum.Parse(typeof(SceneName), strings[index]));
            }
        }

        private SequenceBase<SceneLoaderSequenceManager> createSequence(SceneName name)
        {
            switch (name)
            {
                case SceneName.Login:
                    return new BackButtonDecorator(new LoadLoginSceneSequence(parent), parent);
                case SceneName.Regist:
                    return new BackButtonDecorator(new LoadRegistSceneSequence(parent), parent);
                case SceneName.Menu:
                    return new BackButtonDecorator(new LoadMenuSceneSequence(parent), parent);
                case SceneName.Matching:
                    return new BackButtonDecorator(new LoadMatchingSceneSequence(parent), parent);
                case SceneName.Game:
                    return new BackButtonDecorator(new LoadGameSceneSequence(parent), parent);
                case SceneName.Result:
                    return new BackButtonDecorator(new LoadResultSceneSequence(parent), parent);
                // The four casino scenes share one sequence type, which receives the scene name.
                case SceneName.TimeToSpinDouble:
                case SceneName.TimeToSpinWild:
                case SceneName.JokersDouble:
                case SceneName.JokersWild:
                    return new BackButtonDecorator(new LoadCasinoSceneSequence(name, parent), parent);
                case SceneName.Global:
                    return new SelectSceneSequence(parent);
                // Any SceneName offered in the grid without a case here throws
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
