/*
 * Plays the result light animation as five parts of one composition, each started 2/15 s after the
 * one before. Prepare builds the composition name from the regulation game count and the clamped
 * game number, while PrepareDirect fixes the name outright; both register five AuthParams and
 * start the controller. Start then requests and staggers the parts. Update is polled every frame:
 * it plays the move sound once per part as that part begins, destroys parts that have stopped, and
 * returns true when none of the parts it finds is still playing.
 */
using UnityEngine;
using DraveBex;
using AEWidget.Footage;
using MJM;
using MJM.SequenceAuthController;


namespace Result.ResultEffect
{
	/// <summary>
	/// リザルト用光演出
	/// </summary>
	public class EffectMoveLight : System.IDisposable
	{
#region define

		public const float NowScoreDelay = 1.0f;			// 本日のスコアを表示するまでのオフセット時間
		private const int effectNum = 5;
		private const float delayVal = 2.0f/15.0f;
#endregion

#region member
		/// <summary>
		/// Regulation game count: it sets the size used in the name and the upper limit for
		/// tableNum.
		/// </summary>
		readonly int tableMax; 
		int tableNum;
		string priorCompName;
		AuthController authController = new AuthController();
		AuthParam[] partsAuthParams = new AuthParam[effectNum];
		bool[] seReqFlag = new bool[effectNum];

		#endregion


		public EffectMoveLight(int regulationGameNum)
		{
			this.tableMax = regulationGameNum;

			if(!DraveBex.FileSets.RESULT.RESULT_EFF.IsLoaded)
			{
			}
		}

		#region プロパティ
		/// <summary>
		/// With tableMax 6 and tableNum 3 this gives LIGHT_8_MOVE_3, and with tableMax 12 it gives
		/// LIGHT_16_MOVE_3. Once priorCompName is set it is used for every later call.
		/// </summary>
		string compName
		{
			get 
			{
				if(!string.IsNullOrEmpty(this.priorCompName))
				{
					return this.priorCompName;
				}
				return string.Format("LIGHT_{0}_MOVE_{1}"
									,tableMax <= 4 ? 4 : 
									 tableMax <= 8 ? 8 : 16
									,tableNum);
			} 
		}
		#endregion


		public void Dispose()
		{
			authController.Dispose();
		}


		/// <summary>
		/// 準備
		/// </summary>
		public void Prepare(int gameNum, int priority, DraveBex.AEScreens screen = DraveBex.AEScreens.User)
		{
			if(!DraveBex.FileSets.RESULT.RESULT_EFF.IsLoaded)
			{
				return;
			}

			this.tableNum = gameNum;

			// Clamped to the range 1 to tableMax: a gameNum of 0 becomes 1, and 10 becomes 8 when
			// tableMax is 8.
			if (this.tableNum < 1) { this.tableNum = 1; }
			if (this.tableNum > this.tableMax) { this.tableNum = this.tableMax; }


			var aeManager =  DraveBex.Impl.GetAEManager(screen);
			for(int i = 0; i < this.partsAuthParams.Length; ++i)
			{
				// All five params name the same composition; the parts are told apart by the index
				// strings "0" to "4" in Start and Update.
				this.partsAuthParams[i] = 
					new AuthParam(this.compName,								
								priority,
							    DraveBex.WrapMode.Once		,				//ループ
							    true,										// 始まったら進める
							    false);										// SEピッチの連続性
			}

			this.authController.setAuthParams (
				DraveBex.FileSets.RESULT.RESULT_EFF.FileSet,
				null,
				this.partsAuthParams,
				priority,													// priority
				aeManager,													// AuthScreenManager
				false,														// エフェクトのためタッチを受けない
				null);														// コールバックは設定しない

			this.authController.Start ();									// PUSLループしない演出の為Start

			// PUSHの音リクエストフラグをリセット
			for(int i = 0; i < this.seReqFlag.Length; ++i)
			{
				// Cleared so that each part plays its move sound again in this run.
				this.seReqFlag[i] = false;
			}
		}


		/// <summary>
		/// 直前のゲーム数を指定しない場合は使用する
		/// </summary>
		public void PrepareDirect(string in_comp_name, int priority, DraveBex.AEScreens screen = DraveBex.AEScreens.User)
		{
			// Stored so that compName returns this name from now on, both here and in later calls.
			this.priorCompName = in_comp_name;

			var aeManager =  DraveBex.Impl.GetAEManager(screen);
			for(int i = 0; i < this.partsAuthParams.Length; ++i)
			{
				this.partsAuthParams[i] = 
					new AuthParam(this.compName,								
								priority,
							    DraveBex.WrapMode.Once		,				//ループ
							    true,										// 始まったら進める
							    false);										// SEピッチの連続性
			}

			this.authController.setAuthParams (
				DraveBex.FileSets.RESULT.RESULT_EFF.FileSet,
				null,
				this.partsAuthParams,
				priority,													// priority
				aeManager,													// AuthScreenManager
				false,														// エフェクトのためタッチを受けない
				null);														// コールバックは設定しない

			this.authController.Start ();									// PUSLループしない演出の為Start

			// PUSHの音リクエストフラグをリセット
			for(int i = 0; i < this.seReqFlag.Length; ++i)
			{
				this.seReqFlag[i] = false;
			}
		}


		/// <summary>
		/// 開始
		/// </summary>
		public void Start()
		{
			if(!DraveBex.FileSets.RESULT.RESULT_EFF.IsLoaded)
			{
				return;
			}

			float delay = 0.0f;
			for(int i = 0; i < this.partsAuthParams.Length; ++i)
			{
				AEPlayer playr = this.authController.requestAuthParts(this.compName, i.ToString(), SnapMode.None);
	
				// A part that is not found is skipped without adding to the delay, so the parts
				// that are found stay evenly spaced.
				if(playr == null )
				{
					continue;
				}
				// A negative seek delays the part's start: the parts begin at about 0, 0.133,
				// 0.267, 0.4 and 0.533 seconds.
				playr.Seek(-delay);
				playr.Play();
				delay += delayVal;
			}
		}


		/// <summary>
		/// 更新
		/// </summary>
		public bool Update()
		{
			bool is_finish = true;
			for(int i = 0; i < this.partsAuthParams.Length; ++i)
			{
				AEPlayer playr = this.authController.getAuthPartsPlayer(this.compName, i.ToString());

				if( playr == null ) { continue; }

				// 振動アニメはゲーム数分再生し、ゲーム数の部分だけスタイル変更しているのでタイミングを見てSEだけ出す

				if(playr.currentTime >= 0.0f && !this.seReqFlag[i])
				{
					// ポイントの移動SE・タイミングや大きさはアニメの都合で固定
					SoundManager.requestSceneSE(Sound.SoundDefines.RESULT_SE_EFF_POINT_MOVE, SoundManager.SourceCategory.SE_2D, false, 0.0f);
					this.seReqFlag[i] = true;
				}


				// プレイが終了した奴は消してしまう
				if( playr.playState == DraveBex.PlayState.Playing )
				{
					is_finish = false;
				}
				else
				{
					this.authController.destroyAuthParts(this.compName,i.ToString());
				}
			}
			return is_finish;
		}

	}

}
