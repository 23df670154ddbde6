/*
 * Builds and runs the menu's player-information panel: a looping base animation, an avatar plate,
 * chip and gold readouts, a purchase button, an equipped-card plate with an optional overlay copy,
 * a medal window and a casino display. The constructor builds the base first, since the other
 * parts position themselves against its layers, and then calls changeDispMode(DEFAULT).
 * changeDispMode decides which parts are shown for each menu mode. Avatar changes it requests are
 * applied on the next Update, which also recomputes the purchase button's visibility. Profile
 * setters write the UserDataManager entry and the locally held profile, rebuilding the profile
 * window when chips or gold change. Dispose releases the parts and unregisters the
 * purchase-completed handler.
 */
using System;
using System.Linq;
using UnityEngine;
using MJM;
using MJM.InAppPurchase;
using AEU = DraveBex;
using AEW = AEWidget;
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using MJM.Item;
using AE;
using MJM.CardItem;
using FileSets = DraveBex.FileSets;


namespace Menu
{
	/* ░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░ */
	/// <summary>
	/// プレイヤー情報ウィンドウ
	/// </summary>
	public class PlayerInfoWindow : IDisposable 
	{
		/// <summary>
		/// Selects which parts changeDispMode shows; a value outside this list takes the DEFAULT
		/// branch there because DEFAULT shares its case with the default label.
		/// </summary>
		public enum DispMode : int
		{
			DEFAULT = 0,									// デフォルトモード
			FOR_ITEM_EQUIP_MENU = 1,						// アイテム装備メニュー
			FOR_CARD_EQUIP_MENU = 2,						// カード装備メニュー
			FOR_MOVE_MENU = 3,								// 移動メニュー
			FOR_DIALOGUE = 4,								// ダイアログ
			FOR_GACHA_MENU = 5,								// ガチャメニュー
			FOR_SHOP_MENU = 6,								// ショップメニュー
			FOR_SHOP_EQUIP_MENU = 7,						// ショップ交換ポップアップ
			FOR_SHOP_DIALOGUE = 8,							// ショップダイアログ
			FOR_CASINO_MENU = 9,							// カジノメニュー
		}

		/// <summary>
		/// Kind of request that changeDispMode leaves for Update; NONE means nothing is pending, so
		/// Update leaves the avatar alone.
		/// </summary>
		public enum AvatarMode : int
		{
			NONE,
			DEFAULT,
			IN_FOCUS,
			DISP_OFF,
		}


		//--------------------
		AEAuthFileSet userDataFileSet			= null;
		/// <summary>
		/// Screen manager of the User screen, shared with the base, avatar, profile window,
		/// purchase button and main equip plate; the overlay plate and overlay card window are
		/// placed on the ItemMenu screen instead.
		/// </summary>
		AEAuthScreenManager userScreenManager	= null;
		//--------------------
		AEPlayer bg = null;													// BASE
		PlayerInfoAvatar avatar = null;										// アバター・父
		PlayerProfileWindow profileWindow = null;							// プロフィールウィンドウ
		ChipGoldButton chipGoldButton = null;								// チップ・ゴールド（購入ボタン）
		EquipCard equipCard = null;											// 装備プレート
		/// <summary>
		/// Profile held by this window; it feeds the medal getters, the medal window and each
		/// rebuilt profile window, and the setters below write it next to the UserDataManager
		/// entry.
		/// </summary>
		PlayerProfileData profile;									// プレーヤ情報更新用
		/// <summary>
		/// Set at the end of Dispose(bool); a second Dispose then returns at once and
		/// OnReceivePlayerInfo ignores data that arrives later.
		/// </summary>
		bool isDisposed = false;
		/// <summary>
		/// Mode last passed to changeDispMode; Update reads it to keep the purchase button hidden
		/// in casino mode.
		/// </summary>
		DispMode dispMode = DispMode.DEFAULT;
		//--------------------
		EquipConfirmWindow confirmWindow = null;							// 装備確認ウィジェット
		/// <summary>
		/// Written by changeDispMode and consumed by the next Update, which then resets it to NONE,
		/// so the avatar is moved or hidden one update after the mode changes.
		/// </summary>
		AvatarMode avatarModeRequest = AvatarMode.NONE;						// プレイヤー情報からモード指示
		/// <summary>
		/// Second equip plate, built on the ItemMenu screen with priority 55; changeDispMode
		/// activates it only in FOR_CARD_EQUIP_MENU.
		/// </summary>
		EquipCard overlayCard = null;										// 装備プレート・オーバーレイ専用
		/// <summary>
		/// Created on the first switch into FOR_CARD_EQUIP_MENU and kept afterwards, only being
		/// deactivated in other modes until Dispose.
		/// </summary>
		AEPlayer overlayCardWindow = null;									// カードウィンドウ（オーバーレイ鑑賞用）
		/// <summary>
		/// Exists only while the mode needs the medal display; while it is non-null Update keeps
		/// the purchase button hidden.
		/// </summary>
		Menu.Item.MedalInfoWindow medalInfoWindow = null;					// メダル情報ウインドウ
		/// <summary>
		/// Created on entering FOR_CASINO_MENU and disposed on leaving it; the casino forwarding
		/// methods do nothing while it is null.
		/// </summary>
		CasinoDisp.CasinoCommonDisp casino_common_disp = null;				// カジノ表示用
		LoopPushMarkerButton ranking_button = null;							// ランキングボタン

		/* ================================================================================================ */
		/*!
		 * $brief 初期化。
		 */
		public PlayerInfoWindow( PlayerProfileData profileData, MJM.CardItem.CardItemHeader header ) 
		{
			// アセット取得
			userDataFileSet   = FileManager.LoadFileAssets( "AE/CMN/USERDATA" );
			// Order matters here: the file set and screen manager must be ready before the base
			// player is built, and the base must exist before the avatar, profile window, purchase
			// button and plates, since they snap to its AVATAR__POS, G_BUTTON__POS and CARD__POS
			// layers.
			userScreenManager = DraveBex.AEFunctions.GetAEManager( AEScreens.User );

			// ベースプレイヤーの配置
			bg = createBasePlayer( userDataFileSet, userScreenManager );									// 背景

			// プレイヤープロフィール
			profile = profileData;

			// アバター関連の追加
			avatar = new PlayerInfoAvatar( profile, bg, userScreenManager );

			// プレイヤープロフィールウィンドウの追加
			profileWindow = new PlayerProfileWindow( profile, bg, userDataFileSet, userScreenManager );

			// オフラインでない時だけ生成
			if ( !GameModeUtil.IsOfflineMode() )
			{
				// チップ・ゴールド・ボタン追加
				chipGoldButton = new ChipGoldButton( userDataFileSet, bg, userScreenManager );
				// Starts hidden; the changeDispMode(DEFAULT) call below shows it, and from then on
				// Update sets its visibility each time it runs. In offline mode the button and
				// both plates stay null.
				chipGoldButton.Visible = false;
				// 装備プレート追加
				equipCard = new EquipCard( bg, 27, userScreenManager, header );
			}

			// オフラインでない時だけ生成
			if ( !GameModeUtil.IsOfflineMode() )
			{
				// 装備プレート・オーバーレイ用生成
				overlayCard = createOverlayEquipCard(header);
			}

			// 表示モードの初期化
			changeDispMode( DispMode.DEFAULT );

			// 効果時間延長マルチプッシュ初期化
			ItemDispUtil.initLockMultiPush();

			// 警告推し初期化
			ItemDispUtil.initWarnMessage();

			// 装備初期化
			Menu.Item.ItemEquipUtil.OnInit();

			// ゲーム内課金完了通知のハンドラ登録
			InAppPurchaseManager.AddBuyProductCompletedEventHandler( onBuyProductCompleted );
		}

		/* ---------------------------------------------------------------- */
		/*!
		 * \brief 購入ボタンのアニメーションが終了して、イベント発行した時のイベントハンドラ
		 */
		/* ---------------------------------------------------------------- */
		public EventHandlerObject OnBuyButtonPushed
		{
			// Reads chipGoldButton directly, and that button is created only outside offline mode,
			// so callers use this when the game is online.
			get { return chipGoldButton.OnPushAnimEnded; }
		}

		/* ---------------------------------------------------------------- */
		/*!
		 * \brief 購入ボタンが表示されているかどうかの取得
		 */
		/* ---------------------------------------------------------------- */
		public bool isChipGoldButtonVisible()
		{
			// Offline mode never creates the button and Dispose clears it, so both cases report it
			// as not visible.
			if( chipGoldButton == null )
			{
				return false;
			}

			return chipGoldButton.Visible;
		}

		/* ---------------------------------------------------------------- */
		/*!
		 * \brief 現在の表示モードを取得
		 */
		/* ---------------------------------------------------------------- */
		public DispMode InfoWindowDispMode
		{
			// Starts as DEFAULT because the constructor calls changeDispMode(DEFAULT).
			get { return dispMode; }
		}

