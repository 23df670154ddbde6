/*
 * Ends the casino session before leaving. It shows the bet menu background and asks the casino API
 * to end the game. Each frame it then waits for the finish-game response, sends its auth key to
 * the application server and records whether the server accepted the end. A successful end goes to
 * the menu scene; a refusal or a CheckTimeout expiry shows a communication error dialog and then
 * goes to the login scene. Because this class derives directly from SequenceBase, the logout,
 * reconnect and timeout handling of CasinoPlaySequenceBase does not run here.
 */
using MJM;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.CasinoPlay;
using BribeVex;
using AEU = DraveBex;

namespace Casino
{
	/// <summary>
	/// カジノから抜ける前にやる処理
	/// </summary>
	class CasinoPlayCancelSequence : SequenceBase<CasinoSequenceManager> {
		/// <summary>
		/// Set either by the server callback or by the timeout check in OnUpdate.
		/// </summary>
		private bool isFinish    = false;
		private DraveBex.AEPlayer m_bg_auth = null;

		/// <summary>
		/// Chooses between the menu and login scenes. It stays false unless the server callback
		/// reports endOK as true.
		/// </summary>
		private bool isEndOK = false;

		/// <summary>
		/// Created at the end of OnEntry, after the end-game request is sent; OnUpdate reads it
		/// every frame.
		/// </summary>
		BribeVex.CasinoAPI.CheckTimeout checkTimeout = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
        private CasinoPlayCancelSequence( CasinoSequenceManager parent ) : base( parent ) {
		}

		/// <summary>
		/// 別のシーケンスの作成
		/// </summary>
		/// <returns>次のシーケンス</returns>
		public override SequenceBase<CasinoSequenceManager> CreateNextSequence() {

			//正常に終了できたらカジノのメニュー
			if ( isEndOK ) {
				return new LeaveCasinoSceneSequence(SceneName.Menu, parent);
			}
			//終了できなかったらログインシーンへ飛ばす
			else {
				return new MJM.Sequence.MessageDialogSequence<CasinoSequenceManager>(
					message:"サーバーと通信できません。",
					next : new LeaveCasinoSceneSequence(SceneName.Login, parent),
					parent : parent );
			}
		}
		/// <summary>
		/// 終了できるか
		/// </summary>
		public override bool IsFinish() {
			return this.isFinish;			
		}
		/// <summary>
		/// 入場時
		/// </summary>
		public override void OnEntry() {
			base.OnEntry();

			//ちゃんと作成しています
			var bgCreator = DraveBex.AEItemCreator.CreateAEPlayar(
				DraveBex.FileSets.CASINO.CASINO_MENU.CompList.BET_MENU, 
				DraveBex.AEScreens.User);
			
			//設定
			bgCreator.priority = -50;

			//再生
			bgCreator.wrapMode = AEU.WrapMode.Loop;
			bgCreator.Play();
			this.m_bg_auth = bgCreator;

			//CRIの表示・非表示
			this.parent.CasinoCommonDisp.SetVisibleCRILogo(
                in_bet_menu_auth : this.m_bg_auth, 
				in_visible : ( this.parent.GameRule.Game == MJM.Casino.CasinoGame.SelnoLix ) 
			);


			//カジノ終了フラグを立てて通信
			//カジノ終了リクエストを送信
            CasinoAPI casino_api = GlobalSceneManager.GetCasinoAPI();
			casino_api.DeleteAllSpResponseOnExitCasino();
            casino_api.sendEndGame();

			checkTimeout = new CasinoAPI.CheckTimeout();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void OnUpdate() {
			base.OnUpdate();

			var casino_api = GlobalSceneManager.GetCasinoAPI();
			CasinoAPI.spFinishGame spFinishGame = casino_api.GetSpFinishGame();
			if ( spFinishGame != null ) {
				casino_api.DeleteAllSpResponseOnExitCasino();

				// isFinish is set only when this callback runs, not when the request is sent.
				ApplicationServerAPI.RequestCasinoPlayEnd(
					spFinishGame.authKey,
					(success_, statusCode_, endOK_) => {
						this.isFinish = true;
						this.isEndOK = endOK_;
					} 
				);
			}

			// An expired timeout ends the sequence as a failure, leading to the error dialog and
			// the login scene.
			if ( checkTimeout.IsTimeout() ) {
				this.isFinish = true;
				this.isEndOK = false;
			}
		}

		/// <summary>
		/// 退場時
		/// </summary>
		public override void OnExit() {
			base.OnExit();

			// Releases the background this sequence created in OnEntry.
			if ( this.m_bg_auth != null ) {
				this.m_bg_auth.Dispose(); this.m_bg_auth = null;
			}
		}

		/// <summary>
		/// シーケンスの作成
		/// </summary>
		/// <param name="manager">マネージャー</param>
		/// <returns>作成されたシーケンス</returns>
		public static SequenceBase<CasinoSequenceManager> Create(CasinoSequenceManager manager) {
			//忘れないようにバスオーソリティで返します
			return new BusyAuthDecorator< CasinoSequenceManager>(new CasinoPlayCancelSequence(manager), manager);
		}
	}
}
