/*
 * Switches the BGM button between its Kobetu and Ikkatu modes, each shown by its own composition
 * with a one-shot IN section and a repeating LOOP section. Pressing during one mode's LOOP enters
 * the other mode's IN and sets the shared TouchManager.IsIgnoreTouchesByButton flag. When that IN
 * reaches PlayEnd, the state moves on to LOOP, OnByKobetu or OnByIkkatu fires and the flag is
 * cleared. The constructor's isKobetu argument picks the starting LOOP, and Dispose and the
 * finalizer clear the flag again.
 */
using AE;
using AEU = DraveBex;

namespace AEWidget
{
	/// <summary>
	/// BGMの個別と一括を切り替えるボタンの派生クラス
	/// </summary>
	public class BgmMultipleChangeButton : TouchableBase
	{
		/// <summary>ファイルセットを保持する変数</summary>
		private AEAuthFileSet aeFileSet = null;
		/// <summary>個別コンポジションを保持する変数</summary>
		private IComposition compByKobetu = null;
		/// <summary>BGM一括コンポジションを保持する変数</summary>
		private IComposition compByIkkatu = null;
		
		/// <summary>
		/// コンストラクタ
		/// 親スクリプトよりAEAuthScreenManagerを読んでくるためのラッパー
		/// </summary>
		/// <param name="name">ウィジット名</param>
		/// <param name="isKobetu">個別か一括か</param>
		/// <param name="aeScreen">使用するプレビュワー</param>
		public BgmMultipleChangeButton(string name, bool isKobetu, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
			: this(name, DraveBex.AEFunctions.GetAEManager(aeScreen), isKobetu) { }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name">ウィジット名</param>
		/// <param name="aeManager">AEManagerBaseクラス</param>
		public BgmMultipleChangeButton(string name, AEAuthScreenManager aeManager, bool isKobetu)
			: base(name, 0, aeManager)
		{
			aeFileSet = DraveBex.FileSets.MENU.ITEM.FileSet;
			
			compByKobetu = DraveBex.FileManager.LoadComposition(aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_KOBETSU);
			// Both compositions belong to this button and are disposed in Dispose.
			compByIkkatu = DraveBex.FileManager.LoadComposition(aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_IKKATSU);
			
			// IN plays once so that its end raises the PlayEnd command that moves to LOOP, and
			// LOOP repeats until the button is pressed.
			var autherKobetuIn = new State.MarkerAuthState(aePlayer, compByKobetu, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			var autherKobetuLoop = new State.MarkerAuthState(aePlayer, compByKobetu, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(autherKobetuIn, Command.PlayEnd, autherKobetuLoop, (obj) => {
				// Listeners hear about the mode change only after its IN animation ends, and at
				// that point the touches blocked by the press are accepted again.
				OnByKobetu.Exec(this);
				TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
			});

			var autherIkkatuIn = new State.MarkerAuthState(aePlayer, compByIkkatu, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			var autherIkkatuLoop = new State.MarkerAuthState(aePlayer, compByIkkatu, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(autherIkkatuIn, Command.PlayEnd, autherIkkatuLoop, (obj) => {
				OnByIkkatu.Exec(this);
				TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
			});

			// Each press transition blocks button touches; the IN states get no press transition
			// here, so the flag stays set until a PlayEnd handler above runs.
			AddTransition(autherKobetuLoop, Command.MouseOnDown, autherIkkatuIn, (obj) => { TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true; });
			AddTransition(autherIkkatuLoop, Command.MouseOnDown, autherKobetuIn, (obj) => { TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true; });

			// Example: with isKobetu true the button starts in the Kobetu loop, and the first
			// press plays Ikkatu IN and then raises OnByIkkatu. Neither start state passes through
			// IN, so no event fires at construction.
			if (isKobetu)
			{
				SetState(autherKobetuLoop);
			}
			else
			{
				SetState(autherIkkatuLoop);
			}
		}

		/// <summary>
		/// Dispose処理
		/// </summary>
		override public void Dispose()
		{
			// The file set is only dropped, not disposed, since it comes from a shared DraveBex file
			// set.
			base.Dispose();

			// Nulling after Dispose lets a second Dispose call pass over these compositions.
			if (compByKobetu != null)
			{
				compByKobetu.Dispose();
				compByKobetu = null;
			}
			if (compByIkkatu != null)
			{
				compByIkkatu.Dispose();
				compByIkkatu = null;
			}
			if (aeFileSet != null)
			{
				aeFileSet = null;
			}

			//タッチ受け付けを再開
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}

		//開放忘れヘの最後の砦
		~BgmMultipleChangeButton()
		{
			//タッチ受け付けを再開
			TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
		}

		/// <summary>
		/// 個別のボタンを押し終わったらイベントを発火させるイベント
		/// </summary>
		public EventHandlerObject OnByKobetu = new EventHandlerObject();

		/// <summary>
		/// 一括のボタンを押し終わったらイベントを発火させるイベント
		/// </summary>
		public EventHandlerObject OnByIkkatu = new EventHandlerObject();
    }
}
