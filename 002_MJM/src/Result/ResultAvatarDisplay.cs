/*
 * Wraps one seat's avatar plate together with a separate rank plate player built from the
 * AVATARPLATE_RANK composition, and writes rank, score, chip and dani values into them. Both are
 * created once by initBase from the constructor and left hidden; callers show them with Disp and
 * fill them through the setters. Most setters return quietly when the avatar plate could not be
 * created. SetChip remembers the last value in beforeAddChip so a repeated number skips the text
 * update. Dispose destroys both objects and nulls them, so calling it again does nothing.
 */
using System;
using UnityEngine;

using MJ = MJM;
using AEU = DraveBex;
using AEW = AEWidget;

namespace Result
{
	public class ResultAvatarDisplay : IDisposable
	{
		private AEU.AEPlayer rankPlayer = null;
		private AEAuthScreenManager screenManager;

		// スコア表示用変数
		private int beforeAddChip = 0;

		/// <summary>
		/// Stays -1 until the constructor runs; it is passed to CreateAvatar_Advanced in initBase.
		/// </summary>
		private int seat = -1;

		public ResultAvatarDisplay(int seat, AEU.AEScreens screen = AEU.AEScreens.User)
		{
			this.seat = seat;
			this.AvatarPlate = null;

			// Fetched before initBase because the rank player is created on this screen manager.
			screenManager = DraveBex.Impl.GetAEManager(screen);

			this.initBase();
		}
		
		/// <summary>
		/// Null whenever the avatar plate could not be created.
		/// </summary>
		public AEU.SpriteBase AeItem
		{
			get
			{
				if (this.AvatarPlate == null)
				{
					return null;
				}

				return this.AvatarPlate.aeItem;
			}
		}
		
		public MJ.Avatar.AvatarPlate_Advanced AvatarPlate
		{
			set;
			get;
		}
		
		public AEU.AEPlayer RankPlayer
		{
			get{ return(this.rankPlayer); }
		}
		
		public void Dispose()
		{
			if (this.AvatarPlate != null)
			{
				MJ.Avatar.AvatarUtil.DestroyAvatar(this.AvatarPlate);
				this.AvatarPlate = null;
			}

			if (this.rankPlayer != null)
			{
				AEU.AEItemCreator.DestroyAEPlayer(rankPlayer);
				this.rankPlayer = null;
			}
		}

		public void Disp(bool dispFlag)
		{
			if (this.AvatarPlate != null)
			{
				this.AvatarPlate.Visible = dispFlag;
			}

			if (this.rankPlayer != null)
			{
				this.rankPlayer.videoActive = dispFlag;
			}
		}

		/// <summary>
		/// The plate takes the given priority and its league plate and the rank player sit one
		/// above it, e.g. 10 gives 11 for both.
		/// </summary>
		public void SetPriority(int priority)
		{
			if (this.AvatarPlate != null)
			{
				this.AvatarPlate.Priority = priority;
				this.AvatarPlate.LeaguePlatePriority = this.AvatarPlate.Priority + 1;
			}

			if (this.rankPlayer != null)
			{
				rankPlayer.priority = priority + 1;
			}
		}

		// 順位
		public void SetRank(ResultRankType rank)
		{
			if (this.AvatarPlate == null)
			{
				return;
			}

			// The RANK layer's source is a precomp whose layers are named by (int)rank + 1, so
			// enum value 0 selects layer "1".
			AE.ILayer layer = AEU.AEFunctions.FindLayer(this.rankPlayer, "RANK");
			if (layer == null)
			{
				return;
			}

			AE.IComposition preComp = layer.sourceItem as AE.IComposition;
			if (preComp != null)
			{
				int rankNo = (int)rank + 1;

				AEU.AEFunctions.SetVisibleLayer(preComp,
												rankNo.ToString(),
												true);
			}
		}
		
