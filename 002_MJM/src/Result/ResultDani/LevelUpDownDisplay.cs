/*
 * Plays the result-screen rank-up or rank-down display for a dani rank and requests the matching
 * sound-effect tables. Request first drops any earlier player. It then picks an animation by rank
 * and the sign of daniUpDown, fills in level digits for ranks from SAIKYOUI up, and plays it with
 * ClampForever. Last, it requests a sound table chosen by where the rank falls. IsFinish and
 * Dispose both work on the single player field.
 */
using MJM;
using Sound;
using System;
using UnityEngine;
using AEU = DraveBex;

namespace Result.ResultDani
{
	internal class LevelUpDownDisplay : System.IDisposable
	{
		/// <summary>
		/// Only player this object owns; each Request replaces it and Dispose releases it.
		/// </summary>
		private DraveBex.AEPlayer levelUpDownPlayer;

		/// <summary>
		/// Each table pairs a sound define with a number that rises along the table and is handed
		/// whole to DaniActSeUtility.RequestSeTable; requestDaniUpSe requests daniActCommon before
		/// every rank-up table.
		/// </summary>
		private DaniActSeTbl[] daniActCommon = new DaniActSeTbl[]
		{
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_SYOKAKU_START, 0f),
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_SYOKAKU_MASK, 0.4f)
		};

		private DaniActSeTbl[] daniActKyu6 = new DaniActSeTbl[]
		{
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_6KYU, 1.433f)
		};

		private DaniActSeTbl[] daniActKyu1 = new DaniActSeTbl[]
		{
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_1KYU_MOJI, 1f),
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_1KYU_WAKU, 2.06f)
		};

		/// <summary>
		/// Shares the 10DAN_MOJI define with daniActDan10 but pairs it with different numbers.
		/// </summary>
		private DaniActSeTbl[] daniActDan5 = new DaniActSeTbl[]
		{
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_10DAN_MOJI, 0.9f),
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_10DAN_WAKU, 2.7f)
		};

		private DaniActSeTbl[] daniActDan10 = new DaniActSeTbl[]
		{
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_10DAN_MOJI, 0.96f),
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_FLOWER, 2.83f)
		};

		private DaniActSeTbl[] daniActUpper = new DaniActSeTbl[]
		{
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_TUWA_OU_WAKU, 1.56f),
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_UPPER_MOJI, 2.1f),
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKUP_FLOWER, 2.43f)
		};

		private DaniActSeTbl[] daniActDown = new DaniActSeTbl[]
		{
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKDOWN_ROLL, 0.2f),
			new DaniActSeTbl(SoundDefines.RESULT_SE_DANI_RANKDOWN_FALL, 1.9f)
		};

		/// <summary>
		/// True when there is no player, which includes after Dispose or after a Request with
		/// daniUpDown of zero, and true once the player's state is anything other than Playing.
		/// </summary>
		public bool IsFinish
		{
			get
			{
				if (levelUpDownPlayer == null)
				{
					return true;
				}
				if (levelUpDownPlayer.playState != AEU.PlayState.Playing)
				{
					return true;
				}
				return false;
			}
		}

		public void Dispose()
		{
			if (levelUpDownPlayer != null)
			{
				levelUpDownPlayer.Dispose();
				levelUpDownPlayer = null;
			}
		}

		/// <summary>
		/// Only the sign of daniUpDown matters; prioriy is copied onto the new player's priority.
		/// </summary>
		public void Request(DaniData dani, int daniUpDown, int prioriy)
		{
			//突破表示を前回のものに対して上書きするなら、Dispose
			if (levelUpDownPlayer != null)
			{
				levelUpDownPlayer.Dispose();
				levelUpDownPlayer = null;
			}

			string aeName = string.Empty;

			// Ranks from SAIKYOUI upward share one SAIKYO animation and show the level as digits;
			// lower ranks each have their own UP_/DOWN_ animation named after the enum value.
			if (dani.daniLevel >= DaniLevel.SAIKYOUI)
			{
				if (daniUpDown > 0)
				{
					aeName = "SHOKAKU";
				}
				else if (daniUpDown < 0)
				{
					aeName = "KOKAKU";
				}
				else
				{
					return;
				}

				levelUpDownPlayer = DraveBex.AEItemCreator.CreateAEPlayar(aeName, DraveBex.FileSets.RESULT.SAIKYO.FileSet, DraveBex.AEScreens.User);

				AE.IComposition comp = levelUpDownPlayer.composition;
				int level = DaniData.GetSaikyouiLevel(dani.daniLevel);

				// Levels above 9 use the LEVEL_W layer with two digit compositions (NUM0, NUM00),
				// e.g. 12; levels 0 to 9 use LEVEL with NUM0 alone, e.g. 7. The switches make
				// exactly one of the two layers visible.
				if (9 < level)
				{
					DraveBex.AEFunctions.SetVisibleLayerSwitch(comp, "LEVEL_W", true);
					DraveBex.AEFunctions.SetVisibleLayerSwitch(comp, "LEVEL", false);

					AE.ILayer layer = comp.FindLayerByName("LEVEL_W");
					// If the layer is missing, the visibility switches still apply but no digits
					// are set.
					if (layer != null)
					{
						AE.IComposition[] compSet = new AE.IComposition[] {
							layer.FindLayerByName("NUM0").sourceItem as AE.IComposition,
							layer.FindLayerByName("NUM00").sourceItem as AE.IComposition,
						};

						DraveBex.AEFunctions.SetNumberLayer(level, false, compSet);
					}
				}
				else
				{
					DraveBex.AEFunctions.SetVisibleLayerSwitch(comp, "LEVEL_W", false);
					DraveBex.AEFunctions.SetVisibleLayerSwitch(comp, "LEVEL", true);

					AE.ILayer layer = comp.FindLayerByName("LEVEL");
					if (layer != null)
					{
						AE.IComposition[] compSet = new AE.IComposition[] {
							layer.FindLayerByName("NUM0").sourceItem as AE.IComposition,
						};

						DraveBex.AEFunctions.SetNumberLayer(level, false, compSet);
					}
				}
			}
			else
			{
				if (daniUpDown > 0)
				{
					// A rank whose enum name is X plays "UP_X" or "DOWN_X" from the SHOKAKU file
					// set.
					aeName = "UP_" + dani.daniLevel.ToString();
				}
				else if (daniUpDown < 0)
				{
					aeName = "DOWN_" + dani.daniLevel.ToString();
				}
				else
				{
					return;
				}

				levelUpDownPlayer = DraveBex.AEItemCreator.CreateAEPlayar(aeName, DraveBex.FileSets.RESULT.SHOKAKU.FileSet, DraveBex.AEScreens.User);
			}

			// The player is non-null here because a zero daniUpDown returned in both branches.
			levelUpDownPlayer.priority = prioriy;
			levelUpDownPlayer.wrapMode = AEU.WrapMode.ClampForever;
			levelUpDownPlayer.Play();

			if (daniUpDown > 0)
			{
				requestDaniUpSe(dani);
			}
			else
			{
				requestDaniDownSe();
			}
		}

		private void requestDaniUpSe(DaniData dani)
		{
			DaniData.DaniCompare compare = new DaniData.DaniCompare();
			DaniActSeUtility.RequestSeTable(daniActCommon);

			// Thresholds are checked from KYU_6 upward, and the first one that DaniCompare puts at
			// or above dani picks the table; a rank past DAN_10 falls through to daniActUpper.
			if (compare.Compare(dani, new DaniData(DaniLevel.KYU_6)) <= 0)
			{
				DaniActSeUtility.RequestSeTable(daniActKyu6);
			}
			else if (compare.Compare(dani, new DaniData(DaniLevel.KYU_1)) <= 0)
			{
				DaniActSeUtility.RequestSeTable(daniActKyu1);
			}
			else if (compare.Compare(dani, new DaniData(DaniLevel.DAN_5)) <= 0)
			{
				DaniActSeUtility.RequestSeTable(daniActDan5);
			}
			else if (compare.Compare(dani, new DaniData(DaniLevel.DAN_10)) <= 0)
			{
				DaniActSeUtility.RequestSeTable(daniActDan10);
			}
			else
			{
				DaniActSeUtility.RequestSeTable(daniActUpper);
			}
		}

		/// <summary>
		/// A drop requests only its own table, without daniActCommon.
		/// </summary>
		private void requestDaniDownSe()
		{
			DaniActSeUtility.RequestSeTable(daniActDown);
		}
	}
}
