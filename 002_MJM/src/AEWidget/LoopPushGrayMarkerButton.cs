/*
 * Shows a touchable AE button that loops its idle marker, plays a push marker once when pressed,
 * and then holds on a gray (unselectable) marker. The constructor builds loop, push and gray
 * marker states and wires them into the base state machine as loop to push on press, then push to
 * gray when the push segment finishes playing. SetGray and SetLoop jump directly to a state from
 * script, and a composition-marker listener raises OnDisabled when playback reaches a marker whose
 * comment matches the gray marker name. While the push animation plays, the static
 * TouchManager.IsIgnoreTouchesByButton flag is set. It is cleared when the animation ends, on
 * Dispose and in the finalizer.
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
    /// 選択できる状態とできない状態を切り替えるボタン
    /// </summary>
    /// <seealso cref="AEWidget.TouchableBase"/>
    public class LoopPushGrayMarkerButton : TouchableBase
    {
        /// <summary>AEデータのファイルセット</summary>
        private AEAuthFileSet fileAsset = null;
        /// <summary>コンポジション</summary>
        private AE.IComposition comp = null;
        
        /// <summary>選択できない状態</summary>
        private State.MarkerAuthState grayState;
        /// <summary>通常の状態</summary>
        private State.MarkerAuthState loopState;
        
        /// <summary> コンポジションの取得</summary>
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
        /// <summary> マーカ名 選択不可状態 </summary>
        protected virtual string DisableMarkerName
        {
            get
            {
                // This value serves both to build the gray state and to match marker comments in
                // the listener that raises OnDisabled.
                return "GRAY";
            }
        }
        
        /// <summary>
        /// 処理を破棄する。
        /// </summary>
        public override void Dispose()
        {
            // After the base and the composition are released, the shared ignore-touches flag is
            // cleared so that a button disposed during its push animation does not leave touches
            // blocked.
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
        ~LoopPushGrayMarkerButton()
        {
            // Clears the same static flag when the object is collected without Dispose; it resets
            // the flag even if another button set it.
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
        /// 選択不可状態に移行したとき
        /// </summary>
        /// <remarks>
        /// SetGrayメソッドを呼んだときには反応せず、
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
        public LoopPushGrayMarkerButton(string authName, string compName, int priority, AEU.AEScreens screen)
            : this(AEU.FileManager.LoadFileAssets(authName), compName, priority, AEU.AEFunctions.GetAEManager(screen))
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>ボタンオブジェクトを表示状態で生成します。</remarks>
        /// <param name="authFile">オーサリングファイル</param>
        /// <param name="compName">コンポジション名</param>
        /// <param name="screen">所属するAEスクリーンインデックス</param>
        /// <param name="priority">描画優先順位</param>
        public LoopPushGrayMarkerButton(AEAuthFileSet authFile, string compName, int priority, AEAuthScreenManager screen) 
        : base(authFile.name + "/" + compName, priority, screen) 
        {
            this.fileAsset = authFile;
            this.comp = AEU.FileManager.LoadComposition(fileAsset, compName);
            // The sprite priority is set again after the base constructor has received it.
            this.aeItem.priority = priority;
            
            this.loopState = new State.MarkerAuthState(this.aePlayer, comp, LoopMarkerName, true, true, 
                                                       AEU.WrapMode.Loop, AEU.PlayState.Playing);
            // The push state is local because only the transitions refer to it. Once wrap mode
            // lets the segment end, which is what produces the PlayEnd command used below.
            State.MarkerAuthState pushState = new State.MarkerAuthState(this.aePlayer, comp, PushMarkerName, true, true, 
                                                                        AEU.WrapMode.Once, AEU.PlayState.Playing);
            // ClampForever mode keeps the gray state on its segment after playback reaches the
            // end.
            this.grayState = new State.MarkerAuthState(this.aePlayer, comp, DisableMarkerName, true, true, 
                                                       AEU.WrapMode.ClampForever, AEU.PlayState.Playing);
            
            // A press is handled only from the loop state; while gray or mid-push, MouseOnDown has
            // no transition.
            AddTransition(loopState, Command.MouseOnDown, pushState, (System.Object sender) => {
                this.onPush(sender);
            });
            
            // After the push animation the button moves to gray, not back to loop, so each button
            // accepts one press until SetLoop is called.
            AddTransition(pushState, Command.PlayEnd, grayState, (System.Object sender) => {
                this.onPushAnimEnded(sender);
            });

            // Runs for every composition marker the player reports, whatever the current state,
            // and matches on the marker comment rather than on state. The lambda's comp parameter
            // shadows the field within this body.
            this.aePlayer.CompositionMarker += (object sender, AE.IComposition comp, AE.Marker marker) => {
                if (marker.comment == DisableMarkerName)
                {
                    this.onDisabled(sender);
                }
            };

            // The button starts in the loop state after all transitions and the marker listener
            // are in place.
            SetState(loopState);
            // Centres the anchor; a 160 by 60 content gives (80, 30).
            this.aeItem.anchorPoint  = new Vector3(this.aeItem.contentSize.x * 0.5f, this.aeItem.contentSize.y * 0.5f);
            // Called after the anchor change so the touch area uses the final anchor.
            touchArea.AreaUpdate();
        }

        /// <summary>
        /// 選択不可の状態に遷移する。
        /// </summary>
        public void SetGray()
        {
            // Enters gray directly without running the push transition, so OnPush and
            // OnPushAnimEnded do not fire.
            SetState(this.grayState);
        }
        
        /// <summary>
        /// 通常の状態に遷移する。
        /// </summary>
        public void SetLoop()
        {
            // The only route back to the loop state from gray, since no transition leaves
            // grayState.
            SetState(this.loopState);
        }

        /// <summary>
        /// プッシュ時に呼ばれる。
        /// </summary>
        /// <param name="sender">送信者</param>
        protected virtual void onPush(object sender)
        {
            // The flag is set before listeners run, so touches are already ignored while OnPush
            // handlers execute.
            TW.TouchManager.IsIgnoreTouchesByButton = true;
            this.OnPush.Exec(this);
        }

        /// <summary>
        /// プッシュ時のアニメーション終了時の通知時に呼ばれる。
        /// </summary>
        /// <param name="sender">送信者</param>
        protected virtual void onPushAnimEnded(object sender)
        {
            // Listeners run while the flag is still set; it is cleared only after they return.
            this.OnPushAnimEnded.Exec(this);
            TW.TouchManager.IsIgnoreTouchesByButton = false;
        }

        /// <summary>
        /// 選択不可状態になった通知を受けた時に呼ばれる
        /// </summary>
        /// <param name="sender">送信者</param>
        protected virtual void onDisabled(object sender)
        {
            // Overridable hook; the base version only forwards to OnDisabled with this button as
            // the argument.
            this.OnDisabled.Exec(this);
        }
    }
}
