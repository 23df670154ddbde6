/*
 * Owns the result scene's per-seat ResultAvatarDisplay array and switches it between two layouts:
 * every seat via SetAvatars, or only the player's own seat, positioned and filled in, via
 * SetPlayerAvatar. The mode field makes each of these a no-op when that layout is already built;
 * otherwise the current displays are disposed first. DestroyAvatar, also used by Dispose, clears
 * every slot and resets the mode to None.
 */
using System;

using AEU = DraveBex;

using UnityEngine;


namespace Result
{
	/// <summary>
	/// リザルトシーン用のアバターマネージャ
	/// </summary>
	public class ResultAvatarManager : IDisposable
	{
		private enum Mode
		{
			None	= 0,
			Avatars	= 1,
			Player	= 2,
		}

		public ResultAvatarManager()
		{
			this.AvatarDisplay = new ResultAvatarDisplay[(int)ResultSeatType.TYPE_MAX];
			for (int i = 0;i < (int)ResultSeatType.TYPE_MAX;i++)
			{
				this.AvatarDisplay[i] = null;
			}

			this.mode = Mode.None;
		}

		public ResultAvatarDisplay[] AvatarDisplay
		{
			get;
			private set;
		}

		public void Dispose()
		{
			this.DestroyAvatar();
		}

		/// <summary>
		/// Both the AVATAR and USERDATA file sets are needed; SetPlayerAvatar builds its position
		/// player from USERDATA.
		/// </summary>
		public bool IsLoaded()
		{
			if (AEU.FileSets.CMN.AVATAR.IsLoaded &&
					AEU.FileSets.CMN.USERDATA.IsLoaded)
			{
				return true;
			}

			return false;
		}


		public void SetAvatars(MJM.DaniLevel playerDaniLevel = MJM.DaniLevel.NULL)
		{
			if (this.mode == Mode.Avatars)
			{
				return;
			}

			this.DestroyAvatar();
			for (int i = 0;i < (int)ResultSeatType.TYPE_MAX;i++)
			{
				this.AvatarDisplay[i] = new ResultAvatarDisplay(i, this.screen);

				// Dani is applied only to the JICHA seat and only when a level other than NULL is
				// passed.
				if (i == (int)ResultSeatType.JICHA &&
					playerDaniLevel != MJM.DaniLevel.NULL)
				{
					this.AvatarDisplay[i].SetDani(playerDaniLevel);
				}
			}

			this.mode = Mode.Avatars;
		}
		
		public void SetPlayerAvatar(ResultRankType rank, float score, int priority,
									MJM.DaniLevel daniLevel = MJM.DaniLevel.NULL)
		{
			if (this.mode == Mode.Player)
			{
				return;
			}		

			this.DestroyAvatar();

			this.AvatarDisplay[(int)ResultSeatType.JICHA] = new ResultAvatarDisplay((int)ResultSeatType.JICHA, this.screen);
			this.AvatarDisplay[(int)ResultSeatType.JICHA].Disp(true);

			// A temporary BASE player exists only to snap the avatar item and rank player to its
			// AVATAR__POS layer, and is destroyed right after. If it cannot be created the method
			// returns with the mode unchanged, so the next call rebuilds the layout.
			AEU.AEPlayer aep = AEU.AEItemCreator.CreateAEPlayar("BASE",
																DraveBex.FileSets.CMN.USERDATA.FileSet, this.screen);
			if (aep == null)
			{
				return;
			}

			AEU.AEFunctions.SnapToAELayer(aep, "AVATAR__POS",
										  this.AvatarDisplay[(int)ResultSeatType.JICHA].AeItem);
			
			AEU.AEFunctions.SnapToAELayer(aep, "AVATAR__POS",
										  this.AvatarDisplay[(int)ResultSeatType.JICHA].RankPlayer);

			AEU.AEItemCreator.DestroyAEPlayer(aep);
			
			this.AvatarDisplay[(int)ResultSeatType.JICHA].SetRank(rank);
			this.AvatarDisplay[(int)ResultSeatType.JICHA].SetScore(score);
			this.AvatarDisplay[(int)ResultSeatType.JICHA].SetPriority(priority);

			if (daniLevel != MJM.DaniLevel.NULL)
			{
				this.AvatarDisplay[(int)ResultSeatType.JICHA].SetDani(daniLevel);
			}

			// リーグプレートを消す
			this.AvatarDisplay[(int)ResultSeatType.JICHA].AvatarPlate.LeaguePlateVisible = false;

			// Set last, so the guard at the top skips later calls only after a full build.
			this.mode = Mode.Player;
		}
		
		public void DestroyAvatar()
		{
			for (int i = 0;i < (int)ResultSeatType.TYPE_MAX;i++)
			{
				if (this.AvatarDisplay[i] != null)
				{
					this.AvatarDisplay[i].Dispose();
					this.AvatarDisplay[i] = null;
				}
			}

			this.mode = Mode.None;
		}

		Mode mode;
		private readonly AEU.AEScreens screen = AEU.AEScreens.User;
	}
}
