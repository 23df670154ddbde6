/*
 * Shows a touchable AE button with a looping idle marker, a push marker that plays once, and a
 * paused state. The constructor builds three marker states and wires loop to push on press, push
 * back to loop when the push segment ends, and loop to pause or pause to loop through the Disable
 * and Enable commands that Pause and Play send. A composition-marker listener raises OnDisabled
 * only when the matching marker is reached while the machine is in the pause state. As with the
 * other push buttons, TouchManager.IsIgnoreTouchesByButton is set during the push animation and
 * cleared when it ends, on Dispose and in the finalizer.
 */
using System;

using UnityEngine;

using AEU = DraveBex;
using STMInterface = AEWidget.StateMachine.IState;
using State = AEWidget.State;
using TW = TouchWrapper;

namespace AEWidget
{
    /// <summary>
    /// ループ、プッシュに加えてポーズ状態を持つボタン
    /// </summary>
    /// <seealso cref="AEWidget.TouchableBase"/>
    public class LoopPushPauseMarkerButton : TouchableBase
    {
        /// <summary>コンポジション</summary>
        private AE.IComposition comp;

        /// <summary>
        /// コンポジションの取得
        /// </summary>
        /// <value></value>
        public AE.IComposition Composition
        {
            get
            {
                return comp;
            }
        }
        
        /// <summary> マーカ名 ループ状態 </summary>
        protected virtual string LoopMarkerName
        {
            get
            {
                return "LOOP";
            }
        }
        /// <summary> マーカ名 プッシュアニメーション </summary>
        protected virtual string PushMarkerName
        {
            get
            {
                return "PUSH";
            }
        }
        /// <summary> マーカ名 ポーズ状態 </summary>
        protected virtual string DisableMarkerName
        {
            get
            {
                // Returns the same name as LoopMarkerName, so the pause state is built on the loop
                // marker segment and the marker listener matches the loop marker's comment.
                return "LOOP";
            }
        }
        
        /// <summary>
        /// 処理を破棄する。
        /// </summary>
        public override void Dispose()
        {
            // The base is released first, then the composition is disposed once, and the shared
            // flag is reset in case the button is disposed mid-push.
            base.Dispose();
            if (this.comp != null)
            {
                this.comp.Dispose();
                this.comp = null;
            }
            
            TW.TouchManager.IsIgnoreTouchesByButton = false;
        }

        /// <summary>
        /// クリーンアップ処理
        /// </summary>
        ~LoopPushPauseMarkerButton()
        {
            // Reset on collection without Dispose; this overwrites the static flag whatever other
            // buttons have set.
            TW.TouchManager.IsIgnoreTouchesByButton = false;
        }

        #region event管理
        /// <summary>
        /// プッシュ時
        /// </summary>
        /// <remarks>ループ状態ならば、コンポジション終了時に呼ばれる</remarks>
        public EventHandlerObject OnPush = new EventHandlerObject();

        /// <summary>
        /// プッシュアニメーションの終了時
        /// </summary>
        public EventHandlerObject OnPushAnimEnded = new EventHandlerObject();