		/* ================================================================================================ */
		/*!
		 * $brief 更新。
		 */
		public void Update() 
		{
			// アバターモードからプライオリリティを変更
			switch ( avatarModeRequest )
			{
			// DEFAULT and IN_FOCUS both show the avatar but attach it to different screens: the
			// User screen with priority 23, or the ItemMenu screen with priority 51.
			case AvatarMode.DEFAULT:
				avatar.setDispFlag(true);
				avatar.changeAvatarDispScreen(AEScreens.User, 23);
				break;

			case AvatarMode.IN_FOCUS:
				avatar.setDispFlag(true);
				avatar.changeAvatarDispScreen(AEScreens.ItemMenu, 51);
				break;

			// Only hides the plate; its screen and priority stay as they were, so a later DEFAULT
			// or IN_FOCUS request sets both again.
			case AvatarMode.DISP_OFF:
				avatar.setDispFlag(false);
				break;
			}
			// Clearing the request applies each mode change once; later updates leave the avatar
			// alone until changeDispMode sets a new request.
			avatarModeRequest = AvatarMode.NONE;

			// 効果時間延長マルチプッシュ更新
			ItemDispUtil.updateMultiPush();

			// 警告推し更新
			ItemDispUtil.updateWarnMessage();


			// 購入ボタンは状況に応じて非表示にする
			if( chipGoldButton != null )
			{
				// 初期値は購入ウィンドウが開いているかどうか
				bool visible = InAppPurchaseSettingManager.IsOpen;

				// NOTE: 以下の表示条件は優先は高い
				// メダル情報ウィンドウが表示されているときは非表示
				if (medalInfoWindow != null)
				{
					// The medal window exists in the shop modes, so there the button stays hidden
					// even when the purchase setting is open.
					visible = false;
				}

				// 表示モードがカジノモード時は非表示
				if (dispMode == DispMode.FOR_CASINO_MENU)
				{
					visible = false;
				}

				// Because this runs on every update it overrides the Visible value changeDispMode
				// set. Setting true also refreshes the campaign layers through the ChipGoldButton
				// Visible override.
				chipGoldButton.Visible = visible;
			}

			// メンバーズランク関連情報の更新
			if (profileWindow != null)
			{
				// Passes the update on to the member-rank info button held by the profile window.
				profileWindow.Update();
			}
		}

		/* ================================================================================================ */
		/*!
		 * $brief 破棄。
		 */
		public void Dispose()
		{
			// The owned parts go first. After them come the warning-message and equip state that
			// the constructor initialised through ItemDispUtil and ItemEquipUtil; those two calls
			// run on every Dispose, even a repeated one.
			Dispose( true );

			// 警告推し破棄
			ItemDispUtil.disposeWarnMessage();

			// 装備破棄
			Menu.Item.ItemEquipUtil.OnDispose();

			GC.SuppressFinalize(this);

		}

		/* ================================================================================================ */
		/*!
		 * $brief 破棄。
		 */
		public virtual void Dispose( bool disposing )
		{
			// A second call returns here, so each part is disposed at most once.
			if( isDisposed )
			{
				return;
			}

			// With disposing false nothing is released and the purchase handler stays registered,
			// yet the object is still marked disposed below.
			if( disposing )
			{
				// メダル情報ウインドウ破棄
				eraseMedalInfoWindow();

				// 確認ボタン破棄
				eraseConfirmButton();

				// 装備プレート・オーバーレイ用破棄
				if( overlayCard != null )
 				{
					overlayCard.Dispose();
					overlayCard = null;
				}

				// カードウィンドウ（オーバーレイ用）
				if (overlayCardWindow != null)
				{
					overlayCardWindow.Dispose();
					overlayCardWindow = null;
				}

				if( avatar != null )
 				{
					avatar.Dispose();
					avatar = null;
				}

				if( profileWindow != null )
 				{
					profileWindow.Dispose();
					profileWindow = null;
				}

				if( chipGoldButton != null )
				{
					chipGoldButton.Dispose();
					chipGoldButton = null;
				}

				if( equipCard != null )
				{
					equipCard.Dispose();
					equipCard = null;
				}

				// The base player and then the file set are released only after the avatar,
				// profile window, button and plates that were built from them.
				if( bg != null )
				{
					DraveBex.AEItemCreator.DestroyAEPlayer( bg );
					bg = null;
				}

				if( userDataFileSet != null )
				{
					userDataFileSet.Dispose();
					userDataFileSet = null;
				}

				if (casino_common_disp != null)
				{
					casino_common_disp.Dispose();
					casino_common_disp = null;
				}

				// ゲーム内課金完了通知のハンドラ登録を解除
				InAppPurchaseManager.RemoveBuyProductCompletedEventHandler( onBuyProductCompleted );
			}

			// From here on OnReceivePlayerInfo returns at once and another Dispose(bool) call does
			// nothing.
			isDisposed = true;
		}


		/* ================================================================================================ */
		/*!
		 * $brief 情報が来た時の設定
		 */
		public void OnReceivePlayerInfo( PlayerProfileData prof )
		{
			// Profile data that arrives after disposal is dropped, because the avatar and profile
			// window are gone by then.
			if( isDisposed )
			{
				return;
			}

			// Stored first because UpdatePlayerProfile_Medal below reads the profile back from
			// UserDataManager; without this it would write the medals into the older stored
			// profile.
			UserDataManager.SetData( UserDataType.PlayerProfile, prof );

			// ユーザー情報を反映する
			updatePlayerProfileWindow( prof );

			// 更新時のメダル数反映
			UpdatePlayerProfile_Medal(prof.BronzeMedal, prof.SilverMedal, prof.GoldMedal);

			// The dan level shown is chosen by decideDispDani from the current game mode.
			avatar.UpdateDani(prof);

			// An empty first title hides the title display, whatever the second one holds.
			avatar.UpdateDegree(prof.Degree1, prof.Degree2);
			// メンバーズランク・ボタンリフレッシュ
			refleshMemberRankButton();
		}


		/* ================================================================================================ */
		/*!
		 * $brief 内課金成功したら
		 */
		private void onBuyProductCompleted( ProductID productID, int totalGold )
		{
			// Only the gold total reported by the purchase is changed; the other stored fields
			// keep their values. With no stored profile nothing is updated.
			PlayerProfileData pData;
			if ( UserDataManager.GetData( UserDataType.PlayerProfile, out pData ) )
			{
				// ゴールド情報だけ書き換える
				pData.Gold = totalGold;

				// 新しい情報を格納しなおす
				UserDataManager.SetData( UserDataType.PlayerProfile, pData );

				// ユーザー情報を反映する
				updatePlayerProfileWindow( pData );
			}
		}


		/* ================================================================================================ */
		/*!
		 * $brief プレーヤー情報を更新
		 */
		private void updatePlayerProfileWindow( PlayerProfileData profileData )
		{
			// The window is rebuilt rather than edited. Its chip/gold visibility is read from the
			// old window, that window is disposed, and the new one gets the same flag, so a mode
			// that hid the readouts keeps them hidden.
			if( profileWindow == null )
			{
				return;
			}

			// チップ・ゴールド表示状態の記憶
			bool isChipGoldDisp = profileWindow.IsDispChipGold;

			// 古いプロフィールウインドウ破棄
			profileWindow.Dispose();

			// プレーヤー情報を更新
			profile = profileData;

			// 新しいプロフィールウィンドウの生成
			profileWindow = new PlayerProfileWindow( profile, bg, userDataFileSet, userScreenManager );

			// 記憶してたチップ・ゴールド表示を復元
			profileWindow.toggleChipGoldDispFlag( isChipGoldDisp );
		}

	
		/* ================================================================================================ */
		/*!
		 * $brief プレイヤー情報のUIを更新
		 *        @param mjchip MJチップ
		 *        @param gold ゴールド
		 */
		public bool UpdatePlayerProfile_MJChipAndGold( int mjchip, int gold )
		{
			// Returns false and changes nothing, neither store nor display, when no profile is
			// stored; on success both the store and the readouts take the new values.
			PlayerProfileData pData;
			if ( UserDataManager.GetData( UserDataType.PlayerProfile, out pData ) )
			{
				// 値を入れ替える
				pData.MJChip = mjchip;
				pData.Gold = gold;

				// 新しい情報を格納しなおす
				UserDataManager.SetData( UserDataType.PlayerProfile, pData );

				// ユーザー情報を反映する
				updatePlayerProfileWindowMJChipAndGold( pData.MJChip, pData.Gold );
				return true;
			}
			return false;
		}

		/* ================================================================================================ */
		/*!
		 * $brief プレイヤー情報のメダル情報を更新
		 *        @param in_nb_bronze メダル（青）
		 *        @param in_nb_silver メダル（赤）
		 *        @param in_nb_gold メダル（金）
		 */
		public bool UpdatePlayerProfile_Medal( int in_nb_bronze, int in_nb_silver, int in_nb_gold )
		{
			// Updates the store, the medal window if it is open, and the local profile; the
			// profile window is not rebuilt here.
			PlayerProfileData pData;
			if ( UserDataManager.GetData( UserDataType.PlayerProfile, out pData ) )
			{
				// 値を入れ替える
				pData.BronzeMedal = in_nb_bronze;
				pData.SilverMedal = in_nb_silver;
				pData.GoldMedal = in_nb_gold;

				// 新しい情報を格納しなおす
				UserDataManager.SetData( UserDataType.PlayerProfile, pData );

				// ユーザー情報を反映する
				updateMedalInfoWindowValue( pData.BronzeMedal, pData.SilverMedal, pData.GoldMedal );

				// プレイヤー情報を更新
				profile.BronzeMedal = pData.BronzeMedal;
				profile.SilverMedal = pData.SilverMedal;
				profile.GoldMedal = pData.GoldMedal;

				return true;
			}
			return false;
		}

