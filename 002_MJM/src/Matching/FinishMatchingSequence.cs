/*
 * Runs the step after a match is found: it plays the matching opening animation, builds a paused
 * mode-specific opening player, and creates the shared MatchingCompleteDisplay from both players.
 * Control then waits in IsFinish until the opening has ended and the complete display reports
 * finished. The opening's "AVATAR_SPAWN" marker opens that display with the parent's soudatuInfo.
 * The next step is the Game scene load, unless `next` has been set: to a cancel sequence if avatar
 * creation fails, or to the Login scene after the disconnect error button is pushed. OnExit
 * destroys every player and display this step or the parent holds, then resets MatchingAEManager.
 */
using System.Collections.Generic;
using AEU = DraveBex;
using MJM.Network.Playdata;

#pragma warning disable 219

namespace Matching
{
	/// <summary>
	/// マッチングが完了した時のシーケンス。
	/// 対戦相手の情報を表示した後、ゲーム画面に遷移させる。
	/// </summary>
	class FinishMatchingSequence : MJM.Sequence.SequenceBase<MatchingSequenceManager>
	{
		/// <summary>
		/// Set only by onMatchingAuthEnd, which both the PlayEnd event and the "END" marker call;
		/// IsFinish needs this together with completeDisplay.IsFinish.
		/// </summary>
		bool isFinishMatchingAuth;
		/// <summary>
		/// Set when avatar creation fails or the disconnect error button is handled, so IsFinish
		/// returns true at once and `next` decides where control goes.
		/// </summary>
		bool isForceFinish = false;
		DraveBex.AEPlayer matchingAuthPlayer;
		DraveBex.AEPlayer eventAuthPlayer;

		/// <summary>
		/// Null means the normal path into the Game scene; otherwise it holds the cancel or Login
		/// sequence chosen during this step.
		/// </summary>
		MJM.Sequence.SequenceBase<MatchingSequenceManager> next;

		/// <summary>
		/// Only created by requestOpeningAuth for a tournament V2 game, and driven by OnUpdate.
		/// </summary>
		TournamentDisp.ProListDisplay proListDisplay;

		MJM.Event.TreasureChance.TreasureChanceDisplay tcOpeningDisplay;

		public FinishMatchingSequence( MatchingSequenceManager parent) : base(parent)
		{
		}
		
		/// <summary>
		/// Also returns true when parent.completeDisplay is null, for example after OnExit has
		/// cleared it.
		/// </summary>
		public override bool IsFinish()
		{
			if (isForceFinish) { return true; }
			if (parent.completeDisplay == null) { return true; }
			return isFinishMatchingAuth && parent.completeDisplay.IsFinish;
		}

		public override MJM.Sequence.SequenceBase<MatchingSequenceManager> CreateNextSequence()
		{
			if (next != null) { return next; }
			return new MJM.Sequence.LoadLevelSequence<MatchingSequenceManager>(MJM.SceneName.Game, this.parent);
		}

		public override void OnEntry()
		{
			base.OnEntry();
			// オープニング系レイヤーについて
			// マッチング開始画面
			// 対局開始レア演出
			// 対戦相手表示
			{
				// マッチング開始画面
				if (this.parent.matchingAuthPlayer != null) { this.parent.matchingAuthPlayer.Stop(); }


				Global.BottomBar.IsVisible = false;		// 下へスクロールした時にボトムバーが表示されてしまうページがあるので、見えなくしておく
				Global.StatusBar.IsFull = false;
				// Multiplay uses the Japan-map start composition, stops the BGM and plays the
				// fireball SE; other modes use the offline start composition with no sound change
				// here.
				if (MJM.GameModeUtil.IsMultiPlay())
				{	
					this.matchingAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MATCHING.JAPANMAP.CompList.KAISHI, DraveBex.FileSets.MATCHING.JAPANMAP.FileSet, MatchingAEManager.Instance.UserScreenManager);
					SoundManager.stopBGM();
					SoundManager.requestSceneSE(Sound.SoundDefines.MATCHING_SE_FIREBALL, SoundManager.SourceCategory.SE_2D);
				}
				else
				{
					this.matchingAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MATCHING.COMPLETE.CompList.KAISHI_OFFLINE, DraveBex.FileSets.MATCHING.COMPLETE.FileSet, MatchingAEManager.Instance.UserScreenManager);
				}
				// ClampForever holds the last frame after the end; priority 10 here versus 3 for
				// the mode-specific player from requestOpeningAuth.
				this.matchingAuthPlayer.wrapMode = AEU.WrapMode.ClampForever;
				this.matchingAuthPlayer.priority = 10;
				// Both this event and the "END" marker below call onMatchingAuthEnd; it only sets
				// a flag, so a second call changes nothing.
				this.matchingAuthPlayer.PlayEnd += this.onMatchingAuthEnd;
				this.matchingAuthPlayer.Play();

