/*
 * Reveals a winning hand's yaku one at a time and then shows the mangan-or-above display. The
 * caller constructs it, calls Start, and calls Update every frame until it returns true. Each step
 * of yakuReadUpdate creates a plate animation through yakuAuthHandler, requests that entry's
 * voice, and schedules the next step after the entry's WaitSec. The han count is added in a later
 * frame by hanCountUpdate, which is driven by hanCountTime and keepHanCount. After the last entry,
 * requestManganAuth plays the mangan display and sounds once, and Update returns true when that
 * display stops playing. Skip jumps straight to the final state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NORLATEC;
using DraveBex;
using UnityEngine;
using AEU = DraveBex;

/// 
/// @brief 麻雀音声管理
/// 
namespace Game.YakuVoice {
	public class YakuVoiceManager : IDisposable {

		// 麻雀プレートの最大表示数
		public const int YakuDispMax = 10;

		// 役表記に使用されるAE破棄時間(各演出待ち時間はYaku.cs→DisplayParamSet内で指定されている)
		private const float manganAuthWaitSec = 3f;				// 役一覧を表示してから満貫表記まで待つ秒数

		// 飜を表記されるタイミングの妥協系数
		// 詳細はyakuReadUpdateの「// 役の詳細を表示して...」周辺参照
		private const float hanCountSec = 0.6333333f;

		// 役プレート表示を生成するデリゲートメソッド
		public delegate AEPlayer YakuAuthHandler (
			int yakuDispCount,
			string yakuLayer,
			int han,
			YakuPlate plate,
			bool isDispHanFlag,
			YakuName yakuName);

		// 満貫表記を表すデリゲートメソッド
		public delegate AEPlayer ManganAuthHandler(
			ManganNum manganNum);

		/// <summary>
		/// Creates the plate players and the mangan player. This class keeps the returned players
		/// only so it can seek or poll them.
		/// </summary>
		private YakuVoiceManager.YakuAuthHandler yakuAuthHandler;
		private YakuVoiceManager.ManganAuthHandler manganAuthHandler;

		// 最大値
		private AEPlayer[] yakuAuthPlayers = new AEPlayer[YakuDispMax];
		// 満貫表記を一意で持つ
		private AEPlayer manganAuthPlayer;
		

		// 麻雀プレートの再生オブジェクト
		public YakuVoiceMakeList VoiceList;

		// 現在飜数
		public int HanCount { get; set; }

		// 満貫以上の区分
		private ManganNum manganNum;

		// 麻雀プレートの表示数
		public int YakuDispCount { get; private set; }

		/// <summary>
		/// Time.time sampled at the start of Update and used by every timing comparison in the same
		/// frame.
		/// </summary>
		private float nowTime;
		/// <summary>
		/// Time at which the next entry may be shown. A value of -1 makes the first Update show
		/// entry 0 at once.
		/// </summary>
		private float nextYakuTime;
		/// <summary>
		/// Time at which keepHanCount is added to HanCount. A value of -1 means no han addition is
		/// pending.
		/// </summary>
		private float hanCountTime;
		/// <summary>
		/// Index of the next entry in YakuVoiceReadList. It reaches Count once every entry has been
		/// shown.
		/// </summary>
		private int yakuReadCount;
		private int keepHanCount;
		/// <summary>
		/// Set by Skip. It makes isYakuReadRequested report completion and turns Start into a
		/// no-op.
		/// </summary>
		private bool skipFlag;

		public bool ManganRequestFlag { get; private set; }

		// 全ての役の音声を再生要求したか
		public bool IsAllYakuVoiceRequested {
			get { return isYakuReadRequested(); }
		}
		
		/// <summary>
		/// Indexed by (int)manganNum. Entry 0 is string.Empty, which requestManganAuth skips, so
		/// that value requests no SE.
		/// </summary>
		private string[] manganSeList = new string[] {
			string.Empty,
			Sound.SoundDefines.GAME_SE_YAKU_MANGAN,
			Sound.SoundDefines.GAME_SE_YAKU_HANEMAN,
			Sound.SoundDefines.GAME_SE_YAKU_BAIMAN,
			Sound.SoundDefines.GAME_SE_YAKU_3BAIMAN,
			Sound.SoundDefines.GAME_SE_YAKU_YAKUMAN
		};

		public YakuVoiceManager(
			List<YakuDisplayParam.AgariYaku> agariYakuList,
			ManganNum manganNum,
			YakuVoiceManager.YakuAuthHandler yakuAuthHandler,
			YakuVoiceManager.ManganAuthHandler manganAuthHandler) {

			this.VoiceList = new YakuVoiceMakeList(agariYakuList);
			this.manganNum = manganNum;
			this.yakuAuthHandler = yakuAuthHandler;
			this.manganAuthHandler = manganAuthHandler;
			this.YakuDispCount = 0;
			this.HanCount = 0;
			this.ManganRequestFlag = false;

			for (int i = 0; i < yakuAuthPlayers.Length; ++i) {
				yakuAuthPlayers[i] = null;
			}
		}

		/// <summary>
		/// 音声と役名の再生を終了させる
		/// </summary>
		public void Dispose() {
			for (int i = 0; i < yakuAuthPlayers.Length; ++i) {
				yakuAuthPlayers[i] = null;
			}
			this.manganAuthPlayer = null;

			this.VoiceList.YakuVoiceReadList.Clear();
			this.VoiceList = null;
		}

		/// <summary>
		/// 音声と役名の再生を開始する
		/// </summary>
		public void Start() {
			// After Skip this returns early, so the skipped final state is not reset.
			if (this.skipFlag) return;

			this.nowTime = Time.time;
			this.nextYakuTime = -1;
			this.hanCountTime = -1;
			this.yakuReadCount = 0;
			this.keepHanCount = 0;
			this.YakuDispCount = 0;
			this.HanCount = 0;
		}

		/// <summary>
		/// 音声と役名の再生を更新する
		/// </summary>
		/// <return>
		/// true: 全ての役の音声が再生された
		/// false: まだ、再生中の音声がある
		/// </return>
		public bool Update() {
			// hanCountUpdate runs before yakuReadUpdate. A han addition scheduled in this frame
			// therefore fires no earlier than a later frame.
			this.nowTime = Time.time;

			// 飜演出
			hanCountUpdate();

			// 役再生
			if(yakuReadUpdate()) {
				// 満貫以上表示
				// 役を表示した後から満貫を表示することによって違和感をなくす。
				requestManganAuth();

				// 満貫/役満表示の再生終了を待つ。
				if(waitMangaAuth()) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// デモ用
		/// 再生を終了させる
		/// </summary>
		public void Skip() {
			int cnt = 0;

			// プレートの再生
			foreach (YakuVoiceRead item in VoiceList.YakuVoiceReadList) {
				if(item.LayerName != string.Empty) {
					// 麻雀プレートの再生作成
					if(cnt < yakuAuthPlayers.Length) {
						if(yakuAuthPlayers[cnt] == null) {
							// Existing players are reused; missing ones are created. Seeking to
							// endTime and then pausing leaves each plate frozen on its last frame.
							yakuAuthPlayers[cnt] = yakuAuthHandler(cnt, item.LayerName, item.Han, item.Plate, item.IsDispHanFlag, item.YakuName);
						}
						float time = yakuAuthPlayers[cnt].endTime;
						yakuAuthPlayers[cnt].Seek(time);
						yakuAuthPlayers[cnt].Pause();
					}

					// Only entries with a layer use a plate slot, which matches the counting in
					// yakuReadUpdate.
					cnt++;
					if(cnt >= YakuDispMax) break;
				}
			}
			YakuDispCount = cnt;

			// 満貫以上の表示
			yakuReadCount = VoiceList.YakuVoiceReadList.Count;
			requestManganAuth();
			HanCount = VoiceList.GetTotalHan();
			skipFlag = true;
		}

		/// <summary>
		/// 役再生更新
		/// </summary>
		/// <return>
		/// true: 全ての役の音声が再生された
		/// false: 役の表示や音声がまだのこっている
		/// </return>
		private bool yakuReadUpdate() {
			// Waits until the previous entry's WaitSec has elapsed. For example, an entry shown at
			// 10.0 with WaitSec 1.5 blocks until 11.5.
			if(nowTime < nextYakuTime) return false;

			// 終了チェック
			if(isYakuReadRequested()) {
				// 全ての役の表示が終わったので終了
				return true;
			}

			// 次の役を表示する
			YakuVoiceRead yakuVoiceRead = VoiceList.YakuVoiceReadList[yakuReadCount];
			// Entries with an empty layer still play their voice and wait, but take no plate slot
			// and do not advance YakuDispCount.
			if(yakuVoiceRead.LayerName != string.Empty) {
				// 麻雀プレートの再生作成
				if(YakuDispCount < yakuAuthPlayers.Length) {
					yakuAuthPlayers[YakuDispCount] =
						yakuAuthHandler(YakuDispCount, yakuVoiceRead.LayerName, yakuVoiceRead.Han, yakuVoiceRead.Plate, yakuVoiceRead.IsDispHanFlag, yakuVoiceRead.YakuName);
				}
				// 再生数カウンタを加算
				YakuDispCount++;
			}

			// 音声を鳴らす
			if(yakuVoiceRead.VoiceName != string.Empty) {
				global::SoundManager.requestSceneSE(
					yakuVoiceRead.VoiceName,
					global::SoundManager.SourceCategory.YAKU_VOICE,
					false
				);
			}

			// 役の詳細を表示してから飜を表示する途中で↑のAfter演出の最終状態が垣間見える不具合があった。
			// 解析したところ、APIからされる
			// ae->update
			//	 +-pl.updateStatus
			//		+-layer.updateMat
			//			+-j.updateMat
			//				+-isVisible-it: getMat
			//					+-layer.updateMat
			//
			// updateStatusの中で「layer.getVisible()ならgetMat」している。
			//　しかし以下の流れから、頭のupdateStatusは呼ばれないので、
			//
			// ae->setPos以下略	→ setPos直下のlayer.getVisibleは前回表示時のものだから、きっと表示されてる
			//	+
			// ae->update			→ updateStatus直下のlayer.getVisibleは次フレームからの表示なので、きっと表示されてない
			//
			// と解釈できる。
			// その解決方法として役の詳細を表示する前に飜を表示してしまう事で
			// 詳細を表示する→1Frame後飜表示変更になるタイミングにした。

			// 飜表示と音声を表示したタイミングの後回し格納値:hanCountTime
			// 飜表示も飜の音声も、役の詳細表示から一定時間ずらして表示したい
			// 本当なら音声はもっと先に鳴らして欲しいが、今後の追加/修正を見込んで系数固定とする。
			if(yakuVoiceRead.Yakuman == 0) {
				// Han is added hanCountSec later. For example, an entry shown at 10.0 adds its han
				// at about 10.633 or later.
				hanCountTime = nowTime + hanCountSec;
				keepHanCount = yakuVoiceRead.Han;
			} else {
				// 役満の場合は飜数の加算を行わない
				hanCountTime = -1;
				keepHanCount = 0;
			}

			// 次の表示時間を設定
			nextYakuTime = nowTime + yakuVoiceRead.WaitSec;

			// 役を表示した回数格納
			yakuReadCount++;

			// まだ、全ての役表示は終わっていないので終了したいための論理
			return false;
		}

		/// <summary>
		/// 飜表示演出
		/// </summary>
		private void hanCountUpdate() {
			//タイムアップしていないなら
			if(nowTime < hanCountTime) return;

			//フラグがオンじゃないなら
			if(hanCountTime < 0) return;

			// On the last entry yakuReadCount already equals Count, so HanCount is set to the list
			// total instead of being incremented.
			if(isYakuReadRequested()) {
				// 全ての役の表示が終わったので、飜数は合計値を取得
				HanCount = VoiceList.GetTotalHan();
			} else {
				// 確かめて加算
				HanCount += keepHanCount;
			}

			// 飜数表示終了
			hanCountTime = -1;


			// 飜数が加算されたのでSE再生
			if(keepHanCount > 0) {
				global::SoundManager.requestSceneSE(
					Sound.SoundDefines.GAME_SE_AGARI_HYOUJI,
					global::SoundManager.SourceCategory.SE_2D,
					false
				);
			}
		}

		// 役表示がおわったか
		private bool isYakuReadRequested() {
			// After Dispose the list is null, and this reports completion.
			if(VoiceList == null) return true;
			if(yakuReadCount >= VoiceList.YakuVoiceReadList.Count) return true;
			if(skipFlag) return true;
			return false;
		}

		private void requestManganAuth() {
			// Guards against repeated calls, because Update calls this every frame once all yaku
			// have been read.
			if(ManganRequestFlag) return;
			
			// 満貫以上であれば、役画像及び音声と同じタイミングで表示を重ねる
			manganAuthPlayer = manganAuthHandler(manganNum);

			// 満貫以上 音声
			string strManganVoice = VoiceList.GetManganVoice(manganNum);
			if(string.Equals(string.Empty, strManganVoice) == false) {
				global::SoundManager.requestSceneSE(
					strManganVoice,
					global::SoundManager.SourceCategory.YAKU_VOICE,
					false
				);
			}

			// 満貫以上SE
			string strManganSe = manganSeList[(int)manganNum];
			if(string.Equals(string.Empty, strManganSe) == false) {
				global::SoundManager.requestSceneSE(
					strManganSe,
					global::SoundManager.SourceCategory.SE_2D,
					false
				);
			}

			ManganRequestFlag = true;
		}

		// 満貫表記の再生が終わったか
		private bool waitMangaAuth() {
			// A null player, or one that is paused or stopped, counts as finished.
			if(manganAuthPlayer == null) return true;
			if(manganAuthPlayer.playState != AEU.PlayState.Playing) return true;
			return false;
		}
	}
}