        /// <summary>
        /// ポーズ状態に移行したとき
        /// </summary>
        /// <remarks>
        /// Pauseメソッドを呼んだときには反応せず、
        /// スクリプトから状態を切り替えたときのみ反応します。
        /// </remarks>
        public EventHandlerObject OnDisabled = new EventHandlerObject();
        #endregion

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <remarks>ボタンオブジェクトを表示状態で生成します。</remarks>
        /// <param name="authName">オーサリングファイル名</param>
        /// <param name="compName">コンポジション名</param>
        /// <param name="screen">所属するAEスクリーンインデックス</param>
        /// <param name="priority">描画優先順位</param>
        public LoopPushPauseMarkerButton(string authName, string compName, int priority, AEU.AEScreens screen)
            : this(AEU.FileManager.LoadFileAssets(authName), compName, priority, AEU.AEFunctions.GetAEManager(screen))
        {
        }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>ボタンオブジェクトを表示状態で生成します。</remarks>
        /// <param name="fileAsset">オーサリングファイル</param>
        /// <param name="compName">コンポジション名</param>
        /// <param name="screen">所属するAEスクリーンインデックス</param>
        /// <param name="priority">描画優先順位</param>
        public LoopPushPauseMarkerButton(AEAuthFileSet fileAsset, string compName, int priority, AEAuthScreenManager screen) : 
            base(fileAsset.name + "/" + compName, priority, screen) 
        {
            // The composition must be loaded before the states that use it are built.
            this.comp = AEU.FileManager.LoadComposition(fileAsset, compName);
            this.aeItem.priority = priority;

            State.MarkerAuthState loopState = new State.MarkerAuthState(this.aePlayer, comp, LoopMarkerName, true, true, 
                                                                         AEU.WrapMode.Loop, AEU.PlayState.Playing);
            // Once mode lets the push segment finish, producing the PlayEnd command used in the
            // second transition.
            State.MarkerAuthState pushState = new State.MarkerAuthState(this.aePlayer, comp, PushMarkerName, true, true, 
                                                                         AEU.WrapMode.Once, AEU.PlayState.Playing);
            // The pause state is created with PlayState.Paused, unlike the other two, so entering
            // it leaves playback stopped.
            State.MarkerAuthState pauseState = new State.MarkerAuthState(this.aePlayer, comp, DisableMarkerName, true, true, 
                                                                         AEU.WrapMode.ClampForever, AEU.PlayState.Paused);
            // A press counts only in the loop state; a paused button or one already mid-push has
            // no MouseOnDown transition.
            AddTransition(loopState, Command.MouseOnDown, pushState, (System.Object sender) => {
                this.onPush(sender);
            });

            // Unlike the gray button, this returns to loop, so the button can be pressed again
            // after each push.
            AddTransition(pushState, Command.PlayEnd, loopState, (System.Object sender) => {
                this.onPushAnimEnded(sender);
            });

            //  ポーズ状態に移行したとき
            this.aePlayer.CompositionMarker += (object sender, AE.IComposition comp, AE.Marker marker) => {
                // Both checks are needed: the marker comment alone also matches while looping,
                // since both names resolve to the same marker here, so the state test limits
                // OnDisabled to the paused case.
                if (marker.comment == DisableMarkerName && this.stateMachine.CurrentState == pauseState)
                {
                    OnDisabled.Exec(this);
                }
            };

            // Disable is accepted only from loop; calling Pause during the push animation finds no
            // transition.
            AddTransition(loopState, Command.Disable, pauseState);
            // Enable is accepted only from pause, so Play while looping or pushing finds no
            // transition.
            AddTransition(pauseState, Command.Enable, loopState);
            
            // Entered after every transition and the marker listener are registered.
            SetState(loopState);
            // Centres the anchor; a 120 by 40 content gives (60, 20).
            this.aeItem.anchorPoint  = new Vector3(this.aeItem.contentSize.x * 0.5f, this.aeItem.contentSize.y * 0.5f);
            // Refreshed after the anchor is set so the touch area matches it.
            touchArea.AreaUpdate();
        }

        /// <summary>
        /// ポーズ状態を解除する。
        /// </summary>
        public void Play()
        {
            // Sends Enable, which moves pause back to loop; in any other state it finds no
            // matching transition.
            Transition(Command.Enable);
        }

        /// <summary>
        /// ポーズ状態に遷移する
        /// </summary>
        public void Pause()
        {
            // Sends Disable, which moves loop to pause; from push or pause it finds no matching
            // transition.
            Transition(Command.Disable);
        }
    
        /// <summary>
        /// プッシュ時の処理
        /// </summary>
        /// <param name="sender">押されたときのイベントオブジェクト</param>
        protected virtual void onPush(object sender)
        {
            // Setting the flag before raising OnPush means listeners already see touches ignored.
            TW.TouchManager.IsIgnoreTouchesByButton = true;
            this.OnPush.Exec(this);
        }

        /// <summary>
        /// プッシュ時のアニメーション終了時の通知時に呼ばれる。
        /// </summary>
        /// <param name="sender">イベントオブジェクト</param>
        protected virtual void onPushAnimEnded(object sender)
        {
            // OnPushAnimEnded listeners run before the flag is cleared.
            this.OnPushAnimEnded.Exec(this);
            TW.TouchManager.IsIgnoreTouchesByButton = false;
        }
    }
}
