/*
 * Keeps one seat's running view of a mahjong hand and answers judgements from it. Play events
 * arrive through UpdateOnTumo, UpdateOnSutehai and UpdateOnNaki, which fill per-player rivers,
 * calls and riichi flags. Tiles that later riichi players let pass, and tiles called out of a
 * river, are recorded too. Another seat's discard waits in judged until the next draw, discard or
 * call, and only then counts toward furiten through doujun. Queries then derive furiten, safe
 * tiles for riichi players, visible tile counts, dora counts and the tsumo effect level. The copy
 * constructor copies every list, array and dictionary, so a copy can be updated without changing
 * its source.
 */
using System.Collections.Generic;
using MJM;
using NORLATEC;

namespace Game {
	/// <summary>
	/// 場況: what one player knows of the table — the winds, the dora, the rest of the wall, every
	/// player's discards, calls and riichi — and the safe-tile judgements made from them.
	/// </summary>
	public class Bakyou {
		/// <summary>ゴッドハンド判定の記録</summary>
		public class GodhandCheckInfo {
			public GhStat stat;
			/// <summary>
			/// Filled only for the lottery entries of GetTsumoLevel; other records leave both at 0.
			/// </summary>
			public int random_value;
			public int ratio;

			public GodhandCheckInfo(GhStat stat, int random_value = 0, int ratio = 0) {
				this.stat = stat;
				this.random_value = random_value;
				this.ratio = ratio;
			}
		}

		private const int PLAYERS = MahjongDefine.PlayerMax;
		/// <summary>3・4飜の抽選でゴッドハンドになる確率(%)</summary>
		private const int GODHAND_RATIO = 30;

		public MahjongDefine.Kaze baKaze;
		public MahjongDefine.Kaze myKaze;
		/// <summary>
		/// Absolute player id of the owning seat. relativeSeat turns other ids into seats measured
		/// from it.
		/// </summary>
		private int my_id;

		public List<PaiNum> omo_dora = new List<PaiNum>();
		public List<PaiNum> ura_dora = new List<PaiNum>();
		/// <summary>
		/// Taken from each draw in UpdateOnTumo.
		/// </summary>
		public int YamaRemain;
		public int kan_counter;

		public bool isReach;
		public bool isWReach;
		/// <summary>一発の権利: 1 while open, 0 once closed.</summary>
		public int isReachIppatu;
		public bool isNaki;
		/// <summary>
		/// Starts true. It turns false on the first own discard that is not a yaochu tile, or when
		/// one of this seat's discards is called.
		/// </summary>
		public bool isNagashiMangan = true;

		public List<PaiNum> my_sutehai = new List<PaiNum>();
		/// <summary>
		/// Tiles in hand safe against every other riichi player, without duplicates; rebuilt by
		/// UpdateKanzenAnpaiList.
		/// </summary>
		public List<PaiNum> kanzen_anpai = new List<PaiNum>();

		// 直前の自分の打牌が誰に安全だったか（相対席）
		public bool sute_is_kanzen_anpai;
		/// <summary>
		/// The five sute_ lists hold relative seats of riichi players and are refilled on every
		/// discard by MakeLiskAnpaiSemiAnpaiKiriList.
		/// </summary>
		public List<int> sute_anpai_list = new List<int>();
		public List<int> sute_semi_anpai_list = new List<int>();
		public List<int> sute_kawa_genbutu_list = new List<int>();
		public List<int> sute_suji_list = new List<int>();
		public List<int> sute_1chance_list = new List<int>();
		public bool have_anpai_for_opl_reach;

		public List<GodhandCheckInfo> GodhandCheckRecord = new List<GodhandCheckInfo>();

