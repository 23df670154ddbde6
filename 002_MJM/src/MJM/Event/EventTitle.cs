/*
 * Shows the event title animation. The constructor sets up an AuthController with the EVENT_TITLE
 * composition at the given priority, playing once. Start begins playback and then chooses which
 * rule-label layers are visible: YOSEN and KESSHO are always hidden, and at most one of 3MA and
 * 4MA is shown. Dispose releases the controller.
 */
using AEU = DraveBex;
namespace MJM.Event
{
	using System;
	using MJM.Event.TreasureChance;
	using MJM.SequenceAuthController;

	/// <summary>
	/// イベントタイトル表示
	/// </summary>
	public class EventTitle : IDisposable
	{
		#region プロパティ・フィールド

		/// <summary>
		/// 表示中のプレイヤー
		/// </summary>
		public DraveBex.AEPlayer Player
		{
			get { return authController.authPlayer; }
		}

		private readonly AuthController authController = new AuthController();

		private GameMode mode;
		private int basePriority;

		#endregion

		#region 生成・破棄
		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="mode"></param>
		/// <param name="basePriority"></param>
		/// <param name="screenManager"></param>
		public EventTitle(GameMode mode,int basePriority, global::AEAuthScreenManager screenManager = null)
		{
			this.mode = mode;
			this.basePriority = basePriority;
			this.initAuthParam(basePriority, screenManager);
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public void Dispose()
		{
			this.authController.Dispose();
		}

		#endregion
    
		#region Public

		/// <summary>
		/// 開始
		/// </summary>
		public void Start()
		{
			authController.Start();
			setTitle(mode);
		}

		#endregion

		#region 初期化

		/// <summary>
		/// 認証パラメータを初期化
		/// </summary>
		/// <param name="basePriority"></param>
		private void initAuthParam(int basePriority, global::AEAuthScreenManager screenManager)
		{
			AuthParam authParam = new AuthParam(
                DraveBex.FileSets.EVENT.EVENT_TITLE.CompList.EVENT_TITLE, basePriority, AEU.WrapMode.Once, false, false);

			authController.setAuthParams(DraveBex.FileSets.EVENT.EVENT_TITLE.FileSet, authParam, null, 0, screenManager);
		}
		#endregion

		private void setTitle(GameMode mode)
		{
			// The two stage layers are hidden whatever the mode.
			var layer_yosen	= DraveBex.AEFunctions.FindLayer(authController.authPlayer, "YOSEN");
			var layer_kessho= DraveBex.AEFunctions.FindLayer(authController.authPlayer, "KESSHO");

			authController.setVisibleLayer(layer_yosen, false);
			authController.setVisibleLayer(layer_kessho, false);

			var layer_sanma		= DraveBex.AEFunctions.FindLayer(authController.authPlayer, "3MA");
			var layer_hanchan	= DraveBex.AEFunctions.FindLayer(authController.authPlayer, "4MA");

			bool dispSanma		= false;
			bool dispHanchan	= false;

			// There are three cases. A sanma mode shows only 3MA. A mode that is neither sanma nor
			// hanchan shows only 4MA. A hanchan mode that is not sanma leaves both layers hidden.
			if (GameModeUtil.IsSanma(mode))
			{
				dispSanma = true; dispHanchan = false;
			}
			else if (GameModeUtil.IsHanchan(mode) == false)
			{
				dispSanma = false; dispHanchan = true;
			}
			
			authController.setVisibleLayer(layer_sanma		,dispSanma);
			authController.setVisibleLayer(layer_hanchan	,dispHanchan);
		}
	}
}
