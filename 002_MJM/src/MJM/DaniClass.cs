namespace MJM {
	public enum DaniClass {
		/// <summary>
		/// Each class follows the block order of DaniLevel and DaniLevelLine.
		/// </summary>
		NULL = -1, //　NULL

		KYU = 0, //　級 
		DAN, //　段 
		MONO, //　者 
		KING,
		//　王 
		RYU, //　竜 
		GOD, //　神 
		JYAN, //　じゃん 

		SAIKYOUI, //　最強位

		MAX
	}
}
