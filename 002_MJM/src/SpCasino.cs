using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

using UnityEngine;
using MJM;
using MJM.Casino;
#if !(UNITY_IOS || UNITY_ANDROID)
using static CasinoSpwNative;
#endif


/// <summary>
/// Static wrapper over the native casino_spw library, plus the layout of casino protocol messages.
/// Messages are int arrays: slot 0 holds the command and slot 1 the request key, so every payload
/// offset starts at 2 or later.
/// </summary>
public class SpCasino {

	/// <summary>
	/// All imports use Cdecl. Parameter types and order must match the native exports exactly, or
	/// the stack and arguments will be misread.
	/// </summary>
#if UNITY_IOS || UNITY_ANDROID
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern SPW_RV spwInit_(Byte[] mname, Int32 mport, int[] data, int sz_data, Int32 id);
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern SPW_STAT spwCtrl_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern void spwExit_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern void spwLogout_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern void spwAbort_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern SPW_RV spwGetEventData_(int[] data);
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern int spwGetGameData_(int[] data, bool byteoder);
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern void spwSendGameData_(int[] data, int size, bool byteoder);
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetVersion_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetErrorNo_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetPhase_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetLastPhase_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetToken_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetToken2_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetGamePhase_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetLastGamePhase_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetPhaseFlag_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetGameFlag_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetInvPhase_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern Int32 spwGetInvValue_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern UInt32 spwGetSPID_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern UInt32 spwGetGsSPID_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern void spwGetMatchinServerName_(byte[] name);
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern UInt32 spwGetDistKey_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern UInt32 spwGetRoomKey_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern UInt32 spwGetWeekKey_();
	[DllImport("casino_spw", CallingConvention = CallingConvention.Cdecl)]
	static extern UInt32 spwGetBootID_();
#else
	static SPW_RV spwInit_(Byte[] mname, Int32 mport, int[] data, int sz_data, Int32 id) { return (SPW_RV)CasinoSpwNative.spwInit_(mname, mport, data, sz_data, id); }
	static SPW_STAT spwCtrl_() { return (SPW_STAT)CasinoSpwNative.spwCtrl_(); }
	static SPW_RV spwGetEventData_(int[] data) { return (SPW_RV)CasinoSpwNative.spwGetEventData_(data); }
#endif

	/// <summary>
	/// Values must match the native return codes. SPW_BUSY is a third result, so do not treat a
	/// return value as a plain success flag.
	/// </summary>
	public enum SPW_RV
	{
		SPW_ERR			= -1,
		SPW_OK			= 0,
		SPW_BUSY		= 1
	}

	public enum SPW_STAT
	{
		SPW_EXEC		= 0,
		SPW_FINISH		= 1,
		SPW_ERROR		= 2,
		SPW_ADDR_INFO_ERR = 3,
	}

	/// <summary>
	/// Counts used to size arrays inside messages. AUTH_KEY_INT_SIZE is AUTH_KEY_SIZE in 4-byte
	/// ints: 40 / 4 = 10.
	/// </summary>
	public const int NB_REEL_SYMBOL		= 32;
	public const int NB_MAIN_REEL		= 9;
	public const int NB_DOUBLE_REEL		= 3;
	public const int NB_ODDS_SP		= 6;
	public const int AUTH_KEY_SIZE		= 40;
	public const int AUTH_KEY_INT_SIZE	= 10;
	public const int NB_POKER_CARDS		= 5;
	public const int NB_HAIPAI		= 14;

	/// <summary>
	/// These header slots are shared by every message. OFS_PING_* also lie from slot 2 on, but only
	/// a PING message uses them.
	/// </summary>
	public const int OFS_CMD		= 0;
	public const int OFS_REQ_KEY		= 1;
	public const int OFS_PING_TIME1		= 2;
	public const int OFS_PING_TIME2		= 3;
	public const int OFS_PING_NETSTAT	= 4;

	/// <summary>
	/// A size of 2 means the message is only the command and request key, with no payload.
	/// </summary>
	public const int SZ_START		= 2;