		/* ================================================================================================ */
		/*!
		 * $brief プレイヤー情報の初心者のシードのイベントIDを更新
		 *        @param seedEventIDTonpu 東風戦の初心者のシードのイベントID
		 *        @param seedEventIDSanma 三人打ちの初心者のシードのイベントID
		 */
		public bool UpdatePlayerProfile_SeedEventID(int seedEventIDTonpu, int seedEventIDSanma)
		{
			// Data only: the store and local profile get both IDs, and nothing on screen is
			// refreshed.
			PlayerProfileData pData;
			if (UserDataManager.GetData(UserDataType.PlayerProfile, out pData))
			{
				// 値を入れ替える
				pData.SeedEventIDTonpu = seedEventIDTonpu;
				pData.SeedEventIDSanma = seedEventIDSanma;

				// 新しい情報を格納しなおす
				UserDataManager.SetData(UserDataType.PlayerProfile, pData);

				// プレイヤー情報を更新
				profile.SeedEventIDTonpu = pData.SeedEventIDTonpu;
				profile.SeedEventIDSanma = pData.SeedEventIDSanma;

				return true;
			}
			return false;
		}

		/* ================================================================================================ */
		/*!
		 * $brief 所持メダル情報の取得
		 *        @param nb_bronze メダル（青）の所持数
		 *        @param nb_silver メダル（赤）の所持数
		 *        @param nb_gold メダル（金）の所持数
		 */
		public void getMyMedals( out int nb_bronze, out int nb_silver, out int nb_gold )
		{
			// Reads the locally held profile, not UserDataManager, so the result is whatever the
			// last profile assignment or UpdatePlayerProfile_Medal left there.
			nb_bronze = profile.BronzeMedal;
			nb_silver = profile.SilverMedal;
			nb_gold = profile.GoldMedal;
		}

		/* ================================================================================================ */
		/*!
		 * $brief 所持メダル枚数取得
		 */
		public MedalExchangeShopPrice getMyMedals_Price()
		{
			int bronze, silver, gold;
			getMyMedals( out bronze, out silver, out gold );
			// For example, holding 3 bronze, 1 silver and 0 gold yields a price value of (3, 1,
			// 0).
			return new MedalExchangeShopPrice( bronze, silver, gold );
		}

		/* ================================================================================================ */
		/*!
		 * $brief プレーヤー情報を更新（ＭＪチップ・ゴールドのみ）
		 */
		private void updatePlayerProfileWindowMJChipAndGold( int mjchip, int gold )
		{
			// Unlike updatePlayerProfileWindow, this keeps the current profile and changes only
			// its chip and gold fields before rebuilding. The chip/gold visibility carries over
			// the same way.
			if( profileWindow == null )
			{
				return;
			}

			// チップ・ゴールド表示状態の記憶
			bool isChipGoldDisp = profileWindow.IsDispChipGold;

			// 古いプロフィールウインドウ破棄
			profileWindow.Dispose();

			// プレーヤー情報を更新
			profile.MJChip = mjchip;
			profile.Gold = gold;

			// 新しいプロフィールウィンドウの生成
			profileWindow = new PlayerProfileWindow( profile, bg, userDataFileSet, userScreenManager );

			// 記憶してたチップ・ゴールド表示を復元
			profileWindow.toggleChipGoldDispFlag( isChipGoldDisp );
		}

		/* ================================================================================================ */
		/*!
		 * $brief 汎用型ＢＧの生成
		 */
		private static AEPlayer createBasePlayer( AEAuthFileSet userDataFileSet, AEAuthScreenManager userScreenManager )
		{
			// Static, so it can also build the short-lived base used by createOverlayEquipCard on
			// another screen manager.
			AEPlayer bg = AEItemCreator.CreateAEPlayar( "BASE", userDataFileSet, userScreenManager );
			bg.wrapMode = AEU.WrapMode.Loop;
			bg.priority = 23;
			bg.Play();

			// offline関連テキスト表示
			AEWidget.Footage.FontFootage fontFootage = bg.FindTextLayer("OFFLINE__TEXT");
			// Offline mode writes a fixed two-line notice into the OFFLINE__TEXT layer; online the
			// layer gets an empty string and shows nothing.
			if ( MJM.GameModeUtil.IsOfflineMode() )
			{
				fontFootage.Text = "オフラインの為\n表示できません";
			}
			else
			{
				fontFootage.Text = string.Empty;
			}
			
			return bg;
		}

		/* ================================================================================================ */
		/*!
		 * $brief アバター・テクスチャを起動時の状態に戻す
		 */
		public void ResetAvatarTextures()
		{
			// The avatar is null after Dispose, so this and the texture methods below do nothing
			// then.
			if( avatar == null )
			{
				return;
			}

			avatar.resetAvatarTextures();
		}

		/* ================================================================================================ */
		/*!
		 * $brief アバター・テクスチャを変更
		 */
		public void ChangeAvatarTexture( Texture2D in_texture, Texture2D in_nameplate_texture)
		{
			if( avatar == null )
			{
				return;
			}

			// Only previews the texture on the plate. It becomes permanent with
			// ApplyAvatarTextureChanges, and ResetAvatarTextures takes it back.
			avatar.changeAvatarTexture( in_texture, in_nameplate_texture );
		}

		/* ================================================================================================ */
		/*!
		 * $brief 小ネタ・アバター・テクスチャを変更
		 */
		public void ChangeBGTexture( Texture2D in_texture, Texture2D in_nameplate_texture )
		{
			if( avatar == null )
			{
				return;
			}

			// Same preview rule as ChangeAvatarTexture, applied to the background texture.
			avatar.changeBGTexture( in_texture, in_nameplate_texture );
		}

		/* ================================================================================================ */
		/*!
		 * $brief 小ネタ・アバター・テクスチャを変更
		 */
		public void ChangeWakuTexture( Texture2D in_texture, Texture2D in_nameplate_texture )
		{
			if( avatar == null )
			{
				return;
			}

			// Same preview rule, applied to the frame texture.
			avatar.changeWakuTexture( in_texture, in_nameplate_texture );
		}

		/* ================================================================================================ */
		/*!
		 * $brief 小ネタ・アバター・テクスチャを変更
		 */
		public void ChangeSurfaceTexture( Texture2D in_texture, Texture2D in_nameplate_texture )
		{
			if( avatar == null )
			{
				return;
			}

			// Same preview rule, applied to the surface texture, which may be null.
			avatar.changeSurfaceTexture( in_texture, in_nameplate_texture );
		}

		/* ================================================================================================ */
		/*!
		 * $brief アバター・テクスチャを変更する-装備確定時
		 */
		public void ApplyAvatarTextureChanges()
		{
			if( avatar == null )
			{
				return;
			}

			// Commits the previewed textures as the new defaults and writes duplicates of them
			// into UserDataManager.
			avatar.applyAvatarTextureChanges();
		}

		/* ================================================================================================ */
		/*!
		 * $brief プロフィール内のＢＧアイテムＩＤを書き換える
		 */
		public void UpdateProfileBGItemID( uint in_id )
		{
			// The local profile changes even when no profile is stored; the stored entry is
			// changed only when GetData succeeds.
			profile.AvatarData.BGItemID = in_id;

			// 引っ張った情報に対して置き換える
			PlayerProfileData pData;
			if (UserDataManager.GetData(UserDataType.PlayerProfile, out pData))
			{
				pData.AvatarData.BGItemID = in_id;

				// 新しい情報を格納しなおす
				UserDataManager.SetData(UserDataType.PlayerProfile, pData);
			}
		}

		/* ================================================================================================ */
		/*!
		 * $brief プロフィール内のFrameアイテムＩＤを書き換える
		 */
		public void UpdateProfileFrameItemID( uint in_id )
		{
			// Same split as UpdateProfileBGItemID: local always, store only when a profile exists.
			profile.AvatarData.FrameItemID = in_id;

			PlayerProfileData pData;
			if (UserDataManager.GetData(UserDataType.PlayerProfile, out pData))
			{
				pData.AvatarData.FrameItemID = in_id;
				// 新しい情報を格納しなおす
				UserDataManager.SetData(UserDataType.PlayerProfile, pData);
			}
		}

		/* ================================================================================================ */
		/*!
		 * $brief プロフィール内のSurfaceアイテムＩＤを書き換える
		 */
		public void UpdateProfileSurfaceItemID( uint in_id )
		{
			// Same split again, for the surface item ID.
			profile.AvatarData.SurfaceItemID = in_id;

			PlayerProfileData pData;
			if (UserDataManager.GetData(UserDataType.PlayerProfile, out pData))
			{
				pData.AvatarData.SurfaceItemID = in_id;
				// 新しい情報を格納しなおす
				UserDataManager.SetData(UserDataType.PlayerProfile, pData);
			}
		}

		/* ================================================================================================ */
		/*!
		 * $brief プロフィール内のニックネームを書き換える
		 */
		public void UpdateProfileNickname( string nickname )
		{
			// Unlike the item-ID setters, the local profile and the avatar label change only when
			// a stored profile exists.
			PlayerProfileData pData;

			if ( UserDataManager.GetData( UserDataType.PlayerProfile, out pData ) )
			{
				// One chained assignment gives the same name to the stored profile and the local
				// one.
				pData.Nickname = profile.Nickname = nickname;
				avatar.UpdateNickname(nickname);
				// 新しい情報を格納しなおす
				UserDataManager.SetData( UserDataType.PlayerProfile, pData );
			}
		}

	
		/* ================================================================================================ */
		/*!
		 * $brief 確認ボタンの表示要求
		 */
		public void requestConfirmButton( AEW.EventHandler in_push_event_handler )
		{
			// 確認ボタンの破棄
			eraseConfirmButton();

			// 確認ボタンの生成
			confirmWindow = new EquipConfirmWindow();

			// 確認ボタンにイベントハンドラを登録
			confirmWindow.request( in_push_event_handler, EquipConfirmWindow.Type.DEFAULT );
		}

