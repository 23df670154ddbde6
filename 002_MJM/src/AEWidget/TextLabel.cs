/*
 * Creates a text layer on the given screen manager, white at the given font size, and exposes its
 * text, font size, alignment and measured size through the base's aeItem and Style.
 */
using AE;
using DraveBex;
using AEWidget;
using AEWidget.Impl;
using UnityEngine;

namespace AEWidget {
    /// <summary>
    /// 文字レイヤーをUnity上に構築する
    /// </summary>
    public class TextLabel : TextLabelBase {

        /// <summary>
        /// The base gets an empty name. Colour and size are set before Text, so the text is applied
        /// with the final style.
        /// </summary>
        public TextLabel(string text, int fontSize, AEAuthScreenManager aeManager) :base(string.Empty, aeManager){
            Style.FontColor = Color.white;
            Style.FontSize = fontSize;
            Text = text;
        }
        public TextLabel(string text, int fontSize, AEScreens aeScreen = AEScreens.User) :this( text, fontSize, AEFunctions.GetAEManager(aeScreen)){ }

        /// <summary>
        /// 表示するテキスト文字列
        /// </summary>
        public string Text {
            get { return aeItem.Text; }
            set { aeItem.Text = value; }
        }

        /// <summary>
        /// フォントサイズ
        /// </summary>
        public int FontSize {
            get { return Style.FontSize; }
            set { Style.FontSize = value; }
        }

        public UnityEngine.TextAlignment Alignment {
            get { return aeWdigetCore.aeItem.Alignment;}
            set { aeWdigetCore.aeItem.Alignment = value; }
        }
        /// <summary>
        /// Width and Height read contentSize, so they reflect the current text and font.
        /// </summary>
        public float Width { get { return aeWdigetCore.aeItem.contentSize.x; } }
        public float Height { get { return aeWdigetCore.aeItem.contentSize.y; } }
    }
}
