/*
 * Draws one line of text with IMGUI at a position given in a 960x640 reference layout, scaled to
 * the screen size. The Set methods store the text, plus an optional position and font size, and
 * OnGUI draws it when called from a Unity OnGUI callback each frame. FlashFlag only colors the
 * text red.
 */
using UnityEngine;


namespace MJM.SequenceAuthController
{
    /// <summary>
    /// 演出中にデバッグ表示用のクラスです。
    /// </summary>
    class TempDisp
    {
        /// <summary>
        /// 点滅有効
        /// </summary>
        public bool FlashFlag
        {
            get;
            set;
        }

        string message = string.Empty;
        Vector2 pos = new Vector2(0.0f, 0.0f);
        int fontSize = 64;

        public TempDisp()
        {
        }

        public void SetNum(int num, Vector2? pos = null, int fontSize = -1)
        {
            string message = num.ToString();
            this.SetMessage(message, pos, fontSize);
        }

        public void SetWater(int water, Vector2? pos = null, int fontSize = -1)
        {
            // The converted value is printed with four decimals; for example, 1.5 shows as
            // "1.5000".
            string message = string.Format("{0:F4}", Result.HighDaniEvent.ConvGenWater(water));
            this.SetMessage(message, pos, fontSize); ;
        }

        public void SetMessage(string message, Vector2? pos = null, int fontSize = -1)
        {
            this.message = message;

            // A font size of zero or less, such as the default -1, keeps the current size; a null
            // position keeps the current position.
            if (fontSize > 0)
            {
                this.fontSize = fontSize;
            }

            if (pos != null)
            {
                this.pos = (Vector2)pos;
            }
        }

        public void OnGUI()
        {
            // A new style is built on each call, copied from the skin's label style.
            GUIStyle style = new GUIStyle(GUI.skin.label);
            style.fontSize = this.fontSize;
            style.fontStyle = FontStyle.Bold;

            if (this.FlashFlag)
            {
                style.normal.textColor = Color.red;
            }

            Vector2 size = style.CalcSize(new GUIContent(message));
            // Only the position scales with the screen. For example, (480, 320) on a 1920x1080
            // screen lands at (960, 540); the size is the unscaled text size.
            Rect v = new Rect(pos.x / 960 * Screen.width, pos.y / 640 * Screen.height, size.x, size.y);
            // An empty message draws nothing, and the default message is empty until a Set method
            // is called.
            if (message != string.Empty)
            {
                GUI.Label(v, message, style);
            }
        }
    }
}
