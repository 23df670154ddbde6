namespace Selnolix.Mahjong
{
	/// <summary>
	/// These are explicit numeric yaku ids from 0 to 47. The values are fixed, so they can be
	/// stored or sent without depending on declaration order.
	/// </summary>
	public enum YAKU
	{
		None = 0,

		REACH = 1,

		IPPATSU = 2, //一発

		MENZENTSUMO = 3,

		PINFU = 4, //平和

		TANYAO = 5, //断么九

		IPEIKO = 6, //一盃口

		DORA = 7,

		HAKU = 8, //白

		HATSU = 9, //發

		CHUN = 10, //中

		MENFUOMPAI = 11,

		CHANFUOMPAI = 12,

		RINSHANKAIHO = 13,

		CHANKAN = 14,

		HAITEI = 15,

		HOTEI = 16,

		DOUBLEREACH = 17,

		CHANTA = 18, //チャンタ

		HONROTO = 19, //ホンロートー

		SANSHOKU = 20, //三色同順

		ITTSU = 21, //一気通貫

		TOITOI = 22, //トイトイ

		SANSHOKUDOKO = 23, //三色同刻

		SANANKO = 24, //三暗刻

		SANKANTSU = 25, //三槓子

		SHOSANGEN = 26, //小三元

		CHITOITSU = 27, //七対子

		RYAMPEIKO = 28, //二盃口

		JUNCHAN = 29,

		HONITSU = 30,

		CHINITSU = 31,

		SUANKO = 32, //四暗刻

		SUANKOTANKI = 33, //四暗刻単騎

		DAISANGEN = 34, //大三元

		TSUISO = 35, //字一色

		SUSHIHO = 36, //四喜和

		DAISUSHI = 37,

		RYUISO = 38, //緑一色

		CHUREMPOTO = 39,

		JUNSEICHUREMPOTO = 40,

		CHINROTO = 41, //清老頭

		SUKANTSU = 42, //四槓子

		KOKUSHIMUSO = 43, //国士無双

		KOKUSHIJUSAMMEMMACHI = 44, //国士無双13面待ち

		TENHO = 45, //天和

		CHIHO = 46, //地和

		KAZOE = 47
	}
}
