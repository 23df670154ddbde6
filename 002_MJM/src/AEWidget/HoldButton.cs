/*
 * Shows a touchable AE button that plays the composition's loop marker while idle and switches to
 * the push marker segment while it is held. The constructor loads the composition and builds two
 * marker states on the player. It then wires three transitions into the base state machine: a
 * press moves loop to push and raises OnPush, and a release or sliding off moves push back to loop
 * and raises OnUp. Both states use Loop wrap mode, so the push segment repeats for as long as the
 * touch lasts. Dispose frees the composition after the base class has released its own resources.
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
    /// ループアニメ中にユーザからの入力の有無にかかわらず常にループするボタン
    /// </summary>
    /// <seealso cref="AEWidget.TouchableBase"/>
    public class HoldButton : TouchableBase
    {
        /// <summary>AEデータのファイルセット</summary>
        private AEAuthFileSet fileAsset = null;

        /// <summary>アニメーションデータ</summary>
        private AE.IComposition comp = null;
        
        /// <summary>ループ状態</summary>
        private STMInterface loopState = null;
        
        /// <summary>ユーザから入力がなされている状態</summary>
        private STMInterface pushState = null;

        /// <summary> コンポジションを取得</summary>
        public AE.IComposition Composition
        {
            get
            {
                // Returns null once Dispose has run, because Dispose clears the field.
                return comp;
            }
        }

        #region event
        /// <summary>
        /// ユーザが押したときに呼ばれる。
        /// </summary>
        /// <remarks>ループが選択できない状態でも呼ばれる</remarks>
        public EventHandlerObject OnPush = new EventHandlerObject();
        /// <summary>
        /// ユーザが押した状態後、離した時に呼ばれる。
        /// </summary>
        /// <remarks>ループが選択できない状態でも呼ばれる</remarks>
        public EventHandlerObject OnUp = new EventHandlerObject();
        #endregion

        /// <summary> マーカ名 ループ状態 </summary>
        protected virtual string LoopMarkerName
        {
            get
            {
                // A subclass may override this to pick another marker, but the value is read only
                // once, in the constructor, when the loop state is built.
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

        /// <summary>
        /// 処理を破棄する。
        /// </summary>
        public override void Dispose()
        {
            // The base is released first; the composition is then disposed and nulled, so a second
            // Dispose call skips it.
            base.Dispose();
            if (this.comp != null)
            {
                this.comp.Dispose();
                this.comp = null;
            }
        }
        
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <remarks>ボタンオブジェクトを表示状態で生成します。</remarks>
        /// <param name="authName">オーサリングファイル名</param>
        /// <param name="compName">コンポジション名</param>
        /// <param name="screen">所属するAEスクリーンインデックス</param>
        /// <param name="priority">描画優先順位</param>
        public HoldButton(string authName, string compName, int priority, AEU.AEScreens screen)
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
        public HoldButton(AEAuthFileSet authFile, string compName, int priority, AEAuthScreenManager screen) : base(authFile.name + "/" + compName, priority, screen)
        {
            this.fileAsset = authFile;
            // The composition must exist before the marker states below are built, because each
            // state is given it.
            this.comp = AEU.FileManager.LoadComposition(fileAsset, compName);
            // The base constructor also receives priority; it is assigned again here on the sprite
            // item.
            this.aeItem.priority = priority;

            this.loopState = new State.MarkerAuthState(this.aePlayer, this.comp, LoopMarkerName, true, true, 
                                                       AEU.WrapMode.Loop, AEU.PlayState.Playing);
            // The push state uses Loop wrap mode like the idle state, so a long press keeps
            // replaying the push segment rather than stopping at its last frame.
            this.pushState = new State.MarkerAuthState(this.aePlayer, this.comp, PushMarkerName, true, true, 
                                                       AEU.WrapMode.Loop, AEU.PlayState.Playing);
            
            // This is the only transition out of loopState, so a press is recognised only while
            // idle; a second MouseOnDown during push finds no matching transition.
            AddTransition(loopState, Command.MouseOnDown, pushState, (System.Object sender) => {
                this._onPush(sender);
            });

            // Releasing inside the button returns to the idle loop and raises OnUp.
            AddTransition(pushState, Command.MouseUp, loopState, (System.Object sender) => {
                this._onUp(sender);
            });
            // Sliding off the button is treated exactly like a release, so OnUp fires in both
            // cases and listeners cannot tell them apart.
            AddTransition(pushState, Command.MouseExited, loopState, (System.Object sender) => {
                this._onUp(sender);
            });

            // The transitions are all registered before the first state is entered.
            SetState(loopState);
            // Centres the anchor on the content; for example, a 200 by 80 content size gives an
            // anchor of (100, 40).
            this.aeItem.anchorPoint  = new Vector3(this.aeItem.contentSize.x * 0.5f, this.aeItem.contentSize.y * 0.5f);
            // Runs last, after the anchor has moved, so the touch area is refreshed against the
            // final anchor.
            touchArea.AreaUpdate();
        }

        /// <summary>
        /// ユーザが押したときに呼ばれる
        /// </summary>
        /// <param name="sender">送信者</param>
        private void _onPush(object sender)
        {
            // Listeners receive the button itself, not the sender passed in by the state machine.
            this.OnPush.Exec(this);            
        }
        
        /// <summary>
        /// ユーザが離したときに呼ばれる
        /// </summary>
        /// <param name="sender">送信者</param>
        private void _onUp(object sender)
        {
            // Raised both for a release and for a slide-off.
            this.OnUp.Exec(this);
        }
    }
}