		/* ================================================================================================ */
		/*!
		 * $brief メダル交換確認ボタンの表示要求
		 */
		public void requestMedalExchangeConfirmButton( AEW.EventHandler in_push_event_handler, MedalExchangeShopPrice in_price, MedalExchangeShopPrice in_my_medals)
		{
			// 確認ボタンの破棄
			eraseConfirmButton();

			// 確認ボタンの生成
			confirmWindow = new EquipConfirmWindow();

			// 確認ボタンにイベントハンドラを登録
			confirmWindow.request( in_push_event_handler, EquipConfirmWindow.Type.DISP_MEDAL );

			// メダルの値を更新
			confirmWindow.setMedalPrice( in_price, in_my_medals );
		}

		/* ================================================================================================ */
		/*!
		 * $brief 確認ボタンの破棄
		 */
		public void eraseConfirmButton()
		{
			// requestConfirmButton and requestMedalExchangeConfirmButton call this before creating
			// a window, so at most one confirm window exists at a time.
			if( confirmWindow != null )
			{
				confirmWindow.Dispose();
				confirmWindow = null;
			}
		}

		/* ================================================================================================ */
		/*!
		 * $brief メダル情報ウィンドウON
		 */
		private void requestMedalInfoWindow(int in_nb_bronze, int in_nb_silver, int in_nb_gold, Menu.Item.MedalInfoWindow.Mode in_mode)
		{
			// メダル数表示の生成
			if (medalInfoWindow == null)
			{
				// Created once; while it stays open, later calls reuse it and only change its
				// mode, layout and counts.
				medalInfoWindow = new Menu.Item.MedalInfoWindow(userDataFileSet);
			}

			if (medalInfoWindow != null)
			{
				// 色変え
				medalInfoWindow.changeMode(in_mode);


				// ウィンドウサイズ調整
				if (medalInfoWindow.aeItem != null)
				{
					// アバターの下に表示
					AEFunctions.ConnectToLayoutPivot(medalInfoWindow.aeItem.gameObject, AEScreens.ItemMenu, LayoutBase.CONTENT_CENTER, LayoutMode.SAFE_AREA);
				}

				// ウィンドウサイズ調整
				if (medalInfoWindow.aeItem_BlinkEffect != null)
				{
					// アバターの下に表示
					AEFunctions.ConnectToLayoutPivot(medalInfoWindow.aeItem_BlinkEffect.gameObject, AEScreens.ItemMenu, LayoutBase.CONTENT_CENTER, LayoutMode.SAFE_AREA);
				}

				// メダル数更新
				updateMedalInfoWindowValue(in_nb_bronze, in_nb_silver, in_nb_gold);
			}
		}

		/* ================================================================================================ */
		/*!
		 * $brief メダル情報ウィンドウ・メダル枚数更新
		 */
		private void updateMedalInfoWindowValue(int in_nb_bronze, int in_nb_silver, int in_nb_gold)
		{
			if (medalInfoWindow != null)
			{
				// Does nothing while the window is closed, so medal updates appear on screen only
				// in the modes that open it.
				medalInfoWindow.set(in_nb_bronze, in_nb_silver, in_nb_gold);
			}
		}

		/* ================================================================================================ */
		/*!
		 * $brief メダル情報ウィンドウOFF
		 */
		private void eraseMedalInfoWindow()
		{
			if (medalInfoWindow != null)
			{
				medalInfoWindow.Dispose();
				// Clearing the field also lets Update show the purchase button again.
				medalInfoWindow = null;
			}
		}


		/* ================================================================================================ */
		/*!
		 * $brief 表示内容変更
		 */
		public void changeDispMode( DispMode in_mode )
		{
			// Every call starts from the defaults below, so no flag carries over from the previous
			// mode. The switch changes only what the new mode needs, and the blocks after it apply
			// every flag.
			dispMode = in_mode;

			//--------------------
			// 標準値
			//--------------------
			bool is_equip_card_disp = true;
			bool is_overlay_card_disp = false;
			// When true, both the purchase button and the member-rank info button are paused.
			bool is_member_rank_button_ctrl_forbidden = false;
			// When true, touches on an existing confirm window are forbidden; when false they are
			// allowed again.
			bool is_confim_button_ctrl_forbidden = false;
			// True means the medal window is opened with the local profile's counts; false closes
			// it.
			bool is_medal_info_window_disp = false;
			bool is_gold_info_window_disp = true;
			bool is_member_rank_button_visible = true;
			bool is_casino_disp = false;
			// Drives videoActive of the base's new_base layer; only casino mode turns it off.
			bool is_bg_video_disp = true;


			//--------------------
			// 表示要求によって内容を調整
			//--------------------
			switch( in_mode )
			{
			case DispMode.DEFAULT:
			// Shares a branch with DEFAULT, so any undefined mode value shows the standard layout.
			default:
				avatarModeRequest = AvatarMode.DEFAULT;
				break;

			// IN_FOCUS moves the avatar to the ItemMenu screen at the next Update.
			case DispMode.FOR_ITEM_EQUIP_MENU:					// アイテム装備メニュー ===========
				avatarModeRequest = AvatarMode.IN_FOCUS;
				is_member_rank_button_ctrl_forbidden = true;
				break;

			// The only mode that shows the overlay plate and the overlay card window.
			case DispMode.FOR_CARD_EQUIP_MENU:					// カード装備メニュー ============
				avatarModeRequest = AvatarMode.DEFAULT;
				is_overlay_card_disp = true;
				is_member_rank_button_ctrl_forbidden = true;
				break;

			// The move, dialogue and gacha modes below use the same settings: standard avatar,
			// with the member-rank and confirm controls both forbidden.
			case DispMode.FOR_MOVE_MENU:						// 移動メニュー ==================
				avatarModeRequest = AvatarMode.DEFAULT;
				is_member_rank_button_ctrl_forbidden = true;
				is_confim_button_ctrl_forbidden = true;
				break;

			case DispMode.FOR_DIALOGUE:							// ダイアログ ====================
				avatarModeRequest = AvatarMode.DEFAULT;
				is_member_rank_button_ctrl_forbidden = true;
				is_confim_button_ctrl_forbidden = true;
				break;

			case DispMode.FOR_GACHA_MENU:						// ガチャメニュー ================
				avatarModeRequest = AvatarMode.DEFAULT;
				is_member_rank_button_ctrl_forbidden = true;
				is_confim_button_ctrl_forbidden = true;
				break;

			// Shop modes swap the chip/gold readouts for the medal window.
			case DispMode.FOR_SHOP_MENU:						// ショップメニュー ==============
				avatarModeRequest = AvatarMode.DEFAULT;
				is_member_rank_button_ctrl_forbidden = true;
				is_confim_button_ctrl_forbidden = false;
				is_medal_info_window_disp = true;
				is_gold_info_window_disp = false;
				break;

			// IN_FOCUS here also makes the medal window use its WITH_BLINK mode further down.
			case DispMode.FOR_SHOP_EQUIP_MENU:					// ショップ交換ポップアップ ======
				avatarModeRequest = AvatarMode.IN_FOCUS;
				is_member_rank_button_ctrl_forbidden = true;
				is_confim_button_ctrl_forbidden = false;
				is_medal_info_window_disp = true;
				is_gold_info_window_disp = false;
				break;


			case DispMode.FOR_SHOP_DIALOGUE:					// ショップダイアログ ============
				avatarModeRequest = AvatarMode.DEFAULT;
				is_member_rank_button_ctrl_forbidden = true;
				is_confim_button_ctrl_forbidden = true;
				is_medal_info_window_disp = true;
				is_gold_info_window_disp = false;
				break;

			// Hides the plates, the member-rank button, the medal and gold displays and the base
			// video. The control flag stays false, so the purchase button is played, but Update
			// keeps it hidden in this mode.
			case DispMode.FOR_CASINO_MENU:						// カジノメニュー
				avatarModeRequest = AvatarMode.DISP_OFF;
				is_equip_card_disp = false;
				is_overlay_card_disp = false;
				is_member_rank_button_visible = false;
				is_casino_disp = true;
				is_medal_info_window_disp = false;
				is_gold_info_window_disp = false;
				is_bg_video_disp = false;
				break;

			}


			//--------------------
			// 装備プレート表示
			//--------------------
			if( equipCard != null )
			{
				// Online only; in offline mode both plates are null and these calls are skipped.
				equipCard.activateObject( is_equip_card_disp );
			}

			if( overlayCard != null )
			{
				overlayCard.activateObject( is_overlay_card_disp );
			}

			// オーバーレイ用のウィンドウ生成
			if( is_overlay_card_disp && overlayCardWindow == null )
			{
				// Created only when first needed, then kept, so later entries into card-equip mode
				// reuse it.
				overlayCardWindow = createOverlayCardWindow();
			}

			// オーバーレイ用のウィンドウ表示/非表示
			if( overlayCardWindow != null )
			{
				overlayCardWindow.gameObject.SetActive( is_overlay_card_disp );
				if( is_overlay_card_disp )
				{
					// Seeking to frame 0 restarts the window's animation each time it is shown.
					overlayCardWindow.Seek( 0 );
				}
			}


			//--------------------
			// コインのボタン制御
			//--------------------

			// 操作禁止
			if ( is_member_rank_button_ctrl_forbidden )
			{

				if( chipGoldButton != null )
				{
					// Pauses the purchase button's looping animation and push handling while other
					// controls are forbidden.
					chipGoldButton.Pause();
				}

			}
			// 操作許可
			else
			{

				if( chipGoldButton != null )
				{
					chipGoldButton.Play();
				}

			}


			//--------------------
			// メンバーズランク・ボタン制御
			//--------------------
			setMemberRankButtonVisibleFlag( is_member_rank_button_visible );
			// Pause state changes only while the button is visible; in casino mode it is hidden
			// and keeps its earlier pause state.
			if( is_member_rank_button_visible )
			{
				pauseMemberRankButton( is_member_rank_button_ctrl_forbidden );
			}


			//--------------------
			// 確認ボタンの許可・禁止
			//--------------------
			if( is_confim_button_ctrl_forbidden )
			{
				if( confirmWindow != null )
				{
					// Affects only a confirm window that already exists; one created later by
					// requestConfirmButton does not read the current mode.
					confirmWindow.forbidTouchByMode();
				}
			}
			else
			{
				if( confirmWindow != null )
				{
					confirmWindow.allowTouchByMode();
				}
			}


			//--------------------
			// メダル表示ON/OFF
			//--------------------
			if( is_medal_info_window_disp )
			{
				Menu.Item.MedalInfoWindow.Mode mode = Menu.Item.MedalInfoWindow.Mode.DEFAULT;
				// For example FOR_SHOP_EQUIP_MENU requests IN_FOCUS, so the window blinks, while
				// FOR_SHOP_MENU and FOR_SHOP_DIALOGUE use the DEFAULT mode.
				if( avatarModeRequest == AvatarMode.IN_FOCUS )
				{
					mode = Menu.Item.MedalInfoWindow.Mode.WITH_BLINK;
				}
				// Uses the local profile's counts, so they match what getMyMedals reports.
				requestMedalInfoWindow( profile.BronzeMedal, profile.SilverMedal, profile.GoldMedal, mode );
			}
			else
			{
				// Closing the window also lets Update show the purchase button again.
				eraseMedalInfoWindow();
			}


			//--------------------
			// ゴールド情報表示
			//--------------------
			if( is_gold_info_window_disp )
			{
				if( chipGoldButton != null )
				{
					// Update recomputes this value the next time it runs.
					chipGoldButton.Visible = true;
				}

				if( profileWindow != null )
				{
					// Shows or hides the chip and gold readouts; updatePlayerProfileWindow keeps
					// this flag when it rebuilds the window.
					profileWindow.toggleChipGoldDispFlag( true );
				}
			}
			else
			{
				if( chipGoldButton != null )
				{
					chipGoldButton.Visible = false;
				}

				if( profileWindow != null )
				{
					profileWindow.toggleChipGoldDispFlag( false );
				}
			}


			//--------------------
			// カジノ用モード設定
			//--------------------
			if (is_casino_disp)
			{
				if (casino_common_disp == null)
				{
					// Created once on entering casino mode and kept while the mode stays casino,
					// so repeated calls do not rebuild it.
					casino_common_disp = new CasinoDisp.CasinoCommonDisp(CasinoDisp.CasinoCommonDisp.Usage.MENU_SCENE, new CasinoDisp.CasinoCommonDisp.PriorityInfo(24, 25, 0, 0, 0));
				}
			}
			else
			{
				//--------------------
				// カジノ表示用共通クラスの開放
				//--------------------
				if (casino_common_disp != null)
				{
					casino_common_disp.Dispose();
					casino_common_disp = null;
				}
			}


			//--------------------
			// BG のビデオを 非表示（カジノモードのみ）
			//--------------------
			AE.ILayer bg_layer;
			// The lookup may find nothing, and then the base video is left as it is.
			bg_layer = AEFunctions.FindLayer( bg, "new_base" );
			if( bg_layer != null )
			{
				bg_layer.videoActive = is_bg_video_disp;
			}

		}

