/*
 * Holds one static card item for the current game and builds its on-screen pieces: an icon, a card
 * view, an info panel and a touch area over the icon. SetParam has to come before Prepare or
 * PrepareResult, and both return early unless a card is set and the current mode is multiplayer.
 * Every piece is built hidden. While a finger stays on the icon, the card view and info panel are
 * shown. SetRenewAction passes a new card to the pieces that exist, then stores it. DisposeDisp
 * releases the pieces but keeps the card, and Dispose also clears the card.
 */
namespace Game
{
	public static class GameCardItemDisplay
	{
		private const int iconPriority = 0;
		private const int iconPriorityResult = 5;
		/// <summary>
		/// Prepare passes 50 and 51, and each maker adds one, so the card view is created at 51 and
		/// the info panel at 52.
		/// </summary>
		private const int cardDisplayPriority = 50;

		/// <summary>
		/// The stored card. While it is null, Prepare, PrepareResult and both score getters return
		/// early or return null.
		/// </summary>
		private static MJM.CardItem.CardItemHeader cardParam = null;

		private static MJM.CardItem.ICardItemIcon cardIcon = null;
		private static MJM.CardItem.ICardItemInfo cardInfo = null;

		public static MJM.CardItem.ICardItemDisplay CardDisplay
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the card view only when a card is set, it matches the current game mode and it
		/// is a Bingo card. Otherwise it returns null.
		/// </summary>
		public static MJM.CardItem.ICardItemDisplay CardDisplayScore
		{
			get
			{
				if (cardParam == null)
					return null;

				if (!cardParam.IsTargetMode(MJM.GameModeUtil.CurrentGameMode))
					return null;

				if (cardParam.Type != MJM.CardItem.CardType.Bingo)
					return null;

				return CardDisplay;
			}
		}

		/// <summary>
		/// Uses the same checks as CardDisplayScore, but requires a Challenge card and returns the
		/// icon.
		/// </summary>
		public static MJM.CardItem.ICardItemIcon CardIconScore
		{
			get
			{
				if (cardParam == null)
					return null;

				if (!cardParam.IsTargetMode(MJM.GameModeUtil.CurrentGameMode))
					return null;

				if (cardParam.Type != MJM.CardItem.CardType.Challenge)
					return null;

				return cardIcon;
			}
		}

		private const int touchPriority = 0;
		/// <summary>
		/// Built by makeTouchArea, registered by DispIcon(true), and removed by DispIcon(false) or
		/// DisposeDisp.
		/// </summary>
		public static TouchWrapper.TouchArea touchArea = null;

		public static bool IsReady
		{
			get;
			private set;
		}

		/// <summary>
		/// Set only by the touch handlers, so repeated begin events do not replay the sound.
		/// </summary>
		public static bool IsTouch
		{
			get;
			private set;
		}

		static GameCardItemDisplay()
		{
			IsReady		= false;
			CardDisplay = null;
		}

		/// <summary>
		/// Releases each built piece and unregisters the touch area. The card stays stored, so
		/// Prepare can rebuild from it.
		/// </summary>
		public static void DisposeDisp()
		{
			if (cardIcon != null)
			{
				cardIcon.Dispose();
				cardIcon = null;
			}

			if (CardDisplay != null)
			{
				CardDisplay.Dispose();
				CardDisplay = null;
			}

			if (cardInfo != null)
			{
				cardInfo.Dispose();
				cardInfo = null;
			}

			if (touchArea != null)
			{
				TouchWrapper.TouchManager.RemoveTouchArea(touchArea);
				touchArea = null;
			}

			IsReady = false;
		}

		public static void Dispose()
		{
			DisposeDisp();

			cardParam = null;
		}

		public static void SetParam(MJM.CardItem.CardItemHeader cardParam)
		{
			GameCardItemDisplay.cardParam = cardParam;
		}

