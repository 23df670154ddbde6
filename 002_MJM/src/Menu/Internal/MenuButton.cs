/*
 * Defines the menu button contract of a push event, a destination sequence and disposal, plus a
 * concrete button that jumps to a fixed destination. JumpSequenceMenuButton wraps a
 * LoopPushMarkerButton positioned on a layer of the base image. It exposes that button's
 * push-animation-ended event, so listeners run only after the press animation. Its constructor
 * overloads default to enabled and to a position layer named after the comp.
 */
using System;
using AEU = DraveBex;

namespace Menu.Internal
{
	// Button関連
	// AEをMarkerボタンに用いている場合はLoopPushMarkerButtonのクラスを使用することを勧めます
	// LoopPushMarkerButtonには終了時のイベントを管理するOnPushAnimEndedイベントが搭載されているため遷移後に不要なAEなどを消すときに使用してください。

	internal abstract class MenuButton : IDisposable
	{
		protected DraveBex.AEPlayer baseImagePlayer
		{
			get;
			private set;
		}

		protected MenuSequenceManager Manager
		{
			get;
			private set;
		}

		public MenuButton(DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager)
		{
			this.baseImagePlayer = baseImagePlayer;
			this.Manager = manager;
		}

		public abstract AEWidget.EventHandlerObject OnPush
		{
			get;
		}
		public abstract MJM.Sequence.SequenceBase<MenuSequenceManager> Destination
		{
			get;
		}

		public abstract void Dispose();
	}

	// Destinationが変わるだけの一般的なボタン
	internal class JumpSequenceMenuButton : MenuButton
	{
		// 継承先ボタンテンプレテートクラス
		private class ButtonImpl : AEWidget.LoopPushMarkerButton
		{
			/// <summary>
			/// Draws at MenuButton priority on the shared User screen manager, centres its anchor,
			/// snaps its transform to the named layer of the base image, and plays a system sound
			/// effect on every push.
			/// </summary>
			public ButtonImpl(string buttonCompName, string positionLayerName, DraveBex.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
				: base(fileSet, buttonCompName, (int)MenuAEManager.Priority.MenuButton, MenuAEManager.Instance.UserScreenManager)
			{
				DraveBex.AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.MiddleCenter);
				DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, transform);
				OnPush.AddEventListener(sender =>
				{
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);
				});
			}

			/// <summary>
			/// Switches the marker to the looping GRAY state; this does not change touchability,
			/// which the caller sets separately.
			/// </summary>
			public void SetDisable()
			{
				var state = new AEWidget.State.MarkerAuthState(
					aePlayer, aePlayer.composition, "GRAY", true, true,
					AEU.WrapMode.Loop, AEU.PlayState.Playing, 1);
				SetState(state);
			}
		}

		// フィールド
		private ButtonImpl buttonImpl;
		private MJM.Sequence.SequenceBase<MenuSequenceManager> dest;
		private AEAuthFileSet fileSet;

		public JumpSequenceMenuButton(
			MJM.Sequence.SequenceBase<MenuSequenceManager> destination,
			string buttonCompName,
			DraveBex.AEPlayer baseImagePlayer,
			MenuSequenceManager manager,
			AEAuthFileSet fileSet)
			: this(destination, buttonCompName, baseImagePlayer, true, manager, fileSet)
		{
		}

		public JumpSequenceMenuButton(
			MJM.Sequence.SequenceBase<MenuSequenceManager> destination,
			string buttonCompName,
			DraveBex.AEPlayer baseImagePlayer,
			bool isEnable,
			MenuSequenceManager manager,
			AEAuthFileSet fileSet)
			: this(destination,
					buttonCompName,
					string.Concat(buttonCompName, "__POS"),
					baseImagePlayer,
					isEnable,
					manager,
					fileSet)
		{
		}

		public JumpSequenceMenuButton(
			MJM.Sequence.SequenceBase<MenuSequenceManager> destination,
			string buttonCompName,
			string positionLayerName,
			DraveBex.AEPlayer baseImagePlayer,
			bool isEnable,
			MenuSequenceManager manager,
			AEAuthFileSet fileSet)
			: base(baseImagePlayer, manager)
		{
			this.fileSet = fileSet;
			buttonImpl = new ButtonImpl(buttonCompName, positionLayerName, baseImagePlayer, this.fileSet);
			dest = destination;
			// Touchability is always set, but the gray state is applied only when the button is
			// disabled, so enabled buttons keep their default look.
			buttonImpl.IsTouchable = isEnable;
			if (!isEnable)
			{
				buttonImpl.SetDisable();
			}
		}

		public override MJM.Sequence.SequenceBase<MenuSequenceManager> Destination
		{
			get { return dest; }
		}

		public override AEWidget.EventHandlerObject OnPush
		{
			// Returning the animation-ended event lets MenuNode switch sequence only after the
			// push animation has finished.
			get { return buttonImpl.OnPushAnimEnded; }
		}

		public override void Dispose()
		{
			buttonImpl.Dispose();
		}
	}
}
