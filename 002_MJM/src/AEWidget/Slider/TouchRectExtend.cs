/*
 * Extends TexturedTouchableRect with two extra events that re-raise touch-area input. A finger
 * moving while touching raises Down, and a finger lifting or leaving the area raises Released; the
 * touch object is passed on in each case. The constructor also sets ChipBias, and
 * changeExpandTouchArea lets callers replace the touch-area expansion offset.
 */
using TW = TouchWrapper;
using AEU = DraveBex;
using AEW = AEWidget;
using UnityEngine;

namespace AEWidget.Slider
{
    /// <summary>
    /// タッチ可能なレクト。タッチ検出領域サイズ拡張版
    /// </summary>
    /// <seealso cref="AEWidget.TexturedTouchableRect"/>
    internal class TouchRectExtend : AEW.TexturedTouchableRect
    {
        /// <summary> タッチ中の移動時 </summary>
        public EventHandlerObject Down = new EventHandlerObject();
        /// <summary> タッチ終了時 </summary>
        public EventHandlerObject Released = new EventHandlerObject();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="name">オブジェクト名。</param>
        /// <param name="width">横幅サイズ。</param>
        /// <param name="height">高さサイズ。</param>
        /// <param name="priority">描画優先順位。</param>
        /// <param name="aeScreen">所属するAEスクリーンインデックス。</param>
        /// <param name="skin">スキン・テクスチャ(省略可)。</param>
        public TouchRectExtend(string name, int width, int height, int priority, AEU.AEScreens aeScreen = AEU.AEScreens.User, Texture skin = null)
            : base(name, width, height, priority, AEU.AEFunctions.GetAEManager(aeScreen), skin)
        {
            // Down fires on each move of a touching finger, not only at first contact.
            this.touchArea.FingerTouchMoveEventHandler += (object sender, TW.ITouch touch) =>
            {
                Down.Exec(touch);
            };

            // Lifting the finger raises Released.
            this.touchArea.FingerTouchEndEventHandler += (object sender, TW.ITouch touch) =>
            {
                Released.Exec(touch);
            };
            
            // Leaving the area also raises Released, so listeners cannot tell it apart from a
            // lift.
            this.touchArea.FingerTouchExitedEventHandler += (object sender, TW.ITouch touch) =>
            {
                Released.Exec(touch);
            };

            // Set after the handlers are attached.
            ChipBias = 0.46875f;
        }

        /// <summary>
        /// タッチ検出領域のサイズを修正する
        /// </summary>
        /// <remarks>外部から拡張領域を変更したい場合使用してください。</remarks>
        /// <param name="offset">オフセット矩形。</param>
        public void changeExpandTouchArea(RectOffset offset)
        {
            // Replaces the whole offset rather than adding to the current one.
            this.touchArea.ExpandOffset = offset;  
        }
    }
}
