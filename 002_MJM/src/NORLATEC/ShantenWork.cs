/*
 * Holds the shanten results and winning-pattern data (apb) for a hand, plus nested types that
 * drive and cache a stepwise evaluation. StepCtrl walks a list of CheckTehai, each a hand variant
 * with one tile removed, and each CheckTehai walks CheckTehaiPlus1 entries, one per tile that
 * might be added. Their div fields cache divisions, so hands with identical counts can reuse them.
 * update_shanten_info folds division results in, keeping the lowest shanten. The wait, furiten and
 * scoring queries read apb, and most answer only when it holds exactly one pattern base.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLATEC{
	public class ShantenWork{
		// ・Class definitions ---------------------------------------A
		public class CheckTehaiPlus1{
			public MJM.PaiNum pn;
			public DivTehai div;
			public DivTehai4Way div_4way;
			public int[] nb_pai = new int[37];
		}

		public class CheckTehai{
			public bool	koritu_jihai = false;
			public int	del_index = -1;
			public MJM.PaiData	del_pd = new MJM.PaiData();
			public MJM.Tehai	tehai;
			public DivTehai	div;
			public bool	tenpai;
			public AgariPatternBase apb;
			public List<CheckTehaiPlus1> dat;
			public int	num = 0;
			public float	time1;
			public float	time2;
			// ・ctp1_get ---------------------------------------
			public CheckTehaiPlus1 ctp1_get(){
				CheckTehaiPlus1 ctp1 = null;

				if(dat != null){
					if(num < dat.Count){
						ctp1 = dat[num];
					}
				}

				return ctp1;
			} // ctp1_get

			// ・next_ctp1 ---------------------------------------
			public void next_ctp1(){
				num++;
			} // next_ctp1

			// ・make_ctp1_list ---------------------------------------
			public void	make_ctp1_list(List<MJM.PaiNum> chk_pn){
				// Rebuilds dat with one entry per listed tile, in list order; a null list leaves
				// it empty and duplicated candidates give duplicated entries. Example: a hand
				// holding two 5-man with candidate 5-man gives a 5-man count of 3.
				dat = new List<CheckTehaiPlus1>();
				if(chk_pn != null){
					for(int kind=0; kind<chk_pn.Count; kind++){
						CheckTehaiPlus1 ctp1 = new CheckTehaiPlus1();

						for(int i=0; i<tehai.Count; i++){
							ctp1.nb_pai[(int)tehai[i].paiNum]++;
						}

						// pull in
						ctp1.nb_pai[(int)chk_pn[kind]]++;

						ctp1.pn = chk_pn[kind];
						ctp1.div = null;

						dat.Add(ctp1);
					}
				}
			} // make_ctp1_list
		}

		public class UkeireInfo{
			public bool exist;
			public List<MJM.PaiNum> pais;
			public int shanten;

			// 初期化
			public UkeireInfo(){
				exist = false;
				pais = new List<MJM.PaiNum>();
				shanten = 8;
			}

			// プロパティ
			public bool Exist{
				get{return	exist;}
				set{exist = value;}
			}

			/// 指定色に受け入れ牌が無いかチェック
			public bool IsNoUkeire(MJM.PaiCol col){
				// True when no listed tile has the given colour, and also when pais is null.
				bool no_ukeire = true;

				if(pais == null)	return no_ukeire;

				for(int i=0; i<pais.Count; i++){
					if(Utility.GET_COL(pais[i]) == (int)col){
						no_ukeire = false;
					}
				}

				return no_ukeire;
			}

			/// 指定色の受け入れ牌数を取得
			public int GetUkeireNum(MJM.PaiCol col){
				int num = 0;

				if(pais == null)	return num;

				// Counts list entries, so a tile listed twice counts twice.
				for(int i=0; i<pais.Count; i++){
					if(Utility.GET_COL(pais[i]) == (int)col){
						num++;
					}
				}

				return num;
			}
		}

		public class KorituJihaiInfo{
			public bool exist;
			public MJM.PaiNum pn;
			public int shanten;
			public int ukeire;
			public UkeireInfo ukeire_info;

			// 初期化
			public KorituJihaiInfo(){
				exist = false;
				pn = MJM.PaiNum.PN_NULL;
				shanten = 0;
				ukeire = 0;
				ukeire_info = new UkeireInfo();
			}

			// プロパティ
			public  bool Exist{
				get{return	exist;}
				set{exist = value;}
			}

			// ・GetKorituJihaiRefusedShantenDownOrUkeireUp ---------------------------------------
			public MJM.PaiNum GetKorituJihaiRefusedShantenDownOrUkeireUp(){
				MJM.PaiNum pn_ret = MJM.PaiNum.PN_NULL;

				// Returns pn only when a tile is set and shanten is below 0, or shanten is 0 with
				// ukeire above 0. For example, shanten 1, or shanten 0 with ukeire 0, gives
				// PN_NULL.
				if(pn == MJM.PaiNum.PN_NULL)				return pn_ret;
				if(shanten > 0)								return pn_ret;
				if(shanten == 0 && ukeire <= 0)				return pn_ret;	// 聴牌中に受け入れゼロを許す（切ったら聴牌外すとか）

				pn_ret = pn;

				return pn_ret;
			} // GetKorituJihaiRefusedShantenDownOrUkeireUp
		} // KorituJihaiInfo

		public class StepCtrl{
			public enum Step{
				GET_CT_LIST,		// Get CheckTehai List
				DIV_CT,				// Div CheckTehai
				CHK_CT_DIV,			// Check CheckTehai Div
				GET_CTP1_LIST,		// Get CheckTehai+1 List
				DIV_CTP1,			// Div CheckTehai+1
				CHK_CTP1_DIV,		// Check CheckTehai+1 Div
				MAKE_TUMO_AGARI_PATTERN,				// 自摸上がり
				MAKE_RON_AGARI_PATTERN,					// ロン上がり
				CHK_TUKAIKIRI,
				GET_UKE_CTP1_LIST,	// Get UkeCheckTehai+1 List
				DIV_UKE_CTP1,		// Div UkeCheckTehai+1
				CHK_UKE_CTP1_DIV,	// Check UkeCheckTehai+1 Div
				FINISHED = -1,		// Finished Calculation
			}
			public bool finished = false;
			public bool exist_assist = false;
			/// <summary>
			/// Starts as FINISHED (-1). dat must be assigned before ct_get or the same-div lookups
			/// run, since they read dat.Count.
			/// </summary>
			public Step step = Step.FINISHED;
			public List<CheckTehai> dat;
			public int	num = 0;

			// ・ct_get ---------------------------------------
			public CheckTehai ct_get(){
				CheckTehai ct = null;
				if(num < dat.Count){
					ct = dat[num];
				}
				return ct;
			} // ct_get

			// ・next_ct ---------------------------------------
			public void next_ct(){
				num++;
			} // next_ct

			public DivTehai ct_get_same_div(CheckTehai ct){
				// Returns the first stored division from any entry that removed the same tile
				// kind, letting a repeated removal reuse work; null when none has a division yet.
				for(int i=0; i<dat.Count; i++){
					if(dat[i].del_pd.paiNum  != ct.del_pd.paiNum)continue;
					if(dat[i].div == null)									continue;
					return dat[i].div;
				}
				return null;
			} // ct_get_same_div

			/// <summary>
			/// Searches every draw candidate of every CheckTehai for one that already has a
			/// division and whose counts match nb_pai entry for entry; nb_pai needs at least 37
			/// entries.
			/// </summary>
			public DivTehai ctp1_get_same_div(int[] nb_pai){
				for(int j=0; j<dat.Count; j++){
					CheckTehai ct = dat[j];
					if(ct.dat == null)continue;

					for(int i=0; i<ct.dat.Count; i++){
						CheckTehaiPlus1 ctp1 = ct.dat[i];

						if(ctp1.div == null)	continue;

						bool div_flag = true;
						for(int k=0; k<ctp1.nb_pai.Length; k++){
							if(nb_pai[k] != ctp1.nb_pai[k]){
								div_flag = false;
								break;
							}
						}
						if(div_flag){
							return ctp1.div;
						}
					}
				}
				return null;
			} // ctp1_get_same_div
		} // StepCtrl

		public class TenpaiInfo{
			public TenpaiInfo(){
				m_mangan_num = ManganNum.MN_NULL;
				m_yaku_list = new List<YakuName>();
				m_max_point = 0;
				m_max_point_without_reach = 0;
				shanten = 8;
			}

			public bool IsExist(YakuName yn){
				return	m_yaku_list.Contains(yn);
			} // IsExist

			public bool IsManganNum(ManganNum mn){
				if(mn == m_mangan_num)return true;
				return false;
			} // IsManganNum

			public int GetYakumanListCount(){
				return m_yaku_list.Count;
			}

			/// <summary>
			/// True only for a yakuman-class score with no yakuman yaku listed, and only when
			/// IsMLeagueRule is false.
			/// </summary>
			public bool IsKazoeYakumanOnly(){
				bool ret = false;

				if(m_mangan_num != ManganNum.MN_YAKUMAN)	return ret;		// 役満じゃない
				if(m_yaku_list.Count > 0)					return ret;		// 役満の役テーブルに役がある
				if(MJM.GameModeUtil.IsMLeagueRule())		return ret;		// Ｍリーグルール
				ret = true;

				return ret;
			}

			public ManganNum	m_mangan_num;
			public List<YakuName>	m_yaku_list;
			public int	m_max_point;
			public int	m_max_point_without_reach;
			public int	shanten;
			/// <summary>
			/// Not set in the constructor, so it starts at 0 until getTenpaiInfo raises it to the
			/// largest wait count.
			/// </summary>
			public int	m_machi_num;
		} // TenpaiInfo
		// ---------------------------------------Z Class definitions


		// ・Variable definitions ---------------------------------------A
		public int	shanten;
		public int	shanten_normal;
		public int	shanten_chitoi;
		public int	shanten_kokushi;
		public int	div_max;
		public DivRes	div_res;
		public DivTehai	div_keep;
		public List<AgariPatternBase> apb;
		public UkeireInfo ukeire_info;
		public KorituJihaiInfo koritu_jihai_info;
		bool	is_dahai_shanten_calc_finished = false;

		public StepCtrl	sp_ctrl;
		// ---------------------------------------Z Variable definitions

		// ・Constructor destructor definitions
		public ShantenWork(){
			shanten = 8;
			shanten_normal = 8;
			shanten_chitoi = 6;
			shanten_kokushi = 13;
			div_max = 0;
			div_res = null;
			apb = new List<AgariPatternBase>();

			sp_ctrl = null;

			ukeire_info = new UkeireInfo();
			koritu_jihai_info = new KorituJihaiInfo();

			is_dahai_shanten_calc_finished = false;
		}

		// ・ShantenCalcFinished アクセッサ ---------------------------------------
		public bool IsDahaiShantenCalcFinished{
			get{
				return is_dahai_shanten_calc_finished;
			}
			set{
				is_dahai_shanten_calc_finished = value;
			}
		}// IsDahaiShantenCalcFinished アクセッサ

		// ・isExistAssistData ---------------------------------------
		public bool	isExistAssistData(){
			// True only when sp_ctrl exists and its exist_assist flag is set.
			bool  exist = false;
			if(sp_ctrl != null)
				if(sp_ctrl.exist_assist == true)exist = true;
			return exist;
		} // isExistAssistData

		// ・update_shanten_info ---------------------------------------
		public void	update_shanten_info(DivTehai div){
			// Only a strictly lower shanten replaces the stored values, so a tie keeps the first
			// division seen. div_res is rebuilt only for a normal-type result at 0 with a valid
			// index and non-null mentu; otherwise it keeps its earlier value.
			if(shanten > div.min_shanten){
				shanten        = div.min_shanten;
				shanten_normal = div.min_shanten_normal;
				shanten_chitoi = div.min_shanten_chitoi;
				shanten_kokushi= div.min_shanten_kokushi;
				div_max = div.div_work.Count;

				if(div.min_shanten == 0 && div.min_shanten_type == DivType.NORMAL){
					if(div.min_shanten_index >= 0 && div.min_shanten_index < div.div_work.Count){
						if(div.div_work[div.min_shanten_index].mentu != null){
							div_res = new DivRes(div.div_work[div.min_shanten_index].mentu);
						}
					}
				}
			}
		} // update_shanten_info

		// ・isFuriten ---------------------------------------
		public bool isFuriten(Game.Bakyou bakyou){
			bool	furiten = false;

			if(bakyou == null)return false;

			// furiten is reset per pattern base, and the loop stops at the first base with no
			// flagged wait. So true comes back only when every base has a ron wait that ChkFuriten
			// flags; an empty apb gives false.
			for(int i=0; i<this.apb.Count; i++){
				AgariPatternBase pat_base = this.apb[i];
				List<AgariPattern> pat = pat_base.ron;
				furiten = false;
				for(int t=0; t<pat.Count; t++){
					for(int j=0; j<pat[t].machi_pai.Count; j++){
						MJM.PaiNum machi_pn = pat[t].machi_pai[j];
						if(bakyou.ChkFuriten(machi_pn) == true){
							furiten = true;
						}
					}
				}

				if(furiten == false){
					break;
				}
			}
			return	furiten;
		} // isFuriten



		public bool	isFuritenPlusSutehai(Game.Bakyou bakyou, MJM.PaiNum sute_pai){
			bool	furiten = this.isFuriten(bakyou);

			// When the hand is not already furiten, any ron wait in any base equal to sute_pai
			// also counts as furiten.
			if(furiten == false){
				for(int j=0; j<this.apb.Count; j++){
					AgariPatternBase pat_base = this.apb[j];
					List<AgariPattern> pat = pat_base.ron;
					for(int t=0; t<pat.Count; t++){
						for(int i=0; i<pat[t].machi_pai.Count; i++){
							MJM.PaiNum machi_pn = pat[t].machi_pai[i];
							if(machi_pn == sute_pai){
								furiten = true;
							}
						}
					}
				}
			}
			return	furiten;
		} // isFuritenPlusSutehai

		// ・isOverBasePoint(point) ---------------------------------------
		private bool	isOverBasePoint(int base_point){
			// Every pattern must reach base_point. Rinshan, haitei, houtei and ippatsu are removed
			// from a copy, a dora-only result fails, and points are recalculated; one pattern
			// below the bar returns false. With shanten at most 0 and no patterns, it returns
			// true.
			if(this.shanten > 0)	return	false;

			for(int j=0; j<this.apb.Count; j++){
				for(int i=0; i<apb[j].all.Count; i++){
					AgariResult work_result = new AgariResult();
					work_result.Copy(this.apb[j].all[i].result);

					work_result.DelYaku(YakuName.YN_RINSHAN);
					work_result.DelYaku(YakuName.YN_HAITEI);
					work_result.DelYaku(YakuName.YN_HOUTEI);
					work_result.DelYaku(YakuName.YN_IPPATSU);
					if(work_result.nb_yaku == 1 && work_result.ChkYaku(YakuName.YN_DORA) == true)	return	false;

					work_result.CalcPointRetry();	// retry!

					if(work_result.point < base_point)	return	false;
				}
			}

			return	true;
		}
		// ・isOverMangan ---------------------------------------
		public bool	isOverMangan(){
			// 8000 and 12000 are the non-dealer mangan and haneman values, so these ask whether
			// every pattern scores at least that much.
			return	isOverBasePoint(8000);
		} // isOverMangan

		// ・isOverHaneman ---------------------------------------
		public bool	isOverHaneman(){
			return	isOverBasePoint(12000);
		} // isOverHaneman

		// ・getTenpaiInfo ---------------------------------------
		public TenpaiInfo	getTenpaiInfo(){
			TenpaiInfo	info = new TenpaiInfo();

			info.shanten = this.shanten;
			// The result stays at its defaults unless the hand is tenpai or better and apb holds
			// exactly one pattern base.
			if(this.shanten > 0)							goto	end;
			if(this.apb.Count != 1)							goto	end;

			for(int i=0; i<apb[0].all.Count; i++){
				AgariResult work_result = new AgariResult();
				work_result.Copy(this.apb[0].all[i].result);
				work_result.DelYaku(YakuName.YN_RINSHAN);
				work_result.DelYaku(YakuName.YN_HAITEI);
				work_result.DelYaku(YakuName.YN_HOUTEI);
				work_result.DelYaku(YakuName.YN_IPPATSU);

				// The 13-wait kokushi, 9-wait 9_REN and tanki 4_ANKOU yaku are replaced by their
				// base yakuman at 13, so the score is taken on the base form.
				if(work_result.ChkYaku(YakuName.YN_KOKUSHI_13_MEN)){
					work_result.DelYaku(YakuName.YN_KOKUSHI_13_MEN);
					work_result.AddYaku(YakuName.YN_KOKUSHI, 13, "国士無双 ", "KOKUSHI ");
				}
				if(work_result.ChkYaku(YakuName.YN_9_REN_9_MACHI)){
					work_result.DelYaku(YakuName.YN_9_REN_9_MACHI);
					work_result.AddYaku(YakuName.YN_9_REN, 13, "九蓮宝燈 ", "9_REN ");
				}
				if(work_result.ChkYaku(YakuName.YN_4_ANKOU_TANKI)){
					work_result.DelYaku(YakuName.YN_4_ANKOU_TANKI);
					work_result.AddYaku(YakuName.YN_4_ANKOU, 13, "四暗刻 ", "4_ANKOU ");
				}


				if(work_result.nb_yaku == 1 && work_result.ChkYaku(YakuName.YN_DORA))			continue;

				work_result.CalcPointRetry();	// retry!

				// The wait count is taken before the point comparison, so it covers every pattern
				// that is not dora-only.
				if(this.apb[0].all[i].machi_pai.Count > info.m_machi_num){
					info.m_machi_num = this.apb[0].all[i].machi_pai.Count;
				}

				// Lower scores are ignored. A new best resets the reach-free point, the mangan
				// class and the yakuman list; an equal score keeps them and adds its own yakuman
				// names.
				if(work_result.point < info.m_max_point)									continue;

				if(work_result.point > info.m_max_point){
					info.m_max_point = work_result.point;

					AgariResult work_result2 = new AgariResult();
					work_result2.Copy(work_result);
					work_result2.DelYaku(YakuName.YN_REACH);
					work_result2.CalcPointRetry();
					info.m_max_point_without_reach = work_result2.point;

					info.m_mangan_num = work_result.GetManganNum();

					info.m_yaku_list.Clear();
				}

				if(info.m_mangan_num == ManganNum.MN_YAKUMAN){
					// Yakuman names are gathered up to the first YN_NULL slot, skipping
					// non-yakuman and repeats.
					for(int j=0; j<work_result.yaku.Length; j++){
						YakuName	yn = work_result.yaku[j].yaku;
						if(yn == YakuName.YN_NULL)break;

						if(!work_result.ChkYakuman(yn))continue;

						if(info.m_yaku_list.Contains(yn))continue;

						info.m_yaku_list.Add(yn);
					}
				}
			}
			// When DAI_4_SHI is listed, SHO_4_SHI is dropped so both are not reported.
			if(info.m_yaku_list.Contains(YakuName.YN_DAI_4_SHI)){
				info.m_yaku_list.Remove(YakuName.YN_SHO_4_SHI);
			}

		end:
			return	info;
		} // getTenpaiInfo

		// ・getPlMachiYakuType ---------------------------------------
		public PlMachiYakuType	getPlMachiYakuType(){
			// Always returns NONE.
			PlMachiYakuType	type = PlMachiYakuType.PL_MACHI_YAKU_TYPE_NONE;

			return	type;
		} // getPlMachiYakuType

		// ・GetMachiPaiList ---------------------------------------
		public List<MJM.PaiNum>	GetMachiPaiList(){
			List<MJM.PaiNum>	list = null;

			// Returns the distinct wait tiles across all patterns in first-seen order, or null
			// rather than an empty list when apb lacks exactly one base or has no patterns.
			if(this.apb == null)				goto	end;
			if(this.apb.Count != 1)				goto	end;
			if(this.apb[0].all == null)			goto	end;
			if(this.apb[0].all.Count == 0)		goto	end;

			list = new List<MJM.PaiNum>();
			for(int i=0; i<apb[0].all.Count; i++){
				if(this.apb[0].all[i].machi_pai == null)				continue;

				for(int j=0; j<this.apb[0].all[i].machi_pai.Count; j++){
					MJM.PaiNum	pn = this.apb[0].all[i].machi_pai[j];
					if(list.Contains(pn) == false){
						list.Add(pn);
					} else {
						continue;
					}
				}
			}

		end:
			return	list;
		} // GetMachiPaiList

		// ・IsMachiRyanmen ---------------------------------------
		public bool	IsMachiRyanmen(){
			bool	ret = false;

			if(this.apb == null)				goto	end;
			if(this.apb.Count != 1)				goto	end;
			if(this.apb[0].all == null)			goto	end;
			if(this.apb[0].all.Count == 0)		goto	end;

			// True if any pattern's result has a RYANMEN wait; null results are skipped.
			for(int i=0; i<apb[0].all.Count; i++){
				if(this.apb[0].all[i].result == null)			continue;

				if(this.apb[0].all[i].result.m_type == MachiType.RYANMEN){
					ret = true;
					break;
				}
			}

		end:
			return	ret;
		} // IsMachiRyanmen

		// ・GetMachiType ---------------------------------------
		public MachiType	GetMachiType(){
			MachiType	ret = MachiType.NONE;

			if(this.apb == null)				goto	end;
			if(this.apb.Count != 1)				goto	end;
			if(this.apb[0].all == null)			goto	end;
			if(this.apb[0].all.Count == 0)		goto	end;

			// A result equal to the current ret is skipped, so a NONE result is ignored at first.
			// RYANMEN returns at once, and a second different type yields MAX. For example, TANKI
			// then TANKI gives TANKI, TANKI then RYANMEN gives RYANMEN, and TANKI then any other
			// non-RYANMEN type gives MAX.
			for(int i=0; i<apb[0].all.Count; i++){
				if(this.apb[0].all[i].result == null)			continue;
				if(this.apb[0].all[i].result.m_type == ret)		continue;

				if(this.apb[0].all[i].result.m_type == MachiType.RYANMEN){
					ret = MachiType.RYANMEN;
					break;
				}
				if(ret != MachiType.NONE){
					ret = MachiType.MAX;
					break;
				}
				ret = this.apb[0].all[i].result.m_type;
			}

		end:
			return	ret;
		} // GetMachiType

		// ・GetTankiMachiPn ---------------------------------------
		public MJM.PaiNum	GetTankiMachiPn(){
			MJM.PaiNum	ret = MJM.PaiNum.PN_NULL;

			if(this.apb == null)				goto	end;
			if(this.apb.Count != 1)				goto	end;
			if(this.apb[0].all == null)			goto	end;
			if(this.apb[0].all.Count == 0)		goto	end;

			// Returns a tile only when every pattern with a result is TANKI with exactly one wait
			// and all those waits are the same tile. Any other type, a multi-tile wait or a second
			// distinct tile gives PN_NULL, and patterns whose machi_pai is null are skipped.
			for(int i=0; i<apb[0].all.Count; i++){
				if(this.apb[0].all[i].result == null)			continue;

				if(this.apb[0].all[i].result.m_type != MachiType.TANKI){
					ret = MJM.PaiNum.PN_NULL;
					break;
				}

				if(this.apb[0].all[i].machi_pai == null)		continue;
				if(this.apb[0].all[i].machi_pai.Count != 1)		{
					ret = MJM.PaiNum.PN_NULL;
					break;
				}
				if(ret == this.apb[0].all[i].machi_pai[0] )		continue;

				if(ret == MJM.PaiNum.PN_NULL)				ret = this.apb[0].all[i].machi_pai[0];
				else {
					ret = MJM.PaiNum.PN_NULL;
					break;
				}

			}

		end:
			return	ret;
		} // GetTankiMachiPn

		// ・IsYakuCompleted ---------------------------------------
		public bool IsYakuCompleted(YakuName yn){
			bool ret = false;

			if(this.apb == null)				goto	end;
			if(this.apb.Count != 1)				goto	end;
			if(this.apb[0].all == null)			goto	end;
			if(this.apb[0].all.Count == 0)		goto	end;

			for(int i=0; i<apb[0].all.Count; i++){
				if(this.apb[0].all[i].result == null)		continue;
				if(this.apb[0].all[i].result.yaku == null)	continue;

				if(this.apb[0].all[i].result.ChkYaku(yn)){
					ret = true;
					break;
				}
			}

		end:
			return	ret;
		} // IsYakuCompleted

		// ・IsYakuAri ---------------------------------------
		public bool IsYakuAri(){
			bool ret = false;

			if(this.apb == null)				goto	end;
			if(this.apb.Count != 1)				goto	end;
			if(this.apb[0].all == null)			goto	end;
			if(this.apb[0].all.Count == 0)		goto	end;

			for(int i=0; i<apb[0].all.Count; i++){
				if(this.apb[0].all[i].result == null)		continue;

				// The check runs on a copy, so the stored result keeps its yaku; it is true when
				// anything remains after DelGuzenYakuDoraYaku.
				AgariResult work_result = new AgariResult();
				work_result.Copy(this.apb[0].all[i].result);
				work_result.DelGuzenYakuDoraYaku();

				if(work_result.nb_yaku > 0){
					ret = true;
					break;
				}
			}

		end:
			return	ret;
		} // IsYakuAri

		// ・GetMachiPaiNum ---------------------------------------
		public int	GetMachiPaiNum(MJM.Tehai tehai, Game.Bakyou bakyou){
			int	num = 0;
			if(tehai == null)		goto	end;
			if(bakyou == null)		goto	end;


			// Counts unseen copies of each wait as 4 minus the copies GetOpenPai reports, skipping
			// waits that fail CHK_PN. A wait with 4 visible adds nothing, so waits with 1 and 2
			// visible give 3 + 2 = 5.
			Hmap map = bakyou.GetOpenPai(tehai);

			List<MJM.PaiNum>	list = this.GetMachiPaiList();

			if(list == null)		goto	end;

			for(int i=0; i<list.Count; i++){
				MJM.PaiNum	pn = list[i];
				if(Utility.CHK_PN(pn) == false)continue;

				int	nb = 4 - map.GetHave(pn);
				if(nb <= 0)	continue;

				num += nb;
			}

		end:
			return	num;
		}

	} // class ShantenWork
} // namespace
