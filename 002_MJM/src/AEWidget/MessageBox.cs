/*
 * Shows a text label on an optionally textured, touchable rectangle sized to fit the text plus
 * margins. The constructor builds the label and window, parents the label under the window, and
 * sets priority before calling pack. pack is the one place that recomputes the window size from
 * the current label size and margins, re-centres the anchors and positions the label. Every
 * margin, text and style setter calls it, so any of them undoes a size set through Width or
 * Height. IAEWidget members forward to the window, except Priority, which also places the label
 * one step above the window's value.
 */
using System;

using AEU = DraveBex;
using UnityEngine;

namespace AEWidget
{
    /// <summary>
    /// メッセージを表示するだけのクラス。
    /// </summary>
    public class MessageBox : IAEWidget, IDisposable
    {
        #region Member variable
        /// <summary> 表示領域 </summary>
        private TexturedTouchableRect window;

        /// <summary> テキストラベル </summary>
        private TextLabel textLabel;
        
        /// <summary>余白</summary>
        private RectOffset margin = new RectOffset(){ left = 10, right = 10, top = 10, bottom = 10 };

        /// <summary>破棄されているかどうかのフラグ</summary>
        private bool isDisposed;
        #endregion

        #region Constructor
        /// <summary>
        /// 文字を表示するメッセージボックスを生成する。
        /// </summary>
        /// <param name="text">表示するテキスト</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="skin">メッセージボックスのスキン、引数を指定しなかった場合スキン無しで生成される。</param>
        /// <param name="aeManager">属するAEマネージャ</param>
        public MessageBox(string text, int fontSize, Texture skin, AEAuthScreenManager aeManager)
        {
            // The label is created first because the window size below is derived from its
            // measured width and height.
            this.textLabel = new TextLabel(text, fontSize, aeManager);
            this.textLabel.Alignment = TextAlignment.Center;

            // For example, a 120 by 30 label with 10 on each side gives a 140 by 50 window.
            int width = (int)textLabel.Width + margin.left + margin.right;
            int height = (int)textLabel.Height + margin.top + margin.bottom;

            // The text is also passed as the rectangle's name, and priority 0 is a placeholder
            // that the Priority setter overwrites below.
            this.window = new TexturedTouchableRect(text, width, height, 
                                                    0,
                                                    aeManager,
                                                    skin);
            // Ceil keeps the anchor on a whole pixel for odd widths: 141 gives 71.
            window.aeItem.anchorPoint = new Vector3(Mathf.Ceil(width * 0.5f), 0, 0);
            // Parenting the label makes it follow the window's transform.
            this.textLabel.transform.parent = this.window.transform;

            // Needs both the window and the label to exist, because the setter writes to both.
            Priority = 0;            
            // Recomputes size and positions using the same margins, and places the label relative
            // to the window.
            pack();
        }
        
        /// <summary>
        /// 文字を表示するメッセージボックスを生成する。
        /// </summary>
        /// <param name="text">表示するテキスト</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="skin">メッセージボックスのスキン、引数を指定しなかった場合スキン無しで生成される。</param>
        /// <param name="screen">属するスクリーン</param>
        public MessageBox(string text, int fontSize, Texture skin, AEU.AEScreens screen) : this(text, fontSize, skin, AEU.AEFunctions.GetAEManager(screen)) {}

        /// <summary>
        /// 文字を表示するメッセージボックスを生成する。
        /// </summary>
        /// <param name="text">表示するテキスト</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <param name="skin">メッセージボックスのスキン、引数を指定しなかった場合スキン無しで生成される。</param>
        public MessageBox(string text, int fontSize, Texture skin) : this(text, fontSize, skin, AEU.AEScreens.User){}
        
        /// <summary>
        /// 文字を表示するメッセージボックスを生成する。
        /// </summary>
        /// <param name="text">表示するテキスト</param>
        /// <param name="fontSize">フォントサイズ</param>
        public MessageBox(string text, int fontSize): this(text, fontSize, null){}
        #endregion

        #region IAEWidget member
        /// <summary>
        /// 表示オブジェクト名
        /// </summary>
        public string name
        {
            get{ return this.window.gameObject.name; }
            // Renames only the window's game object; the label keeps its own name.
            set{ this.window.gameObject.name = value; }
        }

        /// <summary>
        /// 破棄されているかどうかの確認
        /// </summary>
        /// <value><c>true</c> 破棄されている； otherwise, <c>false</c>.</value>
        public bool IsDisposed{
            get{ return isDisposed;}
        }
        
        /// <summary>
        /// オブジェクトが表示されているかどうかを取得・設定する。
        /// </summary>
        public bool Visible
        {
            get{ return this.window.Visible; }
            set{ this.window.Visible = value; }
        }

        /// <summary>
        /// 表示優先順位。低い方が上に表示される。
        /// </summary>
        public int Priority
        {
            get{ return this.window.aeItem.priority; }
            set{ 
                // The window takes the value and the label takes value + 1, so 5 gives the label
                // 6, keeping their order fixed whatever value is set.
                this.window.aeItem.priority = value;
                this.textLabel.aeItem.priority = value + 1;
            }
        }