		// 通常スコア
		public void SetScore(float score)
		{
			if (this.AvatarPlate == null)
			{
				return;
			}

			// スコア：ポイント制の場合にオート演出に必要な文字レイヤ
			AEW.Footage.FontFootage ffEx =
					this.rankPlayer.FindTextLayer("SCORE__TEXT");
			AEW.Footage.FontFootage ffEx2 =
					this.rankPlayer.FindTextLayer("CHIP__TEXT");

			// Both text layers and the CHIP_WINDOW layer must exist, or nothing changes.
			if ((ffEx == null) || (ffEx2 == null))
			{
				return;
			}

			AE.ILayer layerEx2 =
					AEU.AEFunctions.FindLayer(this.rankPlayer,
												  "CHIP_WINDOW");
			if (layerEx2 == null)
			{
				return;
			}

			// チップ表示を消す
			layerEx2.videoActive = false;
			// Score mode hides the chip window and chip text; SetChip does the reverse.
			ffEx2.Layer.videoActive = false;
			
			// スコア表示
			string strScore = string.Format("{0:F1}", score);
			// One decimal with a plus sign for zero and above: 12.34 shows "+12.3", 0 shows
			// "+0.0", -5 shows "-5.0".
			if (score >=  0.0f)	strScore = "+" + strScore;
			
			ffEx.FontColor = this.getScoreColor(score);
			ffEx.BitmapFont = this.getScoreFont(score);
			ffEx.Text = strScore;
			ffEx.FontSize = 32;
		}

		// 特殊演出用（赤黒同時表示）
		public void SetChipScore(float score, bool chipActive, float chipScore)
		{
			// Writes the main score first, then shows the second score on SCORE2 only when
			// chipActive is true.
			this.SetScore(score);
			if (this.AvatarPlate == null)
			{
				return;
			}

			// The SCORE2 lookup below runs without a null check, so the SCORE2 layer must
			// exist.
			var ffEx = this.rankPlayer.FindTextLayer("SCORE2__TEXT");
			ffEx.Layer.videoActive = chipActive;
			if (!chipActive) return;

			ffEx.BitmapFont = MJ.Font.BitmapFont.SCORE_NORMAL;

			var strScore = string.Format("{0:F1}", chipScore);
			// The sign is added only above zero, so 2.5 shows "+2.5", 0 shows "0.0" in white and
			// -1 shows "-1.0" in the minus colour.
			ffEx.Text = string.Format((chipScore > 0.0f) ? "+" : string.Empty) + strScore;
			if (chipScore > 0.0f) ffEx.FontColor = MJ.Design.ColorDefines.ScorePlus;
			else if (chipScore < 0.0f) ffEx.FontColor = MJ.Design.ColorDefines.ScoreMinus;
			else ffEx.FontColor = MJ.Design.ColorDefines.PriceWhite;
		}

		public void ChipPlateDisable()
		{
			// Hides SCORE2 even when the avatar plate is missing, then hides the plate's chip
			// plate.
			var ffEx = (this.rankPlayer != null) ? this.rankPlayer.FindTextLayer("SCORE2__TEXT") : null;
			if (ffEx != null)
				ffEx.Layer.videoActive = false;
			
			if (this.AvatarPlate == null)
			{
				return;
			}

			this.AvatarPlate.ChipPlateVisible(false, false, false);
		}

		/// <summary>
		/// Shows the plate's chip plate and sets it to afterChipNum.
		/// </summary>
		public void setChipScorePlate(int afterChipNum)
		{
			if (this.AvatarPlate == null)
			{
				return;
			}

			this.AvatarPlate.ChipPlateVisible(true, true, false);
			this.AvatarPlate.setChipPlate(afterChipNum, 0, false);
		}

