/*
 * Queues commentary voice clips and plays them one after another, with a per-entry wait and
 * priority rules that decide whether a new request is dropped, appended or replaces the queue.
 * Each Update advances a list of entries by an index: it waits out the entry's delay, asks the
 * sound manager to play the clip, then moves on when the clip ends. Per-voice statistics are kept
 * in an array indexed by the integer value of the voice ID. The same array holds a readiness flag,
 * and onKyokuKaimaku must set it before any voice can be queued or played. While nothing is queued
 * or started, Update also measures how long the table has been without commentary.
 */
using System;
using System.Text;
using System.Collections.Generic;
namespace Commentary
{
	public class VoiceManager : System.IDisposable
	{
		/// <summary>
		/// Indexed by (int)CVID, so every enum value used must fall between 0 and the number of
		/// CVID names minus one.
		/// </summary>
		VoiceInfo[] m_info;

		/// <summary>
		/// Maps data names to IDs, so that value-carrying voices can be redirected to a clip by a
		/// built name; Add throws if two data entries share a name.
		/// </summary>
		Dictionary<string, CVID> m_cvid_dictionary = null;

		Dictionary<CVID, Datas.VoiceData> m_voice_data_dictionary = null;
		
		/// <summary>
		/// Set to the number of CVID names, which is the length of m_info.
		/// </summary>
		int NumOfDefinedVoices = 1;

		/// <summary>
		/// Accumulated time used only to stamp the start and end times in the statistics.
		/// </summary>
		float m_main_timer = 0;

		/// <summary>
		/// Set by StartVoice and cleared by CancelVoice. It does not gate playback; it gates the
		/// quiet timer and makes NeverFollow requests drop.
		/// </summary>
		bool m_voice_start_flag = false;

		bool m_is_voice_playing = false;

		/// <summary>
		/// Entries stay in the list after they have played; m_play_step indexes the current one, so
		/// earlier entries still count for NeverFollowOpeningVoice and EraseVoiceRequest.
		/// </summary>
		List<Entry> m_entry_list;

		int m_play_step = 0;

		/// <summary>
		/// Reset each time the queue advances, so each entry's wait is counted from the end of the
		/// previous clip.
		/// </summary>
		float m_play_timer = 0;

		/// <summary>
		/// Set by SetPresetValue and never cleared here, so it also applies to later value-carrying
		/// requests.
		/// </summary>
		uint m_temp_value = 0;

		/// <summary>
		/// Time spent with no commentary while it is an acting turn. Update resets it to zero on
		/// any frame where the queue is non-empty.
		/// </summary>
		float m_quiet_timer = 0;

		private string m_disp_str = string.Empty;

		public int m_voice_played_counter_tsunagi_outrance;
		public int m_voice_played_counter_tsunagi_common;
		public int m_voice_played_counter_common;
		public int m_voice_played_counter_func115;
		public int m_voice_played_counter_func117;
		public int m_voice_played_counter_dahai_func46;
		public int m_voice_played_counter_dahai_func65;
		public int m_voice_played_counter_dahai_anpaigiri;
		public int[] m_voice_played_anyone_reach_anpai;
		public int[] m_voice_played_someone_reach_anpai;
		public int[] m_voice_played_reach_anpai;
		public int[] m_voice_played_reach_suji;
		public int[] m_voice_played_reach_1chance;

		public VoiceManager()
		{
			NumOfDefinedVoices = System.Enum.GetNames(typeof(CVID)).Length;
			
			m_info = new VoiceInfo[NumOfDefinedVoices];
			for(int i = 0; i < m_info.Length; ++i)
			{
				m_info[i] = new VoiceInfo();
			}
			
			m_cvid_dictionary = new Dictionary<string, CVID>();
			foreach(var data in Datas.VoiceDataArray)
			{
				m_cvid_dictionary.Add(data.Name, data.Id);
			}
			m_voice_data_dictionary = new Dictionary<CVID, Datas.VoiceData>();
			foreach(var data in Datas.VoiceDataArray)
			{
				m_voice_data_dictionary.Add(data.Id, data);
			}
			
			m_entry_list = new List<Entry>();

			m_voice_played_counter_tsunagi_outrance = 0;
			m_voice_played_counter_tsunagi_common = 0;
			m_voice_played_counter_common = 0;

			m_voice_played_counter_func115 = 0;
			m_voice_played_counter_func117 = 0;
			m_voice_played_counter_dahai_func46 = 0;
			m_voice_played_counter_dahai_func65 = 0;
			m_voice_played_counter_dahai_anpaigiri = 0;
			// The five arrays have a fixed length of 37, and onInitKyoku recreates them. The
			// scalar counters other than the anpaigiri one are not reset per kyoku.
			m_voice_played_anyone_reach_anpai = new int[37];
			m_voice_played_someone_reach_anpai = new int[37];
			m_voice_played_reach_anpai = new int[37];
			m_voice_played_reach_suji = new int[37];
			m_voice_played_reach_1chance = new int[37];
		}

