// Stand-in for the Unity engine: TextAsset, the bytes of a text or binary file with its text read as UTF-8.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; name = ""; }
        public byte[] bytes { get { return (byte[])data.Clone(); } }
        public string text { get { int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(data, skip, data.Length - skip); } }
        public override string ToString() { return text; }
    }
}