		/// <summary>
		/// The same reference counts as no change. Otherwise the card view starts its renew action,
		/// the icon gets the new card, the info panel gets a copy from getInfoParam, and only then
		/// is the new card stored.
		/// </summary>
		public static void SetRenewAction(MJM.CardItem.CardItemHeader renewParam, MJM.CardItem.CardItemIcon.PopScene popScene)
		{
			if (cardParam == renewParam)
				return;

			if (CardDisplay != null)
				CardDisplay.StartRenewAction(renewParam);

			if (cardIcon != null)
				cardIcon.SetRenewParam(renewParam, popScene);

			if (cardInfo != null)
			{
				var infoParam = getInfoParam(renewParam);
				cardInfo.SetRenewParam(infoParam);
			}

			cardParam = renewParam;
		}

		/// <summary>
		/// Re-applies the stored card to the view and the icon. The info panel is not touched.
		/// </summary>
		public static void Resume()
		{
			if (CardDisplay != null)
				CardDisplay.Resume(cardParam);

			if (cardIcon != null)
				cardIcon.Resume(cardParam);
		}

		public static void UpdateRenewAction()
		{
			if (CardDisplay != null)
				CardDisplay.UpdateRenewAction();
		}

		public static void ResetRenewAction(MJM.CardItem.CardItemHeader renewParam)
		{
			if (CardDisplay != null)
				CardDisplay.EndRenewAction(renewParam);
		}

		/// <summary>
		/// The build order matters. makeTouchArea reads the icon's player, and makeCardInfo snaps
		/// onto the card view, so both of those must already exist.
		/// </summary>
		public static void Prepare()
		{
			if (cardParam == null)
				return;

			if (!MJM.GameModeUtil.IsMultiPlay(MJM.GameModeUtil.CurrentGameMode))
				return;

			// When the card does not match the current mode, every piece is built in its gray
			// variant.
			bool isTargetMode = false;
			if (cardParam.IsTargetMode(MJM.GameModeUtil.CurrentGameMode))
				isTargetMode = true;

			makeCardIcon(iconPriority, isTargetMode, false, DraveBex.AEScreens.GameConsole);
			makeCardDisplay(cardDisplayPriority, isTargetMode);
			makeCardInfo(cardDisplayPriority+1, isTargetMode);
			makeTouchArea();

			IsReady = true;
		}

		/// <summary>
		/// Builds only the icon, at priority 5 on the User screen. No card view, info panel or
		/// touch area is made, so DispCard and DispIcon's touch handling do nothing here.
		/// </summary>
		public static void PrepareResult()
		{
			if (cardParam == null)
				return;

			if (!MJM.GameModeUtil.IsMultiPlay(MJM.GameModeUtil.CurrentGameMode))
				return;

			bool isTargetMode = false;
			if (cardParam.IsTargetMode(MJM.GameModeUtil.CurrentGameMode))
				isTargetMode = true;

			makeCardIcon(iconPriorityResult, isTargetMode, true, DraveBex.AEScreens.User);

			IsReady = true;
		}

		/// <summary>
		/// Hiding the icon also removes its touch area and hides the card, so the card cannot stay
		/// open without the icon.
		/// </summary>
		public static void DispIcon(bool dispFlag)
		{
			if (cardIcon == null)
				return;

			cardIcon.Disp(dispFlag);

			if (dispFlag)
			{
				if (touchArea != null)
					TouchWrapper.TouchManager.AddTouchArea(touchArea, TouchWrapper.TouchAreaGroupName.GameConsole);
			}
			else
			{
				if (touchArea != null)
					TouchWrapper.TouchManager.RemoveTouchArea(touchArea);

				DispCard(false);
			}
		}

		/// <summary>
		/// Only Challenge cards change visibility here. Other card types are left as they are.
		/// </summary>
		public static void DispIconResult(bool dispFlag)
		{
			if (cardIcon == null)
				return;

			if (cardParam.Type == MJM.CardItem.CardType.Challenge)
				cardIcon.Disp(dispFlag);
		}

