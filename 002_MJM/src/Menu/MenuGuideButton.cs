/*
 * A menu button that opens the beginner guide. When the platform supports a web view, the push
 * reaches the menu after the push animation ends, and the menu moves to a GuideWindowPage that
 * returns to prevSeq. Without web view support, the push handler opens the guide in the external
 * browser, and the menu receives a separate event object instead.
 */
using AEU = DraveBex;
using AEWidget;
using MJM;
using MJM.Sequence;
using Menu.Internal;
using DraveBex;
using MJM.Network;
using MJM.Network.Internal;
using MJM.OfficialInfo;

namespace Menu
{
	/// <summary>
	/// メニューのあそびかたボタン
	/// </summary>
	class MenuGuideButton : MenuButton
	{
		/// <summary>
		/// Given to the menu in place of the real push event when web views are not supported. This
		/// class never raises it.
		/// </summary>
		EventHandlerObject onPushDummy = new EventHandlerObject();

		private AEAuthFileSet fileSet;

		private ButtonImpl buttonImpl;

		private SequenceBase<MenuSequenceManager> dest;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="baseImagePlayer">あそびかたボタンが配置されている場所にnodeが置かれているBaseImageのPlayer</param>
		/// <param name="fileSet">authファイルのセット</param>
		public MenuGuideButton(
				MJM.Sequence.SequenceBase<MenuSequenceManager> prevSeq,
				MenuSequenceManager manager,
				string buttonCompName,
				DraveBex.AEPlayer baseImagePlayer,
				AEAuthFileSet fileSet
			) : base(baseImagePlayer, manager)
		{
			this.fileSet = fileSet;

			// ボタンのimplを作る
			buttonImpl = new ButtonImpl(buttonCompName, buttonCompName + "__POS", baseImagePlayer, this.fileSet);

			// 遷移先となるシーケンスを生成
			dest = GuideWindowPage.Create(prevSeq, Manager);

			if (!MJM.WebView.IsWebViewSupported)
			{
				buttonImpl.OnPush.AddEventListener((sender) =>
				{
					GuideWindowPage.OpenBrowser();
				});
			}
		}

		// 遷移先
		public override SequenceBase<MenuSequenceManager> Destination
		{
			get { return dest; }
		}

		public override void Dispose()
		{
			buttonImpl.Dispose();
		}

		/// <summary>
		/// AE 再生終了までボタンリストへの入力を受け付けない
		/// </summary>
		public override EventHandlerObject OnPush
		{
			get
			{
				if (WebView.IsWebViewSupported)
				{
					return buttonImpl.OnPushAnimEnded;
				}
				return onPushDummy;
			}
		}

#region ボタン

		class ButtonImpl : AEWidget.LoopPushMarkerButton
		{
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="buttonCompName">あそびかたボタンのコンポジット名</param>
			/// <param name="positionLayerName">配置位置のレイヤー名</param>
			/// <param name="baseImagePlayer">配置先のBaseImageのPlayer</param>
			/// <param name="fileSet">使用するファイルセット</param>
			public ButtonImpl ( string buttonCompName , string positionLayerName , DraveBex.AEPlayer baseImagePlayer , AEAuthFileSet fileSet)
			: base ( fileSet, buttonCompName, 2, Menu.Internal.MenuAEManager.Instance.UserScreenManager, null )
			{
				// Anchors the button at its middle right, snaps it to the position layer, and
				// plays the type-3 sound on each push, on both the web view and the browser path.
				DraveBex.AEFunctions.SetAnchorPoint( this.aePlayer, AEU.LayoutPivot.MiddleRight );
				DraveBex.AEFunctions.SnapToAELayer( baseImagePlayer, positionLayerName, this.transform );

				this.OnPush.AddEventListener((sender) =>
				{
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D);
				});
			}
		}
#endregion
	}
}
