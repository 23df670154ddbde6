/*
 * Holds a character's appearance as a CharacterType plus eleven uint item IDs, one per slot, and
 * ToString formats all of them on one line. Because this is a struct, assigning it copies every
 * field, so changing a copy leaves the original unchanged.
 */
using UnityEngine;

namespace MJM {
    // 用途に関わらず外側からこわしてさわっていいもの
    public struct CharacterAvatar
    {
        public CharacterType Type { get; set; }
        public uint HeadItemID { get; set; }
        public uint AcceItemID { get; set; }
        public uint FaceItemID { get; set; }
        public uint InnerItemID { get; set; }
        public uint OuterItemID { get; set; }
        public uint DecoItemID { get; set; }
        public uint FrameItemID { get; set; }
        public uint BGItemID { get; set; }
        public uint SurfaceItemID { get; set; }
        public uint CharacterItemID { get; set; }
        public uint VoiceItemID { get; set; }

        public override string ToString()
        {
            return string.Format("{0} : ( head:{1}, acce:{2}, face:{3}, inner:{4}, outer:{5}, deco:{6}, frame:{7}, bg:{8}, surface:{9}, chara:{10}, voice:{11} )",
                Type.ToString(),
                HeadItemID,
                AcceItemID,
                FaceItemID,
                InnerItemID,
                OuterItemID,
                DecoItemID,
                FrameItemID,
                BGItemID,
                SurfaceItemID,
                CharacterItemID,
                VoiceItemID
                );
        }
    }

}
