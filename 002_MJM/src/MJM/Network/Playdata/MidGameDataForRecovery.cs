/*
 * Reads four numbers from a locally stored save file into an immutable struct. -1 marks every
 * value that is unavailable, whether the file is missing or a key is absent.
 */
namespace MJM.Network.Playdata
{
	/// <summary>
	/// 中断からの再開のために、サーバー最新セーブを使うかどうかの判断をする際に使われるデータ
	/// </summary>
	public struct MidGameDataForRecovery
	{
		public readonly int MatchNo;
		public readonly int KyokuNum;
		public readonly int Tenbou;
		public readonly int Rank;

		/// <summary>
		/// この構造体内でしか使われないと思うので、定数値は全部コード内に記述している
		/// 外に出す場合は定数に全部外化しないと問題が生じる
		/// </summary>
		private MidGameDataForRecovery(int matchNo, int kyokuNum, int tenbou, int rank)
		{
			MatchNo = matchNo;
			KyokuNum = kyokuNum;
			Tenbou = tenbou;
			Rank = rank;
		}

		/// <summary>
		/// 最新セーブの検証に使うデータを、セーブデータファイルから読み込む
		/// </summary>
		/// <param name="filePath">セーブデータファイルのパス</param>
		/// <returns>Validationに使われるデータを内包した構造体</returns>
		public static MidGameDataForRecovery ReadFromFile(string filePath)
		{
			// Every value starts at -1, so a missing file yields -1 in all four fields.
			int? tenbou = -1, kyoku = -1, rank = -1, matchno = -1;

			if ( LocalStorage.Exist(filePath) )
			{
				System.Collections.Hashtable tmp = LocalStorage.Read(filePath);
#pragma warning disable 618
				tenbou = (int?)JSONUtil.NoExeption.GetNumberFromJSON(tmp, "tenbou");
                rank = (int?)JSONUtil.NoExeption.GetNumberFromJSON(tmp, "rank");
                kyoku = (int?)JSONUtil.NoExeption.GetNumberFromJSON(tmp, "kyoku");
                matchno = (int?)JSONUtil.NoExeption.GetNumberFromJSON(tmp, "matchno");
#pragma warning restore 618
			}

			// Example: a file holding only tenbou 25000 gives MatchNo -1, KyokuNum -1, Tenbou
			// 25000 and Rank -1.
			return new MidGameDataForRecovery(matchno ?? -1, kyoku ?? -1, tenbou ?? -1, rank ?? -1);
		}
	}
}
