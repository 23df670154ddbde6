/*
 * Drives one seat's queue of hand motion requests and builds the motion arguments each kind of
 * request needs. Callers enqueue HandRequest objects with addRequest and then call callback
 * repeatedly; callback uses Time.deltaTime, so it works as a once-per-frame call. Each call
 * finishes the head request when its motion stops, removes it, and starts the next one by
 * dispatching on its MotKind to a req method, which fills a HandControl.ReqArg and passes it to
 * HandControl.requestMotion. Discard placement is tracked in shared fields (row, column, group
 * border, landing position) that reqSuteMotion reads and advances on every discard, and that clear
 * and clearSutehaiInformation reset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MJM;
using ObjDisp;

namespace ObjDisp
{
	/**
	* 手牌アクション
	*/
	public class PaiSeatHAND
	{
		/// <summary>
		/// Pending requests in arrival order. While m_play_step is PLAY, the element at index 0 is
		/// the one playing, and callback removes it only when it sees that motion end.
		/// </summary>
		private List<HandRequest> m_req_list = null;
		/// <summary>
		/// SLEEP means nothing is playing and callback may start the head request; PLAY means the
		/// head request's motion is running.
		/// </summary>
		private PlayStep m_play_step = PlayStep.SLEEP;

		//=============================================================
		// Sutehai
		//=============================================================
		// いずれは、牌データが強くあるべき情報で、ここで持たなくて済むようになるかもしれないが、
		// 今回は、ここで持つ。
		//=============================================================
		private const float SUTEHAI_ALIGN_H = 2.91f;	// 牌３個分の変数を格納する。
		private const int NB_SUTE_LINES = 4;				// 現在は４行固定バージョンを作っておく。

		/// <summary>
		/// Per-row motion type index passed to getSuteMotionInfo, indexed by m_sute_h; clear fills
		/// it with values 0 to 2.
		/// </summary>
		public int[] m_sute_type = new int[NB_SUTE_LINES];
		/// <summary>
		/// Number of discards placed in the current row; reqSuteMotion wraps it to 0 and moves to
		/// the next row once it reaches 6.
		/// </summary>
		public int		m_sute_w = 0;
		/// <summary>
		/// Current discard row. Entering row NB_SUTE_LINES - 1 keeps the base position, so that row
		/// continues along the previous line instead of starting a new one.
		/// </summary>
		public int		m_sute_h = 0;
		/// <summary>
		/// Column at which the current group of discards began; every discard from this column up
		/// to m_sute_w is moved together by each discard motion.
		/// </summary>
		public int		m_sute_w_border = 0;
		/// <summary>
		/// Set when the next discard must recompute m_sute_w_border and m_sutehai_base_pos;
		/// reqSuteMotion clears it once it has done so.
		/// </summary>
		public bool	m_req_update_border = false;
		/// <summary>
		/// Landing position of the current discard group, turned into a motion offset by
		/// PaiControlUtil.calcSutehaiMotionOffset; x is reset per row or group, and z grows by
		/// SUTEHAI_ALIGN_H for each new row.
		/// </summary>
		public Vector3 m_sutehai_base_pos = Vector3.zero;
		private bool	m_is_sutehai_pushed_out = false;		// 捨牌が押し出したかどうか。１回変化したら true にして、余計な移動を発生させない。


		/**
		* コンストラクタ
		*/
		public PaiSeatHAND()
		{
			this.m_req_list = new List<HandRequest>();
			this.m_play_step = PlayStep.SLEEP;

			this.m_sutehai_base_pos = Vector3.zero;

			// Runs after m_req_list is created because clear empties that list; it also resets all
			// discard layout fields through clearSutehaiInformation.
			this.clear();
		}

		/// <summary>
		/// Empties the queue and picks a new random order of per-row discard motion types;
		/// m_play_step is left as it is.
		/// </summary>
		public void		clear()
		{
			this.m_req_list.Clear();

			// 捨牌の種別のシャッフル
			int start_type = UnityEngine.Random.Range(0, 2);
			for (int i=0; i<NB_SUTE_LINES; i++) {
				this.m_sute_type[i] = (start_type+i) % 3;
			}
			// Ten random swaps of neighbouring rows. idx is 0 to 2 and idx2 is idx+1 (the % 4
			// never wraps here), so the set of types is kept and only their order changes.
			for (int i=0; i<10; i++) { 
				int idx = UnityEngine.Random.Range(0, 3);
				int idx2 = (idx + 1) % 4;

				int tmp = this.m_sute_type[idx];
				this.m_sute_type[idx] = this.m_sute_type[idx2];
				this.m_sute_type[idx2] = tmp;
			}


			// あとは、情報クリア
			this.clearSutehaiInformation();
		}

		/// <summary>
		/// Only enqueues; nothing starts until the next callback call finds m_play_step at SLEEP.
		/// </summary>
		public void		addRequest(HandRequest in_req)
		{
			this.m_req_list.Add(in_req);
		}

		/// <summary>
		/// True while the head request's motion is running, however many requests wait behind it.
		/// </summary>
		public bool    isPlayingRequest()
        {
            if (PlayStep.PLAY == this.m_play_step)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Counts requests that have not started yet. In PLAY the head is already playing, so a
		/// second entry is needed (one playing plus one queued gives true); in SLEEP any entry
		/// counts.
		/// </summary>
		public bool		isWaitingRequest()
		{
			if (PlayStep.PLAY == this.m_play_step) {
				if (this.m_req_list.Count > 1) {
					return true;
				}
			} else {
				if (this.m_req_list.Count > 0) {
					return true;
				}
			}
			return false;
		}

		/**
		 * 通知を強制処理中断
		 */
		public void cancelForce(PaiSeat in_pai_seat)
		{
			// Stops the seat's running HandControl motion and then runs callback once with the
			// cancel flag. A DUMMY_WAIT head ends at once whatever its elapsed time; other kinds
			// end in that call only if HandControl.isPlaying then reports false.
			HandControl.cancelForce(in_pai_seat.Seat, in_pai_seat.IsForCutin);
			this.callback(in_pai_seat, true);
		}

		/*
		 * 手牌通知を処理する。
		 * 
		 * true が返ったら、なんらかのペイルアクションが終了したことを意味する。
		 */
		public bool		callback(PaiSeat in_pai_seat, bool in_cancel_force = false)
		{
			// Each call first advances or finishes the playing head request and then, in the same
			// call, may start the next one, so a single call can both end and start requests. It
			// returns true only when a request finished in this call.
			if (in_pai_seat == null)				{ return false; }	// パラメータ不正
			if (this.m_req_list.Count == 0)	{ return false; }

			// モーションをとっておく。
			MotionDatabase mot_db = HandControl.getMotionDatabase();
			// A missing motion database returns before any time is added, so no request can end or
			// start.
			if (mot_db == null) { return false; }

			bool is_j_play_end = false;		// 翻訳アクションの終了通知が出た
			bool is_j_play_st = false;			// 翻訳アクションが開始された

			// １． 再生中なら、再生モーションを終了させる
			if (PlayStep.PLAY == this.m_play_step) {		// 再生中なら
				HandRequest j_play = this.m_req_list[0];
				// Elapsed time is summed here and reset to 0 when a request starts, so a
				// DUMMY_WAIT request times out by accumulated frame deltas.
				j_play.m_time += Time.deltaTime;

				bool is_hand_playing = false;
				if (j_play.m_mot_kind == MotKind.DUMMY_WAIT) {
					// DUMMY_WAIT plays no motion and stays playing until its summed time reaches
					// m_wait. For example, a wait of 0.5 with 0.2 per call ends on the third call,
					// at 0.6.
					if (j_play.m_time < j_play.m_args.m_dummy_wait_arg.m_wait) {
						is_hand_playing = true;
					}
					if (in_cancel_force) {
						is_hand_playing = false;
					}
				} else {
					is_hand_playing = HandControl.isPlaying(in_pai_seat.Seat, in_pai_seat.IsForCutin);
				}

				// 終了チェックの前に、瞬間移動アクションのチェック。
				if (is_hand_playing) {
					// The MOT_ACTION_END sub actions run while the motion is still playing, as
					// soon as HandControl reports the pai stop frame, and only while
					// m_is_sub_action_end[1] is false.
					if (j_play.m_is_sub_action_end[1] == false) {
						if (HandControl.isReachedToPaiStopComa(
									in_pai_seat.Seat, in_pai_seat.IsForCutin)) {
							j_play.execMotSubAction(SubActionExecTiming.MOT_ACTION_END);
						}
					}
				} else {
					// 終了処理
					j_play.execMotSubAction(SubActionExecTiming.MOT_END);
					j_play.clearMotSubAction();

					this.m_req_list.RemoveAt(0);
					is_j_play_end = true;

					// Returning to SLEEP lets the second step below start the next request in this
					// same call.
					this.m_play_step = PlayStep.SLEEP;

					// エラー画面の利便性を考慮して、必要な牌だけは再構成させる。
					if ( DispManager.isHandErrorMode() ) {
						// Only in hand error mode are the seat's tiles recalculated after each
						// finished request.
						DispManager.recalcTranslationDEBUG(in_pai_seat.Seat, in_pai_seat.IsForCutin);
					}
				}
			}

			// ２． 次の再生をチェックする。
			if (this.m_play_step == PlayStep.SLEEP) {	// 休憩中なら
				// Requests start strictly in queue order; only the head is considered.
				if (this.m_req_list.Count > 0) {
					HandRequest j_play = this.m_req_list[0];

					// The req methods' return values are not checked, so any listed kind moves to
					// PLAY even if no motion was requested. A kind that is not listed leaves the
					// step at SLEEP, with the request still at the head.
					switch (j_play.m_mot_kind) {
						case MotKind.DUMMY_WAIT:
							is_j_play_st = true;
							break;
						case MotKind.TSUMO:
							HandRequest.TsumoArg targ = j_play.m_args.m_tsumo_arg;
							this.reqTsumoMotion(
										mot_db, in_pai_seat, targ.m_level);
							is_j_play_st = true;
							break;
						case MotKind.SUTEHAI:
							HandRequest.SutehaiArg jarg = j_play.m_args.m_sutehai_arg;
							this.reqSuteMotion(
										mot_db, in_pai_seat, jarg.m_sute_id);
							is_j_play_st = true;
							break;
						case MotKind.TSUMOAGARI:
							HandRequest.TsumoagariArg aarg = j_play.m_args.m_tsumoagari_arg;
							this.reqTsumoagariMotion(
										mot_db, in_pai_seat, aarg.m_dahai_level);
							is_j_play_st = true;
							break;
						case MotKind.TAOSHI:
							HandRequest.TaoshiArg targ2 = j_play.m_args.m_taoshi_arg;
							this.reqTaoshiMotion(mot_db, in_pai_seat, targ2.m_is_close, targ2.m_is_cutin, false);
							is_j_play_st = true;
							break;
						case MotKind.KYOKU_START_DORA_CUTIN:
							HandRequest.KyokuStartDoraCutinArg kyoku_start_arg = j_play.m_args.m_kyoku_start_dora_cutin_arg;
							this.reqKyokuStartDoraCutin(mot_db, in_pai_seat, kyoku_start_arg.m_painum);
							is_j_play_st = true;
							break;
						case MotKind.KAN_DORA_CUTIN:
							HandRequest.KanDoraCutinArg kan_arg = j_play.m_args.m_kan_dora_cutin_arg;
							// Slot 3 of the sub action list is handed to the cutin as its
							// crossfade end actions; the ura dora case below does the same.
							this.reqKanDoraCutin(mot_db, in_pai_seat, kan_arg.m_painum, j_play.m_sub_action_list[3]);
							is_j_play_st = true;
							break;
						case MotKind.URA_DORA_CUTIN:
							HandRequest.UraDoraCutinArg ura_arg = j_play.m_args.m_ura_dora_cutin_arg;
							this.reqUraDoraCutin(mot_db, in_pai_seat, ura_arg.m_omote_painum, ura_arg.m_ura_painum, j_play.m_sub_action_list[3]);
							is_j_play_st = true;
							break;
						case MotKind.NAKI:
							HandRequest.NakiArg narg = j_play.m_args.m_naki_arg;
							this.reqNakiMotion(mot_db, in_pai_seat, narg.m_is_cutin);
							is_j_play_st = true;
							break;
						default:
							break;
					}
					if (is_j_play_st) {
						this.m_play_step = PlayStep.PLAY;
						// MOT_START sub actions run after the motion request, and m_time is zeroed
						// so DUMMY_WAIT timing counts from now.
						j_play.execMotSubAction(SubActionExecTiming.MOT_START);
						in_pai_seat.setMotKind(j_play.m_mot_kind);
						j_play.m_time = 0f;
					}
				}				
			}

			// The seat's MotKind is cleared only when a request ended and no new one started, so
			// back-to-back requests never show NULL between them.
			if (		!is_j_play_st
					&& 	is_j_play_end) {
				in_pai_seat.setMotKind(MotKind.NULL);
			}

			return is_j_play_end;
		}

		/**
		* ツモのリクエスト
		*/
		private bool	reqTsumoMotion(MotionDatabase in_mot_db, 
										PaiSeat in_pai_seat,
										TSUMO_LEVEL in_level)
		{
			// ツモった牌の番号
			int pai_id	  = in_pai_seat.m_tehai.getRightEndID();

			// The motion is chosen from the rightmost hand tile's ID together with the level.
			if (in_mot_db == null) { return false; }
			MotionDatabase.MotionInfo tsumo_mot_db = null;
			tsumo_mot_db = in_mot_db.getTsumoMotionInfo(pai_id, in_level);

			if (tsumo_mot_db == null) { return false; }

			int seat = in_pai_seat.Seat;

			// ツモ番牌のみを登録する。
			HandControl.ReqArg req_arg = new HandControl.ReqArg();
			req_arg.m_mot_info = tsumo_mot_db;

			// Only the rightmost tile is moved. It is reparented under the hand offsetter so the
			// motion offset applies in that space; if that tile or its object is missing, slot 0
			// of the list stays null.
			GameObject tehai_offsetter = 
						DispConfig.getLayoutTehaiOffsetter(seat, DispConfig.LayoutID.DEFAULT_SPACE);
			req_arg.m_pai_list = new HandControl.HandPai[1];
			HandControl.HandPai tsumohai = new HandControl.HandPai();
			DispPai dpai = in_pai_seat.m_tehai.getRightEndTehai();
			if (dpai != null && dpai.gobj != null) {
				tsumohai.m_gobj = dpai.gobj;
				tsumohai.m_gobj.transform.parent = tehai_offsetter.transform;
				tsumohai.m_ofs_type = HandControl.OfsType.OFS_TYPE_START_END;
				req_arg.m_pai_list[0] = tsumohai;
			}

			Vector3 bsize = DispConfig.getLayoutTehai(seat, DispConfig.LayoutID.DEFAULT_SPACE).transform.localScale;
			float scale = bsize.x;

			// Levels other than NORMAL compute the hand offset at index 0 instead of at the drawn
			// tile's ID.
			int tsumo_id = pai_id;
			if (in_level != TSUMO_LEVEL.NORMAL) {
				tsumo_id = 0;
			}
			
			Vector3 tsumohai_ofs = 
							PaiControlUtil.calcTehaiMotionOffset(
									seat, scale, tsumo_id);

			// The start keeps the offsetter's current x but takes the computed y and z, so the
			// tile differs from the end offset only in x.
			req_arg.m_start_ofs = 
							new Vector3(tehai_offsetter.transform.localPosition.x,
										tsumohai_ofs.y,
										tsumohai_ofs.z);
			req_arg.m_start_scale = scale;
			req_arg.m_end_ofs = tsumohai_ofs;
			req_arg.m_end_scale = scale;

			// GODHAND sets speed 0.5 and a cutoff time of 0.5, and also plays its sound effect
			// after the request.
			if (in_level == TSUMO_LEVEL.GODHAND) {
				req_arg.m_speed = 0.5f;
				req_arg.m_cutoff_time = 0.5f;
			}
			req_arg.m_mot_kind = MotKind.TSUMO;

			HandControl.requestMotion(seat, false, req_arg);

			// ツモ大当たりのSE
			if (in_level == TSUMO_LEVEL.GODHAND) {
				SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_GOD_HAND, SoundManager.SourceCategory.SE_2D, 
						false, 0f, null);
			}

			in_pai_seat.setMotKind(MotKind.TSUMO);

			// Always returns false; callback ignores the value.
			return false;
		}

		/**
		* 捨牌情報情報をクリアする。
		*/
		public void		clearSutehaiInformation()
		{
			// Resets the discard layout to row 0, column 0 at the origin and re-enables the
			// one-time push-out; the per-row motion types in m_sute_type are kept.
			this.m_sute_w = 0;
			this.m_sute_h = 0;
			this.m_sute_w_border = 0;
			this.m_req_update_border = false;
			this.m_sutehai_base_pos = Vector3.zero;
			this.m_is_sutehai_pushed_out = false;		// 捨牌が押し出したかどうか。１回変化したら true にして、余計な移動を発生させない。
		}

		/**
		* 捨牌の基底点を更新させる。
		* これを呼ぶとき、よぶときは配牌直後の可能性があるので、
		* 本物の捨牌を見ない方がいいかもしれない。
		* でもまぁ、手牌全クリアしたときに同時に呼ぶだけだから、ほとんど関係無いと思う。
		*/
		public void		reqUpdateSutehaiBorder()
		{
			// Only sets the flag; the border and base position are recomputed on the next discard
			// in reqSuteMotion.
			this.m_req_update_border = true;
		}

		/**
		* 捨牌のリクエスト
		*/
		private bool	reqSuteMotion(
									MotionDatabase in_mot_db, 
									PaiSeat in_pai_seat,
									int in_sute_id)
		{
			// Each call places one discard. It updates row and group state, picks a motion by how
			// many discards move together, chains the current group's tiles into one request, and
			// finally advances m_sute_w.
			int seat = in_pai_seat.Seat;

			// １段目からの理由だけでリセットする。
			
			if (this.m_sute_w == 6) {
				this.m_sute_w = 0;
				this.m_sute_h ++;

				if (this.m_sute_h != NB_SUTE_LINES - 1) {
					this.m_sutehai_base_pos.x = 0f;
					this.m_sutehai_base_pos.z += SUTEHAI_ALIGN_H;
				}

				this.m_req_update_border = true;
			
			}
			// モードが変わった場合だけ、リセットする。
			if (in_pai_seat.m_sutehai.checkSidewayPeriod()) {
				this.m_req_update_border = true;
			}

			if (this.m_req_update_border) {	
				this.m_sute_w_border = this.m_sute_w;

				// Column 0 of a row before the last starts at x 0. Otherwise the group starts from
				// the previous discard's x minus one pai width, converted by the sutehai scale: a
				// previous x of 3.0, a pai width of 1.0 and a scale of 0.5 give (3.0 - 1.0) * 0.5
				// - 0.5 = 0.5.
				if (this.m_sute_h < NB_SUTE_LINES - 1 && this.m_sute_w_border == 0) {
					this.m_sutehai_base_pos.x = 0f;
				} else {
					// 新しいスタートを試す。
					DispPai last_sutehai = in_pai_seat.m_sutehai.getPastSutehai(1);
					if (last_sutehai != null) {

						// 親の幅補以下される瞬間の位置
						GameObject sutehai = 
								DispConfig.getLayoutSutehai(seat, DispConfig.LayoutID.DEFAULT_SPACE);

						Vector3 pai_size = DispConfig.getPaiSize();
						Vector3 sutehai_scale  = sutehai.transform.localScale;

						this.m_sutehai_base_pos.x = last_sutehai.gobj.transform.localPosition.x;

						// XYZ は入れ替えない
						this.m_sutehai_base_pos.x += (-pai_size.x);
						this.m_sutehai_base_pos.x = 
							this.m_sutehai_base_pos.x * sutehai_scale.x - 0.5f;
					}
				}
				this.m_req_update_border = false;
			}

			// The tiles moved together are the new discard plus those already in this group. For
			// example, border 0 and m_sute_w 2 give nb_sute_per_moves 2 and nb_sute_push 3.
			int nb_sute_per_moves = this.m_sute_w - this.m_sute_w_border;
			int nb_sute_push = nb_sute_per_moves + 1;

			// 捨牌の初回だけ、捨牌を確定状態にする。
			if (nb_sute_push == 1 && this.m_sute_h < NB_SUTE_LINES - 1) {
				in_pai_seat.m_sutehai.setPastSutehaiFreezed();
				in_pai_seat.recalcCombineMeshes();
			}

			// モーションをとっておく。
			if (in_mot_db == null) { return false; }
			MotionDatabase.MotionInfo sute_mot_db = null;

			

			// 本人視点は、リーチ用のモーションを見るように処理する。
			// 全体視点は、全てドラもどきで表示する。
			// ただし、本人の手動に切り替わったら、他人視点に切り替わった場合はドラもどきを表示し、本人視点ならリーチ宣言用のモーションを再生する。
			if (in_pai_seat.m_sutehai.checkSidewayPeriod()) {

				// リーチ宣言用の処理
				if (nb_sute_per_moves == 0) {
					// Only the first discard of a sideway group gets the reach motion. Later
					// discards in that group find no motion and return at the null check below,
					// before m_sute_w is incremented.
					sute_mot_db = in_mot_db.getReachMotionInfo();
				}
			} else {
				// レイアウトテストは、唯一平面を再生する。
				if (DispManager.checkEnableLayoutTest()) {
					// The layout test always uses type 0, whatever the row.
					sute_mot_db = in_mot_db.getSuteMotionInfo(0, nb_sute_per_moves);
				} else {
					// ゲーム時用

					int type_of_sutehai = this.m_sute_type[this.m_sute_h];
					// 行の途中から始まる場合は、通常捨牌
					if (this.m_sute_w_border != 0) {
						// A group that starts mid-row, after a border update, uses type 0 instead
						// of the row's random type.
						type_of_sutehai = 0;
					}
					sute_mot_db = in_mot_db.getSuteMotionInfo(type_of_sutehai, nb_sute_per_moves);
				}
			}

			if (sute_mot_db == null) { return false; }

			// 今回押出す捨牌を洗い出す。
			
			// 捨牌の移動を登録する。
			HandControl.ReqArg req_arg = new HandControl.ReqArg();
			req_arg.m_mot_info = sute_mot_db;

			req_arg.m_start_ofs = Vector3.zero;
			req_arg.m_end_ofs = Vector3.zero;
			
			// The list is filled back to front. pai_idx 0, the newest tile, goes to the last slot
			// with a start-to-end offset, and older tiles go to earlier slots with a fixed end; a
			// push of 3 puts pai_idx 0, 1 and 2 into slots 2, 1 and 0.
			req_arg.m_pai_list = new HandControl.HandPai[nb_sute_push];
			int pai_idx = 0;
			for (int idx = nb_sute_push -1; idx >= 0; idx--) {
				DispPai sutehai = in_pai_seat.m_sutehai.getPastSutehai(pai_idx);
				// A missing past discard returns false with no motion requested; newer tiles keep
				// the motion flags already set on them.
				if (sutehai == null) { return false; }
				
				in_pai_seat.m_sutehai.setPastSutehaiMotionFlag(pai_idx, true);

				HandControl.HandPai hpai = new HandControl.HandPai();
				hpai.m_gobj = sutehai.gobj;
				hpai.m_gobj.transform.parent = 
						DispConfig.getLayoutSutehai(seat, DispConfig.LayoutID.DEFAULT_SPACE).transform;
				if (pai_idx == 0) {
					hpai.m_ofs_type = HandControl.OfsType.OFS_TYPE_START_END;
				} else {
					hpai.m_ofs_type = HandControl.OfsType.OFS_TYPE_END_FIX;
				}

				req_arg.m_pai_list[idx] = hpai;
				pai_idx ++;
			}

			
			// 捨て牌が多くなった場合、はみ出す分を右にずらす。
			if(DispConfig.getTargetType() == DispConfig.TargetType.IPHONE_4 && this.m_is_sutehai_pushed_out == false) {
				if(seat == 1 || seat == 3) {
					
					// 22 個のとき
					GameObject[] sute_array = in_pai_seat.m_sutehai.getGameObjectArray();
					if(sute_array.Length == 22) {
						Vector3 pai_size = DispConfig.getPaiSize();
						
						// 13 牌目以降を牌１個分ずらす
						this.m_sutehai_base_pos.x += (pai_size.x * 1f);
						for(int i=12; i<sute_array.Length; i++){
							Vector3 sutehai_local_ofs = sute_array[i].transform.localPosition;
							sutehai_local_ofs.x += pai_size.x*1f;
							sute_array[i].transform.localPosition = sutehai_local_ofs;
						}
						
						GameConsole.reqSmallNamePlate((seat+3)%4);
						this.m_is_sutehai_pushed_out = true;						
					}					
				}
			}

			// =====
			// 捨て牌の移動オフセット
			// =====

			GameObject tehai_seat = 
				DispConfig.getLayoutTehai(seat, DispConfig.LayoutID.DEFAULT_SPACE);
			GameObject sutehai_seat = 
				DispConfig.getLayoutSutehai(seat, DispConfig.LayoutID.DEFAULT_SPACE);

			Vector3 scaleT = tehai_seat.transform.localScale;
			Vector3 scaleS = sutehai_seat.transform.localScale;

			// 捨て牌が始まるオフセット ＝＞ どこの牌を捨てているかで、ここが変わる。
			int tehai_idx = in_sute_id - 13;
			Vector3 pai_ofs = 
							PaiControlUtil.calcTehaiMotionOffset(
									seat, scaleT.x, tehai_idx);

			Vector3 sute_ofs = 
							PaiControlUtil.calcSutehaiMotionOffset(
									seat, scaleS.x, this.m_sutehai_base_pos);

			// The tile travels from its hand position at the hand's scale to the group base at the
			// sutehai scale.
			req_arg.m_start_ofs = pai_ofs;
			req_arg.m_start_scale = scaleT.x;
			req_arg.m_end_ofs = sute_ofs;
			req_arg.m_end_scale = scaleS.x;
			req_arg.m_mot_kind = MotKind.SUTEHAI;

			HandControl.requestMotion(seat, false, req_arg);

			in_pai_seat.setMotKind(MotKind.SUTEHAI);

			// Advanced only after a motion was requested; every early return above leaves the
			// column unchanged.
			this.m_sute_w ++;
			return false;
		}

		/**
		* 自摸あがりのリクエスト
		*/
		private bool	reqTsumoagariMotion(MotionDatabase in_mot_db, 
										PaiSeat in_pai_seat,
										TSUMOAGARI_DAHAI_LEVEL in_level)
		{
			int seat = in_pai_seat.Seat;

			// モーションを取る。
			if (in_mot_db == null) { return false; }

			MotionDatabase.MotionInfo mot_db = null;

			// The motion depends only on the level. The rightmost tile is the single moved tile,
			// reparented to the hand offsetter.
			mot_db = in_mot_db.getTsumoagariMotionInfo(in_level);


			if (mot_db == null) { return false; }

			// 親から行う
			HandControl.ReqArg req_arg = new HandControl.ReqArg();
			req_arg.m_mot_info = mot_db;

			req_arg.m_pai_list = new HandControl.HandPai[1];
			HandControl.HandPai tsumohai = new HandControl.HandPai();
			DispPai dpai = in_pai_seat.m_tehai.getRightEndTehai();
			if (dpai != null && dpai.gobj != null) {
				tsumohai.m_gobj = dpai.gobj;
				tsumohai.m_gobj.transform.parent = 
							DispConfig.getLayoutTehaiOffsetter(seat, DispConfig.LayoutID.DEFAULT_SPACE).transform;
				tsumohai.m_ofs_type = HandControl.OfsType.OFS_TYPE_START_END;
				req_arg.m_pai_list[0] = tsumohai;
			}

			// ツモ牌の座標を移動する。
			Vector3 bsize = DispConfig.getLayoutTehai(seat, DispConfig.LayoutID.DEFAULT_SPACE).transform.localScale;
			float scale = bsize.x;

			int pai_id	  = in_pai_seat.m_tehai.getRightEndID();
			// Start and end are the same offset, the hand position at getRightEndID minus 13, so
			// the motion plays in place.
			Vector3 tsumohai_ofs = 
							PaiControlUtil.calcTehaiMotionOffset(
									seat, scale, pai_id - 13);

			req_arg.m_start_ofs = tsumohai_ofs;
			req_arg.m_start_scale = scale;
			req_arg.m_end_ofs = tsumohai_ofs;
			req_arg.m_end_scale = scale;

			req_arg.m_mot_kind = MotKind.TSUMOAGARI;

			HandControl.requestMotion(seat, false, req_arg);

			in_pai_seat.setMotKind(MotKind.TSUMOAGARI);

			return false;
		}

		/**
		* 倒したハイを再構成する。
		*/
		private bool	reqTaoshiMotion(MotionDatabase in_mot_db, 
										PaiSeat in_pai_seat,
										bool in_is_close,
										bool in_is_cutin = false,
										bool in_is_mangan = false)
		{
			int seat = in_pai_seat.Seat;

			// モーションを取る。
			GameObject[] pai_array = in_pai_seat.m_tehai.getGameObjectArray();
			int full_length = pai_array.Length;
			// The drawn tile is excluded: only the first req_length objects of the hand array are
			// moved, and that length also selects the motion.
			int req_length	= PaiControlUtil.getNumOfTehaiWithoutTsumohai(full_length);
			
			if (in_mot_db == null) { return false; }

			MotionDatabase.MotionInfo mot_db = null;
			// The flags are checked in the order close, cutin, mangan, open; callback always
			// passes false for mangan.
			if (in_is_close) {
				mot_db = in_mot_db.getTehaiCloseMotionInfo(req_length);
			} else if(in_is_cutin) {
				mot_db = in_mot_db.getTehaiOpenMotionInfo_CUTIN(req_length);
			} else if(in_is_mangan) {
				mot_db = in_mot_db.getTehaiOpenMotionInfo_MANGAN(req_length);
			} else{
				mot_db = in_mot_db.getTehaiOpenMotionInfo(req_length);
			}

			if (mot_db == null) { return false; }

			

			// 常駐している（はずの）牌の塊を登録する。
			HandControl.ReqArg req_arg = new HandControl.ReqArg();
			req_arg.m_mot_info = mot_db;

			req_arg.m_pai_list = new HandControl.HandPai[req_length];
			// Every moved tile is reparented to the hand offsetter and uses a fixed end offset.
			for (int pidx = 0; pidx < req_length; pidx ++) {
				HandControl.HandPai hpai = new HandControl.HandPai();
				hpai.m_gobj = pai_array[pidx];
				hpai.m_gobj.transform.parent = 
						DispConfig.getLayoutTehaiOffsetter(seat, DispConfig.LayoutID.DEFAULT_SPACE).transform;
				hpai.m_ofs_type = HandControl.OfsType.OFS_TYPE_END_FIX;

				req_arg.m_pai_list[pidx] = hpai;
			}

			// 親で、スタート補正等をからめて行う。
			Vector3 bsize = DispConfig.getLayoutTehai(seat, DispConfig.LayoutID.DEFAULT_SPACE).transform.localScale;
			float scale = bsize.x;
			// Both start and end use the offset at hand index 0.
			Vector3 tehai_ofs = 
							PaiControlUtil.calcTehaiMotionOffset(
									seat, scale, 0);
			req_arg.m_start_ofs = tehai_ofs;
			req_arg.m_start_scale = scale;
			req_arg.m_end_ofs = tehai_ofs;
			req_arg.m_end_scale = scale;

			req_arg.m_mot_kind = MotKind.TAOSHI;

			HandControl.requestMotion(seat, false, req_arg);

			in_pai_seat.setMotKind(MotKind.TAOSHI);

			// Returns true once the motion is requested; callback ignores the value.
			return true;
		}


		// 鳴きの処理。Meshから再構成して、正しいモーションを再生させる。
		private bool	reqNakiMotion(MotionDatabase in_mot_db, 
										PaiSeat in_pai_seat,
										bool in_is_cutin)
		{
			// 鳴き牌のデータ番号のうち、いちばん最後を取ってくる。
			int index = in_pai_seat.m_nakihai.getLastNakiSetID();

			// A negative ID means there is no naki set, and nothing is requested.
			if (index < 0) { return false; }

			// 鳴き牌の種別
			NORLATEC.NakiType naki_type = in_pai_seat.m_nakihai.getNakiType(index);
			// 誰から鳴いたか
			int naki_dir = in_pai_seat.m_nakihai.getNakiDir(index);

			// モーションをとっておく。
			if (in_mot_db == null) { return false; }

			MotionDatabase.MotionInfo mot_db = null;
			// The motion is chosen by the set's naki type and by the direction it was taken from.
			mot_db = in_mot_db.getNakiMotionInfo(naki_type, naki_dir);

			if (mot_db == null) { return false; }

			int seat = in_pai_seat.Seat;
			
			// 鳴いた牌を左に揃えた状態からモーションを始める。（素材配置によって）
			HandControl.ReqArg req_arg = new HandControl.ReqArg();
			req_arg.m_mot_info = mot_db;

			// Tiles come in MOTION_ORDER and, unlike the hand motions, are not reparented.
			GameObject[] nakihai = 
							in_pai_seat.m_nakihai.getGameObjectArray_NakiSet(index, PaiSeatNAKIHAI.NakiArrayOrder.MOTION_ORDER);
			if (nakihai == null) { return false; }

			req_arg.m_pai_list = new HandControl.HandPai[nakihai.Length];
			for (int pidx = 0; pidx < nakihai.Length; pidx ++) {
				req_arg.m_pai_list[pidx] = new HandControl.HandPai();
				req_arg.m_pai_list[pidx].m_gobj = nakihai[pidx];
				req_arg.m_pai_list[pidx].m_ofs_type = HandControl.OfsType.OFS_TYPE_END_FIX;
			}

			// 親で、例のスタート地点補正等をからめて行う。
			Vector3 bsize = DispConfig.getLayoutNakihai(seat, DispConfig.LayoutID.DEFAULT_SPACE).transform.localScale;
			float scale = bsize.x;

			// Start and end both use the set's base offset, converted at the naki layout scale.
			Vector3 base_pos = in_pai_seat.m_nakihai.getBaseOffset(index);
			Vector3 nakihai_ofs = 
							PaiControlUtil.calcNakihaiMotionOffset(
									seat, scale, base_pos);


			req_arg.m_start_ofs = nakihai_ofs;
			req_arg.m_start_scale = scale;
			req_arg.m_end_ofs = nakihai_ofs;
			req_arg.m_end_scale = scale;
			
			req_arg.m_start_time = 0.13333334f;	// 4/30 秒

			req_arg.m_mot_kind = MotKind.NAKI;

			// Only this request passes the HandRequest's cutin flag; the other hand motions pass
			// false, and the dora cutins pass true.
			HandControl.requestMotion(seat, in_is_cutin, req_arg);

			in_pai_seat.setMotKind(MotKind.NAKI);

			return true;
		}

		private bool	reqKyokuStartDoraCutin(
                                    MotionDatabase in_mot_db,
                                    PaiSeat in_pai_seat, 
                                    PaiNum[] in_painum)
		{
			// The kyoku start reveal uses a z offset of 7 and no crossfade actions.
			return this.reqDoraCutin(in_mot_db, in_pai_seat, in_painum, new Vector3(0f, 0f, 7f), MotKind.KYOKU_START_DORA_CUTIN, null);
		}

		private bool	reqKanDoraCutin(
                                    MotionDatabase in_mot_db, 
                                    PaiSeat in_pai_seat,
                                    PaiNum[] in_painum_array, 
                                    List<MotSubAction> in_crossfade_action)
		{
			// Same layout as the kyoku start reveal, but it passes the crossfade end actions
			// through.
			return this.reqDoraCutin(in_mot_db, in_pai_seat, in_painum_array, new Vector3(0f, 0f, 7f), MotKind.KAN_DORA_CUTIN, in_crossfade_action);
		}

		// ドラめくりの処理
		private bool	reqDoraCutin(
                                MotionDatabase in_mot_db,
                                PaiSeat in_pai_seat, 
                                PaiNum[] in_dora_painum, 
                                Vector3 in_pos_offset, 
                                MotKind in_mot_kind,
				                List<MotSubAction> in_crossfade_action)
		{
			int seat = in_pai_seat.Seat;

			// Tiles are counted up to the first PN_NULL; a count outside 1 to 5 returns false
			// before anything is spawned.
			int all_length = 0;
			foreach (PaiNum p in in_dora_painum) {
				if (p == PaiNum.PN_NULL) { break; }
				all_length ++;
			}

			// 必要分を作る。
			if (all_length < 1) {
				// パラメータ不正
				return false;
			}

			if (all_length > 5) {
				// パラメータ不正
				return false;
			}

			// All 14 slots are offered to the motion. With 3 tiles, slots 0 and 1 are spawned face
			// up and slot 2 as a crossfade pair from closed to open, leaving slots 3 to 13 null;
			// only the first object of the pair is registered.
			GameObject[] gobj_array = new GameObject[14];
			for (int gi=0; gi<14; gi++)	{
				if (gi < all_length - 1) {
					// 普通の牌データを指すだけ
					gobj_array[gi] = 
							PaiSpawner.spawn(
									in_dora_painum[gi], Posture.OPEN_FACE, DispConfig.LayoutID.CUTIN_SPACE);
				} else if (gi < all_length) {
					GameObject[] gobj_2 = ObjDispUtil.spawnCrossfadePai(in_dora_painum[gi], Posture.CLOSE_FACE, Posture.OPEN_FACE, DispConfig.LayoutID.CUTIN_SPACE);
					gobj_array[gi] = gobj_2[0];
				}
			}

			// モーションをとっておく。
			if (in_mot_db == null) { return false; }

			MotionDatabase.MotionInfo mot_db = null;
			// The motion is selected by the tile count.
			mot_db = in_mot_db.getMakeDoraMotionInfo(all_length);

			if (mot_db == null) { return false; }

			this.reqDoraCutin_Common(seat, all_length, mot_db, gobj_array, in_pos_offset, in_mot_kind, in_crossfade_action);

			in_pai_seat.setMotKind(in_mot_kind);

			return true;
		}

		// 裏を何枚めくる？内部ではドラもどきを人数分登録して、
		// めくるあたりで切り替えます。
		private bool	reqUraDoraCutin(
			                        MotionDatabase in_mot_db, 
			                        PaiSeat in_pai_seat, 
			                        PaiNum[] in_omote_pai_num, 
			                        PaiNum[] in_ura_pai_num, 
			                        List<MotSubAction> in_crossfade_action)
		{
			int seat = in_pai_seat.Seat;

			// Interleaves up to 5 front tiles into even slots and up to 5 ura tiles into odd
			// slots, so front A,B and ura C,D give A,C,B,D.
			PaiNum[] gobj_map = new PaiNum[14];
			for (int gi=0; gi<14; gi++) {
				gobj_map[gi] = PaiNum.PN_NULL;
			}
			int all_length = 0;
			int check_ura   = 0;
			for (int i=0; i < 5; i++) {
				if (i >= in_omote_pai_num.Length)	{ break; }
				if (in_omote_pai_num[i] == PaiNum.PN_NULL) {	break; }
				gobj_map[i*2  ] = in_omote_pai_num[i];
				all_length ++;
			}
			for (int i=0; i < 5; i++) {
				if (i >= in_ura_pai_num.Length)	{ break; }
				if (in_ura_pai_num[i] == PaiNum.PN_NULL) {	break; }
				gobj_map[i*2+1] = in_ura_pai_num[i];
				check_ura   ++;
			}

			// The condition reduces to check_ura < all_length, so all_length becomes the smaller
			// count: 3 front tiles and 1 ura tile give 1. Slots mapped beyond that count are still
			// spawned.
			if (check_ura != all_length && check_ura < all_length) {
				all_length = check_ura;
			}


			// 必要分を作る。
			if (all_length < 1) {
				// パラメータ不正
				return false;
			}


			GameObject[] gobj_array = new GameObject[14];
			for (int gi=0; gi<14; gi++)	{
				if (gobj_map[gi] == PaiNum.PN_NULL) {
					continue;
				}
				// Even slots are front tiles spawned face up; odd slots are ura tiles spawned as
				// crossfade pairs from closed to open, with the first object registered.
				if (gi % 2 == 0) {
					// 普通の牌データを指すだけ
					gobj_array[gi] = 
							PaiSpawner.spawn(
									gobj_map[gi], Posture.OPEN_FACE, DispConfig.LayoutID.CUTIN_SPACE);
				} else {
					GameObject[] gobj_2 = ObjDispUtil.spawnCrossfadePai(gobj_map[gi], Posture.CLOSE_FACE, Posture.OPEN_FACE, DispConfig.LayoutID.CUTIN_SPACE);
					gobj_array[gi] = gobj_2[0];
				}
			}

			// モーションをとっておく。
			if (in_mot_db == null) { return false; }

			MotionDatabase.MotionInfo mot_db = null;
			mot_db = in_mot_db.getUraDoraMotionInfo(all_length);

			if (mot_db == null) { return false; }

			// The ura reveal sits at a z offset of 3 instead of 7.
			this.reqDoraCutin_Common(seat, all_length, mot_db, gobj_array, new Vector3(0f, 0f, 3f), MotKind.URA_DORA_CUTIN, in_crossfade_action);

			in_pai_seat.setMotKind(MotKind.URA_DORA_CUTIN);
			return true;
		}

		// めくり処理の共通化
		private void	reqDoraCutin_Common(
                                        int in_seat, 
                                        int in_nb_omote_dora, 
                                        MotionDatabase.MotionInfo in_motinfo, 
                                        GameObject[] in_pai_gobj,
                                        Vector3 in_pos_offset, 
                                        MotKind in_mot_kind,
													List<MotSubAction> in_crossfade_action)
		{
			// 親で、例のスタート地点補正等をからめて行う。
			HandControl.ReqArg req_arg = new HandControl.ReqArg();
			req_arg.m_mot_info = in_motinfo;

			// Every one of the 14 slots gets a HandPai, even when its object is null; only
			// non-null objects are reparented under the cutin pai root.
			req_arg.m_pai_list = new HandControl.HandPai[14];
			for (int gi=0; gi<14; gi++) {
				HandControl.HandPai hpai = new HandControl.HandPai();

				hpai.m_gobj = in_pai_gobj[gi];
				if (hpai.m_gobj != null) {
					hpai.m_gobj.transform.parent = OverlayCutin.getCutinPaiRoot().transform;
				}
				hpai.m_ofs_type = HandControl.OfsType.OFS_TYPE_END_FIX;

				req_arg.m_pai_list[gi] = hpai;
			}

			// Cutins use scale 1 and the same start and end offset.
			float scale = 1f;

			req_arg.m_start_ofs = in_pos_offset;
			req_arg.m_start_scale = scale;
			req_arg.m_end_ofs = in_pos_offset;
			req_arg.m_end_scale = scale;

			// Marks the request for the cutin, matching the true cutin flag passed to
			// requestMotion below.
			req_arg.m_is_for_cutin = true;

			if (in_crossfade_action != null) {
				req_arg.m_crossfade_end_action_list = in_crossfade_action;
			}

			req_arg.m_mot_kind = in_mot_kind;
			
			// Only ura dora reveals set m_dont_close.
			if( in_mot_kind == MotKind.URA_DORA_CUTIN )
			{
				req_arg.m_dont_close = true;
			}

			HandControl.requestMotion(in_seat, true, req_arg);

			return;
		}


		//=================================================== 

		// プレイアクション（翻訳）再生状態
		private	enum PlayStep {
			SLEEP					=	0,
			PLAY						=	1,
		}

	}
}
