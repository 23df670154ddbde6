/*
 * Declares the link between an editable field and a keyboard. IRewritable supplies the target
 * text, a keyboard type and a secure flag. IKeyboard begins editing against one IRewritable,
 * updates, ends, and exposes Text and IsActive. KeyboardType starts at Default = 0.
 */
using UnityEngine;

namespace KeyboardWrapperLib
{
    public interface IRewritable
    {
        string WriteTargetText { get; set; }
        KeyboardType TargetKeyboardType { get; }
        bool Secure { get; }
    }

    /// <summary>
    /// iOSサポート種類
    /// </summary>
    public enum KeyboardType
    {
        Default = 0,
        ASCIICapable,
        NumbersAndPunctuation,
        URL,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress
    }

    interface IKeyboard
    {
        void Begin(IRewritable writable);
        void End();
        void Update();
        string Text { get; set; }
        bool IsActive { get; }
    }
}