		// チップ数を表示する
		public void SetChip(int addChip)
		{
			// Each call switches to chip mode (chip window and chip text on, score text off)
			// before checking for a change, so a repeated value still changes the mode.
			if (this.AvatarPlate == null)
			{
				return;
			}

			// スコア：ポイント制の場合にオート演出に必要な文字レイヤ
			AEW.Footage.FontFootage ffEx =
				this.rankPlayer.FindTextLayer("SCORE__TEXT");
			AEW.Footage.FontFootage ffEx2 =
				this.rankPlayer.FindTextLayer("CHIP__TEXT");

			if ((ffEx == null) || (ffEx2 == null))
			{
				return;
			}

			AE.ILayer layerEx2 = AEU.AEFunctions.FindLayer(this.rankPlayer, "CHIP_WINDOW");
			if (layerEx2 == null)
			{
				return;
			}

			layerEx2.videoActive = true;
			ffEx.Layer.videoActive = false;
			ffEx2.Layer.videoActive = true;

			// 変更がなければ表示しない
			if (addChip == beforeAddChip)
			{
				return;
			}

			// 色が変わって入れば変える
			Color beforeColor = this.getScoreColor(beforeAddChip);
			Color nextColor = this.getScoreColor(addChip);
			// Colour and font are set only when the sign class changes; e.g. 0 to -2 switches to
			// the minus style, while -2 to -3 changes only the text.
			if (beforeColor != nextColor)
			{
				ffEx2.FontColor = nextColor;
				ffEx2.BitmapFont = this.getScoreFont(addChip);
			}

			string strScore = addChip.ToString();
			if (addChip >= 0)
			{
				strScore = "+" + strScore;
			}
			ffEx2.Text = strScore;

			// Must be updated after the text so the next call compares against what is shown.
			beforeAddChip = addChip;
		}

		// スコアの色
		private Color getScoreColor(float score)
		{
			// Zero counts as plus, matching the "+" prefix used for zero.
			if (score < 0.0f)
			{
				return MJ.Design.ColorDefines.ScoreMinus;
			}
			else
			{
				return MJ.Design.ColorDefines.ScorePlus;
			}
		}

		// フォント決定
		private AEW.TextLayerSupport.BmFontUtil.BitmapFont getScoreFont(float score)
		{
			if (score < 0.0f)
			{
				return MJ.Font.BitmapFont.SCORE_MINUS;
			}
			else
			{
				return MJ.Font.BitmapFont.SCORE_PLUS;
			}
		}

		// 段位
		public void SetDani(MJ.DaniLevel daniLevel)
		{
			if (this.AvatarPlate == null)
			{
				return;
			}

			this.AvatarPlate.DaniLevel = daniLevel;
		}

		/// <summary>
		/// Creates the plate, then the paused rank player; SCORE2 is hidden and CHIP__TEXT is
		/// preset to "+0" in plus style, so it agrees with beforeAddChip 0. Disp(false) hides
		/// everything until a caller shows it.
		/// </summary>
		private void initBase()
		{
			// プレートを生成（アバター用）
			this.AvatarPlate = MJ.Avatar.AvatarUtil.CreateAvatar_Advanced(this.seat);
			if (this.AvatarPlate == null)
			{
				return;
			}

			// 順位用プレートを生成
			this.rankPlayer = AEU.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CMN.AVATAR.CompList.AVATARPLATE_RANK, this.screenManager);
			this.rankPlayer.Pause();

			AEW.Footage.FontFootage ffEx = this.rankPlayer.FindTextLayer("CHIP__TEXT");
			if (ffEx == null)
			{
				return;
			}

			AEW.Footage.FontFootage ffEx2 = this.rankPlayer.FindTextLayer("SCORE2__TEXT");
			if (ffEx2 != null)
			{
				ffEx2.Layer.videoActive = false;
			}

			ffEx.FontColor = MJ.Design.ColorDefines.ScorePlus;
			ffEx.BitmapFont = MJ.Font.BitmapFont.SCORE_PLUS;
			ffEx.Text = "+0";
			this.beforeAddChip = 0;

			this.Disp(false);
		}

		// 順位のみ表示
		public void RankOnly()
		{
			if (this.AvatarPlate == null)
			{
				return;
			}

			// Makes the RANK layer visible; GenkyuResult calls this instead of SetChip for seats
			// with no chip count.
			AEU.AEFunctions.SetVisibleLayer(this.rankPlayer,
											"RANK",
											true);
		}
	}
}