	/// <summary>
	/// 19 = 9 slots up to and including OFS_GPARAM_AUTH, plus AUTH_KEY_INT_SIZE (10) ints of auth
	/// key.
	/// </summary>
	public const int SZ_GAME_PARAM		= 19;
	public const int OFS_GPARAM_UID		= 2;
	public const int OFS_GPARAM_MODE	= 3;
	public const int OFS_GPARAM_RULE	= 4;
	public const int OFS_GPARAM_DIST	= 5;
	public const int OFS_GPARAM_ROOM	= 6;
	public const int OFS_GPARAM_WEEK	= 7;
	public const int OFS_GPARAM_BOOT	= 8;
	public const int OFS_GPARAM_AUTH	= 9;

	public const int OFS_MENU_SIZE		= 2;
	public const int OFS_MENU_START		= 3;

	public const int OFS_REEL_MAIN		= 2;
	public const int OFS_REEL_FRRE		= 3;
	public const int OFS_REEL_DOUBLE	= 4;
	public const int OFS_REEL_START		= 5;

	public const int OFS_ODDS_SIZE		= 2;
	public const int OFS_ODDS_START		= 3;
	public const int SZ_ODDS_SET		= 6;

	public const int OFS_SESSION_OPEN	= 2;
	public const int OFS_SESSION_GOLD	= 3;
	public const int OFS_SESSION_MCHIP	= 4;
	public const int OFS_SESSION_CCHIP	= 5;
	public const int OFS_SESSION_LEVEL	= 6;
	public const int OFS_SESSION_WIN	= 7;
	public const int OFS_SESSION_LIMIT	= 8;
	public const int OFS_SESSION_DLIMIT	= 9;
	/// <summary>
	/// Each SZ_* constant is the total int count, header included. Here the last offset is 9, so
	/// the size is 10.
	/// </summary>
	public const int SZ_SESSION		= 10;

	public const int OFS_GAME_RSLT_GOLD	= 2;
	public const int OFS_GAME_RSLT_MCHIP	= 3;
	public const int OFS_GAME_RSLT_CCHIP	= 4;
	public const int OFS_GAME_RSLT_LEVEL	= 5;
	public const int OFS_GAME_RSLT_OWIN	= 6;
	public const int OFS_GAME_RSLT_TWIN	= 7;
	public const int OFS_GAME_RSLT_WIN	= 8;
	public const int OFS_GAME_RSLT_LINE	= 9;
	public const int OFS_GAME_RSLT_POS	= 10;
	public const int OFS_GAME_RSLT_NEXT	= 11;
	public const int OFS_GAME_RSLT_FREE	= 12;
	public const int OFS_GAME_RSLT_NWIN	= 13;
	public const int OFS_GAME_RSLT_JP	= 14;
	public const int OFS_GAME_RSLT_RUSH_CZ	= 15;
	public const int OFS_GAME_RSLT_QUESTION	= 16;
	public const int OFS_GAME_RSLT_START	= 17;

	public const int OFS_DEALER_GOLD	= 2;
	public const int OFS_DEALER_MCHIP	= 3;
	public const int OFS_DEALER_CCHIP	= 4;
	public const int OFS_DEALER_LEVEL	= 5;
	public const int OFS_DEALER_REEL	= 6;
	public const int OFS_DEALER_SYMBOL	= 7;
	public const int OFS_DEALER_COUNT	= 8;
	public const int OFS_DEALER_WIN		= 9;
	public const int OFS_DEALER_N_WIN	= 10;
	public const int OFS_DEALER_O_WIN	= 11;
	public const int OFS_DEALER_CZ_VE	= 12;
	public const int SZ_DEALER		= 13;

	public const int OFS_DUP_RSLT_GOLD	= 2;
	public const int OFS_DUP_RSLT_MCHIP	= 3;
	public const int OFS_DUP_RSLT_CCHIP	= 4;
	public const int OFS_DUP_RSLT_LEVEL	= 5;
	public const int OFS_DUP_RSLT_RSLT	= 6;
	public const int OFS_DUP_RSLT_JP	= 7;
	public const int OFS_DUP_RSLT_COUNT	= 8;
	public const int OFS_DUP_RSLT_COMBO	= 9;
	public const int OFS_DUP_RSLT_BONUS	= 10;
	public const int OFS_DUP_RSLT_WIN	= 11;
	public const int OFS_DUP_RSLT_N_WIN	= 12;
	public const int OFS_DUP_RSLT_NEXT	= 13;
	public const int OFS_DUP_RSLT_DL_IDX	= 14;
	public const int OFS_DUP_RSLT_DL_SYM	= 15;
	public const int OFS_DUP_RSLT_PL_SEL	= 16;
	public const int OFS_DUP_RSLT_O_WIN	= 17;
	public const int OFS_DUP_RSLT_BET	= 18;
	public const int OFS_DUP_RSLT_CZ_VE	= 19;
	public const int OFS_DUP_RSLT_START	= 20;
	/// <summary>
	/// 26 = OFS_DUP_RSLT_START (20) plus 6 trailing ints.
	/// </summary>
	public const int SZ_DUP_RSLT		= 26;

