/*
 * Holds the slot state shared between sequence objects: the fixed config, reel display, player
 * status, the latest result of each mode, zone level and the sequence to run next. Sequences read
 * and overwrite these public fields directly.
 */
using UnityEngine;
using DraveBex;

using AEWidget.Footage;

namespace CasinoDisp.Slot {
	/**
	 * スロットの現在の状態をまとめたクラス
	 */
	public class TTS_GeneralStatus
	{
		public enum SlotSequence
		{
			NONE,    //  入ることはないだろ
			ATTRACT,
			ATTRACT_DOUBLE_UP,
			MAIN,
			FREE_SPIN,
			DOUBLE_UP,
			WIN_DEMO,
			COLLECT,
			COLLECT_DOUBLE_UP,
		}

		public readonly SlotConfig Config;

		public Slot_TimeToSpin.ReelDisp Reel;

		public Defines.CasinoPlayerStatus PlayerStatus;

		public SpinResult_MainMode LatestResult_MainMode;
		public SpinResult_FreeSpin LatestResult_FreeSpin;
		public SpinResult_DoubleUp LatestResult_DoubleUp;

		public SlotSequence NextNextSequence;

		public int BonusPlateOddsMultiplier;
		public BribeVex.CasinoAPI.ChanceZoneLevel ZoneLevel;

		public TTS_GeneralStatus( SlotConfig config ,Defines.CasinoPlayerStatus playerStatus, Slot_TimeToSpin.ReelDisp reel, SlotSequence nextSequence = SlotSequence.NONE)
		{
			this.Config = config;
			this.PlayerStatus = playerStatus;
			this.Reel = reel;
			this.NextNextSequence = nextSequence;
        }

		// チャンスゾーン演出フラグ（ゾーン無しの場合は false ）
		public bool IsChanceDisp
		{
			get
			{
				// True for any zone level except None.
				return(this.ZoneLevel == BribeVex.CasinoAPI.ChanceZoneLevel.None) ? false : true;
			}
		}

	}
}
