/*
 * Builds the main-menu button that opens the official event mode, loads its assets in the
 * background, and shows a treasure-chance notice icon next to it. The constructor starts loadTask
 * as a coroutine. Once the EVENT_BUTTON file set is loaded, it creates ButtonImpl, forwards the
 * end of its push animation to OnPush, and starts updateNotice. Dispose stops an unfinished load,
 * disposes the button and unloads the file set. Clearing impl also ends the updateNotice loop,
 * whose using block then disposes the icon.
 */
using System;
using System.Collections;
using UnityEngine;
using DraveBex;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace Menu.Event
{
	internal class EventModeButton : Menu.Internal.MenuButton
	{
		public EventModeButton(DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager) : base(baseImagePlayer, manager)
		{
			task = loadTask();
			CoroutineBeh.StartCoroutine(task);
		}

		/// <summary>
		/// Each read creates a new OfficialEventModeMenu.
		/// </summary>
		public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination {
			get { return OfficialEventModeMenu.Create(Manager); }
		}

		public override void  Dispose()
		{
			if (task != null)
			{
				CoroutineBeh.StopCoroutine(task);
				task = null;
			}

			if (impl != null)
			{
				impl.Dispose();
				impl = null;
			}

			if (FileSets.EVENT.EVENT_BUTTON.IsLoaded)
				FileSets.EVENT.EVENT_BUTTON.Unload();
		}

		public override AEWidget.EventHandlerObject OnPush {
			get { return onPushEventHandler; }
		}


		private AEWidget.EventHandlerObject onPushEventHandler = new AEWidget.EventHandlerObject();

		private ButtonImpl impl;

		private IEnumerator task;


		// 情報のロード
		private IEnumerator loadTask()
		{
			FileSets.EVENT.EVENT_BUTTON.Load(true);

			// Polls once per frame. If loading ends without IsLoaded, the coroutine stops and
			// neither the button nor the notice is created.
			while(FileSets.EVENT.EVENT_BUTTON.IsLoading)
				yield return new WaitForEndOfFrame();

			if (!FileSets.EVENT.EVENT_BUTTON.IsLoaded)
				yield break;


			// 大会ボタンの作成
			impl = new ButtonImpl(
				FileSets.EVENT.EVENT_BUTTON.CompList.MAIN_BUTTON_EVENT,
				"MAIN_BUTTON_EVENT__POS",
				baseImagePlayer,
				FileSets.EVENT.EVENT_BUTTON.FileSet
			);

			impl.OnPushAnimEnded.AddEventListener(
				(sender) => 
				{
					onPushEventHandler.Exec(sender);
				}
			);

			Manager.StartCoroutine(updateNotice());

			// Clearing task marks the load as finished, so Dispose does not try to stop a
			// coroutine that has already completed.
			task = null;
		}


		private IEnumerator updateNotice()
		{

			using (TreasureChanceNotice notice = new TreasureChanceNotice())
			{
				notice.SnapTo(baseImagePlayer, FileSets.MENU.GAME_OFFLINE.CompList.TREASURE_CHANCE + "__POS");

				while (impl != null)
				{
					// Visibility is checked against EventManager every frame; the Visible setter
					// writes only when the value changes.
					notice.Visible = MJM.Event.EventManager.IsNeedDispTreasureChanceNotice();
					yield return null;
				}
			}
		}


		private class ButtonImpl : AEWidget.LoopPushMarkerButton
		{
			public ButtonImpl(string buttonCompName, string positionLayerName, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet) : base(fileSet, buttonCompName, 2, Menu.Internal.MenuAEManager.Instance.UserScreenManager)
			{
				DraveBex.AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.MiddleCenter);

				DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, transform);

				OnPush.AddEventListener(
					_ => SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3)
				);
			}
		}


		private class TreasureChanceNotice : IDisposable
		{
			private DraveBex.AEPlayer icon;
			
			public TreasureChanceNotice()
			{
				icon = AEItemCreator.CreateAEPlayar(FileSets.MENU.GAME_OFFLINE.CompList.TREASURE_CHANCE, Menu.Internal.MenuAEManager.Instance.UserScreenManager);

				icon.videoActive = false;
				icon.wrapMode = AEU.WrapMode.Loop;
				icon.priority = 3;
				icon.Play();
			}

			public void SnapTo(AEU.PlayerBase target, string layerName)
			{
				DraveBex.AEFunctions.SnapToAELayer(target, layerName, icon);
			}

			public bool Visible
			{
				set
				{
					if (icon != null && icon.videoActive != value)
						icon.videoActive = value;
				}
			}

			public void Dispose()
			{
				if (icon != null)
				{
					icon.Dispose();
					icon = null;
				}
			}
		}
	}
}
