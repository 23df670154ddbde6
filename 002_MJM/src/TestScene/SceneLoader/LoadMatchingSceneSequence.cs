/*
 * Scene-loader step that loads the common file sets, shows a login panel, and then lets the user
 * pick a game mode from a button grid before loading the matching scene. OnGUI drives the choice:
 * once the panel finishes, it draws one button per GameMode name. A click stores the mode, sets
 * network use, sets up the rule, and sets isFinish when play may proceed. IsFinish also waits for
 * the common file sets and, when the stored mode is multiplayer, for the GAME_ONLINE file set.
 */
using DraveBex.FileSets;
using MJM;
using MJM.Network;
using MJM.Sequence;
using TestScene.SceneLoader.Internal;
using UnityEngine;

namespace TestScene.SceneLoader
{

    //================================================================================
    // <summary>
	// ロード
    /// </summary>
    //================================================================================
    internal class LoadMatchingSceneSequence : BackableSequence<SceneLoaderSequenceManager>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent"></param>
        public LoadMatchingSceneSequence(SceneLoaderSequenceManager parent)
            : base(parent)
        {
        }

        /// <summary>
        /// 次のシーケンス作成。
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<SceneLoaderSequenceManager> CreateNextSequence()
        {
            return new LoadLevelSequence<SceneLoaderSequenceManager>(SceneName.Matching, this.parent);
        }

        /// <summary>
        /// 前のシーケンス作成。
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<SceneLoaderSequenceManager> CreatePreviousSequence()
        {
            return new SelectSceneSequence(this.parent);
        }

        /// <summary>
        /// 処理が終了したかどうか。
        /// trueにしない限り、次のシーケンスに行かないので注意すること
        /// </summary>
        /// <returns></returns>
        public override bool IsFinish()
        {
            // In multiplayer the step holds until GAME_ONLINE has loaded, even if isFinish is
            // already set.
            if (MJM.GameModeUtil.IsMultiPlay())
            {
                // 取得が終わっていない
                if (!DraveBex.FileSets.MENU.GAME_ONLINE.IsLoaded)
                {
                    return false;
                }
            }

            // Both the mode choice and the common file sets are needed to advance.
            return isFinish && CommonFileSets.IsLoaded();
        }

        /// <summary>
        /// 入ったら。
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            // Loading starts on entry; IsFinish polls CommonFileSets.IsLoaded every frame.
            CommonFileSets.Load();

            this.loginPannel = new SceneLoaderLoginPannel();
        }

        /// <summary>
        /// 出るときに。
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            this.loginPannel.Dispose();
        }

        /// <summary>
        /// 毎フレームやりたい処理を記述する
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();

            if (!this.loginPannel.IsFinish)
            {
                this.loginPannel.OnGUI();
            }
            else
            {
                // Each enum name becomes one button, and the clicked index is cast straight back
                // to GameMode below, so index and value only match when the enum values run 0, 1,
                // 2 in declaration order.
                string[] names = System.Enum.GetNames(typeof(GameMode));
                int ret = -1;

                Rect r = new Rect();
                {
                    float x = 0f;
                    float y = 40f;
                    float width = Screen.width;
                    // The grid spans the full width from y=40 and is 104 pixels shorter than the
                    // screen; on a 1080-high screen it is 976 high.
                    float height = Screen.height - 104f;

                    r.x = x;
                    r.y = y;
                    r.width = width;
                    r.height = height;
                }
                // Passing -1 highlights no button; SelectionGrid returns the clicked index in this
                // pass, or -1 again if nothing was clicked, with four buttons per row.
                ret = GUI.SelectionGrid(r, ret, names, 4);

                if (ret != -1)
                {
                    // For example, the first button returns 0, which maps to the GameMode whose
                    // value is 0.
                    var mode = (GameMode)ret;

                    MJM.UserDataManager.SetData(MJM.UserDataType.GameMode, mode);

                    // ネットワーク有り無しをセットしておく。
                    BribeVex.SpAPI.SetVsNetwork(GameModeUtil.IsMultiPlay(mode));

                    // Offline multiplayer leaves isFinish false, so the step cannot advance until
                    // another mode is chosen.
                    if (GameModeUtil.IsMultiPlay(mode))
                    {
                        if (this.loginPannel.IsOffline)
                        {
                            // オフラインならそのまま。
                        }
                        else
                        {
                            // 【フェイク】
                            DraveBex.FileSets.MENU.GAME_ONLINE.Load(true);

                            // オンラインなので、ゲーム配信台帳が配信されたあとなら次へ進む
                            isFinish = true;
                        }
                    }
                    else
                    {
                        // マルチプレイ時以外なら進む
                        isFinish = true;
                    }

                    // ルールセットアップ
                    Game.Rule.SetRule();
                }
            }

            // Once a mode has set isFinish, this notice is drawn every frame until the step ends.
            if (isFinish)
            {
                GUILayout.Box("GAME_ONLINEが配信された状態でないと先に進めません");
            }
        }

        /// <summary>
        /// Only authOK matters here; success, status code and the other values are ignored.
        /// </summary>
        private void onReceive(bool success, System.Net.HttpStatusCode statusCode, bool authOK, string playSerial, int serverTime, int randID)
        {
            if (authOK)
            {
                this.isFinish = true;
            }
        }

        #region Fields

        private SceneLoaderLoginPannel loginPannel;
        private bool isFinish = false;
        
        #endregion
    }//class
}//namespace
