/*
 * Menu button types that link a press to the next menu sequence. Each visible button wraps an
 * AEWidget button, plays a system sound on the raw press, and exposes the widget's OnPushAnimEnded
 * as MenuButton.OnPush. As a result, listeners on OnPush react only after the press animation
 * finishes, and then read Destination. The invisible variant draws nothing and builds its
 * destination on demand; code fires it through Push. The back variant also registers itself with
 * BackButtonEventManager, so the Android back key drives the same handlers as a tap.
 */
namespace Menu
{
	using System;
	using MJM.Sequence;
	using MJM.SystemUI.Android;
	using DraveBex;
	using DraveBex.FileManage;
	using AEWidget;
	using Menu.Internal;
	using Sound;

	#region ボタン

	/* 機能ボタン */

	/// <summary>
	/// 指定シーケンスへ進むボタン
	/// </summary>
	internal class MoveSequenceButton : MenuButton
	{
		/// <summary>
		/// Fixed target sequence, created by the caller and handed in once. Every read of
		/// Destination returns this same instance.
		/// </summary>
		private SequenceBase<MenuSequenceManager> dest;
		private AEWidget.LoopPushMarkerButton button;

		/// <summary>
		/// 構築関数
		/// </summary>
		/// <param name="baseImagePlayer"></param>
		/// <param name="manager"></param>
		/// <param name="fileSet">ボタンが存在するファイルセット</param>
		/// <param name="button_comp">ボタンのコンポーネント名</param>
		/// <param name="priority">ボタンのプライオリティ</param>
		/// <param name="destSeq">遷移先のシーケンス</param>
		public MoveSequenceButton(DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet, string button_comp, int priority, SequenceBase<MenuSequenceManager> destSeq)
			: base(baseImagePlayer, manager)
		{
			button = new AEWidget.LoopPushMarkerButton(fileSet, button_comp, priority, MenuAEManager.Instance.UserScreenManager);
			// The sound hangs off the immediate press. Navigation instead follows OnPushAnimEnded,
			// which fires after the press animation.
			button.OnPush.AddEventListener((sender) =>
			{
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2); // ボタン押下
			});
			dest = destSeq;
		}

		public AEWidget.LoopPushMarkerButton Button { get { return button; } }

		// ボタンを押された時の処理をOnPushで行わなければならない。
		public override SequenceBase<MenuSequenceManager> Destination
		{
			get
			{
				return dest;
			}
		}

		/// <summary>
		/// Maps the base OnPush to the end of the press animation, so transition logic waits for
		/// the animation to finish.
		/// </summary>
		public override AEWidget.EventHandlerObject OnPush { get { return button.OnPushAnimEnded; } }