	public const int OFS_COLLECT_GOLD	= 2;
	public const int OFS_COLLECT_MCHIP	= 3;
	public const int OFS_COLLECT_CCHIP	= 4;
	public const int OFS_COLLECT_LEVEL	= 5;
	public const int OFS_COLLECT_WIN	= 6;
	public const int SZ_COLLECT_WIN		= 7;

	public const int OFS_RECOVERY_MODE	= 2;
	public const int OFS_RECOVERY_BET	= 3;
	public const int OFS_RECOVERY_GAME	= 4;
	public const int OFS_RECOVERY_RULE	= 5;
	public const int SZ_RECOVERY_MODE	= 6;

	public const int SZ_NOTICE_CLOSE	= 2;

	public const int OFS_LOGOUT_REASON = 2;
	public const int OFS_LOGOUT_PARAM1 = 3;
	public const int OFS_LOGOUT_PARAM2 = 4;
	public const int OFS_LOGOUT_PARAM3 = 5;
	public const int OFS_LOGOUT_PARAM4 = 6;
	public const int SZ_LOGOUT = 7;

	public const int SZ_LOGOUT_PARAMS = 4;

	public const int OFS_FIN_GAME_KEY	= 2;
	/// <summary>
	/// 42 = OFS_FIN_GAME_KEY (2) plus AUTH_KEY_SIZE (40), so the key takes one int slot per byte
	/// here rather than packed ints.
	/// </summary>
	public const int SZ_FIN_GAME		= 42;

	public const int OFS_PODDS_MAIN_SIZE	= 2;
	public const int OFS_PODDS_DBLE_SIZE	= 3;
	public const int OFS_PODDS_START	= 4;
	public const int SZ_PODDS_SET		= 2;

	public const int OFS_PMAIN_DEAL_GOLD	= 2;
	public const int OFS_PMAIN_DEAL_MCHIP	= 3;
	public const int OFS_PMAIN_DEAL_CCHIP	= 4;
	public const int OFS_PMAIN_DEAL_LEVEL	= 5;
	public const int OFS_PMAIN_DEAL_HAND	= 6;
	public const int OFS_PMAIN_DEAL_START	= 7;
	public const int SZ_PMAIN_DEAL		 = 18;

	public const int OFS_PMAIN_RSLT_GOLD	= 2;
	public const int OFS_PMAIN_RSLT_MCHIP	= 3;
	public const int OFS_PMAIN_RSLT_CCHIP	= 4;
	public const int OFS_PMAIN_RSLT_LEVEL	= 5;
	public const int OFS_PMAIN_RSLT_JP	= 6;
	public const int OFS_PMAIN_RSLT_WIN	= 7;
	public const int OFS_PMAIN_RSLT_TWIN	= 8;
	public const int OFS_PMAIN_RSLT_NWIN	= 9;
	public const int OFS_PMAIN_RSLT_NEXT	= 10;
	public const int OFS_PMAIN_RSLT_HAND	= 11;
	public const int OFS_PMAIN_RSLT_START	= 12;
	/// <summary>
	/// 23 = OFS_PMAIN_RSLT_START (12) plus 11 trailing ints.
	/// </summary>
	public const int SZ_PMAIN_RSLT		 = 23;

	public const int OFS_PDBLE_DEAL_GOLD	= 2;
	public const int OFS_PDBLE_DEAL_MCHIP	= 3;
	public const int OFS_PDBLE_DEAL_CCHIP	= 4;
	public const int OFS_PDBLE_DEAL_LEVEL	= 5;
	public const int OFS_PDBLE_DEAL_SYMBOL	= 6;
	public const int OFS_PDBLE_DEAL_COUNT	= 7;
	public const int OFS_PDBLE_DEAL_WIN	= 8;
	public const int OFS_PDBLE_DEAL_OWIN	= 9;
	public const int OFS_PDBLE_DEAL_NWIN	= 10;
	public const int SZ_PDBLE_DEAL		 = 11;

