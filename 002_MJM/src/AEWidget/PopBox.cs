/*
 * Shows a MessageBox with a fixed skin and margins that can be shown and hidden with an easing
 * animation. The constructor creates the message box, then an empty game object carrying an
 * AEEasingShow component. It inserts that object between the box and the box's former parent and
 * offsets the box inside it. gameObject, transform and name therefore refer to the easing holder,
 * while Priority, aeItem and Visible go to the message box. Show, Hide, Skip and the position,
 * scale and alpha setters all delegate to the easing component, and Dispose releases the box
 * before destroying the holder.
 */
using System;

using AEU = DraveBex;
using STMInterface = AEWidget.StateMachine.IState;
using State = AEWidget.State;
using UnityEngine;
using TW = TouchWrapper;

namespace AEWidget
{
    /// <summary>
    /// A E W i d g e t . P o p B o x 
    /// </summary>
    internal class PopBox : IAEWidget, IDisposable
    {
        #region Member
        /// <summary>メッセージボックスの実体</summary>
        private MessageBox messageBox;
        
        /// <summary>アンカーオフセット横軸</summary>
        private const float ANCHOR_OFFSET_X = 30f;
        /// <summary>アンカーオフセット縦軸</summary>
        private const float ANCHOR_OFFSET_Y = 8f;

        /// <summary>見えないけど動かすためのゲームオブジェクト</summary>
        private GameObject easeGameObject;
        /// <summary>動作クラス</summary>
        private AEEasingShow ease;
        
        /// <summary>破棄されているかどうかのフラグ</summary>
        private bool isDisposed;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>ポップボックスオブジェクトを生成します。</remarks>
        /// <param name="text">表示するテキスト</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="priority">表示優先順位</param>
        /// <param name="aeManager">属するスクリーンマネージャ</param>
        public PopBox(string text, int fontSize, int priority, AEAuthScreenManager aeManager) 
        {
            // Loaded from Resources by fixed path; the cast gives null if the loaded asset is not
            // a Texture.
            Texture skin = Resources.Load("ChipTexture/POPBOX", typeof(Texture)) as Texture;
            //メッセージボックスを作成する
            this.messageBox = new MessageBox(text, fontSize, skin, aeManager);
            //優先順位を設定
            this.messageBox.Priority = priority;
            //表示テキストのマージンを設定
            this.messageBox.MarginTop = 36;
            // Each margin setter calls the box's pack, so the box is resized four times here and
            // ends up with label size plus 32 in width and plus 72 in height.
            this.messageBox.MarginBottom = 36;
            this.messageBox.MarginLeft = 16;
            this.messageBox.MarginRight = 16;
            //見えないけど動かすためのゲームオブジェクトを作成
            this.easeGameObject = new GameObject("easer:" + text);
            //動作クラスをゲームオブジェクトにアタッチしてアクセスできるようにする
            this.ease = this.easeGameObject.AddComponent<AEEasingShow>();
            //オブジェクトの親子関係を作る
            this.easeGameObject.transform.parent = this.messageBox.transform.parent;
            // The holder takes the box's former parent first, and only then is the box placed
            // under it; reversing the two lines would parent the holder to itself.
            this.messageBox.transform.parent = this.easeGameObject.transform;
            //ポップボックスオブジェクトの位置を内容物がアタッチされたところに設定
            this.messageBox.transform.localPosition = new Vector3(
                                                        this.messageBox.Width/2 - ANCHOR_OFFSET_X,
                                                        this.messageBox.Height - ANCHOR_OFFSET_Y,
                                                        0);
        }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <remarks>ポップボックスオブジェクトを生成します。</remarks>
        /// <param name="text">表示するテキスト</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="priority">表示優先順位</param>
        /// <param name="screen">属するスクリーン</param>
        public PopBox(string text, int fontSize, int priority, AEU.AEScreens screen) : this(text, fontSize, priority, AEU.AEFunctions.GetAEManager(screen))
        {}

        #region IAEWidget member
        /// <summary>
        /// 表示オブジェクト名
        /// </summary>
        public string name
        {
            // Reads and writes the holder's name, not the message box's.
            get{ return gameObject.name; }
            set{ gameObject.name = value; }
        }

        /// <summary>
        /// 破棄されているかどうかの確認
        /// </summary>
        /// <value><c>true</c> 破棄されている； otherwise, <c>false</c>.</value>
        public bool IsDisposed
        {
            get{ return isDisposed;}
        }
        