		/* ================================================================================================ */
		/*!
		 * $brief 装備プレートの差し替え
		 */
		public void ChangeEquipCardItem( CardItemHeader cardItem)
		{
			// 装備プレート用アイテム登録
			CardItemManager.SetCardItem(cardItem);

			// 古いプレートの破棄
			if (equipCard != null)
			{
				// The old main plate is disposed before its replacement is built on the same base.
				equipCard.Dispose();
				equipCard = null;
			}

			// プレート差し替え
			equipCard = new EquipCard(bg, 27, userScreenManager, cardItem);

			// 古いオーバーレイ用のプレートの破棄
			if (overlayCard != null)
			{
				// The overlay plate is replaced too, so both plates show the same card.
				overlayCard.Dispose();
				overlayCard = null;
			}

			// プレート差し替え
			overlayCard = createOverlayEquipCard(cardItem);
		}

		/* ================================================================================================ */
		/*!
		 * $brief 破棄要求後コールバック
		 */
		public void OnDiscardCardItem(CardItemHeader discardCardItem)
		{
			// A null discard notice is ignored.
			if (discardCardItem == null)
			{
				return;
			}

			// アイテム情報
			CardItemHeader item = CardItemManager.GetCardItem();
			// With no equipped card there is nothing to unequip.
			if (item == null)
			{
				return;
			}

			// apply中カードが破棄されたら装備解除
			if (item.UCardUID == discardCardItem.UCardUID)
			{
				// The cards are matched by UCardUID; on a match null is registered with
				// CardItemManager and both plates are rebuilt from a null header.
				ChangeEquipCardItem(null);
			}
		}

		/* ================================================================================================ */
		/*!
		 * $brief 使用済みカード装備中か
		 */
		public bool isUsedCardEquipped()
		{
			// True only for an equipped Bingo or Challenge card that has played at least one game.
			// For example, a Bingo card with UsedGameNum 2 gives true, with 0 gives false; every
			// other card type gives false.
			CardItemHeader item = CardItemManager.GetCardItem();
			if (item == null)
			{
				return false;
			}

			// カード種別
			switch (item.Type)
			{
				case CardType.Bingo:			// ビンゴカード
					// The as cast returns null if the object is not that subclass, and the null
					// check then makes the case return false.
					CardItemBingo bingo = item as CardItemBingo;
					if (bingo != null && bingo.UsedGameNum > 0)
					{
						return true;
					}
					break;

				case CardType.Challenge:		// お宝チャレンジカード
					CardItemChallenge challenge = item as CardItemChallenge;
					if (challenge != null && challenge.UsedGameNum > 0)
					{
						return true;
					}
					break;

				default:
					break;
			}

			return false;
		}

		/* ================================================================================================ */
		/*!
		 * $brief オーバーレイ用装備プレートの生成
		 */
		private EquipCard createOverlayEquipCard(CardItemHeader cardItem)
		{
			// The overlay plate lives on the ItemMenu screen, unlike the main plate on the User
			// screen.
			AEAuthScreenManager auth_screen_mgr = AEFunctions.GetAEManager( AEScreens.ItemMenu );

			// オーバーレイ用BASE
			AEPlayer overlay_base = createBasePlayer( userDataFileSet, auth_screen_mgr );

			// プレート生成
			EquipCard ovelary_card = new EquipCard( overlay_base, 55, auth_screen_mgr, cardItem );

			// BASEは破棄（プレートは独立するので問題ない）
			AEItemCreator.DestroyAEPlayer( overlay_base );

			// The base is built only so the plate can position itself against its CARD__POS layer;
			// it is destroyed right after that.
			return ovelary_card;
		}

		/* ================================================================================================ */
		/*!
		 * $brief オーバーレイ用カードウィンドウの生成
		 */
		private AEPlayer createOverlayCardWindow()
		{
			AEAuthScreenManager auth_screen_mgr = AEFunctions.GetAEManager( AEScreens.ItemMenu );

			// Built from the MENU.ITEM file set on the ItemMenu screen with a looping wrap mode;
			// changeDispMode activates it and seeks it to frame 0.
			AEPlayer overlay_card_window = AEItemCreator.CreateAEPlayar( FileSets.MENU.ITEM.CompList.CARD_BASE, FileSets.MENU.ITEM.FileSet, auth_screen_mgr );
			overlay_card_window.wrapMode = AEU.WrapMode.Loop;
			overlay_card_window.priority = 51;

			return overlay_card_window;
		}

		/* ================================================================================================ */
		/*!
		 * $brief メンバーズランク・ボタン制御
		 */
		private void refleshMemberRankButton()
		{
			if( profileWindow != null )
			{
				// All three member-rank helpers forward to the profile window and do nothing once
				// it is gone.
				profileWindow.refleshInfoButton();
			}
		}
		private void pauseMemberRankButton( bool in_flag )
		{
			if( profileWindow != null )
			{
				profileWindow.pauseInfoButton( in_flag );
			}
		}


		/* ================================================================================================ */
		/*!
		 * $brief メンバーズランクの更新
		 */
		public bool UpdatePlayerProfile_MemberRank( MemberRank in_member_rank )
		{
			// 背後のプレイヤー情報更新
			PlayerProfileData pData;
			// Returns false and changes nothing when no profile is stored; on success the store,
			// the local profile and the info button are all updated.
			if( UserDataManager.GetData( UserDataType.PlayerProfile, out pData ) )
			{
				pData.MemberRank = in_member_rank;
				UserDataManager.SetData( UserDataType.PlayerProfile, pData );

				// 手元のプレイヤー情報更新
				profile.MemberRank = pData.MemberRank;

				// メンバーズランク系ボタンの状態をリフレッシュ
				refleshMemberRankButton();
				return true;
			}
			return false;
		}
		private void setMemberRankButtonVisibleFlag( bool in_flag )
		{
			if( profileWindow != null )
			{
				profileWindow.setInfoButtonVisibleFlag( in_flag );
			}
		}