		// プレイヤーごとの情報
		private List<PaiNum>[] sutehai = new List<PaiNum>[PLAYERS];		// 河（鳴かれた牌も含む）
		/// <summary>
		/// Filled only while the player is in riichi, from any other seat's discard after that
		/// riichi.
		/// </summary>
		private List<PaiNum>[] passed = new List<PaiNum>[PLAYERS];		// リーチ後に他家が通した牌
		private List<TehaiNaki>[] naki = new List<TehaiNaki>[PLAYERS];
		private bool[] reach = new bool[PLAYERS];
		/// <summary>
		/// Indexed by (int)PaiNum. GetOpenPai subtracts these so a called tile is not counted both
		/// in the river and in the call.
		/// </summary>
		private int[] calledFromRiver = new int[37];					// 鳴かれて河から消えた牌
		/// <summary>
		/// Cleared at own draw unless this seat is in riichi, so after riichi it keeps growing for
		/// the rest of the hand.
		/// </summary>
		private List<PaiNum> doujun = new List<PaiNum>();				// 自分の打牌後に他家が捨てた牌
		private PaiNum? judged;											// the last discard by another seat, still open to a call or ron
		/// <summary>
		/// Per riichi player, how many times each tile has been discarded past them; a missing key
		/// means zero.
		/// </summary>
		private Dictionary<PaiNum, int>[] toshi = new Dictionary<PaiNum, int>[PLAYERS];

		public Bakyou(MahjongDefine.Kaze baKaze, MahjongDefine.Kaze myKaze, int playerID) {
			this.baKaze = baKaze;
			this.myKaze = myKaze;
			this.my_id = playerID;
			// The arrays hold null until each slot gets its own collection; reach needs no loop
			// since bools start false.
			for (int i = 0; i < PLAYERS; i++) {
				sutehai[i] = new List<PaiNum>();
				passed[i] = new List<PaiNum>();
				naki[i] = new List<TehaiNaki>();
				toshi[i] = new Dictionary<PaiNum, int>();
			}
		}

		public Bakyou(Bakyou src) : this(src.baKaze, src.myKaze, src.my_id) {
			omo_dora.AddRange(src.omo_dora);
			ura_dora.AddRange(src.ura_dora);
			YamaRemain = src.YamaRemain;
			kan_counter = src.kan_counter;
			isReach = src.isReach;
			isWReach = src.isWReach;
			isReachIppatu = src.isReachIppatu;
			isNaki = src.isNaki;
			isNagashiMangan = src.isNagashiMangan;
			my_sutehai.AddRange(src.my_sutehai);
			kanzen_anpai.AddRange(src.kanzen_anpai);
			sute_is_kanzen_anpai = src.sute_is_kanzen_anpai;
			sute_anpai_list.AddRange(src.sute_anpai_list);
			sute_semi_anpai_list.AddRange(src.sute_semi_anpai_list);
			sute_kawa_genbutu_list.AddRange(src.sute_kawa_genbutu_list);
			sute_suji_list.AddRange(src.sute_suji_list);
			sute_1chance_list.AddRange(src.sute_1chance_list);
			have_anpai_for_opl_reach = src.have_anpai_for_opl_reach;
			GodhandCheckRecord.AddRange(src.GodhandCheckRecord);
			for (int i = 0; i < PLAYERS; i++) {
				sutehai[i].AddRange(src.sutehai[i]);
				passed[i].AddRange(src.passed[i]);
				// Each call is copied through TehaiNaki's copy constructor rather than sharing the
				// source objects.
				foreach (var n in src.naki[i]) { naki[i].Add(new TehaiNaki(n)); }
				reach[i] = src.reach[i];
				toshi[i] = new Dictionary<PaiNum, int>(src.toshi[i]);
			}
			src.calledFromRiver.CopyTo(calledFromRiver, 0);
			doujun.AddRange(src.doujun);
			judged = src.judged;
		}

		//--------------------------------------------------
		// 更新
		//--------------------------------------------------
		public void UpdateOnTumo(short tsumoPlayerID, int remain) {
			YamaRemain = remain;
			// The discard pending in judged was not taken, so it moves into doujun first.
			passJudged();
			if (tsumoPlayerID == my_id && !isReach && !isWReach) {
				// Own draw ends temporary furiten. The discard just moved in by passJudged is
				// cleared as well, but in riichi everything is kept.
				doujun.Clear();
			}
		}