				this.matchingAuthPlayer.CompositionMarker += (object sender, AE.IComposition comp, AE.Marker marker) =>
				{
					if (marker.comment == "END")
					{
						onMatchingAuthEnd(this);
					}
					else if (marker.comment == "AVATAR_SPAWN" && parent.completeDisplay != null)
					{
						// The null check skips the open when the display was never created or has
						// already been cleared by OnExit.
						parent.completeDisplay.Open(this.parent.soudatuInfo);
					}
				};
				
				// 対局開始レア演出
				this.eventAuthPlayer = requestOpeningAuth();

				MJM.Avatar.AvatarUtil.Reset();
				// Avatars are reset before starting from the local player's ID, cast to short.
				MJM.Avatar.AvatarUtil.Start((short)BribeVex.SpAPI.GetMyID());


				// 対戦相手表示
				try
				{
					// If this constructor throws AvatarNotFoundException, the side mask, treasure
					// hook, banner disposal and unloads below are all skipped and the catch picks
					// the cancel path.
					parent.completeDisplay = new MatchingCompleteDisplay(matchingAuthPlayer, eventAuthPlayer);

					// セーフエリアがあったら、デバイス左右の三角領域を真っ黒にするオブジェクトを出現させる
					if(MJM.ScreenUtil.IsSafeAreaExist())
					{
						MatchingAEManager.CreateSideMask();
					}
					
					// 宝箱オープニング演出作成(演出は全プレイヤーの演出終了時より開始)
					if (this.parent.treasureChanceInfo.HasValue)
					{
						// The null check makes the treasure opening display get created at most
						// once, even if OnAvatarDispStart fires again; OnExit disposes it.
						this.parent.completeDisplay.OnAvatarDispStart += () =>
						{
							if (tcOpeningDisplay == null)
							{
								tcOpeningDisplay = MJM.Event.TreasureChance.TreasureChanceDisplay.CreateOpening
									(this.parent.treasureChanceInfo.Value.Reward, MatchingAEManager.Priority.TreasureChancePlate);
							}
						};
					}

					if (MJM.GameModeUtil.IsEvent())
					{
						DispManager.loadEventRaxaData(MJM.SceneName.Matching);
					}

					this.parent.Banner.Dispose();

					// Sceneが切り替わったので、AssetBundleからのロードは禁止
					DraveBex.FileSets.MENU.GAME_OFFLINE.Unload();
					DraveBex.FileSets.MENU.GAME_ONLINE.Unload();
					DraveBex.FileSets.MENU.EXCHANGE.Unload();
					DraveBex.FileSets.MENU.ITEM.Unload();
					DraveBex.FileSets.EVENT.EVENT_BUTTON.Unload();

				}
				catch (MatchingCompleteDisplay.AvatarNotFoundException ex)
				{
					// マッチング情報に不備があった為マッチングキャンセル処理
					this.next = new MatchingCancelSequence(
						PlayCancelReason.ERROR_CREATE_AVATAR,
						parent
					);

					// Forces IsFinish so the manager moves on to the MatchingCancelSequence stored
					// in `next`.
					isForceFinish = true;
				}
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			// Both calls must return true: the push is detected and then cleared. OnExit runs
			// right away to release everything, and `next` is then pointed at the Login scene.
			// Each release step in OnExit is guarded by a null check and clears its field, so
			// those steps do nothing on a later call.
			if (BribeVex.SpAPI.IsPushDisconnectErrButton() && BribeVex.SpAPI.ClrPushDisconnectErrButton()) // push disconnect error button
			{
				isForceFinish = true;

				OnExit();

				this.next = new MJM.Sequence.LoadLevelSequence<MatchingSequenceManager>(MJM.SceneName.Login, parent);
			}