        /// <summary>
        /// 表示優先順位。低い方が上に表示される。
        /// </summary>
        public int Priority
        {
            get{ return this.messageBox.Priority; }
            // Forwarded to the box, which places its label one above the value.
            set{ this.messageBox.Priority = value; }
        }

        /// <summary>
        /// 表示オブジェクトの実体
        /// </summary>
        public AEU.SpriteBase aeItem
        {
            get{ return this.messageBox.aeItem; }
        }

        /// <summary>
        /// 表示オブジェクトのゲームオブジェクト
        /// </summary>
        public GameObject gameObject
        {
            // Returns the easing holder, so code moving this widget moves the holder together with
            // the box.
            get{ return this.easeGameObject; }
        }
        
        /// <summary>
        /// 表示オブジェクトのトランスフォーム
        /// </summary>
        public Transform transform
        {
            get{ return this.easeGameObject.transform; }
        }
        
        /// <summary>
        /// オブジェクトが表示されているかどうかを取得・設定する。
        /// </summary>
        public bool Visible
        {
            get{ return messageBox.Visible; }
            // Forwarded to the box's visibility, which is separate from the easing component's
            // VisibleState.
            set{ messageBox.Visible = value; }
        }
        #endregion
        
        #region Public member
        /// <summary>
        /// 動作タイプを取得・設定する。
        /// </summary>
        public AETween.TweenType TweenType
        {
            get{ return this.ease.tweenType; }
            // Written straight to the easing component.
            set{ this.ease.tweenType = value; }
        }
        
        /// <summary>
        /// 動作時間を取得・設定する。
        /// </summary>
        public float TweenTime
        {
            get{ return this.ease.tweenTime; }
            set{ this.ease.tweenTime = value; }
        }

        /// <summary>
        /// オブジェクトの表示状態を取得する
        /// </summary>
        public AETween.VisibleState VisibleState
        {
            // Read-only; it changes through Show, Hide and Skip.
            get{ return this.ease.visibleState; }
        }
        #endregion

        #region Public method
        /// <summary>
        /// 処理を破棄する。
        /// </summary>
        public void Dispose()
        {
            // A second call returns at once.
            if (isDisposed)
            {
                return;
            }
            
            // The box is disposed first, while the holder it is parented under still exists.
            if(messageBox!=null){
                messageBox.Dispose();
                messageBox = null;
            }
            if(easeGameObject!=null){
                // The holder is destroyed through Unity's GameObject.Destroy and its field
                // cleared.
                GameObject.Destroy(this.easeGameObject);
                easeGameObject = null;
            }
            
            // The flag is set only after both parts are released.
            isDisposed = true;
        }
    
        /// <summary>
        /// 表示・非表示の場合の位置を指定する。
        /// </summary>
        /// <param name="show">表示制御時の位置</param>
        /// <param name="hide">非表示制御時の位置</param>
        public void SetPostion(Vector3 show, Vector3 hide)
        {
            // Only records the two targets on the easing component; nothing moves until Show or
            // Hide is called.
            this.ease.SetPosition(show, hide);
        }

        /// <summary>
        /// 表示・非表示の場合の大きさを指定する。
        /// </summary>
        /// <param name="show">表示制御時の大きさ</param>
        /// <param name="hide">非表示制御時の大きさ</param>
        public void SetScale(Vector3 show, Vector3 hide)
        {
            // As with position, only the show and hide targets are recorded.
            this.ease.SetScale(show, hide);
        }

        /// <summary>
        /// 表示・非表示の場合のアルファ値を指定する。
        /// </summary>
        /// <param name="show">表示制御時のアルファ値</param>
        /// <param name="hide">非表示制御時のアルファ値</param>
        public void SetAlpha(float show, float hide)
        {
            // The alpha pair is handed to the easing component the same way.
            this.ease.SetAlpha(show, hide);
        }

        /// <summary>
        /// オブジェクトを表示する。
        /// </summary>
        public void Show()
        {
            this.ease.Show();
        }

        /// <summary>
        /// オブジェクトを指定時間のみ表示する。
        /// </summary>
        /// <param name="autoHideSec">表示秒数</param>
        public void Show(float autoHideSec)
        {
            // The seconds value is passed straight to the easing component.
            this.ease.Show(autoHideSec);
        }

        /// <summary>
        /// オブジェクトを非表示にする
        /// </summary>
        public void Hide()
        {
            this.ease.Hide();
        }

        /// <summary>
        /// オブジェクトを動作をスキップして即表示・非表示にする
        /// </summary>
        public void Skip()
        {
            // Passed to the easing component without a target argument.
            this.ease.Skip();
        }
        #endregion
    }
}
