/*
 * Estimates the lowest standard-hand shanten of a hand. For each tile held at least twice, that
 * tile is fixed as the pair and the rest is split four ways: sequences-first or triplets-first,
 * with suits scanned upward or downward. The constructor builds the tile lists once. Each
 * step_divide call then handles one pair candidate, rebuilding the working count map from
 * org_tehai for every priority, so a caller can spread the work over calls and poll finished.
 * min_shanten keeps the lowest result, and -1 ends the search early.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLATEC{
	/// 手牌の4通り分割用クラス
	public class DivTehai4Way{
		/// <summary>
		/// The order matters because greedy removal depends on it. For man 1,1,1,2,3,
		/// sequences-first takes 1-2-3 and leaves 1,1, while triplets-first takes 1,1,1 and leaves
		/// 2,3.
		/// </summary>
		public enum	Prio{
			DIV_PRIO_SHUNTU_RISE,		// 順子＞暗刻／上向き
			DIV_PRIO_SHUNTU_DOWN,		// 順子＞暗刻／下向き
			DIV_PRIO_ANKOU_RISE,		// 暗刻＞順子／上向き
			DIV_PRIO_ANKOU_DOWN,		// 暗刻＞順子／下向き
			DIV_PRIO_MAX,
		}

		public MJM.Tehai	org_tehai;
		public DivWork		div_tmp;
		public List<MJM.PaiNum>	pais;
		public List<MJM.PaiNum>	head;
		public int	head_cnt;
		/// <summary>
		/// Lowest shanten seen over all pair candidates and priorities; starts at 8 and only
		/// decreases.
		/// </summary>
		public int	min_shanten = 8;

		public bool	finished;


		// ----------------------------------------
		/// コンストラクタ
		public DivTehai4Way(MJM.Tehai tehai){
			this.org_tehai = new MJM.Tehai(tehai);
			this.div_tmp = new DivWork(this.org_tehai, DivType.NORMAL);
			this.div_tmp.div_res = new DivRes();

			this.pais = new List<MJM.PaiNum>();
			this.head = new List<MJM.PaiNum>();

			Hmap	map = new Hmap(org_tehai, false);

			// pais gets every tile present and head every tile held two or more times, both in
			// index order.
			for(int i=0; i<37; i++){
				MJM.PaiNum	pn = (MJM.PaiNum)i;
				if(map.nb_pai[(int)pn] >= 1)pais.Add(pn);
				if(map.nb_pai[(int)pn] >= 2)head.Add(pn);
			}

			this.min_shanten = 8;
			this.head_cnt = 0;
			this.finished = false;
		}

		// ----------------------------------------
		private void	mj_search_shuntu_rise_sub(MJM.PaiNum pn, MJM.PaiNum end){
			// pn is not advanced after a match, so the same sequence is taken repeatedly while all
			// three counts remain; end stops at 7 so pn + 2 stays inside the suit.
			while(pn <= end){
				if(this.div_tmp.hmap.nb_pai[(int)pn] > 0
				&& this.div_tmp.hmap.nb_pai[(int)pn + 1] > 0
				&& this.div_tmp.hmap.nb_pai[(int)pn + 2] > 0
				){
					this.div_tmp.hmap.nb_pai[(int)pn]--;
					this.div_tmp.hmap.nb_pai[(int)pn + 1]--;
					this.div_tmp.hmap.nb_pai[(int)pn + 2]--;
					this.div_tmp.div_res.shuntu[this.div_tmp.div_res.nb_shuntu * 3] = pn;
					this.div_tmp.div_res.shuntu[this.div_tmp.div_res.nb_shuntu * 3 + 1] = pn + 1;
					this.div_tmp.div_res.shuntu[this.div_tmp.div_res.nb_shuntu * 3 + 2] = pn + 2;
					this.div_tmp.div_res.nb_shuntu++;
				} else {
					pn++;
				}
			}
		}
		private void	mj_search_shuntu_down_sub(MJM.PaiNum pn, MJM.PaiNum end){
			// Mirror of the upward scan: it starts at 9, takes pn-2..pn repeatedly and stops at 3
			// so pn - 2 stays in the suit, still storing each sequence low to high.
			while(pn >= end){
				if(this.div_tmp.hmap.nb_pai[(int)pn] > 0
				&& this.div_tmp.hmap.nb_pai[(int)pn - 1] > 0
				&& this.div_tmp.hmap.nb_pai[(int)pn - 2] > 0
				){
					this.div_tmp.hmap.nb_pai[(int)pn]--;
					this.div_tmp.hmap.nb_pai[(int)pn - 1]--;
					this.div_tmp.hmap.nb_pai[(int)pn - 2]--;
					this.div_tmp.div_res.shuntu[this.div_tmp.div_res.nb_shuntu * 3] = pn - 2;
					this.div_tmp.div_res.shuntu[this.div_tmp.div_res.nb_shuntu * 3 + 1] = pn - 1;
					this.div_tmp.div_res.shuntu[this.div_tmp.div_res.nb_shuntu * 3 + 2] = pn;
					this.div_tmp.div_res.nb_shuntu++;
				} else {
					pn--;
				}
			}
		}
		// ----------------------------------------
		private void	mj_search_shuntu_rise(){
			this.mj_search_shuntu_rise_sub(MJM.PaiNum.PN_MAN_1, MJM.PaiNum.PN_MAN_7);
			this.mj_search_shuntu_rise_sub(MJM.PaiNum.PN_PIN_1, MJM.PaiNum.PN_PIN_7);
			this.mj_search_shuntu_rise_sub(MJM.PaiNum.PN_SOU_1, MJM.PaiNum.PN_SOU_7);
		}	// mj_search_shuntu_rise

		// ----------------------------------------
		private void	mj_search_shuntu_down(){
			this.mj_search_shuntu_down_sub(MJM.PaiNum.PN_MAN_9, MJM.PaiNum.PN_MAN_3);
			this.mj_search_shuntu_down_sub(MJM.PaiNum.PN_PIN_9, MJM.PaiNum.PN_PIN_3);
			this.mj_search_shuntu_down_sub(MJM.PaiNum.PN_SOU_9, MJM.PaiNum.PN_SOU_3);
		} // mj_search_shuntu_down

		// ----------------------------------------
		private void	mj_search_koutu(){
			// Walks only tiles in the original hand and takes at most one triplet per tile from
			// whatever the sequence pass left, since a tile has four copies at most.
			for(int i=0; i<this.pais.Count; i++){
				MJM.PaiNum	pn = pais[i];
				if(this.div_tmp.hmap.nb_pai[(int)pn] >= 3){
					this.div_tmp.hmap.nb_pai[(int)pn] -= 3;
					this.div_tmp.div_res.koutu[(this.div_tmp.div_res.nb_koutu * 3)] = pn;
					this.div_tmp.div_res.koutu[(this.div_tmp.div_res.nb_koutu * 3) + 1] = pn;
					this.div_tmp.div_res.koutu[(this.div_tmp.div_res.nb_koutu * 3) + 2] = pn;
					this.div_tmp.div_res.nb_koutu++;
				}
			}
		} // mj_search_koutu

		// ----------------------------------------
		private void	mj_4way_divide(Prio prio){

			switch(prio){
				case DivTehai4Way.Prio.DIV_PRIO_SHUNTU_RISE:
					this.mj_search_shuntu_rise();
					this.mj_search_koutu();
					break;
				case DivTehai4Way.Prio.DIV_PRIO_SHUNTU_DOWN:
					this.mj_search_shuntu_down();
					this.mj_search_koutu();
					break;
				case DivTehai4Way.Prio.DIV_PRIO_ANKOU_RISE:
					this.mj_search_koutu();
					this.mj_search_shuntu_rise();
					break;
				case DivTehai4Way.Prio.DIV_PRIO_ANKOU_DOWN:
					this.mj_search_koutu();
					this.mj_search_shuntu_down();
					break;
				default:
					break;
			}
		} // mj_4way_divide

		// ----------------------------------------
		public bool	step_divide(){
			// Once every pair candidate has been tried, a call only sets finished; a hand with no
			// pair candidate finishes on its first call.
			if(this.head_cnt >= this.head.Count){
				this.finished = true;
				goto	end;
			}
			
			MJM.PaiNum	pn = this.head[this.head_cnt];

			for(int i=0; i<(int)DivTehai4Way.Prio.DIV_PRIO_MAX; i++){
				// Each priority starts from a fresh map and zeroed result counts, so one split
				// cannot leak into the next. The pair is stored as the first tartu entry and its
				// two tiles are removed before dividing.
				this.div_tmp.hmap = new Hmap(org_tehai, false);
				this.div_tmp.shanten = 8;
				this.div_tmp.div_res.nb_shuntu = 0;
				this.div_tmp.div_res.nb_koutu = 0;
				this.div_tmp.div_res.nb_tartu = 0;
				// Head
				this.div_tmp.div_res.tartu[this.div_tmp.div_res.nb_tartu * 2] = pn;
				this.div_tmp.div_res.tartu[this.div_tmp.div_res.nb_tartu * 2 + 1] = pn;
				this.div_tmp.div_res.nb_tartu++;
				this.div_tmp.hmap.nb_pai[(int)pn] -= 2;

				this.mj_4way_divide((Prio)i);

				this.div_tmp.get_shanten_normal_from_DivRes();
				if(this.div_tmp.shanten < this.min_shanten
				){
					min_shanten = div_tmp.shanten;
				}
				// -1 means the hand is complete, so the remaining priorities and pair candidates
				// are skipped; head_cnt is still advanced.
				if(min_shanten == -1	// 和了
				){
					finished = true;
					break;
				}
			}

			head_cnt++;

		end:
			return	this.finished;
		} // step_divide
	} // class DivTehai4Way

}
