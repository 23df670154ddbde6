/*
 * Sort toggle with two modes, newest-first and by-name, each drawn by its own composition with a
 * one-shot IN section and a repeating LOOP section. A press during one mode's LOOP starts the
 * other mode's IN and sets the shared TouchManager.IsIgnoreTouchesByButton flag. When that IN
 * reaches PlayEnd, the state moves to LOOP, OnByNew or OnByName fires and the flag is cleared. The
 * button starts in the newest-first loop, and Dispose and the finalizer both clear the flag again.
 */
using AE;
using AEU = DraveBex;

namespace AEWidget
{
	/// <summary>
	/// 拡張自摸セレクタソートボタンの派生クラス
	/// </summary>
	public class AgariEffectSelectorSortButton : TouchableBase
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
		public AgariEffectSelectorSortButton(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
			: this(name, DraveBex.AEFunctions.GetAEManager(aeScreen)) { }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name">ウィジット名</param>
		/// <param name="aeManager">AEManagerBaseクラス</param>
		public AgariEffectSelectorSortButton(string name, AEAuthScreenManager aeManager)
			: base(name, 0, aeManager)
		{
			aeFileSet = DraveBex.FileSets.MENU.ITEM.FileSet;
			
			// Both compositions belong to this button and are released in Dispose, while the
			// shared file set is only referenced.
			compByNew = DraveBex.FileManager.LoadComposition(aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NEW);
			compByName = DraveBex.FileManager.LoadComposition(aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NAME);
			
			// IN uses WrapMode.Once so its PlayEnd can drive the transition to LOOP, which repeats
			// until the next press.
			var autherByNewIn = new State.MarkerAuthState(aePlayer, compByNew, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			var autherByNewLoop = new State.MarkerAuthState(aePlayer, compByNew, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(autherByNewIn, Command.PlayEnd, autherByNewLoop, (obj) =>
			{
				// The sort event is raised only after the IN animation has finished, and the touch
				// flag set at press time is cleared in the same step.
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

			// Press transitions are given only to the LOOP states here, and each sets the ignore
			// flag until the target IN's PlayEnd handler clears it.
			AddTransition(autherByNewLoop, Command.MouseOnDown, autherByNameIn, (obj) => { TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true; });
			AddTransition(autherByNameLoop, Command.MouseOnDown, autherByNewIn, (obj) => { TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true; });

			// Starting directly in LOOP skips the IN transition, so OnByNew is not raised at
			// construction.
			SetState(autherByNewLoop);
		}

		/// <summary>
		/// Dispose処理
		/// </summary>
		override public void Dispose()
		{
			base.Dispose();

			// Each reference is nulled after disposal, so a repeated Dispose call skips it.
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
		~AgariEffectSelectorSortButton()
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