		public float QuietTime { get { return m_quiet_timer; } }

		public string DispStr { get { return m_disp_str; } }

		public void onInitKyoku()
		{
			CancelVoice();

			for(int i = 0; i < m_info.Length; ++i)
			{
				m_info[i].onInitKyoku();
			}
			m_quiet_timer = 0f;
			m_voice_played_counter_dahai_anpaigiri = 0;
			// Only the anpaigiri counter and these arrays are reset per kyoku; the other public
			// counters carry over.
			m_voice_played_anyone_reach_anpai = new int[37];
			m_voice_played_someone_reach_anpai = new int[37];
			m_voice_played_reach_anpai = new int[37];
			m_voice_played_reach_suji = new int[37];
			m_voice_played_reach_1chance = new int[37];
		}

		public void onKyokuKaimaku()
		{
			foreach(var data in Datas.VoiceDataArray)
			{
				// Only sets readiness to true, for each voice whose file for the current host and
				// commentator is loaded. The range check skips IDs outside m_info.
				if(SoundManager.isSystemCommentarySELoaded(data.GetFileName(Manager.CurrentHost, Manager.CurrentCommentator)))
				{
					var intId = (int)data.Id;
					if(intId < m_info.Length)
					{
						m_info[intId].m_is_ready = true;
					}
				}
			}
		}

		public void Dispose()
		{
		}

		public void Update()
		{
			m_main_timer += UnityEngine.Time.deltaTime;

			// A queue that is non-empty but not started falls through and still plays; only an
			// empty queue returns early.
			if(!m_voice_start_flag || m_entry_list.Count == 0)
			{
				// 実況が無い間の経過時間を計測
				if(Manager.IsInKyoku && Manager.GameParam != null)
				{
					bool isActNow = true;
					// Quiet time counts only when seat 0 is not the current seat, no action
					// selector is open and a replay is neither paused nor faster than normal
					// speed.
					if(Manager.GameParam.CurrentSeat == 0)
					{
						isActNow = false;
					}
					if(GameConsole.isActionSelectorOpen())
					{
						isActNow = false;
					}
					if(BribeVex.SpAPI.IsReplayGSE())
					{
						if(GameConsole.IsReplayPaused || GameConsole.getReplaySpeed() > 1f)
						{
							isActNow = false;
						}
					}
					if(isActNow)
					{
						m_quiet_timer += UnityEngine.Time.deltaTime;
					}
				}
				
				if(m_entry_list.Count == 0)
				{
					return;
				}
			}

			// Any frame with queued entries resets the quiet timer.
			m_quiet_timer = 0f;

			var cur_entry = m_entry_list[m_play_step];

			var voice_id = (int)cur_entry.m_voice;

			bool isAnyoneHandBusy = DispManager.isAnyonesHandBusy();

			// With WaitOpenTehai, the wait stops counting while any hand animation is busy, which
			// delays the clip.
			if(Util.BitCheck(cur_entry.m_flag, TalkEntryFlag.WaitOpenTehai) && isAnyoneHandBusy)
			{
				//	誰かの手牌の動作中は待機
			}
			else
			{
				m_play_timer += UnityEngine.Time.deltaTime;
			}

			if(m_is_voice_playing)
			{
				if(IsVoiceSEPlayEnd())
				{
					// この実況は終了した
					m_is_voice_playing = false;
					m_last_requested_voice_uid = 0;
					m_disp_str = string.Empty;
					
					m_info[voice_id].m_kyoku_param.m_end_time = m_main_timer;
					m_info[voice_id].m_game_param.m_end_time = m_main_timer;
					
					m_play_step++;
					// After the last entry the whole list is cleared. m_is_voice_playing is
					// already false here, so ClearRequestedVoice does not stamp the end time a
					// second time.
					if(m_play_step >= m_entry_list.Count)
					{
						// この実況が最後のリストだった
						ClearRequestedVoice();
					}
					else
					{
						m_play_timer = 0;
					}
				}
			}
			else
			{
				if(m_play_timer > cur_entry.m_wait)
				{
					// RequestVoiceSE fails only for a voice that is not ready; the first matching
					// entry is then erased.
					if(RequestVoiceSE(cur_entry.m_voice))
					{
						// 指定時間待機し、指定の実況を再生しようとした
						m_is_voice_playing = true;

						Datas.VoiceData voiceData;
						// m_disp_str stays empty if the voice has no data entry.
						if(m_voice_data_dictionary.TryGetValue(cur_entry.m_voice, out voiceData))
						{
							m_disp_str = voiceData.StrJP;
						}

						m_info[voice_id].m_kyoku_param.m_played_count++;
						m_info[voice_id].m_game_param.m_played_count++;
						m_info[voice_id].m_kyoku_param.m_start_time = m_main_timer;
						m_info[voice_id].m_game_param.m_start_time = m_main_timer;
					}
					else
					{
						// 再生を取止めた実況を削除する
						EraseVoiceRequest(cur_entry.m_voice);
						//都合によりタイマリセットする
						m_play_timer = 0;
					}
				}
			}
		}