		/* ================================================================================================ */
		/*!
		 *  $brief カジノ用費用の反映させる　カジノメニュー以外では反映しない
		 */
		public void OverwriteCasinoFundage(CasinoDisp.Defines.Fundage in_fundage)
		{
			// Outside casino mode the casino display is null, so the fundage is dropped rather
			// than kept for later.
			if (casino_common_disp != null)
			{
				casino_common_disp.OverwriteFundage(in_fundage);
			}
		}
		

		/* ================================================================================================ */
		/*!
		 *  $brief アバターの上書き
		 */
		public void ChangeAvatarCasinoLevel(int in_level)
		{
			if (casino_common_disp != null)
			{
				// Same rule: takes effect only while the casino display exists.
				casino_common_disp.ChangeAvatarCasinoLevel(in_level);
			}
		}


		/* ================================================================================================ */
		/// <summary>
		/// アバタークラス
		/// </summary>
		private class PlayerInfoAvatar : IDisposable
		{
			/// <summary>
			/// Plate that renders the avatar; every texture, label, title, dan level, priority and
			/// visibility change below goes through it.
			/// </summary>
			MJM.Avatar.AvatarPlate avatar = null;

			/// <summary>
			/// The default set holds the committed textures: resetAvatarTextures shows them, and
			/// applyAvatarTextureChanges overwrites them from the changed set.
			/// </summary>
			Texture2D defaultAvatarTex 				= null;                                              // 汎用・アバター（画像）
			Texture2D defaultBGTex 					= null;                                              // 各木枠小ネタ時に使用・アイコンのＢＧ
			Texture2D defaultWakuTex 				= null;                                              // 各木枠小ネタ時に使用・アバターの外側
			Texture2D defaultSurfaceTex 			= null;                                              // 汎用・アバター表面
			Texture2D defaultAvatarTex_NamePlate    = null;                                              // プレート用・汎用・アバター（画像）
			Texture2D defaultBGTex_NamePlate	    = null;                                              // プレート用・各木枠小ネタ時に使用・アイコンのＢＧ
			Texture2D defaultWakuTex_NamePlate	    = null;                                              // プレート用・各木枠小ネタ時に使用・アバターの外側
			Texture2D defaultSurfaceTex_NamePlate   = null;                                              // プレート用・汎用・アバター表面

			/// <summary>
			/// The changed set holds the current preview. The NamePlate entries are only stored
			/// here and never put on the plate; they reach UserDataManager when changes are
			/// applied.
			/// </summary>
			Texture2D changedAvatarTex 				= null;                                              // 汎用・アバター（画像）
			Texture2D changedBGTex 					= null;                                              // 各木枠小ネタ時に使用・アイコンのＢＧ
			Texture2D changedWakuTex 				= null;                                              // 各木枠小ネタ時に使用・アバターの外側
			Texture2D changedSurfaceTex 			= null;                                              // 汎用・アバター表面
			Texture2D changedAvatarTex_NamePlate	= null;                                              // プレート用・汎用・アバター（画像）
			Texture2D changedBGTex_NamePlate	    = null;                                              // プレート用・各木枠小ネタ時に使用・アイコンのＢＧ
			Texture2D changedWakuTex_NamePlate	    = null;                                              // プレート用・各木枠小ネタ時に使用・アバターの外側
			Texture2D changedSurfaceTex_NamePlate	= null;                                              // プレート用・汎用・アバター表面

			/* ================================================================================================ */
			/*!
			 * $brief 初期化。
			 */
			public PlayerInfoAvatar( PlayerProfileData profile, DraveBex.AEPlayer basePlayer, AEAuthScreenManager userScreenManager )
			{
				// アバタープレートを生成
				avatar = new MJM.Avatar.AvatarPlate( "PlayerInfoAvatar", userScreenManager );

				// The plate is first filled from the profile: name, account type, dan level and
				// titles.
				avatar.NameLabel = profile.Nickname;
				avatar.AccountType = profile.AccountType;

				avatar.DaniLevel = decideDispDani( profile );

				// Two titles are set only when both are non-empty; with only the first, one title
				// is set; with an empty first title none is set.
				if( !string.IsNullOrEmpty( profile.Degree1 ) && !string.IsNullOrEmpty( profile.Degree2 ) )
				{
					avatar.SetKatagaki( profile.Degree1, profile.Degree2 );
				}
				else if( !string.IsNullOrEmpty( profile.Degree1 ) )
				{
					avatar.SetKatagaki( profile.Degree1 );
				}

				// 初期のテクスチャを取得する
				defaultAvatarTex 				= getAvatarTexture(); 					        
				defaultBGTex 					= getBGTexture();					            
				defaultWakuTex 				    = getWakuTexture();				                
				defaultSurfaceTex 				= getSurfaceTexture(); 			                
				                                                          
				defaultAvatarTex_NamePlate	    = getAvatarTexture_NamePlate();                 
				defaultBGTex_NamePlate		    = getBGTexture_NamePlate();					    
				defaultWakuTex_NamePlate		= getWakuTexture_NamePlate();				    
				defaultSurfaceTex_NamePlate	    = getSurfaceTexture_NamePlate();		        

				// テクスチャ設定
				resetAvatarTextures();

				// アバタープレートの位置調整
				adjustPosition( avatar.aeItem, basePlayer );

				// プライオリティの変更
				avatar.Priority = 25;
			}

			/* ================================================================================================ */
			/*!
			 * $brief 破棄。
			 */
			public void Dispose()
			{
				// Null after the first call, so a repeated Dispose does nothing.
				if( avatar != null )
				{
					avatar.Dispose();
					avatar = null;
				}
			}


			// 装飾された段位を参照する
			private DaniLevel decideDispDani( PlayerProfileData profile )
			{
				// ゲームモードが定まらない場合は高い方を表示
				if( !UserDataManager.HasData( UserDataType.GameMode ) )
				{
					// Without a game mode in UserDataManager the higher of the two dan levels is
					// shown, compared by enum value; for example values 5 (four-player) and 7
					// (three-player) give 7.
					return (DaniLevel)System.Math.Max( (int)profile.Dani4nin.daniLevel, (int)profile.Dani3nin.daniLevel);
				}

				// 三人麻雀なら
				if( GameModeUtil.IsSanma() )
				{
					// With a known game mode only that mode's dan level is used.
					return profile.Dani3nin.daniLevel;
				}
				else
				{
					return profile.Dani4nin.daniLevel;
				}
			}

			// アバターを取得（未取得ならゲストを取得）
			private Texture2D getAvatarTexture()
			{
				Texture2D avatar_tex;
				if( UserDataManager.GetData( UserDataType.AvatarImage, out avatar_tex ) )
				{
					return avatar_tex;
				}

				// Only the main avatar image falls back to the guest texture; the other getters
				// return null when nothing is stored.
				return NpcManager.getGuestTexture();
			}

			// 汎用ＢＧを取得
			private Texture2D getBGTexture()
			{
				Texture2D avatar_bg_tex;
				if( UserDataManager.GetData( UserDataType.AvatarBG, out avatar_bg_tex ) )
				{
					return avatar_bg_tex;
				}
				return null;
			}

			// 汎用木枠を取得
			private Texture2D getWakuTexture()
			{
				Texture2D avatar_waku_tex;
				if( UserDataManager.GetData( UserDataType.AvatarWaku, out avatar_waku_tex ) )
				{
					return avatar_waku_tex;
				}
				return null;
			}

			// 汎用表面を取得
			private Texture2D getSurfaceTexture()
			{
				Texture2D avatar_surface_tex;
				if( UserDataManager.GetData( UserDataType.AvatarSurface, out avatar_surface_tex ) )
				{
					return avatar_surface_tex;
				}
				return null;
			}

			// アバターを取得 – プレート用
			private Texture2D getAvatarTexture_NamePlate()
			{
				Texture2D avatar_tex;
				if( UserDataManager.GetData( UserDataType.AvatarImage_NamePlate, out avatar_tex ) )
				{
					return avatar_tex;
				}

				// The name-plate getters have no fallback and give null when nothing is stored.
				return null;
			}

			private Texture2D getBGTexture_NamePlate()
			{
				Texture2D avatar_bg_tex;
				if( UserDataManager.GetData( UserDataType.AvatarBG_NamePlate, out avatar_bg_tex ) )
				{
					return avatar_bg_tex;
				}

				return null;
			}

			private Texture2D getWakuTexture_NamePlate()
			{
				Texture2D avatar_waku_tex;
				if( UserDataManager.GetData( UserDataType.AvatarWaku_NamePlate, out avatar_waku_tex ) )
				{
					return avatar_waku_tex;
				}

				return null;
			}

			private Texture2D getSurfaceTexture_NamePlate()
			{
				Texture2D avatar_surface_tex;
				if( UserDataManager.GetData( UserDataType.AvatarSurface_NamePlate, out avatar_surface_tex ) )
				{
					return avatar_surface_tex;
				}

				return null;
			}


