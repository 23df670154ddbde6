/*
 * Holds the scored outcome of one hand: a fixed-size yaku array whose first nb_yaku slots are in
 * use, running totals han and yakuman that AddYaku and Del_yaku keep equal to the sums over those
 * slots, dora counters, fu and point. Add, Del and dora methods edit the array and totals. Point
 * is only recomputed by CalcPointRetry, directly or through DelGuzenYakuDoraYaku and
 * SetNagashiMangan. Payment helpers derive per-player amounts from fu, han and yakuman through
 * Utility.GET_POINT.
 */
using System.Collections.Generic;

namespace NORLATEC
{
public class AgariResult
{
	public AgariResult()
	{
        Clear();
	}

	public MachiType m_type { set; get; }
	public bool furiten { set; get; }
	public bool yasume { set; get; }
	public int fu { set; get; }
    public int fu_org { set; get; }
    public int han { set; get; }
	public int nb_omo_dora { set; get; }
	public int nb_ura_dora { set; get; }
	public int nb_aka_dora { set; get; }
	public int point { set; get; }
	public int nb_yaku { set; get; }
	public int yakuman { set; get; }

	public AgariYaku[] yaku;
	public AgariInfo info;

	/// <summary>
	/// Resets every field except yasume, so a flag set by Yasume survives Clear. It allocates a new
	/// yaku array with every slot YN_NULL, which Del_yaku relies on to skip unused slots.
	/// </summary>
	public void Clear()
	{
		m_type = MachiType.NONE;
		furiten = false;
		fu = 0;
        fu_org = 0;
        han = 0;
		nb_omo_dora = 0;
		nb_ura_dora = 0;
		nb_aka_dora = 0;
		point = 0;
		nb_yaku = 0;
		yakuman = 0;

		yaku = new AgariYaku[(int)YakuName.YN_YAKU_MAX];
		
		for(int i = 0; i < yaku.Length; i++)
		{
			yaku[i].han = 0;
			yaku[i].yakuman = 0;
			yaku[i].yaku = YakuName.YN_NULL;
		}

		info = new AgariInfo();
	}
	
	/// <summary>
	/// Copies into this object's existing yaku array and info, so both must already be allocated,
	/// which the constructor does through Clear. A null src leaves this unchanged.
	/// </summary>
	public void Copy(AgariResult src)
	{
		if (src == null) return;

		this.m_type        = src.m_type;
		this.furiten       = src.furiten;
		this.yasume        = src.yasume;
		this.fu            = src.fu;
        this.fu_org        = src.fu_org;
        this.han           = src.han;
		this.nb_omo_dora   = src.nb_omo_dora;
		this.nb_ura_dora   = src.nb_ura_dora;
		this.nb_aka_dora   = src.nb_aka_dora;
		this.point         = src.point;
		this.nb_yaku       = src.nb_yaku;
        this.yakuman       = src.yakuman;

		for(int i = 0; i < (int)YakuName.YN_YAKU_MAX; i++)
		{
			this.yaku[i].han = src.yaku[i].han;
			this.yaku[i].yakuman = src.yaku[i].yakuman;
			this.yaku[i].yaku = src.yaku[i].yaku;
		}

		this.info.Copy(src.info);
	}

	public ManganNum GetManganNum()
	{
		return Utility.GET_MANGAN_NUM(han, fu, MJM.GameModeUtil.IsDeflationRule(), Utility.IS_KAZOE_YAKUMAN(han, yakuman));
	}

	/// <summary>
	/// Removes the RINSHAN, HAITEI, HOUTEI and IPPATSU entries. Example: [HAITEI 1, DORA 2] leaves
	/// only DORA, so the whole result is cleared. [HAITEI 1, X 2] keeps X and recomputes point from
	/// the lower han.
	/// </summary>
	public void DelGuzenYakuDoraYaku()
	{
		DelYaku(YakuName.YN_RINSHAN);
		DelYaku(YakuName.YN_HAITEI);
		DelYaku(YakuName.YN_HOUTEI);
		DelYaku(YakuName.YN_IPPATSU);
		if((nb_yaku == 1) && (ChkYaku(YakuName.YN_DORA)))
		{
			Clear();
		}
		else
		{
			CalcPointRetry();
		}
	}

