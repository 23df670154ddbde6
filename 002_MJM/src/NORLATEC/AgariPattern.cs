/*
 * Bundles machi_pai values with their AgariInfo records and one AgariResult. The constructor
 * allocates all three; a_type keeps its default.
 */
using System.Collections.Generic;

namespace NORLATEC
{
//和了牌のパターン
public class AgariPattern
{
	public AgariPattern()
	{
		//. 牌リストバッファを作成
		//. 分割情報リストバッファを作成
		//. 成立情報バッファを作成
		machi_pai = new List<MJM.PaiNum>();
		info = new List<AgariInfo>();
		result = new AgariResult();
	}
	
	//牌数値=待ち牌
	//面子分割情報
	//成立情報
	//和了タイプ
	public List<MJM.PaiNum> machi_pai;
	public List<AgariInfo> info;
	public AgariResult result;
	public AgariType a_type;
	
}

}
