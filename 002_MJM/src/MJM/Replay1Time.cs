/*
 * Holds one hand of a mahjong replay: the round header values, scores, starting hands, dice, dora
 * and an ordered action log made of string arrays. setActionFromUrl reads a compact replay action
 * string one character group at a time and turns it into that log, also recording winners and draw
 * results; getUrl goes the other way and writes the header and log back out as a query string.
 * getInitKyoku, getHaipai, getOpenDora, getAction and the related getters each build one
 * comma-joined line for a replay stream. getAction walks the log one entry per call, and the
 * caller carries the acting player, wall counts and riichi flags between calls through ref
 * parameters. rule holds the player count, and it drives the seat/index conversions through
 * empty_seat, so setSanma or setEmptySeat has to run before setHaipai and setActionFromUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MJM
{
	/// ----------------------------------------------------------------
	/// @brief 牌譜1譜面のデータを保存するクラス
	/// ----------------------------------------------------------------
	public class Replay1Time
	{
		private int oya;						//! 親
		private int kyoku;						//! 局（東1なら0）
		private int honba;						//! 本場
		private int kyoutaku;					//! 供託
		/// <summary>
		/// Holds the player count (3 or 4), not a rule id; the constructor sets it and setSanma
		/// forces it to 3.
		/// </summary>
		private int rule;						//! ルール
		private int[] tenbou;					//! 点棒
		/// <summary>
		/// One row per player, sized by the constructor's player_num; setHaipai fills each row with
		/// 13 entries.
		/// </summary>
		private string[][] haipai;				//! 配牌
		private int[] dice;						//! サイコロ
		/// <summary>
		/// Null until setRyukyoku (kind 1), start_tenpai or setRyukyokuKind allocates it with rule
		/// entries; setTenpai, getUrl and getTenpaiNoten index it directly.
		/// </summary>
		private bool[] istenpai;				//! 聴牌か
		private bool is_ryukyoku;				//! 流局フラグ
		private int ryukyoku_kind;				//! 流局の種類
		/// <summary>
		/// In three-player mode this is the seat skipped by chgIndex2Seat and chgSeat2Index.
		/// </summary>
		private int empty_seat;					//! 空き（3人麻雀の場合）
		/// <summary>
		/// Stores one of the coded values 0, 14, 13 or 18 written by setHaiyamaTon; convHaiyamaTon
		/// maps it back to 0–3.
		/// </summary>
		private int haiyama_ton;				//! 山を積む場所
		private List<string> dora;				//! ドラ
		private List<string> ura_dora;			//! 裏ドラ
		/// <summary>
		/// Element 0 of each entry is a tag such as "TSUMO", "DAHAI" or "PON"; the number and
		/// meaning of the other elements depend on the tag.
		/// </summary>
		private List<string[]> action;			//! アクションログ列
		/// <summary>
		/// agari_seat and agari_han are parallel lists that setAgari appends to together, so the
		/// same position refers to the same winner.
		/// </summary>
		private List<int> agari_seat;			//! 和ったseat（ダブロンの場合2つ）
		private List<int> agari_han;			//! 和ったseatの翻数
		private int version;					//! バージョン（pf4parser用）

		private bool is_tsumo_agari;			//! ツモ和了かどうか
		private string div_id;					//! DIV_ID情報
		private string result_cmd;				//! 天鳳形式の結果コマンド

		private int[] player_list;				//! プレーヤーリスト

		///@param player_num	プレイヤー数
		public Replay1Time(int player_num)
		{
			// tenbou and player_list are always four wide, while haipai gets only player_num rows.
			rule = player_num;
			tenbou = new int[4];
			haipai = new string[player_num][];
			dice = new int[2];
			action = new List<string[]>();
			dora = new List<string>();
			ura_dora = new List<string>();
			player_list = new int[4];
			is_ryukyoku = false;
			empty_seat = 0;
			haiyama_ton = 0;

			agari_seat = new List<int>();
			agari_han = new List<int>();

			is_tsumo_agari = false;
			div_id = String.Empty;

			// Null here is what makes hasResultCmd report false until setResultCmd is called.
			result_cmd = null;
		}

		public void setVersion(int _version) { version = _version; }
		public int getVersion() { return version; }

		public void setDivId(string _div_id) { div_id = _div_id; }
		public void setResultCmd(string cmd) { result_cmd = cmd; }
		public string getResultCmd() { return result_cmd; }
		public bool hasResultCmd() { return result_cmd != null; }

		///今回の局の親を設定する
		///@param _oya	親
		public void setOya(int _oya) { oya = _oya; }
		///今回の局の親を取得する
		///@return 親のseat
		public int getOya() { return oya; }

		///今回の局の局-1を設定する（東1なら0）
		///@param _kyoku	局-1
		public void setKyoku(int _kyoku) { kyoku = _kyoku; }
		///今回の局の局-1を取得する（東1なら0）
		///@return 局-1
		public int getKyoku() { return kyoku; }

		///本場を設定する
		///@param _honba	積み棒の本数
		public void setHonba(int _honba) { honba = _honba; }
		///本場を取得する
		///@return 積み棒の本数
		public int getHonba() { return honba; }

		///供託を設定する
		///@param _kyoutaku	供託の本数
		public void setKyoutaku(int _kyoutaku) { kyoutaku = _kyoutaku; }
		///供託を取得する
		///@return 供託の本数
		public int getKyoutaku() { return kyoutaku; }

		///点棒を設定する
		///@param idx	設定するプレーヤーのindex
		///@param num	設定する点数
		public void setTenbou(int idx, int num) { tenbou[idx] = num; }
		///点棒を取得する
		///@param idx	取得するプレーヤーのindex
		///@return 取得した点数
		public int getTenbou(int idx) { return tenbou[idx]; }

		///聴牌状態を設定する
		///@param idx	設定するプレーヤーのindex
		///@param _istenpai	聴牌状態
		public void setTenpai(int idx, bool _istenpai) { istenpai[idx] = _istenpai; }

		///空き状態を設定する
		///@param seat 空き状態であるプレーヤーのseat
		public void setEmptySeat(int seat) { empty_seat = seat; }

		///山を積むプレーヤーの席を設定する
		///@param ton	起家から見た、そのプレーヤーのseat
		public void setHaiyamaTon(int ton)
		{
			// ton is compared with the character codes of '0' to '3' (0x30 to 0x33), so callers
			// pass a digit character, as setSanma does. Any other value leaves haiyama_ton
			// unchanged.
			switch (ton)
			{
			case 0x30:
				haiyama_ton = 0;
				break;
			case 0x31:
				haiyama_ton = 14;
				break;
			case 0x32:
				haiyama_ton = 13;
				break;
			case 0x33:
				haiyama_ton = 18;
				break;
			}
		}

		///山を積むプレーヤーの席を取得する
		///@return	起家から見た、そのプレーヤーのindex
		public int convHaiyamaTon()
		{
			// Inverse of setHaiyamaTon. For example, a '2' stored as 13 comes back as 2. Any value
			// that is not one of the four codes falls back to 0.
			switch (haiyama_ton)
			{
			case 0:
				return 0;
			case 14:
				return 1;
			case 13:
				return 2;
			case 18:
				return 3;
			default:
				return 0;
			}
		}
		///@brief 3人麻雀用の空き状態と山を積むプレーヤーを設定する
		///@param comm	空き(id)+山(起家からみたid)
		///@return 成否
		public bool setSanma(string comm)
		{
			int ton;

			// comm needs at least two digit characters. For "12", empty_seat becomes 1,
			// haiyama_ton becomes 13 and rule becomes 3. If the first digit parses but the second
			// does not, empty_seat has already been overwritten before false is returned.
			if (int.TryParse(comm[0].ToString(), out empty_seat) == false
				|| int.TryParse(comm[1].ToString(), out ton) == false)
			{
				return false;
			}

			// The character itself is passed so that setHaiyamaTon's switch on character codes
			// matches; the parsed ton is used only to validate the input.
			setHaiyamaTon(comm[1]);
			rule = 3;

			return true;
		}

		///プレーヤーのリストを設定する
		///@param idx	設定するseat（北家など）
		///@param ply	設定するインデックス（起家:0, 南家:1など）
		///例) setPlayerList(1, 3)は、南家の次、すなわち西家（player3）を設定する
		public void setPlayerList(int idx, int ply) { player_list[idx] = ply; }
		///次のプレイヤの情報へ移す
		///@param jicha	seatで指定した親
		public void shiftPlayList(int jicha)
		{
			// Renumbers the slots so that slot jicha becomes 0 and the others get 1 to 3 in the
			// cyclic order of their current values. Trace for [0,1,2,3] with jicha 2: ply 3 gives
			// slot 3 the value 1, ply 0 gives slot 0 the value 2, ply 1 gives slot 1 the value 3,
			// so the result is [2,3,0,1]. A slot whose value is never matched keeps 0.
			int[] tmp = new int[4];
			int ply = player_list[jicha];
			tmp[jicha] = 0;
			for (int i = 1; i < 4; i++)
			{
				ply = (ply + 1) % 4;
				for (int j = 0; j < player_list.Length; j++)
				{
					if (player_list[j] == ply)
					{
						tmp[j] = i;
						// In three-player mode, empty_seat follows the slot that held 3 and takes
						// its new number.
						if ((rule == 3) && (player_list[j] == 3))
						{
							empty_seat = i;
						}
						break;
					}
				}
			}
			player_list = tmp;
		}
		/// @brief プレーヤリスト情報をダンプ
		private void PlayListLogOut()
		{
			StringBuilder sb = new StringBuilder();
			foreach (int n in player_list)
			{
				sb.AppendLine("play_list " + n);
			}
		}

		/// <summary>
		/// Gives the slot at empty_seat the value 3 and numbers the other slots 0, 1, 2 in order;
		/// for example, 1 gives [0,3,1,2]. The parameter hides the field, so the empty_seat field
		/// is not changed.
		/// </summary>
		public void setPlayerListFromEmptySeat(int empty_seat)
		{
			int j = 0;
			for (int i = 0; i < 4; i++)
			{
				if (empty_seat == i)
				{
					player_list[i] = 3;
				}
				else
				{
					player_list[i] = j;
					j++;
				}
			}
		}

		///プレーヤーのリスト情報を返す
		///@param idx	seatをindexで指定
		///@return	seat(idx)のインデックス情報
		public int getPlayerList(int idx) { return player_list[idx]; }
		///プレーヤーのリスト情報を返す
		///@param idx	seatを"0"などの文字列で指定
		///@return	seat(idx)のインデックス情報
		public int getPlayerList(string idx)
		{
			// Text that does not parse returns 0, which looks the same as the value of slot 0.
			int i = 0;
			if (int.TryParse(idx, out i))
			{
				return player_list[i];
			}
			return 0;
		}

		///指定したindexが3人用だったら4人用に置き換える
		///@param idx	seatをindexで指定
		///@return 置き換えたseatのindex
		public int chgIndex2Seat(int idx)
		{
			// In three-player mode, indices at or above empty_seat move up one to step over the
			// empty seat. With empty_seat 1, 0→0, 1→2 and 2→3. Every rule other than 3 passes idx
			// through unchanged.
			if (rule == 4)
			{
				return idx;
			}
			else if (rule == 3)
			{
				if (idx >= empty_seat)
					return idx + 1;
				else
					return idx;
			}
			else
			{
				return idx;
			}
		}

		///指定したseatが3人用だったら3人用に置き換える
		///@param seat	indexを天鳳seatで指定
		///@return 置き換えたindex
		public int chgSeat2Index(int seat)
		{
			// Inverse of chgIndex2Seat. With empty_seat 1, 0→0, 2→1 and 3→2. The empty seat itself
			// maps to the index below it.
			if (rule == 4)
			{
				return seat;
			}
			else if (rule == 3)
			{
				if (seat >= empty_seat)
					return seat - 1;
				else
					return seat;
			}
			else
			{
				return seat;
			}
		}

		///配牌を設定する
		///@param seat	配牌が入っている牌譜上のindex
		///@param pai	牌のリスト
		public void setHaipai(int seat, string[] pai)
		{
			// The row always holds 13 entries, so pai may have at most 13 tiles; a shorter pai
			// leaves null entries at the end.
			int idx = chgSeat2Index(seat);
			haipai[idx] = new string[13];
			for (int i = 0; i < pai.Length; i++)
			{
				haipai[idx][i] = pai[i];
			}
		}

		///ダイスの目を設定する
		///@oaran dice1	さいころの目1
		///@pata dice2	さいころの目2
		public void setDice(int dice1, int dice2)
		{
			dice[0] = dice1;
			dice[1] = dice2;
		}
		///ダイスの目を設定する。ただし文字列
		///@param str	ダイスの目
		///@return 設定の成否（checksumで使うが、DIV_IDのみ出力はfalse）
		public bool setDice(string str)
		{
			// Reads the first two characters as single digits. If the first parses and the second
			// does not, dice[0] has already been written when false is returned.
			if (int.TryParse(str.Substring(0, 1), out dice[0]) == false
				|| int.TryParse(str.Substring(1, 1), out dice[1]) == false)
			{
				return false;
			}
			return true;
		}

		///@brief ドラ牌を一枚ずつ天鳳形式で設定
		///@param pai	設定するドラ牌
		public void setDora(string pai) { dora.Add(pai); }


		///カンアクションでも使える
		///@param act	アクション
		///@param str	牌
		public void setAction(string act, string str)
		{
			// A two-element entry, used for draws, discards, dora and the tile form of kans.
			string[] tbl = new string[2];
			tbl[0] = act;
			tbl[1] = str;
			action.Add(tbl);
		}
		///チーとかポンのアクションを天鳳形式で設定
		///@param act	アクション
		///@param str1	文字列1
		///@param str2	文字列2
		public void setAction(string act, string str1, string str2)
		{
			string[] tbl = new string[3];
			tbl[0] = act;
			tbl[1] = str1;
			tbl[2] = str2;
			action.Add(tbl);
		}
		///ストリングテーブルでActionを設定する
		///@param tbl	文字列テーブル
		public void setAction(string[] tbl) { action.Add(tbl); }
		///流局のアクションを設定する
		///@param tbl	文字列テーブル
		public void setRyukyoku(string[] tbl)
		{
			is_ryukyoku = true;

			// The kind comes from the first character of tbl[1]. Only kind 1 reads tenpai flags,
			// one per player from tbl[2] onward, where a leading '1' means tenpai.
			ryukyoku_kind = ReplayUtil.chgChar2Num(tbl[1][0]);
			if (ryukyoku_kind == 1)
			{
				istenpai = new bool[rule];
				for (int i = 0; i < istenpai.Length; i++)
				{
					if (tbl[2 + i][0] == '1')
					{
						istenpai[i] = true;
					}
					else
					{
						istenpai[i] = false;
					}
				}
			}
		}

		///聴牌否アクションを作るための配列だけ作る
		public void start_tenpai()
		{
			// Replaces the flags with a fresh all-false array, so it must run before setTenpai is
			// called for this hand.
			istenpai = new bool[rule];
		}

		///流局アクションを設定する（内容はなし）
		///@param kind	流局の種類（今は0のみ）
		public void setRyukyokuKind(int kind)
		{
			is_ryukyoku = true;
			ryukyoku_kind = kind;
			// Reallocating here also clears any tenpai flags recorded earlier.
			istenpai = new bool[rule];
		}

		///和了者を登録する
		///@param _seat	和了者の席
		///@param _han	和了者の翻
		private void setAgari(int _seat, int _han)
		{
			// The seat is stored as given; setActionFromUrl passes the raw parsed digit, not a
			// value converted by chgSeat2Index.
			agari_seat.Add(_seat);
			agari_han.Add(_han);
		}
		///ツモ和了かを登録する（後で和了リストに入れるため、毎回登録すること）
		///@param _tsumo_agari ツモ和了か
		private void setTsumoAgari(bool _tsumo_agari)
		{
			// Only the most recent call is kept, so a win recorded later overwrites the flag from
			// an earlier one.
			is_tsumo_agari = _tsumo_agari;
		}

		///@param _seat	和了の翻を取り出したい人の席
		///@return	和了の翻（和了ってない時は当然0）
		public int getAgariHan(int _seat)
		{
			// Returns the han of the first matching entry; a seat with no recorded win gives 0.
			for (int i = 0; i < agari_seat.Count; i++)
			{
				if (agari_seat[i] == _seat)
				{
					return agari_han[i];
				}
			}
			return 0;
		}

		///和了者リストを渡す
		///@return 和了者リスト
		public List<int> getAgariSeat() { return agari_seat; }
		///ツモ和了かを取得する
		///@return ツモ和了か
		public bool getTsumoAgari() { return is_tsumo_agari; }

		///天鳳から持ってきた牌譜再現URLから、アクションを一通り再生
		///@param urlstr	牌譜URL
		///@return 成否
		public bool setActionFromUrl(string urlstr)
		{
			// sb is consumed from the front, and each case removes exactly the characters it read,
			// so the loop ends when the string is empty. last_dahai keeps the most recently
			// discarded tile so that chi, pon and kan can record the claimed tile. debugout
			// gathers trace text that is never returned. A false return means a digit failed to
			// parse, an unknown '.' code followed a draw, or a draw was the last character.
			StringBuilder sb = new StringBuilder();
			int i;
			sb.Append(urlstr);
			List<string> tbl = new List<string>();
			string last_dahai = string.Empty;

			StringBuilder debugout = new StringBuilder();

			while (sb.Length > 0)
			{
				switch (sb[0])
				{
				// 'C' is followed by two tile characters. These are joined with last_dahai, sorted
				// by string order and stored as a CHI entry with three tiles, and the claimer's
				// discard is read right after.
				case 'C':				//! 次家からの鳴き　CMMH
					tbl.Clear();
					tbl.Add("CHI");

					List<string> temptbl = new List<string>();
					temptbl.Add(last_dahai);
					temptbl.Add(ReplayUtil.Chr2Pai(sb[1]));
					temptbl.Add(ReplayUtil.Chr2Pai(sb[2]));
					temptbl.Sort();
					tbl.Add(temptbl[0]);
					tbl.Add(temptbl[1]);
					tbl.Add(temptbl[2]);

					setAction(tbl.ToArray());
					sb.Remove(0, 3);

					debugout.AppendLine("chi " + tbl[1] + " " + tbl[2] + " " + tbl[3]);

					{
						debugout.AppendLine(setDahai(ref sb, ref last_dahai));
					}

					break;
				case 'P':				//! 次々家、対面、上家からの鳴き　PKMM
					tbl.Clear();
					tbl.Add("PON");

					// The low two bits of the decoded number give the source seat, and the higher
					// bits give how many of the two remaining tiles get the "_A" suffix; a decoded
					// 5, for example, means seat 1 and one "_A" tile. The entry has six elements:
					// PON, seat, the claimed tile twice, then the two hand tiles.
					i = ReplayUtil.chgChar2Num(sb[1]);
					tbl.Add(String.Empty + chgSeat2Index(i & 0x3));
					tbl.Add(last_dahai);
					int cnt = i >> 2;
					string pon_dahai = last_dahai.Replace("_A", String.Empty);

					tbl.Add(last_dahai);		//! 出た牌（鳴いた牌）
					for (int j = 0; j < 2; j++)
					{
						if (cnt > 0)
						{
							tbl.Add(pon_dahai + "_A");		//! 残りの牌を出す
							cnt--;
						}
						else
						{
							tbl.Add(pon_dahai);		//! 残りの牌を出す
						}
					}

					setAction(tbl.ToArray());
					sb.Remove(0, 2);

					if (i > 3)
					{
						debugout.AppendLine("赤pon " + tbl[1] + " " + tbl[2] + " " + tbl[3] + " " + tbl[4] + " " + sb.ToString());
					}
					else
					{
						debugout.AppendLine("pon " + tbl[1] + " " + tbl[2] + " " + tbl[3] + " " + tbl[4] + " " + sb.ToString());
					}

					{
						debugout.AppendLine(setDahai(ref sb, ref last_dahai));
					}

					break;
				case 'M':				//! カン　MKMM
					tbl.Clear();
					tbl.Add("KAN");
					// 'M' carries a seat digit whose low two bits name the seat the tile came
					// from. No discard follows a kan here.
					if (int.TryParse(sb[1].ToString(), out i) == false)
					{
						return false;
					}
					tbl.Add(String.Empty + chgSeat2Index(i & 0x3));
					tbl.Add(last_dahai);
					setAction(tbl.ToArray());
					sb.Remove(0, 2);
					debugout.AppendLine("kan " + tbl[1] + " " + sb.ToString());
					break;
				case '~':				//! 和了
					tbl.Clear();
					tbl.Add("RON");
					// sb[1] is a digit whose low two bits give the seat, and sb[2] is decoded as
					// the han. A digit of 4 or more marks nagashi: a RYUKYOKU "0" entry is written
					// first and the RON tag is replaced by NAGASHI, and in that case no winner is
					// recorded.
					if (int.TryParse(sb[1].ToString(), out i) == false)
					{
						return false;
					}
					tbl.Add(String.Empty + chgSeat2Index(i & 0x3));		//! 振り込んだ人のindex
					tbl.Add(String.Empty + ReplayUtil.chgChar2Num(sb[2]));	//! 和了の点数（役）

					bool is_nagashi = false;
					if (i >= 4)
					{
						List<string> cse = new List<string>();
						cse.Add("RYUKYOKU");
						cse.Add("0");
						setAction(cse.ToArray());
						tbl.RemoveAt(0);
						tbl.Insert(0, "NAGASHI");
						debugout.Append("nagashi");
						is_nagashi = true;
					}

					setAction(tbl.ToArray());

					if (is_nagashi == false)
					{
						setAgari(i, ReplayUtil.chgChar2Num(sb[2]));		//! 流し和了以外は和了者
						setTsumoAgari(false);
						debugout.Append("ron");
					}

					sb.Remove(0, 3);

					for (int j = 1; j < tbl.Count; j++)
					{
						debugout.Append(" " + tbl[j]);
					}
					break;
				case 'D':				//! ドラ表示牌　DM
					// Kan dora reveals go into the action log, not into the dora list that setDora
					// fills.
					setAction("OPEN_DORA", ReplayUtil.Chr2Pai(sb[1]));
					debugout.AppendLine("dora " + ReplayUtil.Chr2Pai(sb[1]) + " " + sb.ToString());
					sb.Remove(0, 2);
					break;
				case '.':				//! 流局
					// Codes '3' and '4' first push a marker entry that getUrl uses to avoid
					// writing the draw prefix twice; every code then produces a RYUKYOKU entry
					// holding the raw code character.
					switch (sb[1])
					{
					case '3':				//! 4風連打
						tbl.Clear();
						tbl.Add("_4FUSHI");
						setAction(tbl.ToArray());
						debugout.AppendLine("4fushi");
						break;
					case '4':			//! 4カン子
						tbl.Clear();
						tbl.Add("_4KAN");
						setAction(tbl.ToArray());
						debugout.AppendLine("4kan");
						break;
					}
					tbl.Clear();
					tbl.Add("RYUKYOKU");
					tbl.Add(String.Empty + sb[1]);	//! 0
					debugout.AppendLine("ryukyoku " + sb[1]);
					setRyukyokuKind(ReplayUtil.chgChar2Num(sb[1]));
					sb.Remove(0, 2);

					setAction(tbl.ToArray());
					start_tenpai();
					break;
				case 'T':				//! 聴牌
					// Reads rule flag characters after 'T' and consumes 1 + rule characters. In
					// three-player mode, "T101" marks players 0 and 2 as tenpai and player 1 as
					// noten.
					for (i = 0; i < rule; i++)
					{
						if (sb[i + 1] == '1')
						{
							setTenpai(i, true);
							debugout.Append(" 聴牌");
							setAction("TENPAI", String.Empty + i);
						}
						else
						{
							setTenpai(i, false);
							debugout.Append(" 不聴");
							setAction("NOTEN", String.Empty + i);
						}
					}
					if (rule == 4)
					{
						sb.Remove(0, 5);
					}
					else
					{
						sb.Remove(0, 4);
					}
					debugout.AppendLine(String.Empty);
					break;
				case 'U':				//! 裏ドラ表示牌　UM
					// Ura dora are kept only in ura_dora, not in the action log; getUrl and
					// getAction emit them at the win.
					string uradora = ReplayUtil.Chr2Pai(sb[1]);
					ura_dora.Add(uradora);
					sb.Remove(0, 2);
					debugout.AppendLine("uradora " + uradora + " " + sb.ToString());
					break;
				case 'L':				//! 山海底牌のツモ（3人麻雀の時はない）
				default:				//! 通常ツモ
					// Any character not handled above is a drawn tile, and an 'L' prefix marks the
					// draw as TSUMOR. After the draw, the next character decides what follows: a
					// win, a kan, a riichi, a tsumogiri, a draw or a normal discard.
					string tsumoh = "TSUMO";
					int ofs = 0;
					if (sb[ofs] == 'L')
					{
						tsumoh = "TSUMOR";
						ofs = 1;
					}
					string str = ReplayUtil.Chr2Pai(sb[ofs]);
					setAction(tsumoh, str);
					sb.Remove(0, 1 + ofs);
					debugout.AppendLine("tsumo " + str + " " + sb.ToString());
					if (sb.Length == 0)
					{
						debugout.AppendLine("over table");
						return false;
					}
					switch (sb[0])
					{
					case '~':		//! ツモ和了
						tbl.Clear();
						// sb[1] is the winner's digit and sb[2] the han. The winner is recorded
						// only if sb[1] parses, but the TSUMOAGARI entry is written either way.
						int t = ReplayUtil.chgChar2Num(sb[2]);
						tbl.Add("TSUMOAGARI");
						tbl.Add(String.Empty + sb[1]);
						tbl.Add(String.Empty + t);
						tbl.Add(str);
						setAction(tbl.ToArray());
						int who = 0;
						if (int.TryParse(sb[1].ToString(), out who))
						{
							setAgari(who, ReplayUtil.chgChar2Num(sb[2]));
							setTsumoAgari(true);
						}
						sb.Remove(0, 3);
						debugout.Append("tsumoagari");
						for (int j2 = 1; j2 < tbl.Count; j2++)
						{
							debugout.Append(" " + tbl[j2]);
						}
						break;
					case 'K':		//! カカン
						// An added kan is stored as "KAN" with a tile rather than a seat; getUrl
						// and getAction tell the two KAN forms apart by that element.
						setAction("KAN", ReplayUtil.Chr2Pai(sb[1]));
						debugout.AppendLine("kakan " + ReplayUtil.Chr2Pai(sb[1]) + " " + sb.ToString());
						sb.Remove(0, 2);
						break;
					case 'A':		//! アンカン
						setAction("ANKAN", ReplayUtil.Chr2Pai(sb[1]));
						debugout.AppendLine("ankan " + ReplayUtil.Chr2Pai(sb[1]) + " " + sb.ToString());
						sb.Remove(0, 2);
						break;
					case 'R':		//! DMRと、ツモ切りリーチ
						tbl.Clear();
						string pai;
						// '_' after 'R' declares riichi with the drawn tile; otherwise sb[1] is
						// the discarded tile. Either way the tile becomes last_dahai for any claim
						// that follows.
						if (sb[1] == '_')
						{
							pai = str;			//! ツモ切りリーチ
							tbl.Add("TSUMOGIRIRICHI");
						}
						else
						{
							pai = ReplayUtil.Chr2Pai(sb[1]);
							tbl.Add("RICHI");
						}
						tbl.Add(pai);
						setAction(tbl.ToArray());
						debugout.AppendLine("richi " + pai + " " + sb.ToString());
						sb.Remove(0, 2);
						last_dahai = pai;
						break;
					case '_':		//! ツモ切り
						setAction("TSUMOGIRI", str, "12");
						last_dahai = str;
						sb.Remove(0, 1);
						debugout.AppendLine("kiri " + sb.ToString());
						break;
					case '.':		//! 最後のツモがフーロ
						// Only code '2' is accepted after a draw. It produces a _99HAI marker
						// followed by a RYUKYOKU entry; any other code makes the parse fail.
						if (sb[1] == '2')		//! 99牌
						{
							tbl.Clear();
							tbl.Add("_99HAI");
							setAction(tbl.ToArray());
							debugout.AppendLine("99hai");

							tbl.Clear();
							tbl.Add("RYUKYOKU");
							tbl.Add(String.Empty + sb[1]);
							debugout.AppendLine("ryukyoku " + sb[1]);
							setRyukyokuKind(ReplayUtil.chgChar2Num(sb[1]));
							sb.Remove(0, 2);

							setAction(tbl.ToArray());
							start_tenpai();
						}
						else
						{
							return false;
						}
						break;
					default:		//! DMK
						// The next character is the discarded tile.
						string out_pai = setDahai(ref sb, ref last_dahai);
						debugout.AppendLine(out_pai);
						break;
					}
					break;
				}
			}
			return true;
		}
		///打牌アクションを設定
		///あとで流局になった時に除くためのアクション
		///@param act_str	アクション全体
		///@param last_dahai	直前の打牌
		///return	デバッグ用文字列
		private string setDahai(ref StringBuilder act_str, ref string last_dahai)
		{
			// A '.' means the hand ends with no discard. Nothing is consumed here, so the main
			// loop handles the '.' next.
			if (act_str[0] == '.')		//! 九種九牌　一瞬もこない
			{
				return "no dahai to ryukyoku";
			}
			last_dahai = ReplayUtil.Chr2Pai(act_str[0]);
			setAction("DAHAI", last_dahai);
			act_str.Remove(0, 1);
			return "dahai " + last_dahai + " " + act_str.ToString();
		}

		///プレーヤー数を返す
		///@return プレーヤー数
		public int getRule() { return rule; }

		///ドラ表示牌を返す
		///@return ドラ表示牌
		public List<string> getDora() { return dora; }

		///URLを返す（必要ないかも？）
		///@return URL
		public string getUrl()
		{
			int i;
			StringBuilder sb = new StringBuilder();
			// honba, kyoutaku and oya are appended as plain decimal text. For example, kyoku 0,
			// honba 1, kyoutaku 0 and oya 2 give "B=" followed by the kyoku character and "102".
			sb.Append("B=" + ReplayUtil.chgNum2Char(kyoku) + honba + kyoutaku + oya);
			sb.Append("&T=");
			// Scores are written in hundreds and joined with '_' for rule players, so 25000
			// becomes "250".
			string[] ten = { String.Empty + (tenbou[0] / 100), String.Empty + (tenbou[1] / 100), String.Empty + (tenbou[2] / 100), String.Empty + (tenbou[3] / 100) };
			for (i = 0; i < rule; i++)
			{
				sb.Append(ten[i]);
				if (i != rule - 1) sb.Append('_');
			}
			if (rule == 3)
			{
				// Writes empty_seat and the decoded wall position as two digits, the same layout
				// that setSanma reads.
				sb.Append("&SA=" + empty_seat + convHaiyamaTon());
			}
			sb.Append("&D=");
			List<string> doratbl = new List<string>();
			foreach (string str in dora)
			{
				doratbl.Add(str);
			}
			sb.Append(ReplayUtil.chgPai2String(doratbl.ToArray()));

			sb.Append("&H=");
			for (i = 0; i < haipai.GetLength(0); i++)
			{
				sb.Append(ReplayUtil.chgPai2String(haipai[i]));
				if (i != haipai.GetLength(0) - 1)
					sb.Append("_");
			}

			sb.Append("&S=" + dice[0] + dice[1]);
			StringBuilder debugout = new StringBuilder();

			StringBuilder act = new StringBuilder();
			act.Append("0000");

			sb.Append("&A=");
			for (int idx = 0; idx < action.Count; idx++)
			{
				string[] tmp = action[idx];
				foreach (string str in tmp)
				{
					debugout.Append(str + " ");
				}
				debugout.AppendLine(String.Empty);
				switch (tmp[0])
				{
				case "TSUMO":		//! ツモ
				case "TSUMOR":
					if (tmp[0] == "TSUMOR") sb.Append("L");
					sb.Append(ReplayUtil.Pai2Chr(tmp[1]));
					// A draw followed by a DAHAI of the same tile is written as "_" and the DAHAI
					// entry is skipped. This look-ahead means a TSUMO entry cannot be the last in
					// the log.
					if (action[idx + 1][0] == "DAHAI" && action[idx + 1][1] == tmp[1])
					{
						sb.Append("_");
						idx++;
					}
					break;
				case "DAHAI":		//! 打牌
					sb.Append(ReplayUtil.Pai2Chr(tmp[1]));
					break;
				case "TSUMOGIRI":	//! ツモ切り
					sb.Append("_");
					break;
				case "PON":			//! ポン
					int extra_dora = 0;
					// Counts the "_A" tiles among the hand tiles and packs the count above the two
					// seat bits, reversing the parse: seat 1 with one such tile gives 5.
					for (int j = 4; j < tmp.Length; j++)
					{
						if (tmp[j].Contains("_A"))
						{
							extra_dora++;
						}
					}
					int ke_seat = 0;
					if (int.TryParse(tmp[1], out ke_seat) == false)
					{
						return null;
					}
					ke_seat = ke_seat | (extra_dora << 2);
					sb.Append("P" + ReplayUtil.chgNum2Char(ke_seat));
					break;
				case "KAN":			//! カン
					int kan_seat = 0;
					// A KAN entry from 'M' holds a seat digit and is written as "M". An added kan
					// holds a tile name, so TryParse fails and it is written as "K".
					if (int.TryParse(tmp[1], out kan_seat) == false)
					{
						sb.Append("K" + ReplayUtil.Pai2Chr(tmp[1]));
						break;
					}
					sb.Append("M" + kan_seat);
					break;
				case "KAKAN":		//! 大明カン
					sb.Append("K" + ReplayUtil.Pai2Chr(tmp[1]));
					break;
				case "ANKAN":		//! 暗カン
					sb.Append("A" + ReplayUtil.Pai2Chr(tmp[1]));
					break;
				case "RICHI":		//! リーチ
					sb.Append("R" + ReplayUtil.Pai2Chr(tmp[1]));
					break;
				case "TSUMOGIRIRICHI":	//! ツモ切りリーチ
					sb.Append("R_");
					break;
				case "CHI":			//! チー
					List<string> chi_hand = new List<string> { tmp[1], tmp[2], tmp[3] };
					// Removes the previous entry's tile, which is the claimed discard, leaving the
					// two hand tiles. List.Remove drops only the first equal element.
					if (idx > 0) chi_hand.Remove(action[idx - 1][1]);
					sb.Append("C" + ReplayUtil.Pai2Chr(chi_hand[0]) + ReplayUtil.Pai2Chr(chi_hand[1]));
					break;
				case "RON":			//! ロン
					int ron_seat = 0;
					if (int.TryParse(tmp[1], out ron_seat) == false)
					{
						return null;
					}
					int hu = 0;
					if (int.TryParse(tmp[2], out hu) == false)
					{
						return null;
					}
					sb.Append("~" + ron_seat + ReplayUtil.chgNum2Char(hu));
					break;
				case "TSUMOAGARI":	//! ツモ和了
					int tsumo_seat = 0;
					if (int.TryParse(tmp[1], out tsumo_seat) == false)
					{
						return null;
					}
					int hupu = 0;
					if (int.TryParse(tmp[2], out hupu) == false)
					{
						return null;
					}

					sb.Append("~" + tsumo_seat + ReplayUtil.chgNum2Char(hupu));
					// Ura dora are appended right after a tsumo win.
					for (int idxx = 0; idxx < ura_dora.Count; idxx++)
					{
						sb.Append("U" + ReplayUtil.Pai2Chr(ura_dora[idxx]));
					}
					break;
				case "OPEN_DORA":	//! ドラ表示牌
					sb.Append("D" + ReplayUtil.Pai2Chr(tmp[1]));
					break;
				case "_99HAI":			//! 九種九牌
					sb.Append(".2");
					break;
				case "_4FUSHI":			//! 4風子連打
					sb.Append(".3");
					break;
				case "_4KAN":			//! 4槓散了
					sb.Append(".4");
					break;
				case "RYUKYOKU":		//! 流局
					// When a marker entry already wrote ".2", ".3" or ".4", the following RYUKYOKU
					// skips the prefix so it is not written twice.
					if (idx == 0 || (action[idx - 1][0] != "_99HAI" && action[idx - 1][0] != "_4FUSHI" && action[idx - 1][0] != "_4KAN"))
					{
						sb.Append("." + tmp[1]);		//! 流局の種類
					}
					switch (tmp[1])
					{
					case "1":			//! 聴牌宣言
						sb.Append("T");
						for (int j = 0; j < rule; j++)
						{
							// istenpai must have been allocated by the time a kind "1" draw is
							// written.
							if (istenpai[j])
							{
								sb.Append("1");
							}
							else
							{
								sb.Append("0");
							}
						}
						break;
					case "2":			//! 9種9牌
						break;
					case "3":			//! 大明槓の4回
						break;
					case "4":			//! 4風連打
						break;
					}
					break;
				case "NAGASHI":			//! 流し満貫
					int nagashi_seat = 0;
					if (int.TryParse(tmp[1], out nagashi_seat) == false)
					{
						return null;
					}
					// For example, nagashi_seat 2 is written as "~3a0".
					sb.Append("~" + (nagashi_seat + 1) + "a0");
					break;
				}
			}
			return sb.ToString();
		}

		///初始的な情報を返す
		///@param step		リプレイ用のseqno
		///@return 天鳳形式の初始的情報
		public string getInitKyoku(int step)
		{
			// Slot positions and the array size come from the BribeVex.GSEmu constants. kyoku is
			// split into the round wind and a 1-based hand number: kyoku 5 gives round wind 1 and
			// hand 2.
			string[] str = new string[BribeVex.GSEmu.SZ_INIT_KYOKU];
			str[0] = "INIT_KYOKU";

			str[BribeVex.GSEmu.OFS_SEQ_NO] = step.ToString();	//! seqno
			str[BribeVex.GSEmu.OFS_KYOKU_NO] = "0";			//! 局番（半荘の試合がいくつ目か）
			str[BribeVex.GSEmu.OFS_BA_KAZE] = (kyoku / 4).ToString();		//! 場風
			str[BribeVex.GSEmu.OFS_OYA] = oya.ToString();		//! 起家から見た親のseat
			str[BribeVex.GSEmu.OFS_KYOKU] = (1 + kyoku % 4).ToString();	//! 東 何局か
			str[BribeVex.GSEmu.OFS_HONBA] = honba.ToString();	//! 本場
			str[BribeVex.GSEmu.OFS_KYOUTAKU] = kyoutaku.ToString();	//! 供託

			str[BribeVex.GSEmu.OFS_DICE0] = dice[0].ToString();
			str[BribeVex.GSEmu.OFS_DICE1] = dice[1].ToString();

			str[BribeVex.GSEmu.OFS_DORA_DMY] = "0";

			//とりあえずすべてに0で初期化
			for (int i = 0; i < 4; i++)
			{
				// Every score slot starts at "0" so that three-player games leave the fourth slot
				// filled.
				str[BribeVex.GSEmu.OFS_SCORE + i] = "0";
			}
			//自分の得点をセットしていく
			for (int i = 0; i < rule; i++)
			{
				str[BribeVex.GSEmu.OFS_SCORE + i] = tenbou[i].ToString();
			}

			if (rule == 4)
			{
				for (int i = 0; i < 4; i++)
				{
					// Winds are measured from the dealer. With oya 1 in four-player mode, seat 1
					// gets 0, seat 2 gets 1, seat 3 gets 2 and seat 0 gets 3. In three-player mode
					// the fourth slot is fixed at "3".
					str[BribeVex.GSEmu.OFS_KAZE + i] = ((4 - oya + i) % 4).ToString();
				}
			}
			else
			{
				for (int i = 0; i < 3; i++)
				{
					str[BribeVex.GSEmu.OFS_KAZE + i] = ((3 - oya + i) % 3).ToString();
				}
				str[BribeVex.GSEmu.OFS_KAZE + 3] = "3";
			}

			return catStrTbl(str);
		}

		///配牌を返す
		///@param idx	プレーヤーのindex
		///@param step	リプレイ用のseqno
		///@return 天鳳形式の配牌
		public string getHaipai(int idx, int step)
		{
			// Copies NB_HAIPAI tiles from haipai[idx], so that row must already be filled by
			// setHaipai; idx is a row index, not a raw seat.
			string[] str = new string[BribeVex.GSEmu.SZ_HAIPAI];
			str[0] = "HAIPAI";

			str[BribeVex.GSEmu.OFS_SEQ_NO] = step.ToString();	//! seqno
			str[BribeVex.GSEmu.OFS_KYOKU_NO] = "0";			//! 局番（半荘の試合がいくつ目か）
			str[BribeVex.GSEmu.OFS_SRC_PLY] = "p" + idx;				//! プレーヤー
			str[BribeVex.GSEmu.OFS_HAIPAI_DORA] = "0";										//! 念のため０
			for (int i = 0; i < BribeVex.GSEmu.NB_HAIPAI; i++)
			{
				str[BribeVex.GSEmu.OFS_HAIPAI_PAI + i] = haipai[idx][i];
			}

			return catStrTbl(str);
		}

		///ドラ表示を返す
		///@param dora	ドラ
		///@param step	リプレイ用のseqno
		///@return 天鳳形式のドラ
		public string getOpenDora(string dora, int step)
		{
			string[] str = new string[BribeVex.GSEmu.SZ_DORA];
			str[0] = "OPEN_DORA";

			str[BribeVex.GSEmu.OFS_SEQ_NO] = step.ToString();	//! seqno
			str[BribeVex.GSEmu.OFS_KYOKU_NO] = "0";			//! 局番（半荘の試合がいくつ目か）
			str[BribeVex.GSEmu.OFS_DORA] = dora;											//! ディスプレイ表示牌

			return catStrTbl(str);
		}

		///DIV_IDで返す
		///@return sphinx独自フォーマット
		public string getDivId()
		{
			// Returns null when div_id is empty or when SJISEncoder.Encode returns null. The
			// encoded bytes are used only for that check. Otherwise each character is followed by
			// a comma, so "ab" becomes "REP_RULE,a,b,".
			if (div_id == String.Empty)
			{
				return null;
			}
			byte[] b = SJISEncoder.Encode(div_id);
			if (b == null)
			{
				return null;
			}
			string ret = "REP_RULE,";
			for (int i = 0; i < div_id.Length; i++)
			{
				ret += div_id[i];
				ret += ",";
			}
			return ret;
		}

		///牌譜のスタートを返す
		///@params step	リプレイ用のseqno
		///@return 天鳳形式の開始情報
		public string getStartKyoku(int step)
		{
			string[] str = new string[1];
			str[0] = "START_KYOKU";

			return catStrTbl(str);
		}

		///ryukyoku情報を返す
		///@return 天鳳形式の終了情報
		public string getRyukyoku(int step)
		{
			// A fixed three-field line; the actual draw kind is carried by the RYUKYOKU entries in
			// the action log.
			string[] str = new string[3];
			str[0] = "RYUKYOKU";
			str[1] = step.ToString();
			str[2] = "0";

			return catStrTbl(str);
		}

		///@brief 聴牌宣言 or 不聴宣言の情報を返す
		///@param step	step
		///@param idx	プレーヤーindex
		///@return 聴牌宣言 or 不聴宣言の情報（sphinxフォーマット）
		public string getTenpaiNoten(int step, int idx)
		{
			// istenpai must be allocated and idx must be below rule.
			List<string> tbl = new List<string>();
			if (istenpai[idx])
			{
				tbl.Add("TENPAI");
			}
			else
			{
				tbl.Add("NOTEN");
			}
			tbl.Add(step.ToString());
			tbl.Add("0");
			tbl.Add("p" + idx);
			tbl.Add("0");

			return catStrTbl(tbl.ToArray());
		}

		/// <summary>
		/// Wraps modulo the player count, so in three-player mode 2 is followed by 0.
		/// </summary>
		private int nextPlayer(int now_player)
		{
			int ret = now_player;
			ret = (ret + 1) % rule;
			return ret;
		}
		///最終的に出来上がったsphinx形式のログの特定索引箇所を返す
		///@param idx	牌譜上のアクション索引箇所
		///@param step	リプレイ用のseqno
		///@param act_player	アクションプレーヤー
		///@param yama	山牌の枚数
		///@param rinshsan	嶺上牌の枚数
		///@param last_kantsumo	直前のツモがカンOK牌だったフラグ
		///@param is_richi	リーチフラグ
		///@return sphinx形式のログの特定行
		public string getAction(int idx, int step, ref int act_player,
			ref int yama, ref int rinshan, ref bool last_kantsumo, ref bool[] is_richi)
		{
			// Turns action[idx] into one output line. The line starts with a tag, step and "0",
			// followed by fields that depend on the tag. The ref parameters carry state between
			// calls, so the caller must walk idx upward from 0 and keep passing the same
			// variables. Null comes back when idx is past the end, when the tag is unknown, or
			// when a seat fails to parse.
			List<string> str = new List<string>();
			string[] box;
			if (idx >= action.Count)
			{
				return null;
			}
			string[] tbl = action[idx];
			string[] last_tbl;
			// The first entry has no predecessor, so last_tbl then refers to the entry itself.
			if (idx > 0)
			{
				last_tbl = action[idx - 1];
			}
			else
			{
				last_tbl = tbl;
			}

			// Most tags just get an "ACT_" prefix, so TSUMO becomes ACT_TSUMO. TSUMOR, TSUMOGIRI
			// and TSUMOGIRIRICHI map to ACT_TSUMO, ACT_DAHAI and ACT_RICHI, and the draw, tenpai
			// and dora tags keep their own names.
			if (tbl[0] == "OPEN_DORA")
			{
				str.Add(tbl[0]);
			}
			else if (tbl[0] == "FIN_KYOKU")
			{
				str.Add("FIN_KYOKU");
			}
			else if (tbl[0] == "RYUKYOKU")
			{
				str.Add("RYUKYOKU");
			}
			else if (tbl[0] == "_4FUSHI")
			{
				str.Add("_4FUSHI");
			}
			else if (tbl[0] == "_4KAN")
			{
				str.Add("_4KAN");
			}
			else if (tbl[0] == "_99HAI")
			{
				str.Add("_99HAI");
			}
			else if (tbl[0] == "TENPAI")
			{
				str.Add("TENPAI");
			}
			else if (tbl[0] == "NOTEN")
			{
				str.Add("NOTEN");
			}
			else if (tbl[0] == "TSUMOR")
			{
				str.Add("ACT_TSUMO");
			}
			else if (tbl[0] == "TSUMOGIRI")
			{
				str.Add("ACT_DAHAI");
			}
			else if (tbl[0] == "TSUMOGIRIRICHI")
			{
				str.Add("ACT_RICHI");
			}
			else
			{
				str.Add("ACT_" + tbl[0]);
			}
			str.Add(step.ToString());
			str.Add("0");

			switch (tbl[0])
			{
				case "TSUMO":
				case "TSUMOR":
					// Each draw lowers yama. The turn moves to the next player unless the previous
					// step revealed a kan dora, because that draw belongs to the same player; the
					// flag is then cleared.
					yama = yama - 1;
					if (last_kantsumo == false)
					{
						act_player = nextPlayer(act_player);
					}
					str.Add("p" + act_player);
					str.Add("p" + act_player);
					str.Add("0");
					if (last_kantsumo)
					{
						str.Add(tbl[1]);
					}
					else
					{
						str.Add(tbl[1]);
					}
					str.Add(yama.ToString());
					last_kantsumo = false;
					break;
				case "DAHAI":
				case "TSUMOGIRI":
					str.Add("p" + act_player);
					str.Add("p" + act_player);
					str.Add("0");
					str.Add(tbl[1]);
					// "13" marks a discard of the drawn tile and "-1" a discard from the hand.
					if (tbl[0] == "TSUMOGIRI")
					{
						str.Add("13");
					}
					else
					{
						str.Add("-1");
					}
					str.Add("0");
					str.Add("0");
					break;

				case "PON":
					int from_seat = 0;
					if (int.TryParse(tbl[1], out from_seat) == false)
					{
						return null;
					}
					str.Add("p" + from_seat);
					str.Add("p" + act_player);
					str.Add("0");
					// The claimed tile comes from the previous entry, and tbl[3] to tbl[5] are the
					// three meld tiles. act_player then becomes the claimer in tbl[1], so that the
					// claimer's discard, which comes next, is attributed correctly.
					str.Add(last_tbl[1]);
					str.Add(tbl[3]);
					str.Add(tbl[4]);
					str.Add(tbl[5]);
					str.Add("0");
					str.Add("NULL");
					if (int.TryParse(tbl[1], out act_player) == false)
					{
						return null;
					}
					break;
				case "CHI":
					// A chi can only come from the player after the discarder, so act_player moves
					// forward one seat before the claimer is written.
					int tmp = act_player;
					act_player = nextPlayer(act_player);
					str.Add("p" + act_player);
					str.Add("p" + tmp);
					str.Add("0");
					str.Add(last_tbl[1]);
					for (int j = 1; j < 4; j++)
					{
						str.Add(tbl[j]);
					}
					str.Add("NULL");
					break;
				case "KAN":
					// If the previous entry was a discard, this is an open kan from the seat in
					// tbl[1]. The claimed tile is followed by the red form of a plain five, then
					// three copies with "_A" removed. MAN_5, for example, yields MAN_5, MAN_5_A,
					// then MAN_5 three times.
					if (last_tbl[0] == "DAHAI" || last_tbl[0] == "RICHI" || last_tbl[0] == "TSUMOGIRI" || last_tbl[0] == "TSUMOGIRIRICHI")
					{
						str.Add("p" + tbl[1]);
						str.Add("p" + act_player);
						str.Add("0");
						str.Add(last_tbl[1]);
						if (last_tbl[1] == "MAN_5")
						{
							str.Add("MAN_5_A");
						}
						else if (last_tbl[1] == "PIN_5")
						{
							str.Add("PIN_5_A");
						}
						else if (last_tbl[1] == "SOU_5")
						{
							str.Add("SOU_5_A");
						}
						else
						{
							str.Add(last_tbl[1]);
						}
						string four = String.Empty;
						if (last_tbl[1] == "MAN_5_A")
						{
							four = "MAN_5";
						}
						else if (last_tbl[1] == "PIN_5_A")
						{
							four = "PIN_5";
						}
						else if (last_tbl[1] == "SOU_5_A")
						{
							four = "SOU_5";
						}
						else
						{
							four = last_tbl[1];
						}
						str.Add(four);
						str.Add(four);
						str.Add(four);
						str.Add("NULL");
						if (int.TryParse(tbl[1], out act_player) == false)
						{
							return null;
						}
					}
					else
					{
						// Otherwise the kan was declared on the player's own turn, so the line is
						// relabelled as an added kan and lists the tile, its red form if it is a
						// plain five, and three plain copies.
						str[0] = "ACT_KAKAN";
						str.Add("p" + act_player);
						str.Add("p" + act_player);
						str.Add("0");
						str.Add(tbl[1]);
						if (tbl[1] == "MAN_5")
						{
							str.Add("MAN_5_A");
						}
						else if (tbl[1] == "PIN_5")
						{
							str.Add("PIN_5_A");
						}
						else if (tbl[1] == "SOU_5")
						{
							str.Add("SOU_5_A");
						}
						else
						{
							str.Add(tbl[1]);
						}
						str.Add(tbl[1]);
						str.Add(tbl[1]);
						str.Add(tbl[1]);
					}
					break;
				case "ANKAN":
					str[0] = "ACT_ANKAN";
					str.Add("p" + act_player);
					str.Add("p" + act_player);
					str.Add("0");
					// If the previous tile and this one contain each other (MAN_5 and MAN_5_A, for
					// example), the previous entry's spelling is used as the first tile.
					if (last_tbl[1].Contains(tbl[1]) || tbl[1].Contains(last_tbl[1]))
					{
						str.Add(last_tbl[1]);
					}
					else
					{
						str.Add(tbl[1]);
					}
					if (tbl[1] == "MAN_5")
					{
						str.Add("MAN_5_A");
					}
					else if (tbl[1] == "PIN_5")
					{
						str.Add("PIN_5_A");
					}
					else if (tbl[1] == "SOU_5")
					{
						str.Add("SOU_5_A");
					}
					else
					{
						str.Add(tbl[1]);
					}
					str.Add(tbl[1]);
					str.Add(tbl[1]);
					str.Add(tbl[1]);
					break;
				case "RICHI":
				case "TSUMOGIRIRICHI":
					str.Add("p" + act_player);
					str.Add("p" + act_player);
					// The "1" field marks riichi, and is_richi is set for this player so that a
					// later RON or TSUMOAGARI line reports it.
					str.Add("1");
					str.Add(tbl[1]);
					if (tbl[0] == "RICHI")
					{
						str.Add("-1");
					}
					else
					{
						str.Add("13");
					}
					str.Add("0");
					is_richi[act_player] = true;
					break;
				case "RON":
					// After 14 zero placeholders, the ura dora count and tiles are appended.
					// act_player then moves to the seat in tbl[1].
					str.Add("p" + tbl[1]);
					str.Add("p" + act_player);
					if (is_richi[act_player])
					{
						str.Add("1");
					}
					else
					{
						str.Add("0");
					}
					str.Add("NULL");
					str.Add("0");
					str.Add(tbl[2]);
					for (int i = 0; i < 14; i++)
					{
						str.Add("0");
					}
					str.Add(ura_dora.Count.ToString());
					foreach (string dora_str in ura_dora)
					{
						str.Add(dora_str);
					}
					if (int.TryParse(tbl[1], out act_player) == false)
					{
						return null;
					}
					break;
				case "NAGASHI":
					str.Add(tbl[1]);
					str.Add("0");
					str.Add("0");
					str.Add("0");
					str.Add("34");
					break;
				case "OPEN_DORA":
					str.Add(tbl[1]);
					// The current rinshan count is written before it is lowered. last_kantsumo is
					// set so that the next draw stays with the same player.
					str.Add(rinshan.ToString());
					rinshan = rinshan - 1;
					last_kantsumo = true;
					break;
				case "TSUMOAGARI":
					str.Add("p" + act_player);
					str.Add("p" + act_player);
					if (is_richi[act_player])
					{
						str.Add("1");
					}
					else
					{
						str.Add("0");
					}
					// The winning tile is taken from the previous entry, which is the draw.
					str.Add(last_tbl[1]);
					str.Add("0");
					for (int i = 0; i < 14; i++)
					{
						str.Add("0");
					}
					str.Add(ura_dora.Count.ToString());
					foreach (string dora_str in ura_dora)
					{
						str.Add(dora_str);
					}
					str.Add(tbl[2]);
					break;
				case "_4FUSHI":
					break;
				case "_4KAN":
					break;
				case "_99HAI":
					// A fixed set of 13 tiles is written as the hand for this draw.
					box = new string[13] { "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5", "MAN_5" };
					foreach (string s in box)
					{
						str.Add(s);
					}
					break;
				case "RYUKYOKU":
					break;
				case "FIN_KYOKU":
					break;
				case "TENPAI":
					str.Add("p" + tbl[1]);
					str.Add("0");
					break;
				case "NOTEN":
					str.Add("p" + tbl[1]);
					str.Add("0");
					break;
				// Unknown tags give null, and the caller gets no line for that entry.
				default:
					return null;
			}
			return catStrTbl(str.ToArray());
		}

		///流局の種類を返す
		///@noreturn 流局の種類
		public int getRyukyokuKind() { return ryukyoku_kind; }
		///流局かどうか返す
		///@return 流局であればtrue
		public bool isRyukyoku() { return is_ryukyoku; }

		private string catStrTbl(string[] tbl)
		{
			// Every element is followed by a comma, including the last, so {"A","1"} becomes
			// "A,1,"; a null element contributes only the comma.
			StringBuilder sb = new StringBuilder();

			foreach (string str in tbl)
			{
				sb.Append(str + ",");
			}
			return sb.ToString();
		}
	}
}