		public void UpdateOnSutehai(short playerID, PaiData pai, bool isReach, int remain) {
			PaiNum pn = pai.paiNum;
			sutehai[playerID].Add(pn);
			for (int i = 0; i < PLAYERS; i++) {
				// reach[playerID] is set only at the end of this method, so a riichi declaration
				// tile is not added to the discarder's own passed list.
				if (i != playerID && reach[i]) { passed[i].Add(pn); }
			}
			if (playerID == my_id) {
				// isReach here and below is the parameter; the field is reached through this.
				if (isReach) {
					// Double riichi needs no own discard yet and no call by anyone, including
					// closed kans kept in naki.
					bool first = my_sutehai.Count == 0 && !anyNaki();
					if (first) { this.isWReach = true; } else { this.isReach = true; }
					// Any own discard without riichi closes ippatsu; UpdateOnNaki closes it on any
					// call.
					isReachIppatu = 1;
				} else {
					isReachIppatu = 0;
				}
				my_sutehai.Add(pn);
				if (!Utility.IS_YAOCHU_HAI(pn)) { isNagashiMangan = false; }
			} else {
				// The previous pending discard was passed over, so it goes to doujun before the
				// new discard becomes judged.
				passJudged();
				judged = pn;
			}
			if (isReach) { reach[playerID] = true; }
		}

		// A discard that was let pass counts for furiten once the play moves on.
		private void passJudged() {
			if (judged.HasValue) { doujun.Add(judged.Value); }
			judged = null;
		}

		public void UpdateOnNaki(NakiType type, short playerID, short tagPlayerID, PaiData pai, Tehai tehai) {
			isReachIppatu = 0;
			// The called tile also goes to doujun, since it was already pending in judged.
			passJudged();
			if (type == NakiType.ANKAN || type == NakiType.KAKAN || type == NakiType.MINKAN) {
				kan_counter++;
			}
			if (playerID == my_id && type != NakiType.ANKAN) {
				isNaki = true;
			}
			// Different ids mean the tile came out of the tagged player's river. A closed kan uses
			// the same id and is not counted.
			if (playerID != tagPlayerID) {
				calledFromRiver[(int)pai.paiNum]++;
				if (tagPlayerID == my_id) { isNagashiMangan = false; }
			}
			// Calls are rebuilt from tehai rather than appended, so the list always mirrors the
			// hand given.
			if (tehai != null) {
				naki[playerID].Clear();
				for (int i = 0; i < tehai.nb_naki; i++) {
					naki[playerID].Add(new TehaiNaki(tehai.naki[i]));
				}
			}
		}

		/// <summary>
		/// 包の判定: calling the third dragon set or the fourth wind set off a discard makes the
		/// discarder liable.
		/// </summary>
		public void CheckPao(NakiType type, Tehai tehai, short tagPlayerID, PaiData pai) {
			// Nothing is set when the tile came from this seat or no hand is given.
			if (tagPlayerID == my_id || tehai == null) {
				return;
			}
			int sangen = 0;
			int kaze = 0;
			for (int i = 0; i < tehai.nb_naki; i++) {
				var n = tehai.naki[i];
				if (n.type == NakiType.CHI) { continue; }
				// Only the first tile of each non-chi call is inspected. The dragon count reaches
				// 3 only if tehai already includes the call just made, as with two earlier dragon
				// pons plus this one.
				if (Utility.IS_SANGEN_HAI(n.pai[0].paiNum)) { sangen++; }
				if (Utility.IS_KAZE_HAI(n.pai[0].paiNum)) { kaze++; }
			}
			if ((Utility.IS_SANGEN_HAI(pai.paiNum) && sangen == 3) || (Utility.IS_KAZE_HAI(pai.paiNum) && kaze == 4)) {
				BribeVex.SpAPI.paoInfo.SetPaoPlayer(my_id, tagPlayerID);
			}
		}

		/// <summary>手牌のうち、リーチ者全員に対して安全な牌</summary>
		public void UpdateKanzenAnpaiList(Tehai tehai) {
			kanzen_anpai.Clear();
			if (tehai == null || !anyOtherReach()) {
				return;
			}
			for (int i = 0; i < tehai.Count; i++) {
				PaiNum pn = tehai[i].paiNum;
				if (!kanzen_anpai.Contains(pn) && isSafeForAllReach(pn)) {
					kanzen_anpai.Add(pn);
				}
			}
		}

