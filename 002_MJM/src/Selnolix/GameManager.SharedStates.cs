/*
 * Drives one round of the Selnolix mahjong game as a chain of coroutine states, along with small
 * helpers for animator triggers, sprites, asset bundles, shaders and touch input. Each state
 * coroutine records its state through setModeState, writes a trace line, does its work, then
 * queues the following state with setModeRequest, which picks the YakumanBonus, ParenChallenge or
 * normal handler from mGameMode. The states share the hand array mPais, where slot 13 holds the
 * drawn tile, along with mBalls, the reach flags, mShotEntry and the mSubFlowController that
 * nested coroutines run through. GameStateCheckInterrupt rebuilds the hand and scene from JanQAPI
 * recovery data and jumps to the matching state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Selnolix.Mahjong;
using Selnolix.Mahjong.Image;
using MJM.AssetBundleUtil;
using BribeVex;
using RENVOFEN.ZENROTOR.Casino.SelnoLix;
namespace Selnolix
{

    public partial class GameManager : SingletonMonoBehaviour<GameManager>
    {
		//---------------------------------------------------------------------------
        public bool SetAnimationTrigger( GameObject root, string pathformat, int trigger )
		{
            // The child count is read into i once, and j formats pathformat into a path relative
            // to root, so three children with "null_{0:D2}" look up null_00, null_01 and null_02.
            // Paths that are not found are skipped, and the method returns true in every case.
            for( int i = root.transform.childCount, j = 0; j < i; j++ )
            {
                // mNameBuilder is a shared builder, so it is cleared before each format; otherwise
                // the new index would be appended to the previous path.
                this.mNameBuilder.Length = 0;
				this.mNameBuilder.AppendFormat( pathformat, j );
                Transform child = root.transform.Find( this.mNameBuilder.ToString() );
                if( child != null )
                {
                    SetAnimatorParam player = child.GetComponent<SetAnimatorParam>();
                    // Attaches SetAnimatorParam on first use, so later calls on the same child
                    // reuse that component.
                    if( player == null )
                    {
                        player = child.gameObject.AddComponent<SetAnimatorParam>();
                    }
                    // All parameters and triggers are cleared before the new trigger is set, so no
                    // earlier trigger stays pending; a trigger of 0 only resets.
                    player.ResetParameter();
                    player.ResetTriggerAll( 1 );
                    if( trigger != 0 )
                    {
                        player.SetTrigger( trigger, 1 );
                    }
                }
            }
            return true;
        }
		//---------------------------------------------------------------------------
		//
		private byte[] ReadFile(string path)
		{           
            // If nothing is found at path, or the asset there is not a TextAsset, the cast gives
            // null and reading bytes on the next line throws.
            TextAsset asset = Resources.Load(path) as TextAsset;
            byte[] bytes = asset.bytes;	//byteに変換する      
            return bytes;
        }
		//---------------------------------------------------------------------------
		//
        private void SetImage(GameObject target, Sprite spr)
		{
            // Both this method and SetSprite assume the component is present; GetComponent returns
            // null otherwise and the assignment throws.
            var image = target.GetComponent<UnityEngine.UI.Image>();
            image.sprite = spr;
        }
		//---------------------------------------------------------------------------
		//
        private void SetSprite(GameObject target, Sprite spr)
		{
            var image = target.GetComponent<SpriteRenderer>();
            image.sprite = spr;
        }
		//---------------------------------------------------------------------------
		//
		private IEnumerator LoadAssetBundle( AssetBundlePath PathId )
		{
			int id = (int)PathId;
			// The bundle file name is the table entry for the enum's integer value plus the
			// platform suffix, joined to the local asset folder for the current target.
			string filename = AssetNames.mDatas[id].mPath + Functions.GetAssetBundleSuffix();
            string target_name = Functions.GetTargetName();
            string bundleUrl = string.Format("{0}/{1}", SelnolixAssetUtil.GetLocalAssetPath(target_name), filename);
            var request = AssetBundle.LoadFromFileAsync(bundleUrl);
            // Polls once per frame until the asynchronous load finishes, so callers must run this
            // as a coroutine.
            while( !request.isDone )
            {
                yield return null;
            }
			// A slot that already holds a bundle keeps it, so only the first bundle stored for an
			// id is used below and returned by GetAssetBundle.
			if( this.mAssetBundles[id] == null )
			{
				this.mAssetBundles[id] = request.assetBundle;
			}
            // Each material in the bundle is rebound to the runtime shader with the same name;
            // when Shader.Find returns null, the material keeps the shader it came with.
            var materials = this.mAssetBundles[id].LoadAllAssets<Material>();
            if( materials != null && 0 < materials.Length )
            {
                foreach( Material data in materials )
                {
                    Shader shader = Shader.Find( data.shader.name );
                    if( shader )
                    {
                        data.shader = shader;
                    }
                }
            }
		}
		//---------------------------------------------------------------------------
		//
		public AssetBundle GetAssetBundle( AssetBundlePath id )
		{
			// Returns whatever the slot holds, which is null for an id that LoadAssetBundle has
			// not filled.
			int loadid = (int)id;
			return this.mAssetBundles[loadid];
		}
		//---------------------------------------------------------------------------
		//
		private void ResetParticleShader( GameObject obj )
		{
            // Only direct children are visited; obj itself and deeper descendants are not touched.
            for( int i = 0; i < obj.transform.childCount; i++ )
            {
                GameObject child = obj.transform.GetChild( i ).gameObject;
                ParticleSystem system = child.GetComponent<ParticleSystem>();
                if( system != null )
                {
                    // Changing sharedMaterial affects every renderer that uses the same material,
                    // not just this particle system.
                    string name = system.GetComponent<Renderer>().sharedMaterial.shader.name;
                    Shader shader = Shader.Find( name );
                    if( shader != null )
                    {
                        system.GetComponent<Renderer>().sharedMaterial.shader = shader;
                    }
                }
            }
        }
		//---------------------------------------------------------------------------
		//
		public bool IsTouch()
		{
			// Acts as a debounce: after a touch is reported, calls return false until 0.5 seconds
			// of deltaTime have been subtracted. The countdown only moves when IsTouch is called,
			// so at 60 fps that takes about 30 calls, and a held finger reports true again roughly
			// every half second.
			if( 0.0f < this.mTouchTime )
			{
				this.mTouchTime -= (1.0f * Time.deltaTime);
				return false;
			}
			if( 0 < Input.touchCount )
			{
				this.mTouchTime = 0.5f;
				return true;
			}
			return false;
		}
        public void savePlayLog( SelnolixPlayLog log )
		{
		}

        public void cleatePlayLog()
		{
		}
		//---------------------------------------------------------------------------
		//
		private void setModeRequest( GameState state )
		{
			// A YakumanBonus request goes only to SetBonusRequest; other modes go to the
			// challenge or normal request.
			if( this.mGameMode == GameMode.YakumanBonus )
			{
				// 役満ボーナス
				this.SetBonusRequest( state );
			}
            else if( this.mGameMode == GameMode.ParenChallenge )
			{
				// パレンチャレンジ
				this.SetChallengeRequest( state );
			}
			else
			{
				// ノーマル
				this.SetNormalRequest( state );
			}
		}
		//---------------------------------------------------------------------------
		//
		private void setModeState( GameState state )
		{
			// As in setModeRequest, the YakumanBonus case runs only SetBonusState and skips the
			// challenge and normal states.
			if( this.mGameMode == GameMode.YakumanBonus )
			{
				// 役満ボーナス
				this.SetBonusState( state );
			}
            else if( this.mGameMode == GameMode.ParenChallenge )
			{
				// パレンチャレンジ
				this.SetChallengeState( state );
			}
			else
			{
				// ノーマル
				this.SetNormalState( state );
			}
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateBetRun( GameState state )
		{
			// ステートセット
			this.setModeState( state );
			// The trace line carries the enum name, for example "SelnoLix.GameState.BetRun"; every
			// state coroutine writes the same format.
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			// ここから動作
			this.SetExitButton( ExitButtonType.None );
			// Clears what the previous round left on screen, including telops, agari list, tile
			// buttons, shanten display and dora, before GameBetInit prepares the new bet.
			this.ResetEntryWithDestroy( EntryId.Telop_Down );
			this.ResetEntryWithDestroy( EntryId.Telop_Resign );
			this.ReleaseAgariList();
			this.SetPaiButton( PaiButtonType.End );
			this.SetSyantenCount( 99 );
			this.DraClose();
			this.GameBetInit();
			// 初期化
			this.mShotCount = 0;
			// A pending mode different from the current one goes to ModeChange without waiting for
			// the button; otherwise this waits until the main button flow has gone back to None.
			if( this.mGamaModeBetNext != this.mGameMode )
			{
				// モード変更
				this.setModeRequest( GameState.ModeChange );
			}
			else
			{
				// Checked once per frame; the round start is held back until the main button flow
				// has returned to None.
				while( this.mMainButtonType != MainButtonType.None )
				{
					yield return null;
				}
				// ゲーム開始
				this.setModeRequest( GameState.StartEffect );
			}
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateYakuCheck( GameState state )
		{
			// ステートセット
			this.setModeState( state );
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			// ShootCheck is the default, and the cases below overwrite it. For example, a win in
			// Normal mode with balls left keeps ShootCheck, while a win in any other mode goes to
			// AgariRun.
			GameState next = GameState.ShootCheck;
			if( this.mIsHuoLiao )
			{
				// 和了り
				if( 0 >= this.mBalls )
				{
					next = GameState.AgariRun;
				}
				// The reach turn counter advances on a win as well as on a forced reach discard.
				if( this.mIsReach )
				{
					this.mReachTurn++;
				}
				// ボーナスの場合はアガリに行かす
				if( this.mGameMode != GameMode.Normal )
				{
					next = GameState.AgariRun;
				}
				// ボタン使用不可
				this.SetMainButton( MainButtonType.None );
			}
			else
			{
				// 流局
				if( 0 >= this.mBalls )
				{
					// 流局で一旦終了
					next = GameState.RyukyokuRun;
				}
				else
				{
					// A tile in slot 13 means the drawn tile is still in the hand. Without reach,
					// a hand that is not tenpai ends as ryukyoku once balls are no more than the
					// minimum shanten: 2 balls at shanten 2 ends the round, while 3 balls
					// continues. With reach, the reach discard index is discarded automatically
					// and the flow goes to SuteRun.
					if( this.mPais[13].mPaiId != PaiId.BLANK_ID )
					{
						// 空打ち処理
						if( !this.mIsReach )
						{
							// 例外処理 
							// 残り球数以下に向聴数が下がった時に空打ちなので
							if( !JudgeHuoLiao.isTenpai() )
							{
								if( this.mBalls <= JudgeHuoLiao.minSyantenNum() )
								{
									next = GameState.RyukyokuRun;
								}
							}
						}
						// リーチ強制打牌処理
						else
						{
							// ボタン使用不可
							this.SetMainButton( MainButtonType.None );
							this.SetSuteHaiDirect( this.mReachSuteIndex );
							this.mReachTurn++;
							next = GameState.SuteRun;
						}
					}
					// The shanten effect only plays when the new minimum shanten is below both the
					// remaining balls and mShantenNum, and only for values 0 to 2. For example,
					// mShantenNum 3, new shanten 2 and 5 balls plays effect 2. mShantenNum is not
					// updated here.
					if( JudgeHuoLiao.minSyantenNum() < this.mBalls && JudgeHuoLiao.minSyantenNum() < this.mShantenNum )
					{
						int shanten = JudgeHuoLiao.minSyantenNum();
						if( shanten <= 2 )
						{
							this.SetShantenEffect( shanten );
						}
					}
				}
				// isSendRyukyoku keeps sendRyukyoku from being sent again until that flag is
				// cleared; isSendStart is cleared at the same time.
				if( next == GameState.RyukyokuRun )
				{
					JanQAPI api = GlobalSceneManager.GetJanQAPI();
					GameManager game = GameManager.Instance;
					if( game.isSendRyukyoku == false )
					{
						api.sendRyukyoku();
						game.isSendRyukyoku = true;
						game.isSendStart = false;
					}
				}
			}
			// 次へ
			setModeRequest( next );
			// Yields once after queuing the next state.
			yield return null;
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateShootWait( GameState state, GameState next )
		{
			// ステートセット
			this.setModeState( state );
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			// Records whether the agari navi was set up, so it is released only in that case after
			// the loop.
			bool navi = false;
			// The shot navi effect is instantiated under UnderCanvas and registered as
			// BT_shot_eff, so the loop below can reset and unload it by id.
			if( this.mIsShotNavi )
			{
				// 棒立ちナビ
				AssetBundle root = this.GetAssetBundle( AssetBundlePath.E000Common );
				this.InstantiatePrefab( root, DataLoadId.PushButtonEff, EntryId.UnderCanvas, true );
				this.SetEntry( EntryId.BT_shot_eff, "PushButtonEff/LayerMiddle", EntryId.UnderCanvas );
				this.SetAnimeTrigger( EntryId.BT_shot_eff, -899110164, true, true );
			}
			// Resign is offered only in Normal mode and only while not in reach.
			if( !this.mIsReach )
			{
				if( this.mGameMode == GameMode.Normal )
				{
					// 降参可
					this.SetResignButton( ResignButtonType.Resign );
				}
			}
			// 和了り牌ナビの更新
			navi = this.SetAgariNyukyuNavi( this.mPaiSuteIndex );
			// 打ち出しボタン使用可
			SetMainButton( MainButtonType.Shot );
			// On a retry the tile buttons are not re-enabled here; GameStateRetryRun sets
			// PaiButtonType.Shoot itself before returning to this state.
			if( !this.mShotRetry )
			{
                // 手牌選択可
                this.SetPaiButton( PaiButtonType.Shoot );
                // 一時的に牌を表示するための操作
                UpdatePaiImage(true, PaiGrafic.Normal);
			}
			// Waits one frame per pass until Shot is pushed or a confirmed resign breaks out of
			// the loop.
			while( this.mMainButtonPushType != MainButtonType.Shot )
			{
				if( this.mIsShotNavi )
				{
					// The navi effect is removed on the first button hold or resign press, and
					// clearing mIsShotNavi keeps this from running a second time.
					if( this.mMainButtonDown || this.mResignButtonPushType == ResignButtonType.Resign )
					{
						this.mIsShotNavi = false;
						this.ResetEntry( EntryId.BT_shot_eff, true );
						this.UnloadPrefab( DataLoadId.PushButtonEff );
					}
				}
				// 降参ボタン押下での動作
				if( this.mResignButtonPushType == ResignButtonType.Resign )
				{
					// 降参選択
					this.mSubFlowController = this.ResignSelect();
					while( this.SubFlowCoroutine() )
					{
						yield return null;
					}
					// After a confirmed resign, the give-up is sent, the next state becomes
					// TouryoRun, and the loop is left; any other answer returns to waiting for a
					// shot.
					if( this.mResignButtonSelect == ResignButtonType.ResignOk )
					{
						// はい
						this.mMainButtonPushType = MainButtonType.Shot;
						JanQAPI api = GlobalSceneManager.GetJanQAPI();
						api.sendGiveUp();
						GameManager game = GameManager.Instance;
						game.isSendStart = false;
						next = GameState.TouryoRun;
						break;
					}
				}
				yield return null;
			}
			// ボタン使用不可
			this.SetResignButton( ResignButtonType.Disable );
			// The agari navi is released only if SetAgariNyukyuNavi reported that it was set up.
			if( navi )
			{
				this.ReleaseAgariNyukyuNavi();
			}
			this.setModeRequest( next );
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateShootRun( GameState state, GameState next )
		{
			// ステートセット
			this.setModeState( state );
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );

			// さわらなかったときのタイムアウト
			BribeVex.CasinoAPI.CheckTimeout checkTimeout = new BribeVex.CasinoAPI.CheckTimeout();
			// selectShootのapi
			JanQAPI ins = GlobalSceneManager.GetJanQAPI();
			// A ball is deducted only when no recovery data is present; the count is then clamped
			// so it never drops below zero.
			if( ins.GetSpRecoverySelnoLix() == null )
			{
				this.mBalls -= 1;
			}
			if( 0 > this.mBalls )
			{
				this.mBalls = 0;
			}
			this.SetBallCount( this.mBalls );
			this.mShotCount++;

			// リーチのフラグ、エフェクト退避
			this.mIsReachOld = this.mIsReach;

			// ロード開始
			this.StartLoading();
			// 完全フリーズ対策
			while( ins.GetSpGameTsumo() == null )
			{
				// n秒たったらタイムアウト演出
				if( checkTimeout.IsTimeout() )
				{
					// ログアウト理由 O, 表示 O
					ins.MakeSpLogout(BribeVex.CasinoAPI.Logoutreason.LO_REASON_TIMEOUT);
				}
				yield return null;
			}
			// ロード終了
			this.ExitLoading();

			// リトライで消えているので無くても大丈夫だが
			// 安全面強化のためランダム処理の前に呼ぶように
			this.MakeShotEntry( this.mShotArea );
            // 結果作成
            this.MakeResult();
			// 玉を飛ばす演出取得
			this.mSubFlowController = this.BoradBallAnime( this.mShotEntry, this.mShotArea );
			while( this.SubFlowCoroutine() )
			{
				yield return null;
			}
			//　ニュウキュウがツモ牌と同じだった場合に数表示をするため削除処理を入れる
			{
				// The entry id is offset from NyukyuNumList01, so shot entry 1 maps to
				// NyukyuNumList01 and entry 3 to NyukyuNumList01 + 2. This relies on the list
				// entries being consecutive enum values.
				GameObject item = GetEntry( EntryId.NyukyuNumList01 + (this.mShotEntry - 1) );
				if( !item.activeSelf )
				{
					// 現在表示中のニュウキュウ牌をすべて削除してから立上
					SetNyukyuBlack( null );
				}
			}
			//自分のターン最後だったら
			if( ins.GetSpRecoverySelnoLix() != null &&
			    ins.IsRichi() )
			{
			    //立直待ち(黒字のニュウキュウ)を表示するように
				GameManager game = GameManager.Instance;
			    List<int> cost = game.GetMachiPaiList( 13 );
			    SetNyukyuBlack( cost.ToArray() );
			}

			// 次へ
			this.setModeRequest( next );
			// Recovery data is deleted after the next state is queued, so the checks above only
			// see it for this one shot.
			ins.DeleteSpRecoverySelnoLix();
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateBallEnter( GameState state )
		{
			// ステートセット
			this.setModeState( state );
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			// On a retry, the drawn slot is blanked and the flow goes straight to RetryRun without
			// any tsumo animation.
			if( this.mShotRetry )
			{
				// リトライ
				this.mPais[13].SetBlank();
				this.setModeRequest( GameState.RetryRun );
			}
			else
			{
				// Both triggers are fired one frame apart on the same entry, before the
				// result-specific trigger.
				this.SetAnimeTrigger( EntryId.Tumo_Effect, 876292912, true, true );
				yield return null;
				this.SetAnimeTrigger( EntryId.Tumo_Effect, -962217698, true, true );
				yield return null;
				// The tsumo animation is chosen in priority order: bonus first, then win, then
				// ryukyoku.
				if( this.mIsBonus )
				{
					// ボーナス
					this.SetTsumoHai( 13, -1551293056 );
					this.SetAnimeTrigger( EntryId.Tumo_Effect, -1551293056, true, true );
					this.SetAnimeTrigger( EntryId.Tumo_Telop, -1551293056, true, true );
				}
				else if( this.mIsHuoLiao )
				{
					// 和了
					// CAS-1304_アガリ演出及び、和了り牌ナビのリングをパレンココの役数で変化させる
					if( 1 < this.mAgariPaiCount )
					{
					    // パレンココ時
					    List<int> cost = new List<int>();
					    // cost holds the dora id and, in reach, the ura dora id; it is passed to
					    // checkYaku for every alternative tile.
					    cost.Add( (int)this.mDraPaiId.mPaiId );
					    if( this.mIsReach )
					    {
					        cost.Add( (int)this.mUraDraPaiId.mPaiId );
					    }
					    // The real drawn tile is saved here and put back in slot 13 once all
					    // alternatives have been tried.
					    PaiId temp = this.mPais[13].mPaiId;
					    int max_yaku = 0;
					    List<int[]> result_temp = new List<int[]>();
					    // Tries each of the 34 tile kinds that AgariPaiList marks as winning for
					    // the current discard index, skipping the tile actually drawn, by placing
					    // it in slot 13.
					    for( int index = 0; index < 34; index++ )
					    {
					        JanQAPI api = GlobalSceneManager.GetJanQAPI();
					        if( this.AgariPaiList[this.mPaiSuteIndex] == null )
					        {
					            continue;
					        }
					        if( this.AgariPaiList[this.mPaiSuteIndex][index] == false ||
					            (int)temp == index )
					        {
					            continue;
					        }
					        this.mPais[13].Set( index );
					        // paiList[0] holds the tile kind, paiList[1] the yaku count and
					        // paiList[2] the score.
					        int[] paiList = new int[3];
					        paiList[0] = index;
					        paiList[1] = 0;
					        AgariPattern pattern;
					        int[] flag = JudgeYaku.checkYaku( this.mYakuDatas, this.mPais, cost.ToArray(), false, out pattern, PaiId.TON, PaiId.TON );
					        for( int index2 = 0; index2 < this.mYakuDatas.mDatas.Length; index2++ )
					        {
					            // The yaku flags are a bit set in 32-bit words: yaku index 37 is
					            // checked in word 1, bit 5.
					            if( (flag[index2 / 32] & (1 << index2 % 32)) != 0 )
                                {
					                YakuData yakuData = this.mYakuDatas.mDatas[index2];
					                // A yakuman among an alternative's yaku sets max_yaku to -1
					                // and stops counting that tile's yaku. The outer loop
					                // continues, and the check below can still raise max_yaku to 1
					                // or 2.
					                if( yakuData.mYakuman == true )
					                {
					                    max_yaku = -1;
					                    break;
					                }
					                paiList[1]++;
					            }
					        }
					        // The tile's score is taken from JudgeYaku.getMaxPoint(); reach,
					        // double reach and ippatsu then add one yaku each, plus whatever
					        // setFlag returns.
					        paiList[2] = JudgeYaku.getMaxPoint();
					        if( this.mIsReach )
					        {
					            if( this.mIsDoubleReach )
					            {
					                paiList[1]++;
					                paiList[2] += JudgeYaku.setFlag( this.mYakuDatas, flag, YAKU.DOUBLEREACH );
					            }
					            else
					            {
					                paiList[1]++;
					                paiList[2] += JudgeYaku.setFlag( this.mYakuDatas, flag, YAKU.REACH );
					            }
					            bool ippatuFlag = api.IsIppatsu();
					            if( ippatuFlag )
					            {
					                paiList[1]++;
					                paiList[2] += JudgeYaku.setFlag( this.mYakuDatas, flag, YAKU.IPPATSU );
					            }
					        }
					        result_temp.Add( paiList );
					    }
					    //
					    this.mPais[13].Set( temp );
					    // orderby
					    var res = result_temp.OrderBy( x => x[2] );
					    int[][] paiLis = res.ToArray();
					    // If the weakest alternative scores below mResultHan, max_yaku becomes 1.
					    // If that alternative also has at least two yaku fewer than mYakuLists, it
					    // becomes 2. For example, 1 yaku against 3 listed gives 2, and the three
					    // branches below map 2, 1 and anything else to their animations.
					    if( paiLis[0][2] < this.mResultHan )
					    {
					        max_yaku = 1;
					        if( ( paiLis[0][1] + 2 ) <= this.mYakuLists.Count )
					        {
					            max_yaku = 2;
					        }
					    }
					    //
					    if( max_yaku == 2 )
					    {
					        this.SetTsumoHai( 13, -728885994 );
					        this.SetAnimeTrigger( EntryId.Tumo_Effect, -728885994, true, true );
					        this.SetAnimeTrigger( EntryId.Tumo_Telop, -728885994, true, true );
					    }
					    else if( max_yaku == 1 )
					    {
					        this.SetTsumoHai( 13, 1256882357 );
					        this.SetAnimeTrigger( EntryId.Tumo_Effect, 1256882357, true, true );
					        this.SetAnimeTrigger( EntryId.Tumo_Telop, 1256882357, true, true );
					    }
					    else
					    {
					        this.SetTsumoHai( 13, 1038987299 );
					        this.SetAnimeTrigger( EntryId.Tumo_Effect, 1038987299, true, true );
					        this.SetAnimeTrigger( EntryId.Tumo_Telop, 1038987299, true, true );
					    }
					}
				    else
				    {
						// A single winning tile uses the same animation as the lowest case above.
						this.SetTsumoHai( 13, 1038987299 );
						this.SetAnimeTrigger( EntryId.Tumo_Effect, 1038987299, true, true );
						this.SetAnimeTrigger( EntryId.Tumo_Telop, 1038987299, true, true );
				    }
				}
				else
				{
					// 流局
					this.SetTsumoHai( 13, -1528503911 );
					this.SetAnimeTrigger( EntryId.Tumo_Effect, -1528503911, true, true );
					this.SetAnimeTrigger( EntryId.Tumo_Telop, -1528503911, true, true );
				}

				// Tile buttons are held in Wait while the ball-in animation plays.
				this.SetPaiButton( PaiButtonType.Wait );
				this.mSubFlowController = this.BoradBallInAnime( this.mShotEntry, 0.0f );
				while( this.SubFlowCoroutine() )
				{
					yield return null;
				}
				// Both the effect and the telop must reach the same animator state on layer 0
				// before the telop gets its next trigger.
				while( !this.IsAnimeState( EntryId.Tumo_Effect, 82405110, 0 ) )
				{
					yield return null;
				}
				while( !this.IsAnimeState( EntryId.Tumo_Telop, 82405110, 0 ) )
				{
					yield return null;
				}
				this.SetAnimeTrigger( EntryId.Tumo_Telop, 876292912, true, true );
				// ドラ発動演出
				if( this.mPais[13].mPaiId == this.mDraPaiId.mPaiId )
				{
					AssetBundle commonAsset = this.GetAssetBundle( AssetBundlePath.E000Common );
					this.mDoraEffectObj = this.InstantiatePrefab( commonAsset, DataLoadId.DoraEff, EntryId.Tehai_Effect, true );
					this.SetEntry( EntryId.Tehai_Effect_End, "DoraEff", EntryId.Tehai_Effect );
					while( !this.IsAnimeStateEnd( EntryId.Tehai_Effect_End, 1805770704, 0 ) )
					{
						yield return null;
					}
					this.ResetEntry( EntryId.Tehai_Effect_End, true );
					if( this.mDoraEffectObj != null )
					{
						GameObject.Destroy( this.mDoraEffectObj );
						this.mDoraEffectObj = null;
					}
				}
				this.SetPaiButton( PaiButtonType.None );
				// Counts all 14 slots, slot 13 included. Three matching tiles in slots 0 to 12
				// plus the same drawn tile give 4, which triggers the plus-ball display.
				int pCount = 0;
				foreach( Pai index in this.mPais )
				{
					if( index.mPaiId == this.mPais[13].mPaiId )
						pCount++;
				}
				if( pCount == 4 )
				{
					this.SetPlusBallPai( this.mPais[13].mPaiId );
					AssetBundle commonAsset = this.GetAssetBundle( AssetBundlePath.E000Common );
					GameObject obj = this.InstantiatePrefab( commonAsset, DataLoadId.PlusBall, EntryId.UnderCanvas, true );
					// プラス表示for文
					for( int i = 0; i < 14; i++ )
					{
						if( this.mPais[i].mPaiId == this.mPais[13].mPaiId )
						{
							// Each matching slot i turns on the prefab child "null_" with
							// two-digit i, for example slot 7 turns on "null_07".
							Transform null_01 = obj.transform.Find( "null_" + i.ToString( "D2" ) );
							null_01.gameObject.SetActive( true );
						}
					}
					this.SetEntry( EntryId.Ball_Plus, "PlusBall", EntryId.UnderCanvas );
					this.SetAnimeTrigger( EntryId.Ball_Plus, -899110164, true, true );
					yield return null;
					// Waits as long as Ball_Plus stays in this state, not until it reaches it.
					while( this.IsAnimeState( EntryId.Ball_Plus, 1825256490, 0 ) )
					{
						yield return null;
					}
					// 残弾取得
					JanQAPI ins = GlobalSceneManager.GetJanQAPI();
					JanQAPI.spGameTsumo gameTshmo = ins.GetSpGameTsumo();
					// The ball count after the bonus is taken from the server's tsumo data rather
					// than computed here.
					this.mBalls = gameTshmo.zandan;
					// 玉数表示
					this.SetBallCount( this.mBalls );
					yield return null;
					this.ResetEntryWithDestroy( EntryId.Ball_Plus );
					this.SetPlusBallPai( PaiId.BLANK_ID );
				}
				// リーチしていない場合
				if( !this.mIsReach )
				{
					int shanten = JudgeHuoLiao.minSyantenNum();
					// 上がりフラグのビルド
					this.mShantenUPList.Clear();
					foreach( Pai pai in this.mPais )
					{
						if( !this.mShantenUPList.ContainsKey( (int)pai.mPaiId ) )
						{
							List<int> list = this.CreatePaiBlack( shanten, pai.mIndex );
							this.mShantenUPList[(int)pai.mPaiId] = list;
						}
					}
				}
				this.setModeRequest( GameState.YakuCheck );
			}
            yield break;
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateRetryRun( GameState state, GameState next )
		{
			// ステートセット
			this.setModeState( state );
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			this.SetMainButton( MainButtonType.None );
			// 演出含めて自分で入れない
			this.mBalls += 1;
			if( this.mBalls > this.mMaxBalls )
			{
				this.mBalls = this.mMaxBalls;
			}
			this.SetBallCount( this.mBalls );
			// リトライのログ
			SelnolixPlayLog play_log = new SelnolixPlayLog(
				(int)this.mGameMode, 
				-1, 									// 文脈が不明のため適当なものを入れるしかない
				this.mPais,
				this.mBalls, 
				-1, 									// 文脈が不明のため適当なものを入れるしかない
				(int)this.mDraPaiId.mPaiId,
				(int)this.mUraDraPaiId.mPaiId,
				this.mShotArea,
				1000 + ( this.mShotEntry - 1 ),
				(int)this.mSutePaiId.mPaiId,
				this.mIsReach  == true ? 1 : 0,
				0,
				0,
				0
			);
			// The log is passed to savePlayLog before the retry telop runs.
			this.savePlayLog( play_log );
			this.mSubFlowController =  this.BoardTelopRetry();
			while( this.SubFlowCoroutine() )
			{
				yield return null;
			}
			this.SetPaiButton( PaiButtonType.Shoot );
			this.setModeRequest( next );
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateMP( GameState state, GameState next )
		{
			// ステートセット
			this.setModeState( state );
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			this.CheckUserButtton();
			// A blank slot 13 means no tile has been drawn, so the player is sent to ShootWait
			// with the black nyukyu tiles, and the agari list is built when tenpai. Otherwise the
			// automatic tsumo path goes directly to next.
			if( this.mPais[13].mPaiId == PaiId.BLANK_ID )
			{
				int shanten = JudgeHuoLiao.minSyantenNum();
				List<int> telop = this.CreatePaiBlack( shanten, 13 );
				this.SetNyukyuBlack( telop.ToArray() );
				if( JudgeHuoLiao.isTenpai() )
				{
					this.makeAgariPaiList();
					// 和了り牌選択不可
					this.mPaiSuteIndex = 13;
				}
				// ボタン使用不可
				this.SetResignButton( ResignButtonType.Disable );
				// リーチしてなければリーチボタン押せなくする処理追加
				if( !this.mIsReach )
				{
					// Outside reach, the reach button is switched off before ShootWait.
					this.SetReachButton( ReachButtonType.None );
				}
				this.setModeRequest( GameState.ShootWait );
			}
			else
			{
				// オートツモは自動で行く
				this.setModeRequest( next );
				yield return null;
			}
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateModeChange_YakumanBonus( GameState state )
		{
			// The mode-change states do not call setModeState. Each one plays a stage-change
			// prefab under Board_Bg, swaps the board partway through, waits for the animation end
			// unless mEffectSkip is set, records the requested mode, then loads that mode with
			// BetWait as its first state.
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			// アクション無しで次へ
			this.mFirstMode = true;
			this.InstantiatePrefab( this.GetAssetBundle( AssetBundlePath.E030Bonus ), DataLoadId.StageChange_Bonus, EntryId.Board_Bg, true );
			this.SetEntry( EntryId.Stage_Change, "StageChange_Bonus", EntryId.Board_Bg );
			this.SetAnimeTrigger( EntryId.Stage_Change, -1674441366, true, true );
			yield return null;
			while( !this.IsAnimeStateEnd( EntryId.Stage_Change, -1892690500, 0 ) && !this.mEffectSkip )
			{
				yield return null;
			}
			this.SetAnimeTrigger( EntryId.Stage_Change, -2119750791, true, true );
			this.BoardChange( GameMode.YakumanBonus );
			yield return null;
			// Only the bonus and challenge transitions show a counter effect, and only they wait
			// for the jingle to finish.
			this.SetBonusCountEffect( this.mBonusCount );
			yield return null;
			while( !this.IsAnimeStateEnd( EntryId.Stage_Change, -301711040, 0 ) && !this.mEffectSkip )
			{
				yield return null;
			}
			while( this.isJingle() && !this.mEffectSkip )
			{
				// ジングル終わらせてから次へ
				yield return null;
			}
			this.ResetEntry( EntryId.Stage_Change, true );
			this.UnloadPrefab( DataLoadId.StageChange_Bonus );
			this.mGameModeRequest = GameMode.YakumanBonus;
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.RequestGameMode.{0}", this.mGameModeRequest ) );
			// The mode load runs as a nested coroutine pumped through SubFlowCoroutine, so this
			// state lasts until loading is done.
			this.mSubFlowController = this.GameBonusLoad( GameState.BetWait );
			while( this.SubFlowCoroutine() )
			{
				yield return null;
			}
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateModeChange_Normal( GameState state )
		{
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			// アクション無しで次へ
			this.mFirstMode = true;
			// Same sequence as the bonus transition, with the Normal bundle, prefab and end
			// states, and without a counter or jingle wait.
			this.InstantiatePrefab( this.GetAssetBundle( AssetBundlePath.E010Normal ), DataLoadId.StageChange_Normal, EntryId.Board_Bg, true );
			this.SetEntry( EntryId.Stage_Change, "StageChange_Normal", EntryId.Board_Bg );
			this.SetAnimeTrigger( EntryId.Stage_Change, -1674441366, true, true );
			yield return null;
			while( !this.IsAnimeStateEnd( EntryId.Stage_Change, 2073613254, 0 ) && !this.mEffectSkip )
			{
				yield return null;
			}
			this.SetAnimeTrigger( EntryId.Stage_Change, -2119750791, true, true );
			this.BoardChange( GameMode.Normal );
			yield return null;
			while( !this.IsAnimeStateEnd( EntryId.Stage_Change, 1579183716, 0 ) && !this.mEffectSkip )
			{
				yield return null;
			}
			this.ResetEntry( EntryId.Stage_Change, true );
			this.UnloadPrefab( DataLoadId.StageChange_Normal );
			this.mGameModeRequest = GameMode.Normal;
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.RequestGameMode.{0}", this.mGameModeRequest ) );
			this.mSubFlowController = this.GameNormalLoad( GameState.BetWait );
			while( this.SubFlowCoroutine() )
			{
				yield return null;
			}
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateModeChange_ParenChallenge( GameState state )
		{
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.GameState.{0}", state ) );
			// アクション無しで次へ
			this.mFirstMode = true;
			// Same sequence as the bonus transition, using the challenge bundle and mParenCount
			// for the counter effect.
			this.InstantiatePrefab( this.GetAssetBundle( AssetBundlePath.E020Challenge ), DataLoadId.StageChange_Challenge, EntryId.Board_Bg, true );
			this.SetEntry( EntryId.Stage_Change, "StageChange_Challenge", EntryId.Board_Bg );
			this.SetAnimeTrigger( EntryId.Stage_Change, -1674441366, true, true );
			yield return null;
			while( !this.IsAnimeStateEnd( EntryId.Stage_Change, 265590050, 0 ) && !this.mEffectSkip )
			{
				yield return null;
			}
			this.SetAnimeTrigger( EntryId.Stage_Change, -2119750791, true, true );
			this.BoardChange( GameMode.ParenChallenge );
			yield return null;
			this.SetParenCountEffect( this.mParenCount );
			while( !this.IsAnimeStateEnd( EntryId.Stage_Change, -114097085, 0 ) && !this.mEffectSkip )
			{
				yield return null;
			}
			while( this.isJingle() && !this.mEffectSkip )
			{
				// ジングル終わらせてから次へ
				yield return null;
			}
			this.ResetEntry( EntryId.Stage_Change, true );
			this.UnloadPrefab( DataLoadId.StageChange_Challenge );
			this.mGameModeRequest = GameMode.ParenChallenge;
			Global.GlobalSequenceRecorder.write( string.Format( "SelnoLix.RequestGameMode.{0}", this.mGameModeRequest ) );
			this.mSubFlowController = this.GameChallengeLoad( GameState.BetWait );
			while( this.SubFlowCoroutine() )
			{
				yield return null;
			}
		}
		//---------------------------------------------------------------------------
		//
		private IEnumerator GameStateCheckInterrupt()
		{
			// For any scene past BetWait the hand is redrawn, and in ShootWait the drawn slot is
			// blanked first. The hand is sorted by tile id and the win flag is recomputed from the
			// restored tiles.
			if( this.mGameScene != GameScene.BetWait )
			{
				if( this.mGameScene == GameScene.ShootWait )
				{
					this.mPais[13].SetBlank();
				}
				// 手牌
				this.mPais = this.mPais.OrderBy( n => (int)n.mPaiId ).ToArray();
				GameObject tehai = this.GetEntry( EntryId.Tehai );
				PaiImage image = this.mPaiImages[0];
				image.SetImages( tehai, "null_{0:D2}/Tehai", this.mPais, "Zugara_XX" );
				// 待機アニメ
				this.SetAnimeTrigger( EntryId.UI_Right, 1125105900, true, true );
				this.mIsHuoLiao = JudgeHuoLiao.isHuoLiao( this.mPais );
			}
			yield return null;

			JanQAPI ins = GlobalSceneManager.GetJanQAPI();
			// Recovery data clears mFirstMode, so the resumed round is not treated as the first
			// after a mode change.
			if(ins.GetSpRecoverySelnoLix() != null)
			{
				this.mFirstMode = false;
			}

			switch( this.mGameScene )
			{
			case GameScene.SuteWait:
				// Server tile ids are one-based and are converted by subtracting 1, so server id 1
				// becomes PaiId value 0.
				JanQAPI.spGameTsumo gameTsumo = ins.GetSpGameTsumo();
				// In reach, the hand is rebuilt from 13 server tiles plus the drawn tile, and
				// reach is forced so play resumes at the discard.
				if(gameTsumo.richi == true)
				{
					//リーチ中だったら強制的にリーチさせて捨て牌からリスタートさせる
					//まず制作用データを作る
					Api.Container.HaipaiData tehaiObjcect = new Api.Container.HaipaiData();
					tehaiObjcect.pai_ids = new int[14];
					for(int n=0; n<13; n++)
					{
						tehaiObjcect.pai_ids[n] = gameTsumo.tehai[n]-1;
					}
					tehaiObjcect.pai_ids[13] = gameTsumo.pai-1;
					tehaiObjcect.dora_id = gameTsumo.omo_dora-1;
					tehaiObjcect.ura_dora_id = gameTsumo.ura_dora-1;
					this.SetHaipai( tehaiObjcect );
					this.mIsHuoLiao = JudgeHuoLiao.isHuoLiao( this.mPais );
					this.makeAgariPaiList();
					this.ForcedReach();
					this.mIsReach = true;
				}
				// 表ドラ
				this.DraOpen(EntryId.WS_dora, (PaiId)(gameTsumo.omo_dora-1), PaiGrafic.Normal);
				// 復帰中は復帰データから打ち出し位置を決める
				if( ins.GetSpRecoverySelnoLix() != null )
				{
					// During recovery, the shot area is derived from the recovered drawn tile.
					PaiId hai = (PaiId)(gameTsumo.pai-1);
					this.mShotArea = this.GetRecoveryArea(hai); // 赤5なのかどうかが開かないので牌IDを変換して送る
				}
				this.setModeRequest( GameState.ShootRun );
				break;
			case GameScene.ShootWait:
				// A hand interrupted while waiting to shoot resumes at BetRun, with the discard
				// index reset to the drawn slot and the agari list rebuilt.
				this.setModeRequest( GameState.BetRun );
				this.mPaiSuteIndex = 13;
				this.makeAgariPaiList();
				break;
			case GameScene.Result:
				// The server's result hand overwrites the first entries of mPais, and on tenhou
				// slot 13 takes the drawn tile from the common response.
				List<int> resultTehai = ins.GetResultTehai();
				for(int i=0; i<resultTehai.Count; i++)
				{
					this.mPais[i].mPaiId = (PaiId)(resultTehai[i]-1); 
				}
				spGsCmnRes common = ins.GetSpCommonObject();
				if(common.status.tenhou)
				{
					this.mPais[13].mPaiId = (PaiId)(common.tsumo.pai-1);
				}

				// 表示ドラ
				this.mDraPaiId.Set((PaiId)(ins.GetResultOmoDora()-1));
				// 裏ドラ
				this.mUraDraPaiId.Set((PaiId)(ins.GetResultUraDora()-1));

				// ドラ表示
				this.DraOpen( EntryId.WS_dora, this.mDraPaiId.mPaiId, PaiGrafic.Normal);
				this.UpdatePaiImage(false, PaiGrafic.Normal);
				// 結果作成
				this.MakeResult();
				// isSendAgari is set before AgariRun is requested, and the recovery data is then
				// deleted.
				this.isSendAgari = true;

				ins.DeleteSpRecoverySelnoLix();

				// リザルトへのフラグが立ってたらリザルトへ飛びたい
				this.setModeRequest( GameState.AgariRun );
				break;
			case GameScene.Ryukyoku:
				// リザルトへのフラグが立ってたらリザルトへ飛びたい
				this.setModeRequest( GameState.RyukyokuRun );
				// The ryukyoku case and the default case both clear recovery data after queuing
				// their state.
				ins.DeleteSpRecoverySelnoLix();
				break;
			default:
				this.setModeRequest( GameState.BetWait );
				ins.DeleteSpRecoverySelnoLix();
				break;
			}

            yield break;
		}
		//---------------------------------------------------------------------------
	}
}