		/// <summary>
		/// Needs both the view and the info panel. If either one is missing, nothing is shown or
		/// hidden.
		/// </summary>
		public static void DispCard(bool dispFlag)
		{
			if (CardDisplay == null || cardInfo == null)
				return;

			CardDisplay.Disp(dispFlag);
			cardInfo.Disp(dispFlag);
		}

		public static void StartPopBox(MJM.CardItem.CardItemIcon.PopScene scene)
		{
			if (cardIcon == null)
				return;

			// Pop messages only work when the icon implements the pop-message interface. For other
			// icons these calls do nothing, and IsPopBox returns false.
			var message = cardIcon as MJM.CardItem.CardItemIcon.ICardItemIconPopMessage;
			if (message == null)
				return;

			message.StartPopMessage(scene);
		}

		public static bool IsPopBox()
		{
			if (cardIcon == null)
				return false;

			var message = cardIcon as MJM.CardItem.CardItemIcon.ICardItemIconPopMessage;
			if (message == null)
				return false;

			return (message.IsPopMessage());
		}

		public static void CancelPopBox()
		{
			if (cardIcon == null)
				return;

			var message = cardIcon as MJM.CardItem.CardItemIcon.ICardItemIconPopMessage;
			if (message == null)
				return;

			message.CancelPopMessage();
		}

		/// <summary>
		/// The icon type comes from two flags. Result and target mode give Result, result alone
		/// gives ResultGray, target mode alone gives Game, and neither gives GameGray. For example,
		/// PrepareResult in a non-target mode gets ResultGray.
		/// </summary>
		private static void makeCardIcon(int priority, bool isTargetMode, bool isForResult, DraveBex.AEScreens screen)
		{
			if (cardParam == null)
				return;

			var iconType = MJM.CardItem.IconType.Game;
			if (isForResult)
			{
				if (isTargetMode)
				{
					iconType = MJM.CardItem.IconType.Result;
				}
				else
				{
					iconType = MJM.CardItem.IconType.ResultGray;
				}
			}
			else if (isTargetMode)
			{
				iconType = MJM.CardItem.IconType.Game;
			}
			else
			{
				iconType = MJM.CardItem.IconType.GameGray;
			}

			cardIcon = MJM.CardItem.CardItemIconCreator.Create(cardParam, priority, iconType, DraveBex.AEFunctions.GetAEManager(screen));
			// Started with no callback and an empty string, then kept hidden until DispIcon shows
			// it.
			cardIcon.Start(null, string.Empty);
			cardIcon.Disp(false);
		}

		private static void makeCardDisplay(int priority, bool isTargetMode)
		{
			if (cardParam == null)
				return;

			var displyType = MJM.CardItem.CardDisplayType.GameActive;
			if (!isTargetMode)
			{
				displyType = MJM.CardItem.CardDisplayType.GameGray;
			}

			// The view is drawn on the User screen, while the in-game icon uses the GameConsole
			// screen.
			CardDisplay = MJM.CardItem.CardItemDisplayCreator.Create(cardParam, priority + 1, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User), displyType);
			// If creation fails, the view stays null and DispCard stays inert.
			if (CardDisplay == null)
				return;

			CardDisplay.Start(MJM.CardItem.CardPosition.Game);
			CardDisplay.Disp(false);
		}

		private static void makeCardInfo(int priority, bool isTargetMode)
		{
			if (cardParam == null)
				return;

			// In a non-target mode the panel shows the stored card itself. In target mode it shows
			// a copy built by getInfoParam.
			var infoParam = cardParam;
			if (isTargetMode)
			{
				infoParam = getInfoParam(cardParam);
			}

			cardInfo = MJM.CardItem.CardItemInfoCreator.Create(infoParam, priority + 1, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User));
			if (cardInfo == null)
				return;

			cardInfo.Start(null, string.Empty);
			cardInfo.Disp(false);