		/// <summary>自分の打牌が、リーチ者それぞれに対して安牌・準安牌だったかを記録する</summary>
		public void MakeLiskAnpaiSemiAnpaiKiriList(short dahaiPlayerID, PaiData pai, Tehai tehai) {
			// Lists are cleared on every discard but filled only for own discards, so they always
			// describe the latest discard.
			sute_anpai_list.Clear();
			sute_semi_anpai_list.Clear();
			sute_kawa_genbutu_list.Clear();
			sute_suji_list.Clear();
			sute_1chance_list.Clear();
			sute_is_kanzen_anpai = false;
			if (dahaiPlayerID != my_id) {
				return;
			}
			PaiNum pn = pai.paiNum;
			// Reset only for own discards; for others it keeps its previous value.
			have_anpai_for_opl_reach = false;
			if (anyOtherReach() && tehai != null) {
				for (int i = 0; i < tehai.Count; i++) {
					if (isSafeForAllReach(tehai[i].paiNum)) { have_anpai_for_opl_reach = true; break; }
				}
			}
			sute_is_kanzen_anpai = anyOtherReach() && isSafeForAllReach(pn);
			for (int id = 0; id < PLAYERS; id++) {
				if (id == my_id || !reach[id]) { continue; }
				int seat = relativeSeat(id);
				bool genbutu = sutehai[id].Contains(pn);
				// Checks run in order: genbutsu or passed gives anpai, else suji, else one chance
				// gives semi-anpai. Each riichi seat falls into at most one branch.
				if (genbutu || passed[id].Contains(pn)) {
					sute_anpai_list.Add(seat);
					if (genbutu) { sute_kawa_genbutu_list.Add(seat); }
				} else if (isSuji(id, pn)) {
					sute_semi_anpai_list.Add(seat);
					sute_suji_list.Add(seat);
				} else if (isOneChance(pn, tehai)) {
					sute_semi_anpai_list.Add(seat);
					sute_1chance_list.Add(seat);
				}
			}
		}

		/// <summary>リーチ者に対して通った牌を数える</summary>
		public void MakeOplReachToshiList(short dahaiPlayerID, PaiData pai, bool isReach, int remain) {
			PaiNum pn = pai.paiNum;
			for (int id = 0; id < PLAYERS; id++) {
				// The discarder, this seat and players not in riichi are skipped.
				if (id == dahaiPlayerID || id == my_id || !reach[id]) { continue; }
				int cnt;
				// TryGetValue leaves cnt at 0 when the tile is absent, so the first pass stores 1.
				toshi[id].TryGetValue(pn, out cnt);
				toshi[id][pn] = cnt + 1;
			}
		}

		public int IsToshiOplReachCount(PaiNum pn) {
			int total = 0;
			for (int id = 0; id < PLAYERS; id++) {
				int cnt;
				if (toshi[id].TryGetValue(pn, out cnt)) { total += cnt; }
			}
			return total;
		}

		/// <summary>牌が通ったリーチ者の席（なければJICHA）</summary>
		public MahjongDefine.SeatType IsToshiOplReach(PaiNum pn) {
			for (int id = 0; id < PLAYERS; id++) {
				// Returns the first match in absolute id order. toshi for this seat is never
				// filled, so JICHA means no riichi player has let it pass.
				if (toshi[id].ContainsKey(pn)) { return (MahjongDefine.SeatType)relativeSeat(id); }
			}
			return MahjongDefine.SeatType.JICHA;
		}

		//--------------------------------------------------
		// 判定
		//--------------------------------------------------
		/// <summary>フリテン: own discards, or a tile let pass this turn or since riichi.</summary>
		public bool ChkFuriten(PaiNum pn) {
			// Covers permanent furiten from own discards and temporary or riichi furiten through
			// doujun. A discard still in judged is not included.
			return my_sutehai.Contains(pn) || doujun.Contains(pn);
		}

		/// <summary>待ち表示用のフリテン判定（自分の捨て牌のみ）</summary>
		public bool ChkFuriten_ForMachiDisp(PaiNum pn) {
			return my_sutehai.Contains(pn);
		}

		/// <summary>見えている牌（河・副露・ドラ表示牌、手牌を含む）</summary>
		public Hmap GetOpenPai(Tehai tehai) {
			// Start from the hand, then add every river and call tile and subtract called tiles
			// once. For example, a discarded 5 that was ponned counts 1 in the river plus 3 in the
			// call, minus 1, giving 3.
			Hmap map = tehai != null ? new Hmap(tehai, false) : new Hmap();
			for (int id = 0; id < PLAYERS; id++) {
				foreach (PaiNum pn in sutehai[id]) { map.Add(pn); }
				foreach (var n in naki[id]) {
					foreach (PaiData pd in nakiPais(n)) { map.Add(pd.paiNum); }
				}
			}
			for (int i = 0; i < calledFromRiver.Length; i++) {
				for (int c = 0; c < calledFromRiver[i]; c++) { map.Del((PaiNum)i); }
			}
			// Indicators are derived from omo_dora; ura_dora is not counted.
			foreach (PaiNum dora in omo_dora) { map.Add(Utility.GET_DORA_DISP_FROM_DORA(dora)); }
			return map;
		}