			// アバター・プレートの表示位置を調整
			private void adjustPosition( AEU.SpriteBase aeItem, DraveBex.AEPlayer basePlayer )
			{
				// The anchor is set to top-left before snapping, so the plate's top-left corner
				// lands on the AVATAR__POS layer.
				DraveBex.AEFunctions.SetAnchorPoint( aeItem, AEU.LayoutPivot.TopLeft );
				DraveBex.AEFunctions.SnapToAELayer( basePlayer, "AVATAR__POS", aeItem );
			}

			// アバター・テクスチャを起動時の状態に戻す
			public void resetAvatarTextures()
			{
				// アバターの更新
				if (defaultAvatarTex != null)
				{
					// Avatar, BG and frame textures are replaced only when the default exists;
					// otherwise the plate and the changed field keep what they had.
					avatar.AvatarTexture = defaultAvatarTex;
					changedAvatarTex = defaultAvatarTex;
				}

				// 各木枠小ネタ時に使用・アイコンのＢＧ
				if (defaultBGTex != null)
				{
					avatar.BGTexture = defaultBGTex;
					changedBGTex = defaultBGTex;
				}

				// 各木枠小ネタ時に使用・アバターの外側
				if (defaultWakuTex != null)
				{
					avatar.WakuTexture = defaultWakuTex;
					changedWakuTex = defaultWakuTex;
				}

				// 表面は中身がない場合に初期化されることを許容
				avatar.HyoumenTexture = defaultSurfaceTex;
				// The surface is assigned even when null, so a missing default surface clears the
				// plate's surface.
				changedSurfaceTex = defaultSurfaceTex;

				// 保持しているプレート用のテクスチャをリセット
				changedAvatarTex_NamePlate = defaultAvatarTex_NamePlate;
				// The name-plate previews are reset as well, even though they never appear on this
				// plate.
				changedBGTex_NamePlate = defaultBGTex_NamePlate;
				changedWakuTex_NamePlate = defaultWakuTex_NamePlate;
				changedSurfaceTex_NamePlate = defaultSurfaceTex_NamePlate;
			}


			// アバター・テクスチャを変更
			public void changeAvatarTexture( Texture2D in_texture, Texture2D in_nameplate_texture )
			{
				// Accepts null, and it is shown at once; the stored defaults are untouched until
				// applyAvatarTextureChanges.
				changedAvatarTex = in_texture;
				avatar.AvatarTexture = in_texture;
				changedAvatarTex_NamePlate = in_nameplate_texture;
			}

			// 小ネタ・アバター・テクスチャを変更
			public void changeBGTexture( Texture2D in_texture, Texture2D in_nameplate_texture )
			{
				changedBGTex = in_texture;
				avatar.BGTexture = in_texture;
				changedBGTex_NamePlate = in_nameplate_texture;
			}

			// 小ネタ・アバター・テクスチャを変更
			public void changeWakuTexture( Texture2D in_texture, Texture2D in_nameplate_texture )
			{
				changedWakuTex = in_texture;
				avatar.WakuTexture = in_texture;
				changedWakuTex_NamePlate = in_nameplate_texture;
			}

			// 小ネタ・アバター・テクスチャを変更
			public void changeSurfaceTexture( Texture2D in_texture, Texture2D in_nameplate_texture )
			{
				changedSurfaceTex = in_texture;
				avatar.HyoumenTexture = in_texture;
				changedSurfaceTex_NamePlate = in_nameplate_texture;
			}


			// アバター・テクスチャを変更する-装備確定時
			public void applyAvatarTextureChanges()
			{
				// アバターの更新
				if (changedAvatarTex != null)
				{
					// A null preview leaves the avatar, BG or frame default unchanged, while the
					// surface and all name-plate defaults take the preview even when it is null.
					defaultAvatarTex = changedAvatarTex;
				}

				// 各木枠小ネタ時に使用・アイコンのＢＧ
				if (changedBGTex != null)
				{
					defaultBGTex = changedBGTex;
				}

				// 各木枠小ネタ時に使用・アバターの外側
				if (changedWakuTex != null)
				{
					defaultWakuTex = changedWakuTex;
				}

				// 表面は中身がない場合に初期化されることを許容
				defaultSurfaceTex = changedSurfaceTex;

				// プレート用
				defaultAvatarTex_NamePlate = changedAvatarTex_NamePlate;
				defaultBGTex_NamePlate = changedBGTex_NamePlate;
				defaultWakuTex_NamePlate = changedWakuTex_NamePlate;
				defaultSurfaceTex_NamePlate = changedSurfaceTex_NamePlate;

				// 情報に保持しているテクスチャと差し替える
				UserDataManager.SetData( UserDataType.AvatarImage,           ItemDispUtil.duplicateTexture( defaultAvatarTex, "changed avatar" ) );
				UserDataManager.SetData( UserDataType.AvatarBG,              ItemDispUtil.duplicateTexture( defaultBGTex, "changed avatar bg" ) );
				UserDataManager.SetData( UserDataType.AvatarWaku,            ItemDispUtil.duplicateTexture( defaultWakuTex, "changed avatar waku" ) );
				UserDataManager.SetData( UserDataType.AvatarSurface,         ItemDispUtil.duplicateTexture( defaultSurfaceTex, "changed avatar surface" ) );

				UserDataManager.SetData( UserDataType.AvatarImage_NamePlate, ItemDispUtil.duplicateTexture( defaultAvatarTex_NamePlate, "changed nameplate avatar" ) );
				UserDataManager.SetData( UserDataType.AvatarBG_NamePlate,    ItemDispUtil.duplicateTexture( defaultBGTex_NamePlate, "changed nameplate bg" ) );
				UserDataManager.SetData( UserDataType.AvatarWaku_NamePlate,  ItemDispUtil.duplicateTexture( defaultWakuTex_NamePlate, "changed nameplate waku" ) );
				UserDataManager.SetData( UserDataType.AvatarSurface_NamePlate, ItemDispUtil.duplicateTexture( defaultSurfaceTex_NamePlate, "changed nameplate surface" ) );

				// メモリー破棄(起動時のテクスチャは破棄しない)
				UnityEngine.Resources.UnloadUnusedAssets();
				// A full collection runs after the unload on every apply, after all eight textures
				// have been written to the store.
				System.GC.Collect();
			}


			// プライオリティの変更
			public void changePriority( int prio )
			{
				avatar.Priority = prio;
			}

			// 表示のオン・オフのみ切り替え（aeItemの表示調整に便利）
			public void setDispFlag( bool is_disp )
			{
				avatar.Visible = is_disp;
			}

			// オブジェクトの有効性切り替え（aeItemの入力を止めることができるのでリソース開放に便利）
			public void activateObject( bool is_active )
			{
				avatar.gameObject.SetActive( is_active );
			}

			// アバター・プレーヤーの表示画面を変更
			public void changeAvatarDispScreen( AEScreens in_connect_screen, int in_priority )
			{
				// Checks the plate and its item first, so a disposed or incomplete plate is left
				// alone.
				if( avatar == null )
				{
					return;
				}

				if( avatar.aeItem == null )
				{
					return;
				}

				// 接続変更
				ItemDispUtil.changeDispScreen( avatar.aeItem, in_connect_screen );

				// プライオリティ変更
				avatar.Priority = in_priority;
			}

			/// <summary>
			/// 肩書の更新
			/// </summary>
			public void UpdateDegree(string degree1 = null, string degree2 = null)
			{
				// Only the first title shows when the second is empty; both show when both are
				// set; any other case, such as ("", "X"), hides the title display.
				if (!string.IsNullOrEmpty(degree1) && string.IsNullOrEmpty(degree2))
				{
					avatar.SetKatagaki(degree1);
				}
				else if (!string.IsNullOrEmpty(degree1) && !string.IsNullOrEmpty(degree2))
				{
					avatar.SetKatagaki(degree1, degree2);
				}
				else
				{
					avatar.KatagakiVisible = false;
				}
			}

			/// <summary>
			/// 段位の更新
			/// </summary>
			/// <param name="profile"></param>
			public void UpdateDani(PlayerProfileData profile)
			{
				// Re-applies the game-mode rule from decideDispDani to the new profile.
				avatar.DaniLevel = decideDispDani(profile);
			}

			/// <summary>
			/// ニックネームの更新
			/// </summary>
			/// <param name="nickname"></param>
			public void UpdateNickname(string nickname)
			{
				// Changes only the label on the plate; the data is updated by the caller.
				avatar.NameLabel = nickname;
			}
		}

		/* ================================================================================================ */
		/// <summary>
		/// ユーザーデータウィンドウ
		/// </summary>
		private class PlayerProfileWindow : IDisposable
		{
			/// <summary>
			/// All three parts stay null in offline mode, so the null-checked methods below do
			/// nothing then.
			/// </summary>
			MenuPlayerInfoButton playerInfoButton = null;

			DraveBex.AEPlayer mjChipBase = null;
			DraveBex.AEPlayer goldBase = null;

			/* ================================================================================================ */
			/*!
			 * $brief 初期化。
			 */
			public PlayerProfileWindow( PlayerProfileData profile, AEPlayer basePlayer, AEAuthFileSet authFileSet, AEAuthScreenManager userScreenManager )
			{
				// オフラインでない時だけ生成
				if ( !GameModeUtil.IsOfflineMode() )
				{
					// Online only: the info button, then the chip and gold readouts, each filled
					// from the given profile.
					playerInfoButton = new MenuPlayerInfoButton( basePlayer, authFileSet, userScreenManager );

					mjChipBase = createMJChipBase( authFileSet, userScreenManager );
					setMJChip( mjChipBase, profile.MJChip );

					goldBase = createGoldBase( authFileSet, userScreenManager );
					// Gold gets the chip priority plus one, that is 24 + 1 = 25.
					goldBase.priority = mjChipBase.priority + 1;						// MJCHIPの直後に設定
					setGold( goldBase, profile.Gold );
				}
			}

