/*
 * Shows a non-touchable text badge: a fixed texture sized to the text plus margins, whose anchor
 * can be placed at any of nine pivot positions. The constructor loads the texture from Resources,
 * builds a 24-point label and a textured window, parents the label under it and calls pack. pack
 * resizes the window from the label, turns the pivot into fractional anchor offsets through
 * getAnchorOffset and positions the label accordingly. Margin, text, style and pivot setters all
 * call pack again, while Width and Height write straight to the window.
 */
using System;

using AEU = DraveBex;
using UnityEngine;

namespace AEWidget
{
    /// <summary>
    /// A E W i d g e t . N e w A r r i v a l s
    /// </summary>
    public class NewArrivals : IAEWidget, IDisposable
    {
        #region Member variable
        /// <summary> ノーティフィケーションのピボット値 </summary>
        private AEU.LayoutPivot pivot;        
        
        /// <summary> 表示領域 </summary>
        private TexturedRect window;

        /// <summary> テキストラベル </summary>
        private TextLabel textLabel;
        
        /// <summary>余白</summary>
        private RectOffset margin = new RectOffset(){ left = 6, right = 6, top = 0, bottom = 0 };

        /// <summary>破棄されているかどうかのフラグ</summary>
        private bool isDisposed;
        #endregion

        #region Constructor
        /// <summary>
        /// メッセージボックスのコンストラクタ
        /// </summary>
        /// <param name="text">表示するテキスト</param>
        /// <param name="priority">優先順位</param>
        /// <param name="aeManager">属するAEマネージャ</param>
        public NewArrivals(string text, int priority, AEAuthScreenManager aeManager)
        {
            // Loaded at runtime from the Resources folder with a fixed path, so the asset must
            // exist there under that name.
            Texture skin = Resources.Load("ChipTexture/NEW_ARRIVALS", typeof(Texture)) as Texture;

            // The font size is fixed at 24 here and also enters pack's vertical offset through
            // FontSize.
            this.textLabel = new TextLabel(text, 24, aeManager);
            this.textLabel.Alignment = TextAlignment.Center;

            // For example, a 50 by 24 label gives a 62 by 24 window with the default margins.
            int width  = (int)textLabel.Width + margin.left + margin.right;
            int height = (int)textLabel.Height + margin.top + margin.bottom;

            this.window = new TexturedRect(width, height, aeManager, skin);
            // A provisional centred anchor that pack overwrites on the next line but two, using
            // the pivot.
            window.aeItem.anchorPoint = new Vector3(Mathf.Ceil(width * 0.5f), 0, 0);
            this.textLabel.transform.parent = this.window.transform;

            // Must follow creation of both window and label, since the setter writes to each.
            Priority = priority;
            pack();
        }
        #endregion

        #region IAEWidget member
        /// <summary>
        /// 表示オブジェクト名
        /// </summary>
        public string name
        {
            get{ return this.window.gameObject.name; }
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
            // The label is always one above the window's value, so 3 gives the label 4.
            set{ 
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
            // Always false and has no setter, so the badge cannot be made touchable through this
            // wrapper.
            get{ return false; }
        }

        /// <summary>
        /// タッチをスルーさせるかどうかのフラグ。
        /// </summary>
        /// <remarks>tureの場合、下にあるオブジェクトにタッチ通過する。</remarks>
        public bool IsPassThrough
        {
            // Always true, so touches are always reported as passing through to objects
            // underneath.
            get{ return true; }
        }
        #endregion

        #region Public member
        /// <summary>
        /// ノーティフィケーションのサイズを自動更新する
        /// </summary>
        public AEU.LayoutPivot Pivot{
            // Assigning a pivot re-runs pack so the anchor moves at once.
            get{ return pivot;}
            set{
                pivot = value;
                pack();
            }
        }
        
        /// <summary>
        /// 四辺のマージンを設定。
        /// </summary>
        public int Margin
        {
            get{ return margin.left; }
            // Sets all four sides, overwriting the zero top and bottom defaults; the getter
            // reports only the left side.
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
            // New text resizes the label, so pack recomputes the window.
            set{ textLabel.Text = value; pack(); }
        }

        /// <summary>
        /// ウィンドウの影響を受けない文字のステータスつまりフォントの描画方式、陰影付け、縁取りを設定
        /// </summary>
        public FontRender.FontRenderStyle Style
        {
            get{ return textLabel.Style; }
            set{ textLabel.Style = value; pack(); }
        }
        
        /// <summary> 表示サイズの幅 </summary>
        public float Width{
            get{ return window.Width; }
            // Not followed by pack; the next setter that calls pack recomputes the size from the
            // label.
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
            // Only the first call releases anything.
            if(isDisposed){
                return;
            }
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
            // The label size is truncated to int before the margins are added.
            window.Width  = (int)textLabel.Width + margin.left + margin.right;
            window.Height = (int)textLabel.Height + margin.top + margin.bottom;

            // Fractions of the window size, from 0 to 1 on each axis, as chosen by the pivot.
            Vector2 offset = getAnchorOffset();
            
            // With a 62 wide window and MiddleCenter, posx is Ceil(31) = 31; Ceil rounds odd
            // halves up to a whole pixel.
            float posx = Mathf.Ceil(window.Width * offset.x);
            float posy = Mathf.Ceil(window.Height * offset.y);

            // The window anchor is moved to the pivot point inside the window.
            window.aeItem.anchorPoint      = new Vector3(posx, posy, 0);
            // The label is shifted so its left edge lands margin.left from the window's left: with
            // posx 31, left 6 and label 50, x is -Ceil(31 - 6 - 25) = 0. The y offset with posy
            // 12, FontSize 24 and top 0 is Ceil(-12) = -12.
            textLabel.transform.localPosition = new Vector3(-Mathf.Ceil(posx - margin.left - textLabel.Width * 0.5f), Mathf.Ceil(posy - textLabel.FontSize + margin.top), 0);
        }

        /// <summary>
        /// ピボットに適合するアンカー値を切り出す
        /// </summary>
        /// <returns></returns>
        protected Vector2 getAnchorOffset()
        {
            // The first word of each pivot name selects y: Top gives 0, Middle 0.5 and Bottom 1.
            // The second word selects x: Left gives 0, Center 0.5 and Right 1.
            switch (this.Pivot)
            {
            case AEU.LayoutPivot.TopLeft:
                return new Vector2(0, 0);
            case AEU.LayoutPivot.TopCenter:
                return new Vector2(0.5f, 0);
            case AEU.LayoutPivot.TopRight:
                return new Vector2(1f, 0);
            case AEU.LayoutPivot.MiddleLeft:
                return new Vector2(0, 0.5f);
            case AEU.LayoutPivot.MiddleCenter:
                return new Vector2(0.5f, 0.5f);
            case AEU.LayoutPivot.MiddleRight:
                return new Vector2(1f, 0.5f);
            case AEU.LayoutPivot.BottomLeft:
                return new Vector2(0, 1f);
            case AEU.LayoutPivot.BottomCenter:
                return new Vector2(0.5f, 1f);
            case AEU.LayoutPivot.BottomRight:
                return new Vector2(1f, 1f);
            default:
                // Any pivot value not listed falls back to (0, 0), the same as TopLeft.
                return Vector2.zero;
            }
        }
        #endregion
    }
}
