/*
 * Plays the title and lightning effects for a SoudatuInfo whose lv4 is non-zero. Start creates the
 * title composition, chosen by flag, and a looping lightning composition, and delays both by
 * seeking to a negative time. It hides the lightning lines between seats that share lv4's level
 * and requests two SEs with the same delay. IsTitlePlay reports the title only once that delay has
 * run out. Dispose destroys both players and stops the looped SE.
 */
using System.Text;
using AEU = DraveBex;

namespace Matching
{
	/// <summary>
	/// 争奪戦時のタイトル・電撃演出表示処理
	/// </summary>
	public class SoudatuTitleDisplay : System.IDisposable
	{
		private const string logName = "SoudatuTitleDisplay_devuser.log";
		/// <summary>
		/// A delay in seconds of the kind Start takes.
		/// </summary>
		public const float TitleDelay = 3f;

		private MJM.Network.Playdata.SoudatuInfo info;

		private DraveBex.AEPlayer titlePlayer;
		private DraveBex.AEPlayer inazumaPlayer;

		/// <summary>
		/// -1 means no lightning SE has been requested, so Dispose has nothing to stop.
		/// </summary>
		private int seIdInazuma = -1;

		public SoudatuTitleDisplay( MJM.Network.Playdata.SoudatuInfo info)
		{
			this.info = info;

			// レート戦でないなら演出はしない
			if (info.lv4 != 0)
			{
				// A zero lv4 leaves IsValid false, and Start then does nothing.
				IsValid = true;
			}
		}

		public bool IsValid
		{
			get;
			private set;
		}

		public bool IsTitlePlay
		{
			get
			{
				if (this.titlePlayer == null) { return false; }
				// currentTime is negative during the delay set by Seek(-delay), so the title
				// counts as playing only after that.
				if (this.titlePlayer.playState == AEU.PlayState.Playing && this.titlePlayer.currentTime >= 0) { return true; }
				return false;
			}
		}

		public void Dispose()
		{
			if (this.titlePlayer != null) { DraveBex.AEItemCreator.DestroyAEPlayer(this.titlePlayer); this.titlePlayer = null; }
			if (this.inazumaPlayer != null) { DraveBex.AEItemCreator.DestroyAEPlayer(this.inazumaPlayer); this.inazumaPlayer = null; }
			// Only the looped lightning SE is stopped; the telop SE's ID is not kept.
			if (this.seIdInazuma != -1) { SoundManager.stopSE(this.seIdInazuma); }
		}

		public void Start(float delay)
		{
			if (this.IsValid == false) { return; }

			// Collects a text summary of info, the chosen composition and the hidden lightning
			// layer names.
			StringBuilder sb = new StringBuilder(info.ToString());

			// レート戦対象のみ演出を行う
			{
				// タイトルレイヤー
				DraveBex.FileManage.CompData titleComp = DraveBex.FileSets.MATCHING.SOUDATSU.CompList.SOUDATSU;

				if (info.flag == MJM.Network.Playdata.SoudatuInfo.SoudatuInfoFlag.SOUDATUSEN)
				{
					titleComp = DraveBex.FileSets.MATCHING.SOUDATSU.CompList.SOUDATSU;
				}
				else if (info.flag == MJM.Network.Playdata.SoudatuInfo.SoudatuInfoFlag.SOUDATUSEN_SP)
				{
					titleComp = DraveBex.FileSets.MATCHING.SOUDATSU.CompList.SOUDATSU_SP;
				}
				else
				{
					string error = "Error!:illigal soudatu flag. " + info.flag;
					// An unknown flag clears IsValid before any player is created, so later Start
					// calls return immediately.
					this.IsValid = false;
					return;
				}

				// タイトルレイヤー
				this.titlePlayer = DraveBex.AEItemCreator.CreateAEPlayar(titleComp, DraveBex.AEScreens.User);
				this.titlePlayer.priority = 13;
				this.titlePlayer.wrapMode = AEU.WrapMode.Once;
				// Starting at -delay means the composition reaches time 0 only after delay
				// seconds, for example 3 seconds with TitleDelay.
				this.titlePlayer.Seek(-delay);
				this.titlePlayer.Play();

				sb.AppendLine(string.Format("TitleCompName:{0}", titleComp));

				// 電撃レイヤー
				this.inazumaPlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MATCHING.SOUDATSU.CompList.SOUDATSU_ALL, DraveBex.AEScreens.User);
				this.inazumaPlayer.priority = 12;
				this.inazumaPlayer.wrapMode = AEU.WrapMode.Loop;
				// With Loop and endTime 2, only the first 2 seconds of the lightning composition
				// repeat.
				this.inazumaPlayer.endTime = 2f;
				this.inazumaPlayer.Seek(-delay);

				this.inazumaPlayer.Play();

				DraveBex.AEFunctions.SetVisibleLayer(this.inazumaPlayer.composition, string.Empty, true);

				// 非表示にしたレイヤー名を保持しておくリスト
				var hideLayerList = new System.Collections.Generic.List<string>();

				int level = this.info.lv4;
                // All 16 ordered seat pairs are tested, including a seat paired with itself. With
                // lv4=3, lv3=3, lv1=2 and lv2=3, seats 0, 1 and 3 match, so 9 layers such as
                // INZM_0_1 and INZM_3_3 are hidden.
                for (var startSeat = 0; startSeat < 4; ++startSeat)
				{
					for (var endSeat = 0; endSeat < 4; ++endSeat)
					{
						if (this.isInazumaLine(level, startSeat, endSeat))
						{
							var layerName = string.Format("INZM_{0}_{1}", startSeat, endSeat);
							hideLayerList.Add(layerName);
						}
					}
				}

				// 該当する電撃レイヤーを非表示にする
				sb.AppendLine("InazumaLayerNames:");
				foreach (var name in hideLayerList)
				{
					DraveBex.AEFunctions.SetVisibleLayer(this.inazumaPlayer.composition, name, false);
					sb.AppendLine(" " + name);
				}

				// Requested as a loop with the same delay as the animations; its ID is kept so
				// Dispose can stop it.
				this.seIdInazuma = SoundManager.requestSceneSE(Sound.SoundDefines.MATCHING_SOUDATU_INAZUMA, SoundManager.SourceCategory.SE_2D, true, delay);
				SoundManager.requestSceneSE(Sound.SoundDefines.MATCHING_SOUDATU_TELOP, SoundManager.SourceCategory.SE_2D, false, delay);
			}
		}


		/// <summary>
		/// Maps seat index to level in the order lv4, lv3, lv1, lv2, so seat 0 always matches a
		/// non-zero playerLv passed from lv4.
		/// </summary>
		private bool isInazumaLine(int playerLv, int startSeat, int endSeat)
		{
			int[] viewLevel = new int[] {
				this.info.lv4,
				this.info.lv3,
				this.info.lv1,
				this.info.lv2
			};

			// レート戦じゃない場合は何もしない。
			if (playerLv == 0) { return false; }

			if (playerLv == viewLevel[startSeat] && playerLv == viewLevel[endSeat])
			{
				return true;
			}
			return false;
		}
	}
}