		/// <summary>
		/// Returns true even when nothing is actually played. In recovery mode the uid is zeroed,
		/// so the next Update treats the clip as finished. For a GSE replay or training mode the
		/// uid is left as it was, and earlier steps normally left it at zero.
		/// </summary>
		bool RequestVoiceSE(CVID in_voice)
		{
			// 準備中のボイスは再生しない
			if(! m_info[(int)in_voice].m_is_ready)
			{
				return false;
			}

			// リカバリー中
			if(BribeVex.SpAPI.IsRecoveryMode())
			{
				// このボイスが実際に再生されたか否かに関わらず、再生終了したことにする
				m_last_requested_voice_uid = 0;
				return true;
			}

			// Gsエディタからのリプレイ再生中
			if(BribeVex.SpAPI.IsReplayGSE())
			{
				// 再生せず、再生されたことにする
				return true;
			}

			if ( MJM.TrainingMode.TrainingMode.IsTrainingMode() )
			{
				// トレーニングモードでは再生せずに再生されたことにする
				return true;
			}

			
			// Stops any commentary sound still playing before requesting the new clip. If the
			// voice has no data entry, the uid keeps its previous value.
			SoundManager.stopCommentarySE();
			Datas.VoiceData voiceData;
			if(m_voice_data_dictionary.TryGetValue(in_voice, out voiceData))
			{
				m_last_requested_voice_uid = SoundManager.requestSystemCommentarySE(voiceData.GetFileName(Manager.CurrentHost, Manager.CurrentCommentator));
			}
			return true;
		}

		/// <summary>
		/// Zero means no clip is tracked, and IsVoiceSEPlayEnd then reports it finished at once.
		/// </summary>
		int m_last_requested_voice_uid = 0;
		
		bool IsVoiceSEPlayEnd()
		{
			if(m_last_requested_voice_uid == 0)
			{
				// 実際には再生されていないが、再生終了ということにする
				return true;
			}
			
			if(SoundManager.isPlayingSE(m_last_requested_voice_uid))
			{
				return false;
			}

			return true;
		}

		public bool IsVoiceLoaded(CVID in_voice)
		{
			if(! m_info[(int)in_voice].m_is_ready)
			{
				return false;
			}
			else return true;
		}

