/*
 * Defines the message records exchanged with the game server: player, bet, board state, draw,
 * discard, result, recovery and logout data, plus a separate group used by debug commands. Every
 * constructor only stores its arguments, with no checks or copying, so lists and nested objects
 * are shared with whoever built them and may be null. Fields marked readonly are fixed once built;
 * the other fields can be changed in place by any holder. spLoginData and spRoomAttribute come
 * from the enclosing namespace.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino {
namespace SelnoLix {
	//=====================================================
	// Common
	//=====================================================

	public class spGameParam
	{
		/// <summary>
		/// The nested login record stays editable through this reference, because spLoginData's
		/// fields are public and not readonly.
		/// </summary>
		public spLoginData	sp_login_data;
		public int modeID;
		public string auth_key;
		public spGameParam (spLoginData l, int mi, string a)
		{
			sp_login_data = l;
			modeID = mi;
			auth_key = a;
		}
	}

	public class spUserData
	{
		public int gold;
		public int mjchip;
		public int cchip;
		public int level;
		/// <summary>
		/// Arguments map in order g, m, c, l to gold, mjchip, cchip, level; since all four are int,
		/// swapping two of them at a call site still compiles.
		/// </summary>
		public spUserData (int g, int m, int c, int l)
		{
			gold = g;
			mjchip = m;
			cchip = c;
			level = l;
		}
	}

	/// <summary>
	/// クライアントセッション情報
	/// </summary>
	public class spClientSessionData
	{
		public readonly bool is_open;			///< オープンフラグ
		// ユーザー情報
		public readonly spUserData user;		///< ユーザデータ

		/// <summary>
		/// readonly only stops user from being reassigned; the spUserData it points to keeps its
		/// public fields writable.
		/// </summary>
		public spClientSessionData (bool o, spUserData u)
		{
			is_open = o;
			user = u;
		}
	}

	/// <summary>
	/// 現在の盤面の状況
	/// </summary>
	public class spGameStatus
	{
		public PlayStat status;
		public PlayStat before_status;
		public int zandan;
		public int omoDora;
		public int uraDora;
		public RichiStat richiStat;
		public bool ippatsu;
		public int nb_sutehai;
		public bool tenhou;

		/// <summary>
		/// The nine positional arguments map in declared order; the int arguments z, o, u and n,
		/// and the bools i and t, can be mixed up at a call site without a compile error.
		/// </summary>
		public spGameStatus (PlayStat s, PlayStat bs, int z, int o, int u, RichiStat r, bool i, int n, bool t)
		{
			status = s;
			before_status = bs;
			zandan = z;
			omoDora = o;
			uraDora = u;
			richiStat = r;
			ippatsu = i;
			nb_sutehai = n;
			tenhou = t;
		}
	}

	public class spShot
	{
		public int area;

		public spShot (int a)
		{
			area = a;
		}
	}

	public class spTsumo
	{
		public int pai;
		public bool replay;

		public spTsumo (int p, bool r)
		{
			pai = p;
			replay = r;
		}
	}

	public class spResult
	{
		public int yakuman;						// 役満回数
		public int han;
		public YakuLevel yakuLevel;
		public int nbOmoDora;
		public int nbUraDora;
		public int win;
		public List<int> yaku;
		public int last_win;
		public int renchan;
		public int odds;
		public int yakuman_count;		// 役満チェイン回数
		public int yakuman_renchan;		// 役満連荘回数

		/// <summary>
		/// Of the twelve positional arguments, yc and yr fill yakuman_count and yakuman_renchan,
		/// which are separate from y, the argument that fills yakuman.
		/// </summary>
		public spResult (int y, int h, YakuLevel yl, int no, int ou, int w, List<int> ly, int lw, int r, int o, int yc, int yr)
		{
			yakuman = y;
			han = h;
			yakuLevel = yl;
			nbOmoDora = no;
			nbUraDora = ou;
			win = w;
			// The yaku list is shared by reference with the caller that built the result.
			yaku = ly;
			last_win = lw;
			renchan = r;
			odds = o;
			yakuman_count = yc;
			yakuman_renchan = yr;
		}
	}
	// 面子情報
	public class Mentsu
	{
		public List<int> pais;

		public Mentsu (List<int> p)
		{
			// The list is held by reference, so later changes the caller makes to it appear here.
			pais = p;
		}
	}
	// テンパイ情報
	public class TenpaiInfo
	{
		public TenpaiType type;
		public List<Mentsu> mentsu;

		public TenpaiInfo (TenpaiType t, List<Mentsu> m)
		{
			type = t;
			mentsu = m;
		}
	}

	/// <summary>
	/// プレイヤー捨牌
	/// </summary>
	public class spPlayerDahai
	{
		public bool richi;
		public int pos;
		public int sutehai;
		public TenpaiInfo tenpai;

		public spPlayerDahai (bool r, int p, int s, TenpaiInfo t)
		{
			richi = r;
			pos = p;
			sutehai = s;
			// Any value is accepted, including null, since the constructor does no checks.
			tenpai = t;
		}
	}

	public class spSelectBet
	{
		public int betIdx;			// かけ率テーブルのIndex
		public int betRate;			// かけ率

		public spSelectBet (int i, int r)
		{
			betIdx = i;
			betRate = r;
		}
	}

	public class spGsCmnRes
	{
		public spUserData usr;		//!< ユーザデータ
		public spSelectBet bet;		//!< 掛け率
		public spGameStatus status;	// ゲームステータス
		public spTsumo tsumo;			// Tsumo情報
		public spPlayerDahai dahai;	// Dahai情報
		public List<int> tehai;		// プレイヤーの手牌
		public spResult result;		// 結果

		public spGsCmnRes (spUserData u, spSelectBet b, spGameStatus j, spTsumo t, spPlayerDahai d, List<int> tehai, spResult r)
		{
			usr = u;
			bet = b;
			status = j;
			tsumo = t;
			dahai = d;
			// The parameter has the same name as the field, so this.tehai is needed to assign the
			// field and not the parameter itself.
			this.tehai = tehai;
			result = r;
		}
	}

	/// <summary>
	/// ハネ倍率を決めるのに必要な情報
	/// </summary>
	public class spBetUnit
	{
		public readonly int borderLevel;		// 和了レベル
		public readonly int bet;				// ハネ倍率

		public spBetUnit (int l, int b)
		{
			borderLevel = l;
			bet = b;
		}
	}

	/// <summary>
	/// ハネ倍率テーブル
	/// </summary>
	public class spBetConfig
	{
		/// <summary>
		/// Entries keep the order they were supplied in; this class neither sorts them nor looks
		/// them up by borderLevel.
		/// </summary>
		public List<spBetUnit> betTable;

		public spBetConfig (List<spBetUnit> tbl)
		{
			betTable = tbl;
		}
	}

	/// <summary>
	/// Odds情報
	/// </summary>
	public class HanOddsUnit
	{
		public readonly int han;			// 翻数
		public readonly int odds;		// 倍率

		public HanOddsUnit (int h, int o)
		{
			han = h;
			odds = o;
		}
	}

	/// <summary>
	/// Odds情報リスト
	/// </summary>
	public class spHanOddsList
	{
		/// <summary>
		/// readonly fixes only the list reference; entries can still be added or removed through
		/// it.
		/// </summary>
		public readonly List<HanOddsUnit> oddsList;

		public spHanOddsList (List<HanOddsUnit> o)
		{
			oddsList = o;
		}
	}

	/// <summary>
	/// 継続プレイ情報
	/// </summary>
	public class spRecoveryMode
	{
		public readonly int mode;
		public readonly int betRate;
		public readonly CasinoGame gameMode;
		public readonly int gameRule;
		public spRecoveryMode (int m, int b, CasinoGame gm, int gr)
		{
			mode = m;
			betRate = b;
			gameMode = gm;
			gameRule = gr;
		}
	}

	// @brief ログアウト最終処理
	public class spLogout
	{
		public readonly int reason;		// ログアウト理由
		public readonly int param1;		// サーバからの追加データ伝達用(掛け倍率)
		public readonly int param2;		// サーバからの追加データ伝達用
		public readonly int param3;		// サーバからの追加データ伝達用
		public readonly int param4;		// サーバからの追加データ伝達用

		public spLogout (int reason, int param1, int param2, int param3, int param4)
		{
			// The parameters share the field names, so each assignment needs this. to reach the
			// field.
			this.reason = reason;
			this.param1 = param1;
			this.param2 = param2;
			this.param3 = param3;
			this.param4 = param4;
		}
	}

	/// <summary>
	/// プレイヤーのかけ率
	/// </summary>
	public class spPlayerBet
	{
		public readonly int betRate;		//!< かけ率

		public spPlayerBet (int b)
		{
			betRate = b;
		}
	}

	/// <summary>
	/// プレイヤーのアガリ情報
	/// </summary>
	public class spPlayerAgari
	{
		public readonly int yakuman; //!< 役満回数
		public readonly int han; //!< 翻数
		public readonly int nbOmoDora; //!< 表ドラ数
		public readonly int nbUraDora; //!< 裏ドラ数
		public readonly List<int> tehai; //!< 手牌
		public readonly List<Mentsu> mentsu; //!< 面子
		public readonly List<int> yaku; //!< 役

		/// <summary>
		/// Arguments map in field order; ym, h, od and ud are all int, so swapping them at a call
		/// site still compiles.
		/// </summary>
		public spPlayerAgari (
			int ym,
			int h,
			int od,
			int ud,
			List<int> t,
			List<Mentsu> m,
			List<int> y)
		{
			yakuman = ym;
			han = h;
			nbOmoDora = od;
			nbUraDora = ud;
			tehai = t;
			mentsu = m;
			yaku = y;
		}
	}

	/// <summary>
	/// ゲームの結果
	/// </summary>
	public class spGameResult
	{
		public readonly spUserData usr;		//!< ユーザデータ
		public readonly int yakuman;			//!< 役満回数
		public readonly int han;				//!< 翻数
		public readonly YakuLevel yakuLevel;	//!< 役レベル
		public readonly int nbOmoDora;		//!< 表ドラ数
		public readonly int nbUraDora;		//!< 裏ドラ数
		public readonly List<int> tehai;		//!< 手牌
		public readonly List<int> yaku;		//!< 役

		/// <summary>
		/// Carries the user data and yakuLevel in addition to the fields of spPlayerAgari, and has
		/// no mentsu list.
		/// </summary>
		public spGameResult (spUserData u,
			int ym,
			int h,
			YakuLevel yl,
			int od,
			int ud,
			List<int> t,
			List<int> y)
		{
			usr = u;
			yakuman = ym;
			han = h;
			yakuLevel = yl;
			nbOmoDora = od;
			nbUraDora = ud;
			tehai = t;
			yaku = y;
		}
	}

	/// <summary>
	/// 継続プレイ情報
	/// </summary>
	public class spRecovery
	{
		/// <summary>
		/// Has the same two fields as spLoginData but is a separate type, so one cannot be passed
		/// where the other is expected.
		/// </summary>
		public int userID;
		public spRoomAttribute roomAtr;

		public spRecovery (int u, spRoomAttribute r)
		{
			userID = u;
			roomAtr = r;
		}
	}

	//=====================================================
	// DEBUG
	//=====================================================

	/// <summary>
	/// JanQデバッグコマンド
	/// </summary>
	public class spDebugHeader
	{
		public readonly SelnolixDbgCmd dbg_cmd;

		public spDebugHeader (SelnolixDbgCmd c)
		{
			dbg_cmd = c;
		}
	}

	/// <summary>
	/// 配牌情報
	/// </summary>
	public class spDebugHaipai
	{
		/// <summary>
		/// readonly holds only the list reference; the caller that built it can still change the
		/// list's contents.
		/// </summary>
		public readonly List<int> pais;	//!< 配牌
		public readonly int omo_dora;			//!< 表ドラ情報
		public readonly int ura_dora;			//!< 裏ドラ情報
		public readonly int zandan;			//!< 残弾情報
		public readonly bool tenhou;			//!< テンホウ

		public spDebugHaipai (List<int> p, int o, int u, int z, bool t)
		{
			pais = p;
			omo_dora = o;
			ura_dora = u;
			zandan = z;
			tenhou = t;
		}
	}

	/// <summary>
	/// ツモり牌情報
	/// </summary>
	public class spDebugTsumo
	{
		public readonly int pai;		//!< 牌

		public spDebugTsumo (int p)
		{
			pai = p;
		}
	}

	/// <summary>
	/// プッシュアウト情報
	/// </summary>
	public class spDebugPushout
	{
		/// <summary>
		/// Kept as raw strings; nothing in this class parses or checks their format.
		/// </summary>
		public string entry_stop_time;		//!< 参加受付締切時間
		public string game_end_time;			//!< ゲーム終了時間

		public spDebugPushout (string e, string g)
		{
			entry_stop_time = e;
			game_end_time = g;
		}
	}

	/// <summary>
	/// デバッグエラーリスト
	/// </summary>
	public class spDebugError
	{
		/// <summary>
		/// Stored as a plain int with no checks.
		/// </summary>
		public int flag;

		public spDebugError (int f)
		{
			flag = f;
		}
	}
}} // RENVOFEN.MJM.Casino.SelnoLix