	public void CalcPointRetry()
	{
		// Always uses the Ko point type, whatever the winner's seat.
		point = Utility.GET_POINT(fu, han, yakuman, MahjongDefine.PointGetType.Ko);
	}

	public void SetNagashiMangan()
	{
		Clear();
		// Clear runs first, so this is the only entry, with 5 han.
		AddYaku(YakuName.YN_NAGASHI_MANGAN, 5, "流し満貫 ", "NAGASHI_MANGAN ");
		CalcPointRetry();
	}

	public void CountDoraRetry(Game.Bakyou bakyou, MJM.Tehai tehai)
	{
		// Skipped entirely when a yakuman is counted or REN_HOU is present.
		if((bakyou == null) || (tehai == null)) return;
		if(yakuman != 0) return;
		if(ChkYaku(YakuName.YN_REN_HOU)) return;

		nb_omo_dora = 0;
		nb_ura_dora = 0;


		// Each tile is compared with every dora entry, so a tile matching two entries counts
		// twice. Example: two copies of tile X and omo_dora holding X once give nb_omo_dora 2.
		List<MJM.PaiData> tmp_list = tehai.GetAllPaiList();
		for(int i = 0; i < tmp_list.Count; i++)
		{
			//表ドラカウント
			for(int j = 0; j < bakyou.omo_dora.Count; j++)
			{
				if(tmp_list[i].paiNum == bakyou.omo_dora[j])
				{
					nb_omo_dora++;
				}
			}
			//裏ドラカウント
			for(int j = 0; j < bakyou.ura_dora.Count; j++)
			{
				if(tmp_list[i].paiNum == bakyou.ura_dora[j])
				{
					nb_ura_dora++;
				}
			}

		}


		//リーチ宣言してなかったら裏ドラは数えない
		if(bakyou.isReach == false)
		{
			nb_ura_dora = 0;
		}
        if (MJM.GameModeUtil.IsDeflationRule())
        {
            nb_ura_dora = 0;
        }
		int nb_dora = nb_omo_dora + nb_ura_dora;
		// With no omo or ura dora, an existing DORA entry is left untouched.
		if(nb_dora == 0) return;


		//ドラがAgariResult上にもなかったら追加
		if(!ChkYaku(YakuName.YN_DORA))
		{
			// A new entry gets han nb_dora only; in the update branch below, red dora are added in
			// as well.
			AddYaku(YakuName.YN_DORA, nb_dora, "ドラ" + yaku[nb_yaku].han.ToString() + " ", "DORA" + yaku[nb_yaku].han.ToString() + " ");
		}
		else //もう存在していたら
		{
			for(int i = 0; i < nb_yaku; i++)
			{
				if(yaku[i].yaku == YakuName.YN_DORA)
				{
					// Subtracts the old entry han before adding the new one, so the han total
					// stays the sum over the entries.
					han -= yaku[i].han;
					yaku[i].han = nb_dora + nb_aka_dora;
					han += yaku[i].han;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Adds one han to the DORA entry, or creates it at 1 han. Either way nb_aka_dora rises by one,
	/// which later dora updates fold back into the entry.
	/// </summary>
	public void AddAkaDoraPlus1()
	{
		if(yakuman != 0) return;
		if(ChkYaku(YakuName.YN_REN_HOU)) return;

		//ドラがAgariResult上にもなかったら追加
		if(!ChkYaku(YakuName.YN_DORA))
		{
			AddYaku(YakuName.YN_DORA, 1, "ドラ" + yaku[nb_yaku].han.ToString() + " ", "DORA" + yaku[nb_yaku].han.ToString() + " ");
		}
		else //もう存在していたら
		{
			for(int i = 0; i < nb_yaku; i++)
			{
				if(yaku[i].yaku == YakuName.YN_DORA)
				{
					yaku[i].han += 1;
					han += 1;
					break;
				}
			}
		}

		nb_aka_dora++;
	}

	public void AddRinshan()
	{
		AddYaku(YakuName.YN_RINSHAN, 1, "嶺上開花 ", "RINSHAN ");
	}
	public void AddHaitei()
	{
		AddYaku(YakuName.YN_HAITEI, 1, "海底 ", "HAITEI ");
	}
	public void AddHoutei()
	{
		AddYaku(YakuName.YN_HOUTEI, 1, "河底 ", "HOUTEI ");
	}
	public void AddChankan()
	{
		// Unlike the other three adders, this skips when a yakuman is already counted.
		if(yakuman != 0) return;
		AddYaku(YakuName.YN_CHANKAN, 1, "槍槓 ", "CHANKAN ");
	}


	public bool ChkNagashiMangan()
	{
		return ChkYaku(YakuName.YN_NAGASHI_MANGAN);
	}

	public void Furiten()
	{
		furiten = true;
	}

	public void Yasume()
	{
		yasume = true;
	}

	public bool isYasume()
	{
		return yasume;
	}

	/// <summary>
	/// Decides by enum order alone: any value at or after YakuNameBorder.YN_YAKUMAN counts, except
	/// REN_HOU.
	/// </summary>
	public bool ChkYakuman(YakuName chk_yaku)
	{
		bool ret = false;
		if((chk_yaku >= (YakuName)YakuNameBorder.YN_YAKUMAN) && (chk_yaku != YakuName.YN_REN_HOU))
		{
			ret = true;
		}

		return ret;
	}


	public bool ChkYaku(YakuName chk_yaku)
	{
		bool ret = false;
		for(int i = 0; i < nb_yaku; i++)
		{
			if(yaku[i].yaku == chk_yaku)
			{
				ret = true;
				break;
			}

		}

		return ret;
	}

	/// <summary>
	/// True when any used entry differs from chk_yaku; false for an empty list or one holding only
	/// chk_yaku.
	/// </summary>
	public bool ChkOtherYaku(YakuName chk_yaku)
	{
		bool ret = false;
		for(int i = 0; i < nb_yaku; i++)
		{
			if(yaku[i].yaku != chk_yaku)
			{
				ret = true;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Rejects YN_NULL, values at or past YN_YAKU_MAX, and negative han. Otherwise it fills slot
	/// nb_yaku and adds the entry's han and yakuman flag to the totals, so a yakuman entry adds its
	/// han as well.
	/// </summary>
	public void AddYaku(YakuName yaku, int han, string name_jp, string name_en)
	{
		if(yaku == YakuName.YN_NULL)
		{
			return;
		}
		else if(yaku >= YakuName.YN_YAKU_MAX)
		{
			return;
		}
		else if(han < 0)
		{
			return;
		}

		this.yaku[nb_yaku].yaku = yaku;
		this.yaku[nb_yaku].han  = han;
		if(yaku >= (YakuName)YakuNameBorder.YN_YAKUMAN)
		{
			if(yaku != YakuName.YN_REN_HOU)
			{
				this.yaku[nb_yaku].yakuman = 1;
			}
		}
		else
		{
			this.yaku[nb_yaku].yakuman = 0;
		}

		this.han += this.yaku[nb_yaku].han;
		this.yakuman += this.yaku[nb_yaku].yakuman;

		nb_yaku++;
	}

	/// <summary>
	/// Rebuilds the yaku array compactly. Type 0 drops entries equal to yaku, type 1 drops every
	/// other entry, and type 2 drops every non-yakuman entry. Example: [A, DORA, B] with DORA and
	/// type 0 gives [A, B] and nb_yaku 2. Totals are then recomputed from the survivors only.
	/// </summary>
	private void Del_yaku(YakuName yaku, int type)
	{
		AgariYaku[] tmp_yaku = new AgariYaku[(int)YakuName.YN_YAKU_MAX];

		//まず0クリア
		for(int i = 0; i < (int)YakuName.YN_YAKU_MAX; i++)
		{
			tmp_yaku[i].han = 0;
			tmp_yaku[i].yakuman = 0;
			tmp_yaku[i].yaku = YakuName.YN_NULL;
		}

		//. 全役の合計翻と役満数を 0 にリセット
		//. 削除しない要素だけをバッファにコピー
		nb_yaku = 0;
		han = 0;
		yakuman = 0;
		// Scans the whole array rather than nb_yaku slots, relying on unused slots being YN_NULL.
		for(int i = 0; i < (int)YakuName.YN_YAKU_MAX; i++)
		{
			//代入されていない配列の要素は飛ばす
			if(this.yaku[i].yaku == YakuName.YN_NULL)
			{
				continue;
			}


			bool bDelete = false;
			if(type == 0)
			{
				//一致するものを削除
				if(this.yaku[i].yaku == yaku)
				{
					bDelete = true;
				}
			}
			else if(type == 1)
			{
				//一致しないものを削除
				if(this.yaku[i].yaku != yaku)
				{
					bDelete = true;
				}
			}
			else if(type == 2)
			{
				//役満以外を削除
				if(!ChkYakuman(this.yaku[i].yaku))
				{
					bDelete = true;
				}
			}
			
			if(bDelete == true)
			{
				// Removing the DORA entry also zeroes all three dora counters, so later dora
				// recounts start from zero.
				if(this.yaku[i].yaku == YakuName.YN_DORA)
				{
					nb_omo_dora = 0;
					nb_ura_dora = 0;
					nb_aka_dora = 0;
				}

				//Copyしないので飛ばす
			}
			else
			{
				tmp_yaku[nb_yaku] = this.yaku[i];
				nb_yaku++;
			}
		}


		//. バッファを最終的な役リストにする
		this.yaku = tmp_yaku;

		//. 新しい翻と役満数を更新
		for(int i = 0; i < nb_yaku; i++)
		{
			this.han += this.yaku[i].han;
			this.yakuman += this.yaku[i].yakuman;
		}

	}

	public void DelYaku(YakuName yaku)
	{
		//不正値の場合は何もしない
		if((yaku == YakuName.YN_NULL) || (yaku == YakuName.YN_YAKU_MAX)) return;
		Del_yaku(yaku, 0);
	}

	public void DelOtherYaku(YakuName yaku)
	{
		//不正値の場合は何もしない
		if((yaku == YakuName.YN_NULL) || (yaku == YakuName.YN_YAKU_MAX)) return;
		Del_yaku(yaku, 1);
	}

	public void DelAllYakuExceptYakuman()
	{
		Del_yaku(YakuName.YN_NULL, 2);
	}

	public void DelAllYaku()
	{
		// YN_NULL with type 1 drops every used entry, because no used slot holds YN_NULL.
		Del_yaku(YakuName.YN_NULL, 1);
	}

	/// <summary>
	/// Recomputes the DORA entry as omo plus aka dora. Example: omo 1, ura 2, aka 0 turns a 3-han
	/// entry into 1 han and lowers the han total by 2. When nothing remains, the entry is deleted.
	/// </summary>
	public void DelUradora()
	{
		if(ChkYaku(YakuName.YN_DORA) == false) return;

		//裏ドラは存在してはいけない
		int nb_dora = nb_omo_dora + nb_ura_dora + nb_aka_dora;
		nb_dora -= nb_ura_dora;

		if(nb_dora > 0)
		{
			for(int i = 0; i < nb_yaku; i++)
			{
				if(yaku[i].yaku == YakuName.YN_DORA)
				{
					han -= yaku[i].han;
					nb_ura_dora = 0;
					yaku[i].han = nb_dora;
					han += yaku[i].han;
				}
			}
		}
		else
		{
			DelYaku(YakuName.YN_DORA);
		}
	}

	/// <summary>
	/// Total received by the winner. The local named point_ko holds the pay_oya true amount and
	/// point_oya the false amount. With a non-oya winner, four players, amounts 2000 and 1000,
	/// honba 1 and kyoutaku 1, the result is 2000+1000+1000+300+1000=5300.
	/// </summary>
	public int GetMyIncomTumo
	(
			bool sanma
		,	bool	agari_oya
		,	bool	wareme
		,	bool	wareme_own
		,	bool	wareme_oya
		,	int		honba
		,	int		kyoutaku
	)
	{
		int point_ko 
			= GetOtherPayTumo(sanma, agari_oya, true, 0);
		int point_oya
			= GetOtherPayTumo(sanma, agari_oya, false, 0);

		int ret = 0;
		if(agari_oya)
		{
			ret = point_oya * 2;
			if(!sanma)
			{
				ret += point_oya;
			}

			// wareme_own doubles the whole sum; otherwise one extra share is added for the payer
			// named by wareme_oya.
			if(wareme)
			{
				if(wareme_own)
				{
					ret *= 2;
				}
				else
				{
					ret += point_oya;
				}
			}

		}
		else
		{
			ret = point_ko + point_oya;
			if(!sanma)
			{
				ret += point_oya;
			}

			if(wareme)
			{
				if(wareme_own)
				{
					ret *= 2;
				}
				else if(wareme_oya)
				{
					ret += point_ko;
				}
				else
				{
					ret += point_oya;
				}
			}
		}

		ret += kyoutaku * 1000;

		if(sanma)
		{
			ret += honba * 500 * 2;
		}
		else
		{
			ret += honba * 100 * 3;
		}


		return ret;
	}



	/// <summary>
	/// Returns what one payer owes. For an oya winner, both flags give the PayOya amount.
	/// </summary>
	public int GetOtherPayTumo(bool sanma, bool agari_oya, bool pay_oya, int honba)
	{
		int ret        = 0;
		int point_ko   = 0;
		int point_oya  = 0;

		if(agari_oya)
		{
			point_oya = Utility.GET_POINT(fu, han, yakuman, MahjongDefine.PointGetType.PayOya);
			point_ko = point_oya;
			ret = point_ko;
		}
		else
		{
			point_ko  = Utility.GET_POINT(fu, han, yakuman, MahjongDefine.PointGetType.PayKo);
			if(pay_oya)
			{
				point_oya = Utility.GET_POINT(fu, han, yakuman, MahjongDefine.PointGetType.PayOya);
				ret = point_oya;
			}
			else
			{
				point_oya = point_ko;
				ret       = point_ko;
			}
		}

		// In three-player play, each payer also owes half of the point_ko share rounded up to a
		// multiple of 100. Example: 1300 gives 650, then 700.
		if(sanma) //3麻なら
		{
			int point_ko_3mj = point_ko / 2;
			int keta100_itika = point_ko_3mj % 100;
			if(keta100_itika != 0)
			{
				point_ko_3mj -= keta100_itika;
				point_ko_3mj += 100;
			}

			ret += point_ko_3mj;
		}

		//点棒を足す
		if(sanma)
		{
			ret += honba * 500;
		}
		else
		{
			ret += honba * 100;
		}

		return ret;
	}


	/// <summary>
	/// Both branches pass oya through unchanged. kyoutaku adds 1000 each.
	/// </summary>
	public int GetMyIncomRon(bool sanma, bool oya, int honba, int kyoutaku)
	{
		int ret = 0;
		if(oya)
		{
			ret += GetOtherPayRon(sanma, true, honba);
		}
		else
		{
			ret += GetOtherPayRon(sanma, false, honba);
		}

		ret += kyoutaku * 1000;

		return ret;
	}

	public int GetOtherPayRon(bool sanma, bool oya, int honba)
	{
		int ret = 0;
		if(oya)
		{
			ret += Utility.GET_POINT(fu, han, yakuman, MahjongDefine.PointGetType.Oya);
		}
		else
		{
			ret += Utility.GET_POINT(fu, han, yakuman, MahjongDefine.PointGetType.Ko);
		}

		//点棒を足す
		if(sanma)
		{
			// Honba costs the payer 1000 each in three-player play and 300 each otherwise.
			ret += honba * 1000;
		}
		else
		{
			ret += honba * 300;
		}

		return ret;
	}

}


}
