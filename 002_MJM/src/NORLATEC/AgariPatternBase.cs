/*
 * Gathers the tumo, ron and all pattern lists plus an amari_pai entry whose index starts at -1.
 * GetYakuNashiMachiList reads only all, and only each pattern's machi_pai and result.
 */
using System.Collections.Generic;

namespace NORLATEC
{
//和了牌のパターン集合クラス
public class AgariPatternBase
{
	public AgariPatternBase()
	{
		//. 牌データバッファを作成
		//. 牌データバッファ·インデックスの値を -1 で初期化
		//. ツモ和了パターンリストバッファを作成
		//. 栄和了パターンリストバッファを作成
		//. 全和了パターンリストバッファを作成
		amari_pai       = new MJM.PaiData();
		amari_pai_index = -1;
		tumo            = new List<AgariPattern>();
		ron             = new List<AgariPattern>();
		all             = new List<AgariPattern>();

	}
	
	//余剰牌データ
	//余剰牌·インデックス
	//ツモ和了パターンリスト
	//栄和了パターンリスト
	//全和了パターンリスト
	public MJM.PaiData     amari_pai;
	public int             amari_pai_index;
	public List<AgariPattern> tumo;
	public List<AgariPattern> ron;
	public List<AgariPattern> all;
        

	/// <summary>
	/// Returns each distinct machi_pai value, in first-seen order, from patterns whose result holds
	/// only HAITEI, HOUTEI, RINSHAN or DORA entries. A pattern with nb_yaku 0 also qualifies.
	/// Example: patterns [DORA] with machi {3,6} and [HAITEI, X] with machi {6,9} give {3,6}.
	/// </summary>
	public List<MJM.PaiNum> GetYakuNashiMachiList()
	{
		List<MJM.PaiNum> ret = new List<MJM.PaiNum>();
		for(int i = 0; i < all.Count; i++)
		{
			AgariPattern ap = all[i];
			if(ap.machi_pai == null) continue;
			if(ap.result == null) continue;

			bool bEnd = false;
			for(int j = 0; j < ap.result.nb_yaku; j++)
			{
				switch(ap.result.yaku[j].yaku)
				{
				//以下の役以外が含まれる場合は除外する
				case YakuName.YN_HAITEI:
				case YakuName.YN_HOUTEI:
				case YakuName.YN_RINSHAN:
				case YakuName.YN_DORA:
					break;
				default :
					bEnd = true;
					break;
				}
			}
			if(bEnd == true)
			{
				continue;
			}

			for(int j = 0; j < ap.machi_pai.Count; j++)
			{
				MJM.PaiNum machi = ap.machi_pai[j];
				bool bSetting = true;
				// Linear duplicate check, so the result never holds the same value twice.
				for(int k = 0; k < ret.Count; k++)
				{
					if(ret[k] == machi)
					{
						bSetting = false;
					}
				}

				if(bSetting == true)
				{
					ret.Add(machi);
				}
			}
		}

		return ret;
	}

}

}