		public uint getNumOfVoiceInEntryList(CVID in_voice)
		{
			uint num = 0;
			foreach(var entry in m_entry_list)
			{
				if(entry.m_voice == in_voice)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// All three played-count getters return 0 for a voice that is not ready, whatever its
		/// stored count.
		/// </summary>
		public uint getNumOfVoicePlayedInKyoku(CVID in_voice)
		{
			if(!IsVoiceLoaded(in_voice))
			{
				return 0;
			}
			return m_info[(int)in_voice].m_kyoku_param.m_played_count;
		}

		public uint getNumOfVoicePlayedInLastKyoku(CVID in_voice)
		{
			if(!IsVoiceLoaded(in_voice))
			{
				return 0;
			}
			return m_info[(int)in_voice].PlayedCountInLastKyoku;
		}

		public uint getNumOfVoicePlayedInGame(CVID in_voice)
		{
			if(!IsVoiceLoaded(in_voice))
			{
				return 0;
			}
			return m_info[(int)in_voice].m_game_param.m_played_count;
		}
		
		/// <summary>
		/// Resets the whole queue, including the started flag. It does not reset
		/// m_last_requested_voice_uid.
		/// </summary>
		public void CancelVoice()
		{
			m_voice_start_flag = false;
			m_is_voice_playing = false;
			m_entry_list.Clear();
			m_play_step = 0;
			m_play_timer = 0;
			SoundManager.stopCommentarySE();
		}
		

		/// <summary>
		/// Acts only on the first entry with this voice. If that entry has already played, nothing
		/// changes. If it is current, the whole queue is cleared. If it is still pending, that
		/// entry and every entry after it are removed.
		/// </summary>
		public void EraseVoiceRequest(CVID in_stop_voice)
		{
			for(int i=0; i<m_entry_list.Count; ++i)
			{
				if(m_entry_list[i].m_voice != in_stop_voice)
				{
					continue;
				}
				if(m_play_step > i)
				{
					// 既に再生は終了している
				}
				else if(m_play_step == i)
				{
					ClearRequestedVoice();
				}
				else
				{
					// まだ再生が始まっていない
					m_entry_list.RemoveRange(i, m_entry_list.Count - i);
				}
				break;
			}
		}

		/// <summary>
		/// 再生する実況のIDを待ち行列に追加する
		/// </summary>
		/// <returns><c>true</c>待ち行列に登録された場合, <c>false</c> 実況が再生されない場合</returns>
		/// <param name="in_voice_id">実況ID.</param>
		/// <param name="in_wait">待ち時間</param>
		/// <param name="in_flag"></param>
		public bool RequestVoice(CVID in_voice_id, float in_wait, TalkEntryFlag in_flag, float in_wait_after_jicha_call)
		{
			// At most one seat-0 name call is added, checked in the order host call, host shout,
			// commentator call. Its flag is removed so that neither entry carries it.
			var jicha_call_id = CVID.NULL;

			if(Util.BitCheck(in_flag, TalkEntryFlag.HostCallsJichaName))
			{
				// ホストが自家呼出
				jicha_call_id = Util.GetSeatCallVoice(0, Util.SeatCallKind.CallOfHost);
				in_flag &= ~TalkEntryFlag.HostCallsJichaName;
			}
			else if(Util.BitCheck(in_flag, TalkEntryFlag.HostShoutsJichaName))
			{
				// ホストが自家叫び
				jicha_call_id = Util.GetSeatCallVoice(0, Util.SeatCallKind.ShoutOfHost);
				in_flag &= ~TalkEntryFlag.HostShoutsJichaName;
			}
			else if(Util.BitCheck(in_flag, TalkEntryFlag.CommentatorCallsJichaName))
			{
				// 実況席が自家呼出
				jicha_call_id = Util.GetSeatCallVoice(0, Util.SeatCallKind.CallOfCommentator);
				in_flag &= ~TalkEntryFlag.CommentatorCallsJichaName;
			}
			
			float wait_for_the_voice = in_wait;

			if(jicha_call_id != CVID.NULL)
			{
				// The call is queued first with the original wait, and its result is ignored.
				// NeverFollow is then dropped so the main voice can follow the call, and the main
				// voice waits in_wait_after_jicha_call after the call ends.
				RequestVoiceInternal(jicha_call_id, in_wait, in_flag); // 時間の間隔適用のため間にこの処理を挟んだ
				in_flag &= ~TalkEntryFlag.NeverFollow;	// クリアはフラグが無い場合でも可
				wait_for_the_voice = in_wait_after_jicha_call;
			}

			return RequestVoiceInternal(in_voice_id, wait_for_the_voice, in_flag);
		}

		bool RequestVoiceInternal(CVID in_voice_id, float in_wait, TalkEntryFlag in_flag)
		{
			//---------------------------------------------------------------------------
			// 値付き実況処理
			// NOTE: 実況クラス内でやったほうが正しいかもしれない(…が、ハードコーディングなので面倒)
			var voice_with_value_sb = new StringBuilder();
			// A non-empty coded value redirects the listed value IDs to a clip name built from it.
			// The name must match a data name exactly, or the original ID is kept.
			string coded_value = Util.GetPaiNumStr(m_temp_value);
			if(! string.IsNullOrEmpty(coded_value))
			{
				switch(in_voice_id)
				{
				case CVID.H_VAL_DORA_PAINUM:
					voice_with_value_sb.Append("H_DORA_");
					voice_with_value_sb.Append(coded_value);
					break;
				case CVID.H_VAL_TSUMO_ZEKKOU_PAINUM:
					voice_with_value_sb.Append("H_TSUMO_ZEKKOU_");
					voice_with_value_sb.Append(coded_value);
					break;
				case CVID.H_VAL_TSUMO_TAIBOU_PAINUM:
					voice_with_value_sb.Append("H_TSUMO_TAIBOU_");
					voice_with_value_sb.Append(coded_value);
					break;
				case CVID.H_VAL_TSUMO_SYUUNEN_PAINUM:
					voice_with_value_sb.Append("H_TSUMO_SYUNEN_");
					voice_with_value_sb.Append(coded_value);
					break;
				case CVID.H_VAL_TSUMO_4TH_PAINUM:
					voice_with_value_sb.Append("H_TSUMO_4TH_");
					voice_with_value_sb.Append(coded_value);
					break;
				case CVID.H_VAL_TSUMO_URAME_PAINUM:
					voice_with_value_sb.Append("H_TSUMO_URAME_");
					voice_with_value_sb.Append(coded_value);
					break;
				case CVID.H_VAL_SHINDORA_PAINUM:
					voice_with_value_sb.Append("H_SHINDORA_");
					voice_with_value_sb.Append(coded_value);
					break;
				case CVID.C_VAL_1SHANTEN_PAINUM_HIKERUKA:
					voice_with_value_sb.Append("CVID_C_1SHANTEN_");
					voice_with_value_sb.Append(coded_value);
					voice_with_value_sb.Append("_HIKERUKA");
					break;
				case CVID.C_VAL_1SHANTEN_PAINUM_HIITE_TENPAI:
					voice_with_value_sb.Append("CVID_C_1SHANTEN_");
					voice_with_value_sb.Append(coded_value);
					voice_with_value_sb.Append("_HIITE_TENPAI");
					break;
				case CVID.C_VAL_PRF_1SHANTEN_TSUMONARA_PAINUM:
					voice_with_value_sb.Append("CVID_C_1SHANTEN_TSUMONARA_");
					voice_with_value_sb.Append(coded_value);
					break;				
				default:
					break;
				}
				//入力された値付き実況ＩＤを値に対応した実況ＩＤへ変換する。
				//もし値付実況文字列が見つからなければ変換前のＩＤで続行する。
				if(voice_with_value_sb.Length > 0)
				{
					CVID buf;
					if(m_cvid_dictionary.TryGetValue(voice_with_value_sb.ToString(), out buf))
					{
						in_voice_id = buf;
					}
				}
			}
			//---------------------------------------------------------------------------

			// 準備中のボイスは追加しない
			if(! m_info[ (int)in_voice_id ].m_is_ready)
			{
				return false;
			}
			
			
			//　ボイスの優先度を確定する
			VoicePriority priority = VoicePriority.NORMAL;
			// Only the first matching flag counts: CancelOK gives WEAK even if Priority or
			// Interrupt is also set. With no priority flag the voice is NORMAL.
			if(Util.BitCheck(in_flag, TalkEntryFlag.Prio_CancelOK))
			{
				priority = VoicePriority.WEAK;
			}
			else if(Util.BitCheck(in_flag, TalkEntryFlag.Prio_Priority))
			{
				priority = VoicePriority.PRIORITY;
			}
			else if(Util.BitCheck(in_flag, TalkEntryFlag.Prio_Interrupt))
			{
				priority = VoicePriority.INTERRUPT;
			}


			// ボイスのキャンセル、割り込みの判定
			VoiceBehaviour behaviour = VoiceBehaviour.CANCEL;

			// Not playing includes waiting between queued entries, so an INTERRUPT request also
			// discards entries that are still waiting.
			if(! m_is_voice_playing)
			{
				if(Util.BitCheck(in_flag ,TalkEntryFlag.NeverFollow) && m_voice_start_flag)
				{
					// 再生しない
					behaviour = VoiceBehaviour.CANCEL;
				}
				else if(priority == VoicePriority.INTERRUPT)
				{
					// 強制的に再生する
					behaviour = VoiceBehaviour.OVERWRITE;
				}
				else
				{
					behaviour = VoiceBehaviour.ADD;
				}
			}
			else
			{
				//　ボイスは再生中
				
				// 再生中ボイスの優先度を見る
				var cur_entry = m_entry_list[m_play_step];
				switch(cur_entry.m_priority)
				{
				// A current WEAK entry is replaced by any request, before any flag of the request
				// is checked.
				case VoicePriority.WEAK:
					// 平常時のキャンセルOK
					behaviour = VoiceBehaviour.OVERWRITE;
					break;

				case VoicePriority.NORMAL:
				case VoicePriority.PRIORITY:
				case VoicePriority.INTERRUPT:
				default:
					// 優先度関係なく再生してはいけない
					if(Util.BitCheck(in_flag, TalkEntryFlag.NeverFollow))
					{
						behaviour = VoiceBehaviour.CANCEL;
					}
					else if(Util.BitCheck(in_flag, TalkEntryFlag.Follow))
					{
						// 優先度関係なく再生してよい
						behaviour = VoiceBehaviour.ADD;
					}
					else if(priority == VoicePriority.INTERRUPT)
					{
						// 上書きで再生する
						behaviour = VoiceBehaviour.OVERWRITE;
						if(Util.BitCheck(in_flag, TalkEntryFlag.NakiVoice) 
						   && Util.BitCheck(cur_entry.m_flag, TalkEntryFlag.OpeningVoice))
						{
							//対局開始時の実況の再生中は、鳴き実況による割り込みを行わない
							behaviour = VoiceBehaviour.CANCEL;
						}
					}
					else if(priority == VoicePriority.PRIORITY)
					{
						// 優先度によって再生する
						if(cur_entry.m_priority==VoicePriority.INTERRUPT || cur_entry.m_priority==VoicePriority.PRIORITY)
						{
							// 現在再生中のボイスが INTERRUPT, PRIORITY ならば何もしない
							behaviour = VoiceBehaviour.CANCEL;
						}
						else
						{
							// 現在再生中のボイスが NORMAL, WEAK ならば追加再生
							behaviour = VoiceBehaviour.ADD;
						}
					}
					else
					{
						// 優先度関係なく再生しないとき
						behaviour = VoiceBehaviour.CANCEL;
					}
					break;
				}
			}
			// Checked last, so this overrides every decision above when any listed entry, played
			// or pending, is an opening voice.
			if(Util.BitCheck(in_flag ,TalkEntryFlag.NeverFollowOpeningVoice))
			{
				foreach(var queued in m_entry_list)
				{
					if(Util.BitCheck(queued.m_flag, TalkEntryFlag.OpeningVoice))
					{
						behaviour = VoiceBehaviour.CANCEL;
						break;
					}
				}
			}
			
			if(behaviour == VoiceBehaviour.CANCEL)
			{
				return false;
			}

			if(behaviour == VoiceBehaviour.OVERWRITE)
			{
				// Stamps the current clip's end time and empties the queue, so the new entry
				// becomes step 0 of an unstarted queue.
				ClearRequestedVoice();
			}
			
			var entry = new Entry();
			entry.m_voice = in_voice_id;
			entry.m_wait = in_wait;
			entry.m_priority = priority;
			entry.m_flag = in_flag;
			m_entry_list.Add(entry);
			
			// 統計のため
			m_info[(int)in_voice_id].m_kyoku_param.m_requested_count++;
			m_info[(int)in_voice_id].m_game_param.m_requested_count++;
			
			return true;
		}

		public void SetPresetValue(uint in_value)
		{
			m_temp_value = in_value;
		}

		void ClearRequestedVoice()
		{
			if(m_is_voice_playing)
			{
				var last_entry = m_entry_list[m_play_step];
				var last_entry_voice = -1;

				last_entry_voice = (int)last_entry.m_voice;

				// Guards the index in case the voice value lies outside the info array.
				if(last_entry_voice < m_info.Length)
				{
					var localInfo = m_info[last_entry_voice];
					localInfo.m_kyoku_param.m_end_time = m_main_timer;
					localInfo.m_game_param.m_end_time = m_main_timer;
				}
			}
			CancelVoice();
		} 

		/// <summary>
		/// Marks the queued entries as started, so that later NeverFollow requests are dropped;
		/// Update plays a non-empty queue either way. An empty queue leaves the manager unstarted
		/// and returns false.
		/// </summary>
		public bool StartVoice()
		{
			if(m_entry_list.Count == 0)
			{
				return false;
			}

			m_voice_start_flag = true;
			
			return true;
		}
	}
}
