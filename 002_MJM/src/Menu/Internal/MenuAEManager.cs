/*
 * Lazily created singleton holding the purchase file set and the User and ItemMenu screen managers
 * shared by the menu nodes. Start fills them only when no instance exists, and Instance calls
 * Start on first access. Reset drops both the references and the instance, so the next access
 * fetches them again.
 */
namespace Menu.Internal
{
	// MenuModeの各MenuNodeで使われるAEManager、AEFileSetを纏めたクラス
	// SinleTon
	internal class MenuAEManager
	{
		// メッセージWindowのプライオリティ一覧
		// 同階層の基本図形 > 同階層の文字列 > 下階層の図形 > 下階層の文字 > 下下階層の図形・・・
		public enum Priority
		{
			BG = 0, // 一番背面なので変更しなくてもよい

			// メニュー関連
			MenuBase,
			MenuButton,
			MenuText,
			MenuBanner,

			// レコード閲覧関連
			RecBase,
			RecButton,
			RecCheck,
			RecTop,

			// グループキー関連
			PVGroupKeyWindowMask,
			PVGroupKeyWindowBase,
			PVGroupKeyWindowButton,
			PVGroupKeyWindowText,

			// グループ一覧関連
			PVGroupInfoWindowMask,
			PVGroupInfoWindowBase,
			PVGroupInfoWindowButton,
			PVGroupInfoWindowText,

			// ガチャ関連: 17+5 唐傘アニメの影響で追加
			Gacha,
			/// <summary>
			/// Gacha is 17, so values 18 to 21 are unnamed but reserved, and PlayerInfoBase
			/// continues at 23. Inserting members before Gacha would shift Gacha but not GachaMax.
			/// </summary>
			GachaMax = 22, // 唐傘アニメの影響で+5
			PlayerInfoBase,
			PlayerInfoParts,
			PlayerAvatar,
			PlayerInfoChipGoldButton,
			PlayerInfoText,
			PlayerInfoRankButtton,
			PlayerInfoRankButtonParts,

			LeagueResultNoticeMask, // 試合終了時にでる告知
			LeagueResultNotice, // 試合終了時にでる告知
		};

		private static MenuAEManager theInstance = null;

		public MenuAEManager()
		{

		}

		public AEAuthFileSet PurchaseFileSet
		{
			get;
			private set;
		}

		public AEAuthScreenManager UserScreenManager
		{
			get;
			private set;
		}

		public AEAuthScreenManager ItemMenuScreenManager
		{
			get;
			private set;
		}

		public static void Start()
		{
			if (theInstance == null)
			{
				theInstance = new MenuAEManager();

				theInstance.PurchaseFileSet = DraveBex.FileSets.MENU.EXCHANGE.FileSet;
				theInstance.UserScreenManager = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User);
				theInstance.ItemMenuScreenManager = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu);
			}
		}

		public static void Reset()
		{
			if (theInstance != null)
			{
				// The properties are cleared before the instance is dropped, so code still holding
				// the old reference no longer sees the managers.
				theInstance.PurchaseFileSet = null;
				theInstance.UserScreenManager = null;
				theInstance.ItemMenuScreenManager = null;
				theInstance = null;
			}
		}

		public static MenuAEManager Instance
		{
			get
			{
				if (theInstance == null)
				{
					Start();
				}
				return theInstance;
			}
		}
	}
}
