using MJM;

namespace Game
{
	/// <summary>役表示の計算</summary>
	public static class YakuDisplayUtil
	{
		/// <summary>
		/// 裏ドラを除いた符と飜: the win's fu, its han less one for every ura dora held, and the
		/// number of ura dora (the hand, the calls and the won tile are counted).
		/// </summary>
		public static void getFuHanWithoutUraDora(YakuDisplayParam.YakuAgariResult in_agari, out int out_fu, out int out_han, out int out_ura_dora)
		{
			out_fu = in_agari.fu;
			out_ura_dora = 0;
			foreach (PaiNum ura in in_agari.ura_dora) {
				foreach (PaiData pd in in_agari.Tehai) {
					if (pd.paiNum == ura) { out_ura_dora++; }
				}
				foreach (TehaiNaki naki in in_agari.naki) {
					int cnt = (naki.type == NORLATEC.NakiType.CHI || naki.type == NORLATEC.NakiType.PON) ? 3 : 4;
					for (int i = 0; i < cnt && i < naki.pai.Length; i++) {
						if (naki.pai[i].paiNum == ura) { out_ura_dora++; }
					}
				}
				if (in_agari.IsRon && in_agari.RonAgariPai.paiNum == ura) {
					out_ura_dora++;
				}
			}
			out_han = in_agari.han - out_ura_dora;
		}
	}
}
