/*
 * Menu button for re-entering a saved private-match table. It shows the stored table key on an
 * animated button and leads to FinishSelectGameModeSequence. The inner ImplButton builds the
 * widget and plays a sound on touch. While it is being constructed, it also copies the saved
 * table's mode and attribute into user data when no mode is stored yet or when GameModeUtil.IsPV()
 * reports false.
 */
#region Using Namespace
using UnityEngine;
using System;

using MJM;
using MJM.Internal;
using MJM.Network;
using MJM.Sequence;
using MJM.SystemUI;
using MJM.Network.Playdata;

using UserData = MJM.UserDataManager;
using AEIF = AE;
using AEU = DraveBex;
#endregion namespace


namespace Menu.PV
{
	#region class ReEntryButton
	internal class ReEntryButton : Menu.Internal.MenuButton
	{
		#region Variables
		private ImplButton impl = null;
		private SequenceBase<MenuSequenceManager> dest = null;
		#endregion


		#region Methods
		public ReEntryButton(SequenceBase<MenuSequenceManager> prevSeq, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet, MenuSequenceManager manager)
			: base(baseImagePlayer, manager)
		{
			// 実装ボタンと遷移先.
			this.impl = new ImplButton(baseImagePlayer, fileSet);
			// Built once here, so every read of Destination returns this same instance.
			this.dest = new FinishSelectGameModeSequence(this.Manager);
		}
		#endregion


		#region Impl of MenuButton
		public override SequenceBase<MenuSequenceManager> Destination
		{
			get { return this.dest; }
		}

		/// <summary>
		/// Releases the inner widget; the destination sequence is not disposed here.
		/// </summary>
		public override void Dispose()
		{
			this.impl.Dispose();
		}

		/// <summary>
		/// Handlers registered here run when the push animation ends, after the touch sound that
		/// ImplButton plays on the push itself.
		/// </summary>
		public override AEWidget.EventHandlerObject OnPush
		{
			get { return this.impl.OnPushAnimEnded; }
		}
		#endregion


		#region class ImplButton
		private class ImplButton : AEWidget.LoopPushMarkerButton
		{
			#region Methods
			public ImplButton(DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
				: base(fileSet, DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PV_BTN_RE_ENTER, 2, Menu.Internal.MenuAEManager.Instance.UserScreenManager)
			{
				DraveBex.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.MiddleCenter);
				// Centers the button's anchor and snaps it to the base image's
				// "<PV_BTN_RE_ENTER>__POS" layer.
				DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PV_BTN_RE_ENTER + "__POS", this.transform);

				// タッチ時にSE再生を行うハンドラ.
				this.OnPush.AddEventListener(sender =>
				{
                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);
				});

				// 卓名称取得
				var font = this.aePlayer.FindTextLayer("RE_ENTER__TEXT");
				// All user-data updates below happen only when the text layer exists.
				if(font != null)
				{
					PVGroupMatchInfo info;
					// Without a saved table the label is cleared and user data is left untouched.
					if(UserData.GetData(UserDataType.PVGroupInfo, out info))
					{
						font.Text = info.Key;
						MJM.GameMode gameMode;
						// Both branches write the same values, so the saved table's mode and
						// attribute overwrite user data unless a mode is already stored and IsPV()
						// is true.
						if (!UserData.GetData(UserDataType.GameMode, out gameMode))
						{
							UserData.SetData(UserDataType.GameMode, info.Mode);
							UserData.SetData(UserDataType.GameModeAttribute, info.Attribute);
						}
						else if (!MJM.GameModeUtil.IsPV())
						{
							UserData.SetData(UserDataType.GameMode, info.Mode);
							UserData.SetData(UserDataType.GameModeAttribute, info.Attribute);
						}
					}
					else
					{
						font.Text = String.Empty;
					}
				}
			}
			#endregion
		}
		#endregion
	}
	#endregion
}
