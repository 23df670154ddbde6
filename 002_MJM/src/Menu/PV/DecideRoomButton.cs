/*
 * A menu button with no image of its own that is fired from code: Push runs every handler
 * registered on OnPush, and the menu then moves to a FinishSelectGameModeSequence.
 */
#region Using Namespace
using UnityEngine;

using MJM;
using MJM.Internal;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Sequence;
using MJM.SystemUI;

using UserData = MJM.UserDataManager;
#endregion namespace


namespace Menu.PV
{
	#region class DecideRoomButton
	internal class DecideRoomButton : Menu.Internal.MenuButton
	{
		#region Variables
		private AEWidget.EventHandlerObject onPush = new AEWidget.EventHandlerObject();
		#endregion variables


		#region Methods
		public DecideRoomButton(MenuSequenceManager manager) : base(null, manager)
		{
		}


		public void Push()
		{
			this.onPush.Exec(this);
		}
		#endregion


		#region Impl of MenuButton
		/// <summary>
		/// Builds a new sequence on every read, so each access yields a separate instance.
		/// </summary>
		public override SequenceBase<MenuSequenceManager> Destination
		{
			get
			{
				// 入場シーケンスへ.
				return new FinishSelectGameModeSequence(this.Manager);
			}
		}

		/// <summary>
		/// Empty because the button was given no player and owns no widget to release.
		/// </summary>
		public override void Dispose()
		{
		}

		public override AEWidget.EventHandlerObject OnPush
		{
			get
			{
				// 解決イベントを返す.
				return this.onPush;
			}
		}
		#endregion
	}
	#endregion
}