		public int AI_GetPaiCntFromSarashi(PaiNum pn) {
			// Passing null leaves the hand out of the count.
			return GetOpenPai(null).GetHave(pn);
		}

		public int AI_GetPaiCntFromSarashi(PaiNum pn, Tehai tehai) {
			return GetOpenPai(tehai).GetHave(pn);
		}

		public bool AI_GetReach(int playerID) {
			return reach[playerID];
		}

		public List<TehaiNaki> AI_GetNakiList(int playerID) {
			return naki[playerID];
		}

		public List<PaiNum> AI_GetGenbutuPaiNumList(int playerID) {
			var list = new List<PaiNum>(sutehai[playerID]);
			// Own river plus tiles passed after riichi; passed is empty for players who never
			// declared riichi.
			list.AddRange(passed[playerID]);
			return list;
		}

		public int AI_GetDoraFromMyTehai(Tehai tehai) {
			int count = 0;
			foreach (PaiData pd in tehai.GetAllPaiList()) { count += doraCount(pd); }
			return count;
		}

		public int AI_GetDoraFromSarashiNaki(int playerID) {
			int count = 0;
			foreach (var n in naki[playerID]) {
				foreach (PaiData pd in nakiPais(n)) { count += doraCount(pd); }
			}
			return count;
		}

		/// <summary>他家の席ごとに、その牌が安全か</summary>
		public Dictionary<MahjongDefine.SeatType, bool> CreateSeatAnpaiDic(PaiNum pn, Tehai tehai) {
			var dic = new Dictionary<MahjongDefine.SeatType, bool>();
			for (int id = 0; id < PLAYERS; id++) {
				if (id == my_id) { continue; }
				// Only genbutsu and passed tiles count here, suji is ignored; the keys are
				// relative seats.
				dic[(MahjongDefine.SeatType)relativeSeat(id)] = sutehai[id].Contains(pn) || passed[id].Contains(pn);
			}
			return dic;
		}