	public const int OFS_PDBLE_RSLT_GOLD	= 2;
	public const int OFS_PDBLE_RSLT_MCHIP	= 3;
	public const int OFS_PDBLE_RSLT_CCHIP	= 4;
	public const int OFS_PDBLE_RSLT_LEVEL	= 5;
	public const int OFS_PDBLE_RSLT_RSLT	= 6;
	public const int OFS_PDBLE_RSLT_JP	= 7;
	public const int OFS_PDBLE_RSLT_COUNT	= 8;
	public const int OFS_PDBLE_RSLT_DL_SYM	= 9;
	public const int OFS_PDBLE_RSLT_PL_SYM	= 10;
	public const int OFS_PDBLE_RSLT_PL_SEL	= 11;
	public const int OFS_PDBLE_RSLT_BET	= 12;
	public const int OFS_PDBLE_RSLT_BONUS	= 13;
	public const int OFS_PDBLE_RSLT_WIN	= 14;
	public const int OFS_PDBLE_RSLT_OWIN	= 15;
	public const int OFS_PDBLE_RSLT_NWIN	= 16;
	public const int OFS_PDBLE_RSLT_NEXT	= 17;
	public const int OFS_PDBLE_RSLT_HAND	= 18;
	public const int OFS_PDBLE_RSLT_START	= 19;
	/// <summary>
	/// 29 = OFS_PDBLE_RSLT_START (19) plus 10 trailing ints.
	/// </summary>
	public const int SZ_PDBLE_RSLT		 = 29;

	public const int OFS_SEL_BET_IDX	= 2;
	public const int OFS_SEL_BET_RATE	= 3;
	public const int SZ_SEL_BET_RATE	= 4;

	public const int OFS_ACT_BET		= 2;
	public const int SZ_ACT_BET		= 3;

	public const int OFS_ACT_HOLD		= 2;
	public const int SZ_ACT_HOLD		= 8;

	public const int OFS_ACT_SELECT		= 2;
	public const int SZ_ACT_SELECT		= 3;
	public const int SZ_ACT_COLLECT		= 2;

	public const int SZ_END_GAME		= 2;

	public const int OFS_RECOVERY_UID	= 2;
	public const int OFS_RECOVERY_DIST	= 3;
	public const int OFS_RECOVERY_ROOM	= 4;
	public const int OFS_RECOVERY_WEEK	= 5;
	public const int OFS_RECOVERY_BOOT	= 6;
	public const int SZ_RECOVERY		= 7;

	//MATCH_PARAM
	enum MATCH_PARAM
	{
		MP_DEBUG		= 0,
		MP_USER_ID	= 1,
		MP_RECOVERY	= 2,
		MP_DIST_KEY	= 3,
		MP_ROOM_KEY	= 4,
		MP_WEEK_KEY	= 5,
		MP_BOOT_ID	= 6,
		MP_GAME_ID	= 7,
		MP_MAX		= 8,
	}

	/// <summary>
	/// Members after START take implicit values, so inserting or removing one shifts every later
	/// command code sent on the wire. Reserved slots keep the numbering stable. NB_CMD = 1044 -
	/// 1000 = 44.
	/// </summary>
	public enum casinoCmd
	{
		NONE		= 0000,
		START		= 1000,
		PING		,		//1001
		GAME_PARAM	,		//1002	
		CNF_MENU	,		//1003	
		CNF_REEL	,		//1004	
		CNF_ODDS	,		//1005	
		CNF_SESSION	,		//1006
		GAME_RESULT	,		//1007	
		DUP_DEALER	,		//1008	
		DUP_RESULT	,		//1009	
		COLLECT_RSLT	,		//1010
		RECOVERY_MODE	,		//1011	
		NOTICE_CLOSE	,		//1012	
		LOGOUT		,		//1013	
		FINISH_GAME	,		//1014	
		MS_CONFIG	,		//1015	
		MS_SEND_KEYS	,		//1016	
		DIST_DOWN	,		//1017
		POK_ODDS	,		//1018	
		POK_MAIN_DEAL	,		//1019	
		POK_MAIN_RSLT	,		//1020	
		POK_DBLE_DEAL	,		//1021	
		POK_DBLE_RSLT	,		//1022	
		JQ_HAIPAI	,		//1023
		JQ_TSUMO	,		//1024	
		JQ_RESULT	,		//1025
		RESERVE26	,		//1026	
		RESERVE27	,		//1027	
		RESERVE28	,		//1028
		DBG_CMD		,		//1029
		SELECT_BET	,		//1030	
		ACT_BET		,		//1031	
		ACT_SELECT	,		//1032	
		ACT_COLLECT	,		//1033	
		END_GAME	,		//1034	
		RECOVERY	,		//1035	
		ACT_HOLD	,		//1036	
		ACT_DBLE_BET	,		//1037	
		ACT_START	,		//1038	
		ACT_SHOT	,		//1039	
		ACT_DAHAI	,		//1040	
		ACT_AGARI	,		//1041	
		RYUKYOKU	,		//1042	
		ACT_GIVEUP	,		//1043	
		CMD_MAX		,		//1044