			// 対戦相手まわり更新
			if (this.parent.completeDisplay != null)
			{
				this.parent.completeDisplay.Update();
			}

			// オフィシャル大会プロ一覧表示更新(オープニング中)
			if (proListDisplay != null)
			{ 
				// The pro list's loader only makes progress while this is called each frame.
				proListDisplay.Update();
			}
		}

		/// <summary>
		/// Releases the tournament pro list and treasure opening first, then stops and destroys
		/// both players this step created. It then disposes the shared complete display and the
		/// parent's earlier opening player, and calls MatchingAEManager.Reset last, after every
		/// player is gone.
		/// </summary>
		public override void OnExit()
		{
			base.OnExit();
			// オフィシャル大会専用表示OFF
			if (proListDisplay != null)
			{ 
				proListDisplay.Dispose();
				proListDisplay = null;
			}
			// 宝箱オープニング演出終了
			if (tcOpeningDisplay != null)
			{ 
				tcOpeningDisplay.Dispose();
				tcOpeningDisplay = null;
			}

			if (this.eventAuthPlayer != null)
			{
				this.eventAuthPlayer.Stop();
				DraveBex.AEItemCreator.DestroyAEPlayer(this.eventAuthPlayer);
				this.eventAuthPlayer = null;
			}

			if (this.matchingAuthPlayer != null)
			{
				this.matchingAuthPlayer.Stop();
				DraveBex.AEItemCreator.DestroyAEPlayer(this.matchingAuthPlayer);
				this.matchingAuthPlayer = null;
			}

			if (this.parent.completeDisplay != null)
			{ 
				this.parent.completeDisplay.Dispose();
				this.parent.completeDisplay = null;
			}
			// This is the player stopped at the start of OnEntry; it is disposed only here.
			if (this.parent.matchingAuthPlayer != null)
			{ 
				this.parent.matchingAuthPlayer.Dispose();
				this.parent.matchingAuthPlayer = null;
			}

			MatchingAEManager.Reset();
		}

		void onMatchingAuthEnd(object sender)
		{
			this.isFinishMatchingAuth = true;
		}