			// Assumes CardDisplay was built first; Prepare calls makeCardDisplay before
			// makeCardInfo, and if no card view was created the info panel is left unsnapped.
			if (CardDisplay != null)
				CardDisplay.SnapInfo(cardInfo, MJM.CardItem.CardPosition.Game);
		}

		private static void makeTouchArea()
		{
			if (cardIcon == null)
				return;

			var player = cardIcon.GetPlayer;
			if (player == null)
				return;

			// The collider is the icon sprite's screen rect, found through the sprite's camera.
			MJM.Collider2D.ICollider2D collider = new MJM.Collider2D.RectCollider(new UnityEngine.Rect());
			var baseSprite = cardIcon.GetPlayer;
			var cam = DraveBex.Misc.GetMyCamera(baseSprite.gameObject);
			collider.ColliderRect = DraveBex.Conversion.AEItemToRect(cam, baseSprite);

			var rect = collider.ColliderRect;
			// Rect is a struct, so the copy is edited and then assigned back. The width is halved
			// while x is kept, so a 200-wide sprite gives a 100-wide area over its left half.
			rect.width /= 2;
			collider.ColliderRect = rect;

			// The area is not registered here; DispIcon adds it when the icon is shown. An exit is
			// handled like a release, so sliding the finger off closes the card.
			touchArea = new TouchWrapper.TouchArea("CardItemIcon", collider, touchPriority);
			touchArea.FingerTouchBeginEventHandler	+= onPush;
			touchArea.FingerTouchEndEventHandler	+= onPushEnd;
			touchArea.FingerTouchExitedEventHandler	+= onPushEnd;
		}

		/// <summary>
		/// The card opens and the button sound plays once per press.
		/// </summary>
		private static void onPush(object sender, TouchWrapper.ITouch touch)
		{
			if (!IsTouch)
			{
				DispCard(true);

				IsTouch = true;

				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D, false, 0.0f, null);
			}
		}

		private static void onPushEnd(object sender, TouchWrapper.ITouch touch)
		{
			if (IsTouch)
			{
				DispCard(false);

				IsTouch = false;
			}
		}

		// NOTE:プレイ中のレアリティアップ
		// ステージ、コントロールカードの表示用にレアリティ等が変わった値を取得する
		private static MJM.CardItem.CardItemHeader getInfoParam(MJM.CardItem.CardItemHeader cardParam)
		{
			// Builds a new object with the same values and the adjusted game count, so the stored
			// card itself is unchanged.
			if (cardParam == null)
				return null;

			if (cardParam is MJM.CardItem.CardItemBingo)
			{
				var item = cardParam as MJM.CardItem.CardItemBingo;
				return new MJM.CardItem.CardItemBingo(
					item.CardID,
					item.UCardUID,
					item.Type,
					item.Name,
					item.ShortName,
					item.Rarity,
					item.Mode,
					item.TradeinPrice,
					item.UpdateTime,
					item.Difficulty,
					item.IsGoldItem,
					item.BingoType,
					item.Data,
					item.IsFill,
					item.TreasureBoxes,
					item.NowBingoFlag,
					item.BaseGameNum,
					item.UsedGameNum + 1);      // NOTE:ゲーム回数を加算する(インクリメント前に計算している)
			}
			else if (cardParam is MJM.CardItem.CardItemChallenge)
			{
				var item = cardParam as MJM.CardItem.CardItemChallenge;
				return new MJM.CardItem.CardItemChallenge(
					item.CardID,
					item.UCardUID,
					item.Type,
					item.Name,
					item.ShortName,
					item.Rarity,
					item.Mode,
					item.TradeinPrice,
					item.UpdateTime,
					item.Difficulty,
					item.IsGoldItem,
					item.ChallengeType,
					item.BaseGameNum,
					item.UsedGameNum + 1,       // NOTE:ゲーム回数を加算する(インクリメント前に計算している)
					item.ThemeString,
					item.ThumbnailText,
					item.ScoreHistory,
					item.CurrentGameScore,
					item.Contents,
					item.Rewards);
			}

			// Any card type other than Bingo or Challenge gives null, and makeCardInfo then passes
			// that null to the creator.
			return null;
		}
	}
}