		CMD_BASE = START,
		NB_CMD		= CMD_MAX - CMD_BASE
	}

	public enum casinoDbgCmd
	{
		DBGCMD_FORCE_WIN = 0,
		DBGCMD_FORCE_LOSE,
		DBGCMD_FORCE_LOTS,
		DBGCMD_OVERWRITE_POKER_HAND,			//3
		DBGCMD_OVERWRITE_CHANCE_SET,			//4
		DBGCMD_OVERWRITE_FREESPIN_NUM,			//5
		DBGCMD_MAX
	}

	public enum casinoDbgSpinType
	{
		DBG_SPINTYPE_MAIN	= 0,
		DBG_SPINTYPE_FREE,
		DBG_SPINTYPE_DOUBLE
	}

	public enum casinoDbgPokerHandUsage
	{
		DBG_USAGE_NULL = 0,
		DBG_USAGE_MAIN_GAME_DEAL,
		DBG_USAGE_MAIN_GAME_RESULT,
		DBG_USAGE_DOUBLEUP_RESULT
	}

	/// <summary>
	/// The debug command id sits at slot 2 and its parameter count at slot 3. The parameters follow
	/// from SZ_DBGCMD_BASE (4).
	/// </summary>
	public const int OFS_DBG_CMD			= 2;
	public const int OFS_DBG_CMD_SIZE	= 3;

	public const int	SZ_DBGCMD_BASE			= 4;

	public const int OFS_JQ_HAIPAI_GOLD	= 2;
	public const int OFS_JQ_HAIPAI_MCHIP	= 3;
	public const int OFS_JQ_HAIPAI_CCHIP	= 4;
	public const int OFS_JQ_HAIPAI_LEVEL	= 5;
	public const int OFS_JQ_HAIPAI_ODORA	= 6;
	public const int OFS_JQ_HAIPAI_UDORA	= 7;
	public const int OFS_JQ_HAIPAI_ZANDAN	= 8;
	public const int OFS_JQ_HAIPAI_TENHOU	= 9;
	public const int OFS_JQ_HAIPAI_STATUS	= 10;
	public const int OFS_JQ_HAIPAI_HAIPAI	= 11;
	public const int SZ_JQ_HAIPAI		= 26;

	public const int OFS_JQ_TSUMO_GOLD	= 2;
	public const int OFS_JQ_TSUMO_MCHIP	= 3;
	public const int OFS_JQ_TSUMO_CCHIP	= 4;
	public const int OFS_JQ_TSUMO_LEVEL	= 5;
	public const int OFS_JQ_TSUMO_PAI	= 6;
	public const int OFS_JQ_TSUMO_ZANDAN	= 7;
	public const int OFS_JQ_TSUMO_STATUS	= 8;
	public const int OFS_JQ_TSUMO_RICHI	= 9;
	public const int OFS_JQ_TSUMO_REPLAY	= 10;
	public const int OFS_JQ_TSUMO_AGARI	= 11;
	public const int OFS_JQ_TSUMO_TEHAI	= 12;
	public const int SZ_JQ_TSUMO		= 27;

	public const int OFS_JQ_RESULT_GOLD	= 2;
	public const int OFS_JQ_RESULT_MCHIP	= 3;
	public const int OFS_JQ_RESULT_CCHIP	= 4;
	public const int OFS_JQ_RESULT_LEVEL	= 5;
	public const int OFS_JQ_RESULT_NEXT	= 6;
	public const int OFS_JQ_RESULT_STATUS	= 7;
	public const int OFS_JQ_RESULT_YAKUMAN	= 8;
	public const int OFS_JQ_RESULT_HAN	= 9;
	public const int OFS_JQ_RESULT_YAKU_LV	= 10;
	public const int OFS_JQ_RESULT_ODORA	= 11;
	public const int OFS_JQ_RESULT_UDORA	= 12;
	public const int OFS_JQ_RESULT_WIN	= 13;
	public const int OFS_JQ_RESULT_TEHAI	= 14;
	/// <summary>
	/// The hand runs from slot 14 up to slot 29, 15 ints. The yaku count at 29 gives how many yaku
	/// ints follow from slot 30, so there is no fixed size.
	/// </summary>
	public const int OFS_JQ_RESULT_NB_YAKU	= 29;
	public const int OFS_JQ_RESULT_YAKU	= 30;