		/// <summary>
		/// ツモ演出のレベル: the win is judged by its limit, the result kept in GodhandCheckRecord.
		/// </summary>
		public ObjDisp.TSUMO_LEVEL GetTsumoLevel(AgariResult agariResult) {
			// The record is rebuilt each call: one entry per decision, plus a second entry for a
			// lottery result.
			GodhandCheckRecord.Clear();
			if (agariResult.isYasume()) {
				GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.NG_Yasume));
				return ObjDisp.TSUMO_LEVEL.NORMAL;
			}
			// A yakuman count wins before GetManganNum is examined.
			if (agariResult.yakuman > 0) {
				GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.OK_YakumanTsumo));
				return ObjDisp.TSUMO_LEVEL.GODHAND;
			}
			switch (agariResult.GetManganNum()) {
			case ManganNum.MN_YAKUMAN:
			case ManganNum.MN_SANBAIMAN:
			case ManganNum.MN_BAIMAN:
				GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.OK_BaimanIjou));
				return ObjDisp.TSUMO_LEVEL.GODHAND;
			case ManganNum.MN_HANEMAN:
				GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.OK_Haneman));
				return ObjDisp.TSUMO_LEVEL.SMALL_GODHAND;
			case ManganNum.MN_MANGAN:
				GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.OK_Mangan));
				return ObjDisp.TSUMO_LEVEL.YOKOKU;
			}
			if (agariResult.han < 3) {
				GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.NG_3HanMiman));
				return ObjDisp.TSUMO_LEVEL.NORMAL;
			}
			GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.OK_3_4_Han));
			// Range returns 0 to 99, so values 0 to 29 win: a 30 percent chance for wins of three
			// han or more below mangan.
			int value = UnityEngine.Random.Range(0, 100);
			if (value < GODHAND_RATIO) {
				GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.OK_Chusen, value, GODHAND_RATIO));
				return ObjDisp.TSUMO_LEVEL.YOKOKU;
			}
			GodhandCheckRecord.Add(new GodhandCheckInfo(GhStat.NG_Chusen, value, GODHAND_RATIO));
			return ObjDisp.TSUMO_LEVEL.NORMAL;
		}

		/// <summary>逆転条件: built from the current table scores.</summary>
		public GyakutenInfo GetGyakutenInfo(int playerID) {
			var ba = BribeVex.SpAPI.GetbaData();
			var info = new GyakutenInfo();
			info.sanma = Rule.GetPlayers() == 3;
			info.my_id = playerID;
			info.oya_id = BribeVex.SpAPI.GetOyaID();
			info.honba = ba.honba;
			info.kyoutaku = ba.kyoutaku;
			// The arrays are cloned so MakeInfo can change info's arrays without touching the
			// table data.
			info.before = (int[])ba.score.Clone();
			info.after = (int[])ba.score.Clone();
			info.seat = (int[])ba.seat.Clone();
			info.MakeInfo();
			return info;
		}

		//--------------------------------------------------
		// private
		//--------------------------------------------------
		private bool anyNaki() {
			for (int i = 0; i < PLAYERS; i++) { if (naki[i].Count > 0) { return true; } }
			return false;
		}

		private bool anyOtherReach() {
			for (int i = 0; i < PLAYERS; i++) { if (i != my_id && reach[i]) { return true; } }
			return false;
		}

		private bool isSafeForAllReach(PaiNum pn) {
			for (int id = 0; id < PLAYERS; id++) {
				if (id == my_id || !reach[id]) { continue; }
				if (!sutehai[id].Contains(pn) && !passed[id].Contains(pn)) { return false; }
			}
			return true;
		}

		/// <summary>筋: a number tile whose tile three away is that player's safe tile.</summary>
		private bool isSuji(int id, PaiNum pn) {
			if (Utility.IS_JIHAI(pn)) { return false; }
			int n = (int)pn % 10;
			int baseNum = (int)pn - n;
			// For value n = pai mod 10, both tiles three away must be safe for that player; a side
			// past 1 or 9 counts as safe. For example 4 needs 1 and 7, while 2 needs only 5.
			bool low = n - 3 < 1 || isSafeFor(id, (PaiNum)(baseNum + n - 3));
			bool high = n + 3 > 9 || isSafeFor(id, (PaiNum)(baseNum + n + 3));
			return low && high;
		}

		private bool isSafeFor(int id, PaiNum pn) {
			return sutehai[id].Contains(pn) || passed[id].Contains(pn);
		}

		/// <summary>ワンチャンス: a neighbouring tile of which three are already in view.</summary>
		private bool isOneChance(PaiNum pn, Tehai tehai) {
			if (Utility.IS_JIHAI(pn)) { return false; }
			// The open count includes the own hand, and the result does not depend on which riichi
			// player is asked.
			Hmap open = GetOpenPai(tehai);
			int n = (int)pn % 10;
			for (int d = -1; d <= 1; d += 2) {
				int m = n + d;
				if (m < 1 || m > 9) { continue; }
				if (open.GetHave((PaiNum)((int)pn + d)) >= 3) { return true; }
			}
			return false;
		}

		private int relativeSeat(int id) {
			// Adding PLAYERS keeps the difference non-negative. For example with four players, own
			// seat 3 and their seat 1 give (1 - 3 + 4) % 4 = 2.
			return (BribeVex.SpAPI.GetSeat(id) - BribeVex.SpAPI.GetSeat(my_id) + PLAYERS) % PLAYERS;
		}

		private int doraCount(PaiData pd) {
			// A red tile counts one. Each matching omo_dora entry adds one more, so a repeated
			// indicator counts twice; ura dora are not counted.
			int count = pd.aka ? 1 : 0;
			foreach (PaiNum dora in omo_dora) { if (dora == pd.paiNum) { count++; } }
			return count;
		}

		private static IEnumerable<PaiData> nakiPais(TehaiNaki n) {
			// Kans yield four tiles and other calls three, never beyond the array length.
			int cnt = (n.type == NakiType.ANKAN || n.type == NakiType.KAKAN || n.type == NakiType.MINKAN) ? 4 : 3;
			for (int i = 0; i < cnt && i < n.pai.Length; i++) { yield return n.pai[i]; }
		}
	}
}
