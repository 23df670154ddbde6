// Stand-in for the Unity engine: the on-screen keyboard; it shows nothing and takes its text from StandIn.InputFeed.TypeOnKeyboard.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

    public class TouchScreenKeyboard
    {
        /// <summary>The keyboard opened last, which the input feed types on.</summary>
        internal static TouchScreenKeyboard current;
        bool activeValue = true;

        TouchScreenKeyboard(string text) { this.text = text ?? ""; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
        {
            current = new TouchScreenKeyboard(text);
            return current;
        }

        public string text { get; set; }
        public bool active { get { return activeValue; } set { activeValue = value; if (!value && current == this) current = null; } }
        public bool done { get; private set; }
        public bool wasCanceled { get; private set; }

        internal void Close(bool canceled) { done = !canceled; wasCanceled = canceled; activeValue = false; if (current == this) current = null; }
    }
}