	public const int SZ_ACT_START		= 2;

	public const int OFS_ACT_DAHAI_RICHI	= 2;
	public const int OFS_ACT_DAHAI_POS	= 3;
	public const int OFS_ACT_DAHAI_SUTEHAI	= 4;
	public const int SZ_ACT_DAHAI		= 5;

	public const int OFS_ACT_AGARI_YAKUMAN	= 2;
	public const int OFS_ACT_AGARI_HAN	= 3;
	public const int OFS_ACT_AGARI_ODORA	= 4;
	public const int OFS_ACT_AGARI_UDORA	= 5;
	public const int OFS_ACT_AGARI_TEHAI	= 6;
	/// <summary>
	/// As in JQ_RESULT, the hand takes 15 ints (6..20), followed by a yaku count and a
	/// variable-length yaku list.
	/// </summary>
	public const int OFS_ACT_AGARI_NB_YAKU	= 21;
	public const int OFS_ACT_AGARI_YAKU	= 22;

	public const int SZ_RYUKYOKU		= 2;
	public const int SZ_GIVEUP		= 2;

	/// <summary>
	/// Offsets from here on are relative to the debug parameter area, not the message start.
	/// Offsets that share a value belong to different debug commands.
	/// </summary>
	public const int	OFS_DBG_CMD_PARAM_SPIN_TYPE	= 0;

	public const int	OFS_DBG_CMD_PARAM_REEL_LIST_SIZE = 1;
	public const int	OFS_DBG_CMD_PARAM_REEL_LIST      = 2;

	public const int	OFS_DBG_CMD_PARAM_POKER_HAND_USAGE  = 0;
	public const int	OFS_DBG_CMD_PARAM_POKER_PLAYER_HAND = 1;
	/// <summary>
	/// The player hand takes slots 1..5 (NB_POKER_CARDS), so the dealer hand starts at 6.
	/// </summary>
	public const int	OFS_DBG_CMD_PARAM_POKER_DEALER_HAND = 6;

	public const int	OFS_DBG_CMD_PARAM_CHANCE_SET  = 0;
	public const int	OFS_DBG_CMD_PARAM_FREESPIN_NUM = 0;
	public const int	OFS_DBG_CMD_PARAM_FREESPIN_DISP_NUM = 1;

	public enum SPW_GAME_PHASE
	{
	    GAME_PHASE_NULL			= 0,
	    GAME_PHASE_CREATE_JOIN	= 1,
	    GAME_PHASE_PLAYGAME_WAIT= 2,
	    GAME_PHASE_PLAYGAME		= 3,
	    GAME_PHASE_WAIT_RSP		= 4,
	    GAME_PHASE_ERROR		= 5,
	    GAME_PHASE_END			= 6
	}

	public enum SpDef
	{
		SPE_EVT_JOIN_LOBBY		= 41,
		SPE_EVT_JOIN_ROOM		= 42,
		SPE_EVT_LEAVE_LOBBY		= 43,
		SPE_EVT_LEAVE_ROOM		= 44,
		SPE_EVT_CHG_ATTR_ROOM	= 47,
		SPE_EVT_CHG_ATTR_USER	= 48,
		SPE_EVT_CHG_PROP_LOBBY	= 50,
		SPE_EVT_CHG_PROP_ROOM	= 51,
		SPE_EVT_CHG_PROP_USER	= 52,
		SPE_EVT_GAME_AUTO_START	= 53,
		SPE_EVT_ABORT			= 54
	}

	//--------------------------------------------------
	// API Define											
	//--------------------------------------------------

