namespace Commentary {
	public partial class Datas {
		/// <summary>
		/// One commentary voice: its id, its name, the base of its file name and its Japanese text.
		/// </summary>
		public class VoiceData {
			public VoiceData(CVID in_id, string in_name, string in_file, string in_str_jp) {
				Id = in_id;
				Name = in_name;
				File = in_file;
				StrJP = in_str_jp;
			}

			public CVID Id { get; private set; }
			public string Name { get; private set; }
			public string File { get; private set; }
			public string StrJP { get; private set; }

			/// <summary>
			/// The sound name of this voice for the selected host ("ji_" files) or commentator
			/// ("ka_" files), named as the commentary asset lists match them (Sound.CommentVoiceUtil).
			/// </summary>
			public string GetFileName(Defines.HostType in_host, Defines.CommentatorType in_commentator) {
				if (File.StartsWith("ji_")) {
					switch (in_host) {
					case Defines.HostType.MISA: return File + "_h_misa";
					case Defines.HostType.KOYAMA: return File + "_h_koyama";
					default: return File + "_h_default";
					}
				}
				switch (in_commentator) {
				case Defines.CommentatorType.BABA: return File + "_c_baba";
				case Defines.CommentatorType.TSUCHIDA: return File + "_c_tsuchida";
				case Defines.CommentatorType.IDE: return File + "_c_ide";
				default: return File + "_c_f_default";
				}
			}
		}
	}
}