		public override void Dispose()
		{
			button.Dispose();
		}
	}

	/// <summary>
	/// プレイボタンを灰色マーカーにした画像用を利用した OnPush 遅延版ボタン
	/// </summary>
	internal class MoveSequenceButton_GrayMarker : MenuButton
	{
		private SequenceBase<MenuSequenceManager> dest;
		private AEWidget.LoopPushGrayMarkerButton button;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="baseImagePlayer"></param>
		/// <param name="manager"></param>
		/// <param name="fileSet">ボタンが存在するファイルセット</param>
		/// <param name="button_comp">ボタンのコンポーネント名</param>
		/// <param name="priority">ボタンのプライオリティ</param>
		/// <param name="destSeq">遷移先のシーケンス</param>
		public MoveSequenceButton_GrayMarker(DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet, string button_comp, int priority, SequenceBase<MenuSequenceManager> destSeq)
			: base(baseImagePlayer, manager)
		{
			button = new AEWidget.LoopPushGrayMarkerButton(fileSet, button_comp, priority, MenuAEManager.Instance.UserScreenManager);
			button.OnPush.AddEventListener((sender) =>
			{
				// Uses the TYPE3 system sound, where MoveSequenceButton uses TYPE2.
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE3);
			});
			dest = destSeq;
		}

		public AEWidget.LoopPushGrayMarkerButton Button { get { return button; } }

		// ボタンを押された時の処理をOnPushで行わなければならない。
		public override SequenceBase<MenuSequenceManager> Destination { get { return dest; } }

		public override AEWidget.EventHandlerObject OnPush { get { return button.OnPushAnimEnded; } }

		public override void Dispose()
		{
			button.Dispose();
		}
	}

	/// <summary>
	/// シーケンス遷移のために利用する、見えないボタン
	/// </summary>
	internal class MoveSequenceButton_Invisible : MenuButton
	{
		/// <summary>
		/// Factory for the next sequence. It is invoked on every read of Destination, so each read
		/// yields a new sequence instance. No base image player is passed to the base class,
		/// because this button has nothing to draw.
		/// </summary>
		private Func<SequenceBase<MenuSequenceManager>> createSeq;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="createNextSeqFunc">生成する次のシーケンスのメソッド</param>
		public MoveSequenceButton_Invisible(Func<SequenceBase<MenuSequenceManager>> createNextSeqFunc, MenuSequenceManager manager)
			: base(null, manager)
		{
			createSeq = createNextSeqFunc;
		}

		public override SequenceBase<MenuSequenceManager> Destination
		{
			get
			{
				return createSeq.Invoke();
			}
		}

		/// <summary>
		/// Only Push raises this event, passing this button as the sender.
		/// </summary>
		public override AEWidget.EventHandlerObject OnPush { get { return dummyOnPush; } }
		private AEWidget.EventHandlerObject dummyOnPush = new AEWidget.EventHandlerObject();

		/// <summary>
		/// Nothing to release, because this button owns no visual widget.
		/// </summary>
		public override void Dispose() { }

		public void Push()
		{
			dummyOnPush.Exec(this);
		}
	}

	/// <summary>
	/// 前のシーケンスへ戻るボタン
	/// </summary>
	internal class BackSequenceButton : MenuButton, IAndroidBackButton
	{
		private SequenceBase<MenuSequenceManager> dest;
		private AEWidget.LoopPushMarkerButton button;

		/// <summary>
		/// 構築関数
		/// </summary>
		/// <param name="baseImagePlayer"></param>
		/// <param name="manager"></param>
		/// <param name="fileSet">ボタンが存在するファイルセット</param>
		/// <param name="button_comp">ボタンのコンポーネント名</param>
		/// <param name="priority">ボタンのプライオリティ</param>
		/// <param name="destSeq">遷移先のシーケンス</param>
		public BackSequenceButton(DraveBex.AEPlayer baseImagePlayer, MenuSequenceManager manager, AEAuthFileSet fileSet, string button_comp, int priority, SequenceBase<MenuSequenceManager> destSeq)
			: base(baseImagePlayer, manager)
		{
			button = new AEWidget.LoopPushMarkerButton(fileSet, button_comp, priority, MenuAEManager.Instance.UserScreenManager);
			button.OnPush.AddEventListener((sender) =>
			{
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2); // ボタン押下
			});
			// The button is registered with BackButtonEventManager right after construction and
			// removed only in Dispose. Each instance must therefore be disposed to stop receiving
			// back-key presses.
			dest = destSeq;

			// Androidのバックボタンの対象として登録する
			BackButtonEventManager.getInstance().pushButton(this);
		}

		public AEWidget.LoopPushMarkerButton Button { get { return button; } }

		// ボタンを押された時の処理をOnPushで行わなければならない。
		public override SequenceBase<MenuSequenceManager> Destination
		{
			get
			{
				return dest;
			}
		}

		public override AEWidget.EventHandlerObject OnPush { get { return button.OnPushAnimEnded; } }

		public override void Dispose()
		{
			// The IsDisposed guard makes a second Dispose call skip both the widget release and
			// the removal from BackButtonEventManager.
			if(!button.IsDisposed)
			{
				button.Dispose();

				// ボタンをとり除くのはボタンが破棄される時
				BackButtonEventManager.getInstance().popMatchButton(this);
			}
		}

		/// <summary>
		/// Called for the Android back key. It raises OnPushAnimEnded directly with the widget as
		/// sender, so OnPush listeners run as they would after a tap. The press animation and the
		/// sound listener on the raw OnPush are not triggered.
		/// </summary>
		public void onAndroidBackButtonPush()
		{
			// ボタン押下時と同じ処理を行う
			button.OnPushAnimEnded.Exec(this.button);
		}
	}

	#endregion
}
