/*
 * Immutable set of eleven item UIDs, one per equipment slot. There is no JSON factory, so only the
 * constructor fills them, and default(EquipItemUID) has every UID at 0.
 */
namespace MJM.Network.Userdata
{
	// StructをFromJSONで作る予定はないので、とりあえず生成関数を実装していない
	public struct EquipItemUID
	{
		public readonly ulong FrameUID, BGUID, HeadUID, AcceUID, FaceUID, DecoUID, OuterUID, InnerUID, SurfaceUID, CharacterItemUID, VoiceItemUID;

		public EquipItemUID(ulong frame, ulong bg, ulong head, ulong acce, ulong face, ulong deco, ulong outer, ulong inner, ulong surface, ulong charaItem, ulong voiceItem)
		{
			this.FrameUID = frame;
			this.BGUID = bg;
			this.HeadUID = head;
			this.AcceUID = acce;
			this.FaceUID = face;
			this.DecoUID = deco;
			this.OuterUID = outer;
			this.InnerUID = inner;
			this.SurfaceUID = surface;
			this.CharacterItemUID = charaItem;
			this.VoiceItemUID = voiceItem;
		}
	}
}
