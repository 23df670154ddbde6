/*
 * Flips between newest-first and by-name sorting, with each mode drawn by its own composition
 * whose IN section plays once and whose LOOP section repeats. A press in one mode's LOOP starts
 * the other mode's IN and sets TouchManager.IsIgnoreTouchesByButton. The IN's PlayEnd then moves
 * to LOOP, raises OnByNew or OnByName and clears the flag. The button begins in the newest-first
 * loop, and Dispose and the finalizer both clear the flag.
 */
using AE;
using AEU = DraveBex;

namespace AEWidget
{
	/// <summary>
	/// 牌カラーセレクタソートボタンの派生クラス
	/// </summary>
	public class PaiColorSelectorSortButton : TouchableBase
	{
		/// <summary>ファイルセットを保持する変数</summary>
		private AEAuthFileSet aeFileSet = null;
		/// <summary>新着順コンポジションを保持する変数</summary>
		private IComposition compByNew = null;
		/// <summary>名前順コンポジションを保持する変数</summary>
		private IComposition compByName = null;
		
		/// <summary>
		/// コンストラクタ
		/// 親スクリプトよりAEAuthScreenManagerを読んでくるためのラッパー
		/// </summary>
		/// <param name="name">ウィジット名</param>
		/// <param name="aeScreen">使用するプレビュワー</param>
		public PaiColorSelectorSortButton(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
			: this(name, DraveBex.AEFunctions.GetAEManager(aeScreen)) { }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name">ウィジット名</param>
		/// <param name="aeManager">AEManagerBaseクラス</param>
		public PaiColorSelectorSortButton(string name, AEAuthScreenManager aeManager)
			: base(name, 0, aeManager)
		{
			aeFileSet = DraveBex.FileSets.MENU.ITEM.FileSet;
			
			// The compositions are disposed by this class, while the file set reference is only
			// dropped.
			compByNew = DraveBex.FileManager.LoadComposition(aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NEW);
			compByName = DraveBex.FileManager.LoadComposition(aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NAME);
			
			// WrapMode.Once lets IN finish and raise PlayEnd for the transition to LOOP, and LOOP
			// uses WrapMode.Loop so it keeps playing.
			var autherByNewIn = new State.MarkerAuthState(aePlayer, compByNew, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			var autherByNewLoop = new State.MarkerAuthState(aePlayer, compByNew, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(autherByNewIn, Command.PlayEnd, autherByNewLoop, (obj) =>
			{
				// Raising the event here rather than on press means handlers run after the mode's
				// IN animation ends, and touches are accepted again at that point.
				OnByNew.Exec(this);
				TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
			});

			var autherByNameIn = new State.MarkerAuthState(aePlayer, compByName, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			var autherByNameLoop = new State.MarkerAuthState(aePlayer, compByName, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(autherByNameIn, Command.PlayEnd, autherByNameLoop, (obj) =>
			{
				OnByName.Exec(this);
				TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
			});

			// A press sets the ignore flag until the target IN finishes, and press transitions are
			// attached only to the LOOP states.
			AddTransition(autherByNewLoop, Command.MouseOnDown, autherByNameIn, (obj) => { TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true; });
			AddTransition(autherByNameLoop, Command.MouseOnDown, autherByNewIn, (obj) => { TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true; });

			// The first state is a LOOP, so no IN transition runs and OnByNew is not raised during
			// construction.
			SetState(autherByNewLoop);
		}

		/// <summary>
		/// Dispose処理
		/// </summary>
		override public void Dispose()
		{
			base.Dispose();

			// The null checks and resets keep a repeated Dispose from disposing a composition
			// twice.
			if (compByNew != null)
			{
				compByNew.Dispose();
				compByNew = null;
			}
			if (compByName != null)
			{
				compByName.Dispose();
				compByName = null;
			}
			if (aeFileSet != null)
			{
				aeFileSet = null;
			}

			//タッチ受け付けを再開
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}

		//開放忘れヘの最後の砦
		~PaiColorSelectorSortButton()
		{
			//タッチ受け付けを再開
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}

		/// <summary>
		/// 新着順ボタンを押し終わったらイベントを発火させるイベント
		/// </summary>
		public EventHandlerObject OnByNew = new EventHandlerObject();

		/// <summary>
		/// 名前順ボタンを押し終わったらイベントを発火させるイベント
		/// </summary>
		public EventHandlerObject OnByName = new EventHandlerObject();
    }
}