        /// <summary>
        /// 表示オブジェクトのゲームオブジェクト
        /// </summary>
        public GameObject gameObject
        {
            get{ return this.window.gameObject; }
        }
        
        /// <summary>
        /// 表示オブジェクトのトランスフォーム
        /// </summary>
        public Transform transform
        {
            get{ return this.window.transform; }
        }
            
        /// <summary>
        /// 表示オブジェクトの実体
        /// </summary>
        public AEU.SpriteBase aeItem
        {
            get{ return this.window.aeItem; }
        }
                
        /// <summary>
        /// タッチの有効フラグ
        /// </summary>
        /// <remarks>falseの場合、touchableではなくなる。</remarks>
        public bool IsTouchable
        {
            get{ return window.IsTouchable; }
            set{ window.IsTouchable = value; }
        }

        /// <summary>
        /// タッチをスルーさせるかどうかのフラグ。
        /// </summary>
        /// <remarks>tureの場合、下にあるオブジェクトにタッチ通過する。</remarks>
        public bool IsPassThrough
        {
            get{ return window.IsPassThrough; }
            set{ window.IsPassThrough = value; }
        }
        #endregion

        #region Public member
        /// <summary>
        /// 四辺のマージンを設定。
        /// </summary>
        public int Margin
        {
            get{ return margin.left; }
            // All four sides take the same value, and the getter reports only the left side.
            set{ margin.left = margin.right = margin.top = margin.bottom = value; pack(); }
        }

        /// <summary>
        /// 左辺のマージンを設定
        /// </summary>
        public int MarginLeft
        {
            get{ return margin.left; }
            set{ margin.left = value; pack(); }
        }

        /// <summary>
        /// 右辺のマージンを設定
        /// </summary>
        public int MarginRight
        {
            get{ return margin.right; }
            set{ margin.right = value; pack(); }
        }

        /// <summary>
        /// 上辺のマージンを設定
        /// </summary>
        public int MarginTop
        {
            get{ return margin.top; }
            set{ margin.top = value; pack(); }
        }

        /// <summary>
        /// 下辺のマージンを設定
        /// </summary>
        public int MarginBottom
        {
            get{ return margin.bottom; }
            set{ margin.bottom = value; pack(); }
        }
        
        /// <summary>
        /// 文字の設定
        /// </summary>
        public string Text
        {
            get{ return textLabel.Text; }
            // Changing text changes the label size, so pack runs again to resize the window.
            set{ textLabel.Text = value; pack(); }
        }

        /// <summary>
        /// ウィンドウの影響を受けない文字のステータスつまりフォントの描画方式、陰影付け、縁取りを設定
        /// </summary>
        public FontRender.FontRenderStyle Style
        {
            get{ return textLabel.Style; }
            // Style affects the rendered text size, hence the pack.
            set{ textLabel.Style = value; pack(); }
        }
        
        /// <summary>
        /// 画面をタッチされたときに呼ばれるイベントリスナ。
        /// </summary>
        public EventHandlerObject OnDown
        {
            get{ return this.window.OnDown; }
            // Assigning replaces the window's handler object rather than adding a listener.
            set{ this.window.OnDown = value; }
        }
        
        /// <summary> 表示サイズの幅 </summary>
        public float Width{
            get{ return window.Width; }
            // Not followed by pack; the next margin, text or style change recomputes the size from
            // the label and discards this value.
            set{ window.Width = value; }
        }

        /// <summary> 表示サイズの高さ </summary>
        public float Height{
            get{ return window.Height; }
            set{ window.Height = value; }
        }
        #endregion

        #region Public method
        /// <summary>
        /// 処理を破棄する。
        /// </summary>
        public virtual void Dispose()
        {
            // Makes repeated Dispose calls harmless; after the first, the flag is already true.
            if(isDisposed){
                return;
            }
            // The window is released before the label, although the label is parented under it.
            this.window.Dispose();
            this.textLabel.Dispose();
            isDisposed = true;
        }
        #endregion

        #region Private method
        /// <summary>
        /// メッセージボックスのサイズとテキストの位置の最適化を行う
        /// </summary>
        protected virtual void pack()
        {
            // The label size is truncated to int before margins are added, so a 120.7 wide label
            // with 10 and 10 gives 140.
            window.Width = (int)textLabel.Width + margin.left + margin.right;
            window.Height = (int)textLabel.Height + margin.top + margin.bottom;
                     
            // Ceil keeps the window anchor on a whole pixel.
            window.aeItem.anchorPoint = new Vector3(Mathf.Ceil(window.Width * 0.5f), 0, 0);
            textLabel.aeItem.anchorPoint = new Vector3(textLabel.Width * 0.5f, 0, 0);
            // The label's anchor sits at its horizontal centre; this offset places its left edge
            // margin.left in from the window's left. With window 140, left 10 and label 120: x =
            // -(70 - 10 - 60) = 0, and y = -10.
            textLabel.transform.localPosition = new Vector3(-(window.Width * 0.5f - margin.left - textLabel.Width * 0.5f), -MarginTop, 0);
        }
        #endregion
    }
}