			/* ================================================================================================ */
			/*!
			 * $brief 更新。
			 */
			public void Update()
			{
				if( playerInfoButton != null )
				{
					playerInfoButton.Update();
				}
			}

			/* ================================================================================================ */
			/*!
			 * $brief 破棄。
			 */
			public void Dispose()
			{
				// Parts are released in reverse order of creation.
				if( goldBase != null )
				{
					DraveBex.AEItemCreator.DestroyAEPlayer( goldBase );
					goldBase = null;
				}

				if( mjChipBase != null )
				{
					DraveBex.AEItemCreator.DestroyAEPlayer( mjChipBase );
					mjChipBase = null;
				}

				if( playerInfoButton != null )
				{
					playerInfoButton.Dispose();
					playerInfoButton = null;
				}
			}



			// ＭＪチップを配置
			private AEPlayer createMJChipBase( AEAuthFileSet userDataFileSet, AEAuthScreenManager userScreenManager )
			{
				DraveBex.AEPlayer mjChipBase = AEItemCreator.CreateAEPlayar( FileSets.CMN.USERDATA.CompList.MJCHIP, userDataFileSet, userScreenManager );
				mjChipBase.wrapMode = AEU.WrapMode.Loop;
				mjChipBase.priority = 24;
				mjChipBase.Play();

				return mjChipBase;
			}
			// ＭＪチップ枚数設定
			private void setMJChip( AEPlayer player, int mjChip )
			{
				FontFootage tf = player.FindTextLayer( "GOLD__TEXT" );
				// The chip count is clamped to zero up to MENU_FUNDAGE_CHIP_MAX and formatted with
				// group separators, no decimals; for example -5 shows as 0 and 1234567 as
				// 1,234,567 in a culture using commas. Both readouts use a layer named GOLD__TEXT.
				tf.Text = string.Format( "{0:N0}", Mathf.Clamp( mjChip, 0, StatusConstantDefines.MENU_FUNDAGE_CHIP_MAX ) );
			}


			// ゴールドを配置
			private AEPlayer createGoldBase( AEAuthFileSet userDataFileSet, AEAuthScreenManager userScreenManager )
			{
				DraveBex.AEPlayer goldBase = AEItemCreator.CreateAEPlayar( FileSets.CMN.USERDATA.CompList.GOLD, userDataFileSet, userScreenManager );
				goldBase.wrapMode = AEU.WrapMode.Loop;
				goldBase.priority = 24;
				goldBase.Play();

				return goldBase;
			}
			// ゴールド枚数設定
			private void setGold( AEPlayer player, int gold )
			{
				FontFootage tf = player.FindTextLayer( "GOLD__TEXT" );
				// Same clamping and formatting, with MENU_FUNDAGE_GOLD_MAX as the upper limit.
				tf.Text = string.Format( "{0:N0}", Mathf.Clamp( gold, 0, StatusConstantDefines.MENU_FUNDAGE_GOLD_MAX ) );
			}

			/// <summary>
			/// MJチップ・ゴールドのレイヤー表示の切り替え
			/// </summary>
			/// <param name="in_flag"></param>
			public void toggleChipGoldDispFlag( bool in_flag )
			{
				if( mjChipBase != null )
				{
					// Toggling videoActive hides the readouts without destroying them, so the flag
					// can be read back through IsDispChipGold.
					mjChipBase.videoActive = in_flag;
				}
				if( goldBase != null )
				{
					goldBase.videoActive = in_flag;
				}
			}
			/// <summary>
			/// MJチップ・ゴールド状態取得
			/// </summary>
			public bool IsDispChipGold
			{
				// True when either readout is shown; both are changed together by
				// toggleChipGoldDispFlag.
				get { return mjChipBase.videoActive || goldBase.videoActive; }
			}


			/// <summary>
			/// メンバーズランクボタンのポーズ制御
			/// </summary>
			public void pauseInfoButton( bool in_flag )
			{
				if( playerInfoButton != null )
				{
					playerInfoButton.Pause( in_flag );
				}
			}
			/// <summary>
			/// メンバーズランクボタンのリフレッシュ
			/// </summary>
			public void refleshInfoButton()
			{
				if( playerInfoButton != null )
				{
					playerInfoButton.Reflesh();
				}
			}
			/// <summary>
			/// メンバーズランクボタンの表示有無
			/// </summary>
			public void setInfoButtonVisibleFlag( bool in_flag )
			{
				if( playerInfoButton != null )
				{
					playerInfoButton.IsVisible = in_flag;
				}
			}
		}

		/* ================================================================================================ */
		/// <summary>
		/// チップ・ゴールド・ボタン
		/// </summary>
		private class ChipGoldButton : LoopPushPauseMarkerButton
		{
			AE.ILayer campaignNowLayer;
			AE.ILayer campaignEndLayer;


			/* ================================================================================================ */
			/*!
			 * $brief 初期化。
			 */
			public ChipGoldButton( AEAuthFileSet authFileSet, AEPlayer basePlayer, AEAuthScreenManager userScreenManager )
				: base( authFileSet, "G_BUTTON", 26, userScreenManager )
			{
				// The button snaps to the base layer named after its composition with a __POS
				// suffix, and each push plays the system button sound.
				DraveBex.AEFunctions.SnapToAELayer( basePlayer, (string)FileSets.CMN.USERDATA.CompList.G_BUTTON + "__POS", transform );

				OnPush.AddEventListener( delegate(object sender)
				{
					SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE2 );
				});				

				// キャンペーンレイヤーの探索
				campaignNowLayer = aePlayer.composition.FindLayerByName("CAMPAIGN");
				// Either layer may be missing; updateCampaignLayer checks each one before using
				// it.
				campaignEndLayer = aePlayer.composition.FindLayerByName("CAMPAIGN_END");
				updateCampaignLayer();
			}

			/// <summary>
			/// 表示の切り替え
			/// </summary>
			public override bool Visible
			{
				get
				{
					return base.Visible;
				}

				set
				{
					// Showing the button refreshes the campaign layers; hiding it leaves them as
					// they are.
					base.Visible = value;
					if( value )
					{
						// 表示したら更新する
						updateCampaignLayer();
					}
				}
			}

			/* ================================================================================================ */
			/*!
			 * $brief キャンペーンレイヤーの更新
			 */
			private void updateCampaignLayer()
			{
				// キャンペーン中ならキャンペーンレイヤーを表示
				switch (InAppPurchaseSettingManager.Campaign)
				{
					// Unknown and not-yet-running campaigns hide both layers; a status not listed
					// in the switch leaves them as they were.
					case CampaignStatus.Unknown:
					case CampaignStatus.CAMPAIGN_NOT_BEEN:
						if (campaignNowLayer!=null)
						{
							campaignNowLayer.videoActive = false;
						}
						if (campaignEndLayer != null)
						{
							campaignEndLayer.videoActive = false;
						}
						break;

					// During a campaign only the CAMPAIGN layer is shown.
					case CampaignStatus.CAMPAIGN_NOW:
						if (campaignNowLayer != null)
						{
							campaignNowLayer.videoActive = true;
						}
						if (campaignEndLayer != null)
						{
							campaignEndLayer.videoActive = false;
						}
						break;

					// When the campaign is ending soon only CAMPAIGN_END is shown.
					case CampaignStatus.CAMPAIGN_SOON_END:
						if (campaignNowLayer != null)
						{
							campaignNowLayer.videoActive = false;
						}
						if (campaignEndLayer != null)
						{
							campaignEndLayer.videoActive = true;
						}
						break;
				}
			}
		}

		/* ================================================================================================ */
		/// <summary>
		/// 装備プレート
		/// </summary>
		private class EquipCard : IDisposable
		{
			/// <summary>
			/// Null when the creator could not build an icon for the header; every method below
			/// checks for that.
			/// </summary>
			ICardItemIcon cardItemIcon = null;

			/* ================================================================================================ */
			/*!
			 * $brief 初期化。
			 */
			public EquipCard( DraveBex.AEPlayer basePlayer, int priority, AEAuthScreenManager userScreenManager, CardItemHeader header )
			{
				// 項目創成
				cardItemIcon = MJM.CardItem.CardItemIconCreator.Create( header, priority, IconType.Menu, userScreenManager );

				// 作成できていたら開始
				if( cardItemIcon != null )
				{
					// Started only when creation succeeded; it positions itself against the base's
					// CARD__POS layer.
					cardItemIcon.Start( basePlayer, "CARD__POS" );
				}
			}

			/* ================================================================================================ */
			/*!
			 * $brief オブジェクトの有効性を切り替える（トゥイーンの値を戻すのに使う）。
			 */
			public void activateObject( bool is_active )
			{
				// Also skips an icon that has no player yet.
				if( cardItemIcon != null && cardItemIcon.GetPlayer != null )
				{
					cardItemIcon.GetPlayer.gameObject.SetActive( is_active );
				}
			}

			/* ================================================================================================ */
			/*!
			 * $brief 破棄
			 */
			public void Dispose()
			{
				if( cardItemIcon != null )
				{
					// Disposes the icon but keeps the reference; the owner replaces the whole
					// EquipCard instead of reusing it.
					cardItemIcon.Dispose();
				}
			}
		}
	}
}