		/// <summary>
		/// Maps a key from GetEventCLayerDicKey to the layer switches made visible in the EventC
		/// opening. For example, "DoubleUp_WAka" turns on "bg", "title" and "TITLE_WAKA". The
		/// "default" key has no entry, so no layers are switched on for it.
		/// </summary>
		static readonly Dictionary<string, string[]> eventc_layer_dic = new Dictionary<string, string[]>()
		{
			{"GentenKoubou"			, new string[]{ "TITLE_GENTEN"							, "BG_GENTEN"							}},
			{"ChipCompetition"		, new string[]{ "TITLE_CHIP"							, "BG_CHIP"								}},
			{"Ikkyoku"				, new string[]{ "BG_1KYOKU"								, "TITLE_1KYOKU"						}},
			{"Ikkyoku_WAka"			, new string[]{ "BG_1KYOKU"								, "TITLE_1KYOKU_WAKA"					}},
			{"Ikkyoku_WDora"		, new string[]{ "BG_1KYOKU"								, "TITLE_1KYOKU_WDORA"					}},
			{"Ikkyoku_Bakudora"		, new string[]{ "BG_1KYOKU"								, "TITLE_1KYOKU_BAKUDORA"				}},
			{"Sankyoku"				, new string[]{ "BG_1KYOKU"								, "TITLE_3KYOKU"						}},
			{"Yonkyoku"				, new string[]{ "BG_1KYOKU"								, "TITLE_4KYOKU"						}},
			{"DoubleUp"				, new string[]{ "bg"									, "title"								}},
			{"DoubleUp_WAka"		, new string[]{ "bg"									, "title"		, "TITLE_WAKA"			}},
			{"DoubleUp_WDora"		, new string[]{ "bg"									, "title"		, "TITLE_WDORA"			}},
			{"DoubleUp_Bakudora"	, new string[]{ "bg"									, "title"		, "TITLE_BAKUDORA"		}},
			{"DoubleUp_DoraMashi"	, new string[]{ "bg"									, "title"		, "TITLE_DORAMASHI"		}},
			{"DoubleUp_Wareme"		, new string[]{ "bg"									, "title"		, "TITLE_WAREME"		}},
		};

		/// <summary>
		/// Checks run in a fixed order: Doubleup, GentenKoubou, ChipCompetition, Ikkyoku, then the
		/// 3- and 4-kyoku rules. Inside Doubleup and Ikkyoku the red-five rule is tested before
		/// double dora, and both before the combined rule, so the first match wins. For example, an
		/// Ikkyoku setting under the double-dora rule gives "Ikkyoku_WDora", which shows BG_1KYOKU
		/// and TITLE_1KYOKU_WDORA.
		/// </summary>
		static string GetEventCLayerDicKey(MJM.SpMode.SpecialModeData setting)
		{
			if (setting.Doubleup != null)
			{
				if (MJM.GameModeUtil.IsAka2MaiRule(setting.Mode)) { return "DoubleUp_WAka"; }
				if (MJM.GameModeUtil.IsDoubleDoraRule(setting.Mode)) { return "DoubleUp_WDora"; }
				if (MJM.GameModeUtil.IsAka2MaiDoubleDoraRule(setting.Mode)) { return "DoubleUp_Bakudora"; }
				if (MJM.GameModeUtil.IsDoraZoushokuRule(setting.Mode)) { return "DoubleUp_DoraMashi"; }
				if (MJM.GameModeUtil.IsInflationRule(setting.Mode)) { return "DoubleUp_Wareme"; }
				return "DoubleUp";
			}
			else if (setting.GentenKoubou != null) return "GentenKoubou";
			else if (setting.ChipCompetition != null) return "ChipCompetition";
			else if (setting.Ikkyoku != null)
			{
				if (MJM.GameModeUtil.IsAka2MaiRule(setting.Mode)) { return "Ikkyoku_WAka"; }
				if (MJM.GameModeUtil.IsDoubleDoraRule(setting.Mode)) { return "Ikkyoku_WDora"; }
				if (MJM.GameModeUtil.IsAka2MaiDoubleDoraRule(setting.Mode)) { return "Ikkyoku_Bakudora"; }
				return "Ikkyoku";
			}
			else if (MJM.GameModeUtil.Is3KyokuRule(setting.Mode) ) { return "Sankyoku"; }
			else if (MJM.GameModeUtil.Is4KyokuRule(setting.Mode) ) { return "Yonkyoku"; }
			return "default";
		}