	public static SpCasino.SPW_RV spwInit(string match_name, Int32 port, uint user_id, Int32 id, bool debug, bool recovery,
										  uint distKey, uint roomKey, uint weekKey, uint bootID, CasinoGame gameID)
	{
		// Native init is skipped in the macOS editor, and SPW_ERR is returned there without
		// calling the library.
		if (Application.platform == RuntimePlatform.OSXEditor)		//debug
		{	
			return SPW_RV.SPW_ERR;			// only iphone/android
		} else {
			int	sz = (int)(MATCH_PARAM.MP_MAX);
			int         cnt = 0;
			int[] data = new int[sz];
			data[cnt++] = (debug) ? 1 : 0;
			// Unsigned ids and keys are cast to int. The bit pattern passes through unchanged, so
			// values above int.MaxValue arrive as negatives on the managed side.
			data[cnt++] = (int)user_id;
			data[cnt++] = (recovery) ? 1 : 0;
			data[cnt++] = (int)distKey;
			data[cnt++] = (int)roomKey;
			data[cnt++] = (int)weekKey;
			data[cnt++] = (int)bootID;
			data[cnt++] = (int)gameID;

			// An overlong name is only logged; init still continues with it.
			if(match_name.Length > 64)
			{
				BribeVex.SpAPI.swrErrorPrint("ERROR<Bad Matching Server Name too long <"+match_name.Length+">");
			}
			Byte[] bname = SJISEncoder.Encode(match_name);

			List<Byte> l = new List<Byte>(bname);
			// The native side expects a zero-terminated C string, so a trailing 0 byte is appended
			// after the SJIS bytes.
			l.Add(0);				// cstring セットアップ
			Byte[] byteArray = l.ToArray();
			// The size is passed in bytes: 8 ints * 4 = 32.
			return spwInit_(byteArray,port, data, sz * 4, id);
		}
		
	}

	public static SPW_STAT spwCtrl()
	{
		return spwCtrl_();
	}

	public static void spwExit()
	{
		spwExit_();
	}

	public static void spwLogout()
	{
		spwLogout_();
	}

	public static void spwAbort()
	{
		spwAbort_();
	}

	public static SPW_RV spwGetEventData(int[] data)
	{
		return spwGetEventData_(data);
	}



	public static int spwGetGameData(Int32[] data, bool byteoder)
	{
		return spwGetGameData_(data, byteoder);
	}


	public static void spwSendGameData(Int32[] data, Int32 size, bool byteoder)
	{
		spwSendGameData_(data, size, byteoder);
	}


	public static int spwGetVersion()
	{
		return spwGetVersion_();
	}


	public static int spwGetErrorNo()
	{
		return spwGetErrorNo_();
	}

	public static int spwGetPhase()
	{
		return spwGetPhase_();
	}


	public static int spwGetLastPhase()
	{
		return spwGetLastPhase_();
	}

	public static int spwGetGamePhase()
	{
		return spwGetGamePhase_();
	}


	public static int spwGetLastGamePhase()
	{
		return spwGetLastGamePhase_();
	}

	public static int spwGetToken()
	{
		return spwGetToken_();
	}


	public static int spwGetToken2()
	{
		return spwGetToken2_();
	}

	public static string spwGetMatchinServerName()
	{
		// The native call fills a fixed 64-byte buffer.
		byte[] ptr = new byte[64];
		spwGetMatchinServerName_(ptr);
		StringBuilder sb = new StringBuilder();
		// Reads up to the first 0 byte, or all 64 if none is found. Each byte becomes one char, so
		// only single-byte characters come back unchanged.
		for (int i = 0; i < 64; i++)
		{
			if (ptr[i] == 0)
				break;
			sb.Append((char)ptr[i]);
		}
		return sb.ToString();
	}

	public static int spwGetPhaseFlag()
	{
		return spwGetPhaseFlag_();
	}


	public static int spwGetGameFlag()
	{
		return spwGetGameFlag_();
	}


	public static int spwGetInvPhase()
	{
		return spwGetInvPhase_();
	}


	public static int spwGetInvValue()
	{
		return spwGetInvValue_();
	}


	public static UInt32 spwGetSPID()
	{
		return spwGetSPID_();
	}


	public static UInt32 spwGetGsSPID()
	{
		return spwGetGsSPID_();
	}

	public static UInt32 spwGetDistKey()
	{
		return spwGetDistKey_();
	}

	public static UInt32 spwGetRoomKey()
	{
		return spwGetRoomKey_();
	}


	public static UInt32 spwGetWeekKey()
	{
		return spwGetWeekKey_();
	}


	public static UInt32 spwGetBootID()
	{
		return spwGetBootID_();
	}
	
};
