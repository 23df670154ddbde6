/*
 * Runs one time-to-spin slot table. The constructor starts a coroutine that waits for base setup,
 * then builds the title, help button, bet, info text, symbol textures and every reel. It then
 * either resumes the sequence named by the server's recovery mode or starts in attract. Update
 * does nothing until that coroutine sets m_is_initialized; after that, each frame drives the
 * current sub-sequence and swaps in the one it names as next. ReelDisp owns the reels, and this
 * class owns the rendered symbol textures; Dispose releases both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prj;
using CasinoDisp;
using DraveBex;
using FileSets = DraveBex.FileSets;

namespace CasinoDisp.Slot
{
	public class Slot_TimeToSpin
		:SlotDispBase
	{
		/// <summary>
		/// Set only when initTask finishes on either path. It gates Update, so no sequence runs
		/// before the reels and status exist.
		/// </summary>
		bool m_is_initialized = false;

		/// <summary>
		/// Holds every texture rendered in createReelSymbols so Dispose can destroy them.
		/// m_symbol_dic maps each SymbolID to the same textures, with BLANK mapped to null.
		/// </summary>
		List<Texture> m_tex_list;
		Dictionary<SlotDefines.SymbolID, Texture> m_symbol_dic;

		ReelDisp m_reel_disp;

		SlotSubSequenceBase m_current_sequence;

		/// <summary>
		/// Kept so Dispose can stop an initialization that is still running. The normal path sets
		/// it to null when it ends.
		/// </summary>
		Coroutine m_init_task;


		public Slot_TimeToSpin(
			CasinoCommonDisp casinoCommonDisp,
			Defines.CasinoPlayerStatus playerStatus,
			SlotConfig slotConfig,
			System.Action gameExitAction,
			System.Action gameTimeoutAction,
			System.Action<Defines.CasinoPlayerStatus>sessionDataUpdateAction
		)
			:base(
				casinoCommonDisp,
				playerStatus,
				slotConfig.Rule,
				gameExitAction,
				gameTimeoutAction,
				sessionDataUpdateAction
			)
		{
			m_init_task = CoroutineBeh.StartCoroutine( initTask( playerStatus, slotConfig ) );
			
		}

		public ReelDisp Reel{
			get{ return m_reel_disp; }
		}


		/// <summary>
		/// Builds the resting main-mode result used before any spin. Symbols come from each main
		/// reel's info, stops come from Functions.CreateDefaultReelResult, and fundage and win
		/// count come from the player status, with no joker result.
		/// </summary>
		SpinResult_MainMode CreateDefaultMainResult( Defines.CasinoPlayerStatus plStat )
		{
			var list = new List< List<SlotDefines.SymbolID> >();
			foreach( var reel in m_reel_disp.MainGameReelList){
				list.Add( reel.ReelInfo.SymbolList );
			}
			var rec = Functions.CreateDefaultReelResult( list);

			return new SpinResult_MainMode( rec, SlotDefines.JokerResult.NONE, plStat.CurrentFundage, plStat.WinNum, false, 0 );
		}

		System.Collections.IEnumerator initTask( Defines.CasinoPlayerStatus playerStatus, SlotConfig slotConfig )
		{
			//すべてのセットアップの完了するまで待機
			while(!IsInitTaskEnd){
				yield return new WaitForEndOfFrame();
			}
			
		//すべてのセットアップの完了するまで待機
			//そこにあるUIから先に生成すると、ボタンが透過してしまう（オブジェクトの順序が最前面にならない）ので、先にすべてのセットアップが終了するまで待機
			{
				// A rule outside the four time-to-spin variants gets no title, but still gets the
				// help button.
				if( slotConfig.Rule == MJM.Casino.SlotRule.TimeToSpinDouble ){
					CommonDisp.CreateTitle( "TIME_TO_SPIN_D" );
				}else if( slotConfig.Rule == MJM.Casino.SlotRule.TimeToSpinWild ){
					CommonDisp.CreateTitle( "TIME_TO_SPIN_W" );
				}else if( slotConfig.Rule == MJM.Casino.SlotRule.TimeToSpinRush ){
					CommonDisp.CreateTitle( "TIME_TO_SPIN_R" );
				}else if( slotConfig.Rule == MJM.Casino.SlotRule.TimeToSpinExtreme ){
					CommonDisp.CreateTitle( "TIME_TO_SPIN_E" );
				}
				CommonDisp.CreateHelpButton();
			}

			SetBetNum( slotConfig.Bet.BaseBet );

			//下部に出す文字列
			{
				// If the player or the text layer is missing, the info text is skipped without
				// error. Otherwise the layer's "100000" is replaced with WinLimit, so a limit of
				// 50000 shows 50000.
				var info_text_player = AEItemCreator.CreateAEPlayar( FileSets.CASINO.CASINO_SLOT.CompList.TEXT_WINUP100000CHIPS, AEScreens.User );
				if( info_text_player != null ){
					var text_layer = info_text_player.FindTextLayer("WINUPTO__TEXT");
					if( text_layer != null ){
						text_layer.Text = text_layer.Text.Replace( "100000", slotConfig.Bet.WinLimit.ToString() );
					}
					ReplaceSubMessage ( info_text_player, DraveBex.WrapMode.Loop );
				}
			}

			/*
			 * Reel の作成
			 * ↑はUIがリールより後に作成したほうがいいのですが、現状の処理の順序ですとどうしても最前面にリールの絵柄が出てしまうので、先に作ることにします。
			 */
			{
				// Symbol textures must exist first, because createReel passes m_symbol_dic to
				// every SingleReel.
				createReelSymbols( slotConfig.Rule );
				var reelParam = slotConfig.Reel;
				var mainGameReelList = new List<SingleReel>();
				foreach( var reelMat in reelParam.MainReel ){
					mainGameReelList.Add( createReel( reelMat ) );
				}
				var freeSpinReelList = new List<SingleReel>();
				foreach( var reelMat in reelParam.FreeSpinReel ){
					freeSpinReelList.Add( createReel( reelMat ) );
				}
				// Dealer reel from index 0 and player reels from indexes 1 to 3, so DoubleUpReel
				// needs at least four lists.
				var doubleUpDealerReel = createReel( reelParam.DoubleUpReel[0] );
				var doubleUpPlayerReelList = new List<SingleReel>{
					createReel( reelParam.DoubleUpReel[1] ),
					createReel( reelParam.DoubleUpReel[2] ),
					createReel( reelParam.DoubleUpReel[3]),
				};

				m_reel_disp = new ReelDisp(
					mainGameReelList,
					freeSpinReelList,
					doubleUpDealerReel,
					doubleUpPlayerReelList
					);
			}


			// The status starts at sequence NONE and is handed to whichever sequence starts next.
			var generalStatus = new TTS_GeneralStatus(
				slotConfig,
				playerStatus,
				m_reel_disp,
				TTS_GeneralStatus.SlotSequence.NONE);



			//サーバーからのセッション状態の復帰
			var casinoAPI = GlobalSceneManager.GetCasinoAPI();
			{
				var spRecoveryMode = casinoAPI.GetSpRecoveryMode();
				// A null recovery object counts as no recovery. Any other mode starts its matching
				// sequence and ends initialization here, so the avatar level and fundage writes
				// below are not reached on this path.
				if( spRecoveryMode != null && (BribeVex.CasinoAPI.RecoveryMode)spRecoveryMode.mode != BribeVex.CasinoAPI.RecoveryMode.None ){
					
					switch( (BribeVex.CasinoAPI.RecoveryMode)spRecoveryMode.mode ){
					case BribeVex.CasinoAPI.RecoveryMode.MainGame:
						moveToNextSequence( new TTS_Main( this, generalStatus ) );
						break;
					case BribeVex.CasinoAPI.RecoveryMode.Attract:
						// Attract recovery sets LatestResult_MainMode before TTS_Attract is
						// created, just as the normal start below does.
						generalStatus.LatestResult_MainMode = CreateDefaultMainResult( playerStatus );
						moveToNextSequence( new TTS_Attract( this, generalStatus ) );
						break;
					case BribeVex.CasinoAPI.RecoveryMode.FreeSpin:
						moveToNextSequence( new TTS_FreeSpin( this, generalStatus ) );
						break;
					case BribeVex.CasinoAPI.RecoveryMode.DoubleDealer:
					// Both double-up recovery modes resume in the same TTS_DoubleUp sequence.
					case BribeVex.CasinoAPI.RecoveryMode.DoubleResult:
						moveToNextSequence( new TTS_DoubleUp( this, generalStatus ) );
						break;
					// None takes the normal attract start below, so this case is not reached.
					case BribeVex.CasinoAPI.RecoveryMode.None:
						break;
					}
					m_is_initialized = true;
					yield break;
				}
			}


			
			CommonDisp.ChangeAvatarCasinoLevel( playerStatus.CasinoLevel );
			CommonDisp.OverwriteFundage( playerStatus.CurrentFundage );

			// Must be set before TTS_Attract is built, because moveToNextSequence calls its
			// OnEntry and Update immediately.
			generalStatus.LatestResult_MainMode = CreateDefaultMainResult( playerStatus );
			moveToNextSequence( new TTS_Attract( this, generalStatus ) );

			m_is_initialized = true;
			m_init_task = null;
		}


		SingleReel createReel( List<SlotDefines.SymbolID> in_list )
		{
			// Every new reel shares m_symbol_dic and starts with its symbols hidden.
			return new SingleReel( new SingleReelInfo( in_list), m_symbol_dic ){ IsSymbolsVisible = false };
		}

		/// <summary>
		/// Groups every reel of the table, so TurnOff and Dispose reach the main, free-spin, dealer
		/// and player reels together.
		/// </summary>
		public class ReelDisp
			:System.IDisposable
		{
			public readonly List<SingleReel> MainGameReelList;
			public readonly List<SingleReel> FreeSpinReelList;
			public readonly SingleReel DoubleUpDealerReel;
			public readonly List<SingleReel> DoubleUpPlayerReelList;

			public ReelDisp(
				List<SingleReel> mainGameReelList,
				List<SingleReel> freeSpinReelList,
				SingleReel doubleUpDealerReel,
				List<SingleReel> doubleUpPlayerReelList )
			{
				MainGameReelList = mainGameReelList;
				FreeSpinReelList = freeSpinReelList;
				DoubleUpDealerReel = doubleUpDealerReel;
				DoubleUpPlayerReelList = doubleUpPlayerReelList;
			}

			public void TurnOff()
			{
				foreach( var r in MainGameReelList){ r.TurnOff(); }
				foreach( var r in FreeSpinReelList){ r.TurnOff(); }
				DoubleUpDealerReel.TurnOff();
				foreach( var r in DoubleUpPlayerReelList){ r.TurnOff(); }
			}

			public void Dispose()
			{
				// Disposes each non-null reel across all four groups.
				foreach( var r in MainGameReelList){ if( r != null ){ r.Dispose(); } }
				foreach( var r in FreeSpinReelList){ if( r != null ){ r.Dispose(); } }
				if( DoubleUpDealerReel != null ){ DoubleUpDealerReel.Dispose(); }
				foreach( var r in DoubleUpPlayerReelList){ if( r != null ){ r.Dispose(); } }
			}
		}

		public void Update()
		{
			// Until initTask finishes, frames are skipped so no sequence runs early.
			if( !m_is_initialized ){ return; }
			
			UpdateSequence();
		}

		public void OnGUI()
		{
			if( m_current_sequence != null ){ m_current_sequence.OnGUI(); }
		}


		public void Dispose()
		{
			// Stops initTask first so it cannot keep building on a disposed table. Then the help
			// button, reels, rendered textures, current sequence and finally the base display are
			// released.
			if( m_init_task != null){ CoroutineBeh.StopCoroutine( m_init_task ); m_init_task = null; }

			CommonDisp.DisposeHelpButton();
			if( m_reel_disp != null ){ m_reel_disp.Dispose(); m_reel_disp = null; }
			if( m_tex_list != null ){
				foreach( var it in m_tex_list ){
					if( it != null){
						GameObject.Destroy( it );
					}
				}
			}
			
			disposeSequence();
			base.Dispose();
		}

		void disposeSequence()
		{
			if( m_current_sequence != null ){ m_current_sequence.Dispose(); m_current_sequence = null; }
		}

		void moveToNextSequence( SlotSubSequenceBase in_next_seq )
		{
			CommonDisp.BottomBar.DisposeCasinoMenuButton();
			DisposeBetButton();
			disposeSequence();

			// The menu button, bet button and old sequence are disposed before the new one enters.
			// Update runs right after OnEntry, so the new sequence takes its first step in the
			// same frame.
			m_current_sequence = in_next_seq;
			m_current_sequence.OnEntry();
			m_current_sequence.Update();
		}
		void UpdateSequence()
		{
			// sequenceがあるなら実行して，次のシーケンスがあるなら実行
			if( m_current_sequence != null ){
				m_current_sequence.Update();
				// The swap follows Update in the same frame, so a sequence that sets NextSequence
				// during its Update is replaced at once.
				if( m_current_sequence.NextSequence != null ){
					moveToNextSequence( m_current_sequence.NextSequence );
				}
			}
		}



		/// <summary>
		/// Fills m_symbol_dic with one entry per listed SymbolID. JOKER gets the wild or double art
		/// chosen by Functions.GetJokerTypeForRule, and every other symbol with comp data gets its
		/// composition rendered once into a texture. Dictionary.Add throws on a repeated key, so
		/// each symbol may appear only once.
		/// </summary>
		void createReelSymbols( MJM.Casino.SlotRule in_rule )
		{
			m_tex_list = new List<Texture>();
			
			m_symbol_dic = new Dictionary<SlotDefines.SymbolID, Texture >();

			
			var tuple_list = new List< Tuple<SlotDefines.SymbolID, DraveBex.FileManage.CompData> >();
			tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.BLANK, default(DraveBex.FileManage.CompData) ) );
			tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.BARx1, FileSets.CASINO.CASINO_SLOT.CompList.SYMBOL_1BAR ) );
			tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.BARx2, FileSets.CASINO.CASINO_SLOT.CompList.SYMBOL_2BAR ) );
			tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.BARx3, FileSets.CASINO.CASINO_SLOT.CompList.SYMBOL_3BAR ) );
			tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.BLUE7, FileSets.CASINO.CASINO_SLOT.CompList.SYMBOL_BLUE7 ) );
			tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.RED7, FileSets.CASINO.CASINO_SLOT.CompList.SYMBOL_RED7 ) );
			switch( Functions.GetJokerTypeForRule( in_rule ) ){
			case JokerSymbol.JokerType.WILD:
				tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.JOKER, FileSets.CASINO.CASINO_SLOT.CompList.JOKER_WILD ) );
				break;
			case JokerSymbol.JokerType.DOUBLE:
				tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.JOKER, FileSets.CASINO.CASINO_SLOT.CompList.JOKER_DOUBLE ) );
				break;
			}
			tuple_list.Add( TupleUtil.Make( SlotDefines.SymbolID.CLOCK, FileSets.CASINO.CASINO_SLOT.CompList.SYMBOL_CLOCK ) );
			
			
			foreach( var tuple in tuple_list){
				// The BLANK entry uses default comp data, takes this branch and maps to null, so
				// blank has no texture.
				if( string.IsNullOrEmpty( tuple.Item2 ) ){
					m_symbol_dic.Add( tuple.Item1, null );
					continue;
				}
					using( var player = AEItemCreator.CreateAEPlayar( tuple.Item2, FileSets.CASINO.CASINO_SLOT.FileSet, AEScreens.User ) )
					{
						// This starts as an 8x8 texture, and RenderTexToTex2dFit then copies the
						// render into it.
						var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
						tex.filterMode = FilterMode.Bilinear;

						var comp = player.composition;

						// The render texture is sized to the composition and released once copied.
						// The Texture2D is kept in both m_symbol_dic and m_tex_list.
						var render_tex = new RenderTexture( (int)comp.width, (int)comp.height, 0);
						AEWidget.TextureRenderer.AETextureRenderer.Begin();
						AEWidget.TextureRenderer.AETextureRenderer.AddAEPlayer( comp, player.currentTime );
						AEWidget.TextureRenderer.AETextureRenderer.End( render_tex);

						AEWidget.TextureRenderer.AETextureRenderer.RenderTexToTex2dFit( ref render_tex, ref tex );
						tex.Apply();
						tex.name = player.name;

						render_tex.Release();
						render_tex = null;
						
						m_symbol_dic.Add( tuple.Item1, tex );
						m_tex_list.Add( tex );
					}
			}
		}
	}
}