		/// <summary>
		/// 対局開始レア演出
		/// </summary>
		DraveBex.AEPlayer requestOpeningAuth()
		{
			// Stays null when no mode matches or the needed file set isn't loaded; the caller then
			// passes null into MatchingCompleteDisplay.
			DraveBex.AEPlayer authFilePlayer = null;

			// イベンントモードの場合
			if (MJM.GameModeUtil.IsEvent())
			{
				if (DraveBex.FileSets.EVENT.EVENT_MATCH.IsLoaded)
				{
					authFilePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.EVENT.EVENT_MATCH.CompList.EVENT_MATCH, DraveBex.FileSets.EVENT.EVENT_MATCH.FileSet, MatchingAEManager.Instance.UserScreenManager);
				}
			}
			// ウィークリーチャレンジの場合
			else if (MJM.GameModeUtil.IsSpecialMode())
			{
				if (DraveBex.FileSets.SPECIALMODE.SPECIALMODE_MATCH.IsLoaded )
				{
					authFilePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.SPECIALMODE.SPECIALMODE_MATCH.CompList.MATCH, DraveBex.FileSets.SPECIALMODE.SPECIALMODE_MATCH.FileSet, MatchingAEManager.Instance.UserScreenManager);
				}
			}
			// Eventcの場合
			else if (MJM.GameModeUtil.IsEventC())
			{
				// Double-up games use the WUP composition; other EventC games use the EVENTC
				// composition.
				if (MJM.DispUtil.IsDoubleUpGame())
				{
					if (DraveBex.FileSets.MATCHING.WUP_MATCH.IsLoaded)
					{
						authFilePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MATCHING.WUP_MATCH.CompList.EVENT_MATCH, DraveBex.FileSets.MATCHING.WUP_MATCH.FileSet, MatchingAEManager.Instance.UserScreenManager);
					}
				}
				else
				{
					if (DraveBex.FileSets.MATCHING.EVENTC_MATCH.IsLoaded)
					{
						authFilePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MATCHING.EVENTC_MATCH.CompList.EVENTC_MATCH, DraveBex.FileSets.MATCHING.EVENTC_MATCH.FileSet, MatchingAEManager.Instance.UserScreenManager);
					}
				}
				if (authFilePlayer != null)
				{
					// Every layer switch is hidden first, so only the names listed for the
					// setting's key end up visible.
					DraveBex.AEFunctions.SetVisibleAllLayerSwitch(authFilePlayer.composition, false);

					MJM.SpMode.SpecialModeData setting = null;
					// A false result or a null setting leaves all switches hidden.
					if (MJM.UserDataManager.GetData<MJM.SpMode.SpecialModeData>(MJM.UserDataType.EventCSetting, out setting) && setting != null)
					{
						string key = GetEventCLayerDicKey(setting);
						if (eventc_layer_dic.ContainsKey(key))
						{
							var layer_array = eventc_layer_dic[key];
							foreach( var layer_name in layer_array )
							{
								if (string.IsNullOrEmpty(layer_name)) { continue; }
								DraveBex.AEFunctions.SetVisibleLayerSwitch(authFilePlayer.composition, layer_name, true);
							}
						}
					}
				}

			}
			// オフィシャル大会用テロップ
			else if (Tournament.Util.IsTournamentV2Game())
			{
				if (DraveBex.FileSets.MATCHING.TOUR_STG.IsLoaded)
				{
					authFilePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MATCHING.TOUR_STG.CompList.TOUR_MATCH, DraveBex.FileSets.MATCHING.TOUR_STG.FileSet, MatchingAEManager.Instance.UserScreenManager);

					if (authFilePlayer != null)
					{
						// The pro list attaches its avatar plates to layers of this player, so the
						// two share one lifetime that ends in OnExit.
						proListDisplay = new TournamentDisp.ProListDisplay(authFilePlayer);
					}
				}
			}

			if (authFilePlayer != null)
			{
				authFilePlayer.wrapMode = AEU.WrapMode.ClampForever;
				authFilePlayer.priority = 3;
				// Left paused here; this step never resumes it, but hands it to
				// MatchingCompleteDisplay through its constructor.
				authFilePlayer.Pause();
			}

			return authFilePlayer;
		}

		/// <summary>
		/// ゲーム終了時（アプリケーションを終了する時）の一時データの破棄処理
		/// </summary>
		public override void OnApplicationQuit()
		{
		}

	}
}
