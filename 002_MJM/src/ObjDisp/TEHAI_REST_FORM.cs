/*
 * Indexes the remaining-tile counts 1, 4, 7, 10 and 13 as 0 to 4.
 */
namespace ObjDisp {
	/// <summary>テーブルからアウトしている牌の残りの枚数</summary>
	public enum TEHAI_REST_FORM {
		REST_1 = 0,
		REST_4 = 1,
		REST_7 = 2,
		REST_10 = 3,
		REST_13 = 4,
		MAX = 5,
	}
}
