/*
 * Manages the name plates around the table: one layout player holds the seat positions, one
 * SeatPlate is built per occupied seat, and a looping cursor effect can be attached to one plate.
 * The constructor spawns the layout, builds the seat plates, then spawns and stops the cursor, and
 * every per-seat method skips seats whose plate is null. Each SeatPlate fills its avatar plate
 * from replay, test, NPC or multiplayer data and switches between DEFAULT, DISP_SMALL and
 * INVISIBLE by snapping to named layers of the layout. Pao indicators are attached to each avatar
 * plate and toggled through paoDispOrder and clearAllSeatPao.
 */
using UnityEngine;
using DraveBex;
using MJM.Avatar;
using MJM;
using BribeVex;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;
//----------------------------------------------------------------------
/// @file Util/NamePlate.cs
/// @brief NamePaleクラスファイル
//----------------------------------------------------------------------
//----------------------------------------------------------------------
/// @brief NamePlateクラス
/// @details
/// ネームプレートを管理する
//----------------------------------------------------------------------
public class NamePlate
{
    /// @brief レイアウト制御用シーン
	private DraveBex.AEPlayer m_layout_auth;
    /// @brief カーソル用シーン
	private DraveBex.AEPlayer m_cursor_auth;
    /// @brief カーソルが当たっている座席
    private int m_cursor_seat;

    /// @brief 座席ネームプレート
    private SeatPlate[] m_seat_plate;

    /// @brief テストモードで、ダミーのテストデータをセットする為の構造体
    /// @see Test/TestModeManager
    public class NamePlateTestData
    {
        /// <summary>
        /// Test-mode values copied onto each avatar plate by SeatPlate.setTestData; the second
        /// title is used only together with the first.
        /// </summary>
        public Texture m_avatar_tex;    //!< アバター画像
        public string m_ringname;       //!< リングネーム
        public string m_degree1;        //!< 肩書き１
        public string m_degree2;        //!< 肩書き２
        public DaniLevel m_dani;        //!< Dani段位
    }

    /// @brief ネームプレートの表示モード
    public enum PlateMode
    {
        DEFAULT = 0,
        DISP_SMALL = 1,
        INVISIBLE = 2,
        /// <summary>
        /// MAX is not a display mode: SeatPlate stores it briefly so that the next changeMode call
        /// never sees an equal mode and always lays the plate out.
        /// </summary>
        MAX = 3,
    }

    //----------------------------------------------------------------------
    /// @brief コンストラクタ
    /// @detail
    /// ネームプレート初期化
    //----------------------------------------------------------------------
	public NamePlate()
	{
		m_layout_auth = GameConsole.spawnNamePlateParts2D("NAMEPLATE_LAYOUT");
		// If the layout cannot be spawned, the constructor stops here and leaves the seat plates
		// and the cursor unset.
		if (m_layout_auth == null) return;

		m_layout_auth.wrapMode = AEU.WrapMode.Loop;
		// Priorities used in this file are -51 for the layout and shadows, -50 for avatar plates,
		// -49 for pao and -48 for the cursor.
		m_layout_auth.priority = -51;
		m_layout_auth.Pause();

		AEFunctions.SetAnchorPoint(m_layout_auth.gameObject, AEU.LayoutPivot.TopLeft );
		GameConsole.ConnectToLayoutPivot(m_layout_auth.gameObject, DraveBex.AEScreens.GameConsoleAvatar, DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);
		// The layout's local y is the camera uprise offset divided by the resolution scale; for
		// example, an offset of 30 at scale 1.5 gives y = 20.
		m_layout_auth.transform.localPosition = new Vector3(0, DispManager.CameraUpriseOffset / MJM.ScreenUtil.getResolutionScale(),0);

        // 作成
        m_seat_plate = new SeatPlate[MJM.ScreenUtil.PLAYER_MAX];
        for (int seat = 0; seat < MJM.ScreenUtil.PLAYER_MAX; ++seat)
        {
            // Empty seats keep a null entry so that array indices stay equal to seat numbers; each
            // SeatPlate constructor runs update once and loads its player data.
            if (DispManager.isEmptySeat(seat)) m_seat_plate[seat] = null;
            else m_seat_plate[seat] = new SeatPlate(m_layout_auth, seat);
        }

        // カーソルの初期化
        m_cursor_auth = GameConsole.spawnNamePlateParts2D("FLASH");
        // If the cursor cannot be spawned, the rest of the setup, including the pao clear, is
        // skipped, and moveCursor later returns early on the null cursor.
        if (m_cursor_auth == null) return;
        m_cursor_auth.wrapMode = AEU.WrapMode.Loop;
        m_cursor_auth.priority = -48;

        // The cursor takes its render layer from seat 0's plate, or from seat 1's when seat 0 is
        // empty.
        if (m_seat_plate[0] == null) 
            m_cursor_auth.gameObject.layer = m_seat_plate[1].getGameObject().layer;
        else
            m_cursor_auth.gameObject.layer = m_seat_plate[0].getGameObject().layer;
		AEFunctions.SetAnchorPoint(m_layout_auth.gameObject, AEU.LayoutPivot.TopLeft );
		GameConsole.ConnectToLayoutPivot(m_cursor_auth.gameObject, DraveBex.AEScreens.GameConsoleAvatar, DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);
        

        m_cursor_auth.Stop();
        // m_cursor_seat is set to 0 so that moveCursor(-1) passes its equality check; the call
        // records -1 and stops the cursor.
        m_cursor_seat = 0;
        moveCursor( -1 );
        

        // 各プレイヤーの捨て牌にかぶらないようにネームプレートのパオ消去
        clearAllSeatPao();

    }

    //----------------------------------------------------------------------
    /// @brief テストモードで、ダミーのテストデータをセットする。
    /// @param in_data テストモードネームプレートデータ(in)
    /// @see Test/TestModeManager
    //----------------------------------------------------------------------
    public void setTestData(NamePlateTestData in_data)
    {
        // The same test data goes to every occupied seat; SeatPlate ignores it outside TEST_MODE.
        for (int i=0; i<MJM.ScreenUtil.PLAYER_MAX; ++i)
        {
            if (m_seat_plate[i] == null) continue;
            m_seat_plate[i].setTestData(in_data);
        }
        
    }
    
    //----------------------------------------------------------------------
    /// @brief onDestroy
	public void OnDestroy()
	{
        // Seat plates are disposed before the layout and cursor players they were placed in.
        for (int i = 0; i < MJM.ScreenUtil.PLAYER_MAX; ++i)
        {
            if (m_seat_plate[i] == null) continue;
            m_seat_plate[i].OnDestroy();
        }
		if (m_layout_auth != null) m_layout_auth.Dispose(); 
		if (m_cursor_auth != null) m_cursor_auth.Dispose();
	}

	//----------------------------------------------------------------------
	/// @brief 更新
	public void update()
	{
		for (int i = 0; i < MJM.ScreenUtil.PLAYER_MAX; ++i)
		{
            if (m_seat_plate[i] == null) continue;
			// Forwards to each SeatPlate, which returns at once once its plate is ready.
			m_seat_plate[i].update(m_layout_auth, i);
		}
	}

    // ゲーム開始時の初期化
    public void initKyokuStart()
    {
    	// Plates already in DEFAULT are left untouched because changeMode rejects an unchanged
    	// mode; the cursor is then removed and all pao indicators hidden.
    	for (int i = 0; i < MJM.ScreenUtil.PLAYER_MAX; ++i)
    	{
            if (m_seat_plate[i] == null) continue;
            changePlateMode(i, PlateMode.DEFAULT);
    	}
        m_cursor_seat = 0;
        moveCursor( -1 );
        clearAllSeatPao();
    }

    public void hidePlateAndCursor()
    {
        // Every occupied plate goes to INVISIBLE, and then the cursor and pao indicators are
        // cleared.
        for (int i = 0; i < MJM.ScreenUtil.PLAYER_MAX; ++i){
            if ( m_seat_plate[i] == null ) continue;
            changePlateMode(i, PlateMode.INVISIBLE);
        }   
        moveCursor( -1 );
        clearAllSeatPao();
    }

    //----------------------------------------------------------------------
    /// @brief カーソル状態の変更
    public void moveCursor(int in_seat = -1)
    {
        // The seat is recorded before the null and visibility checks, so a later call with the
        // same seat does nothing even if the cursor could not be shown the first time. The method
        // expects -1 or a valid seat index; other values are not range-checked.
        if (in_seat == m_cursor_seat) return;

        m_cursor_seat = in_seat;
        if (m_cursor_auth == null) return;
        if (in_seat == -1)
        {
            m_cursor_auth.Stop();       // カーソル削除
            return;
        }
        if (m_seat_plate[in_seat] == null) return;
        if (m_seat_plate[in_seat].getMode() != PlateMode.INVISIBLE)
        {
            // The cursor is reparented under the target plate at its origin and restarted from
            // time 0, so its loop begins fresh on each move; an INVISIBLE plate gets no cursor,
            // though the seat is still stored.
            ObjDisp.ObjDispUtil.attachToParent_Origin(m_cursor_auth.gameObject, m_seat_plate[in_seat].getGameObject()); // table直下から子供に変更
            m_cursor_auth.Seek(0.0f);
            m_cursor_auth.Play();
        }
    }

    //----------------------------------------------------------------------
    /// @brief ネームプレートモードを小さい表示にする
    public void reqSmallPlate(int in_seat)
    {
        if (in_seat < 0 || in_seat >= MJM.ScreenUtil.PLAYER_MAX)
            return;
        if (m_seat_plate[in_seat] == null) return;
        // A background capture is requested only when the plate actually changed mode, so asking
        // again for an already small plate does nothing.
        if (changePlateMode(in_seat, PlateMode.DISP_SMALL))
        {
            DispManager.requestBgCapture();
        }
    }

	public void setDispFlag(bool in_flag)
	{
        for (int i = 0; i < MJM.ScreenUtil.PLAYER_MAX; ++i)
        {
            if (m_seat_plate[i] == null) continue;
            m_seat_plate[i].setDispFlag(in_flag);
        }
		// The layout player is toggled together with the plates, while the cursor has its own flag
		// in setCursorDispFlag.
		m_layout_auth.videoActive = in_flag;
	}
	public void setCursorDispFlag(bool in_flag)
	{
        if (m_cursor_auth != null) m_cursor_auth.videoActive = in_flag;
	}

    public void paoDispOrder(int in_seat, bool in_isDisp)
    {
        if (in_seat < 0 || in_seat >= MJM.ScreenUtil.PLAYER_MAX)
            return;
        if (m_seat_plate[in_seat] == null) return;

        // The seat is range-checked here; SeatPlate then ignores the request when the state is
        // unchanged or the plate is INVISIBLE.
        m_seat_plate[in_seat].PaoDispControl(in_isDisp);
    }

    public void clearAllSeatPao()
    {
        for (int i = 0; i < MJM.ScreenUtil.PLAYER_MAX; ++i)
        {
            if (m_seat_plate[i] == null) continue;
            m_seat_plate[i].PaoDispControl(false);
        }
    }
    
    //--------------------------------------------------
    // 内部関数

    private bool changePlateMode(int in_seat, PlateMode in_mode)
    {
        // Returns false for an empty seat, otherwise whether SeatPlate actually changed mode.
        bool ret = false;
        
        if ( m_seat_plate[in_seat] != null ) {
            ret = m_seat_plate[in_seat].changeMode(m_layout_auth,in_mode);
        }
        return ret;
    }
	
	public void updateAvatarTexture(int in_seat,Texture2D avatarTexture, Texture2D avatarTexture_NamePlate,Texture2D avatarWaku_NamePlate,Texture2D avatarBG_NamePlate,Texture2D avatarSurface_NamePlate )
	{
		// in_seat is not range-checked. The textures are passed through unchanged, and SeatPlate
		// applies them only while it is still waiting for textures.
		if ( m_seat_plate[in_seat] != null )
		{
			Texture2D useTexture = avatarTexture;
			Texture2D useTexture_SpChara = avatarTexture_NamePlate;
			m_seat_plate[in_seat].updateAvatarTexture(useTexture, useTexture_SpChara, avatarWaku_NamePlate, avatarBG_NamePlate, avatarSurface_NamePlate);
		}
	}	
    
    //--------------------------------------------------
    // 内部クラス

    //------------------------------------------------------------
    /// @class SeatPlate
    /// @brief 座席ネームプレートクラス
    public class SeatPlate
    {
        private PlateMode m_mode;
        /// <summary>
        /// Every path through update ends by setting this flag, so once the constructor's call has
        /// run, later update calls return immediately.
        /// </summary>
        private bool m_is_ready;
        /// <summary>
        /// Set by update on the non-replay path and cleared by the first updateAvatarTexture that
        /// gets through, so at most one texture set is applied per plate.
        /// </summary>
        private bool m_is_waiting_avatar_texture;
        private int m_seat;

        private MJM.Avatar.NamePlate m_avatar_plate;
        private AEPlayer m_shadow_plate;
        private AEPlayer m_pao_auth;

        //------------------------------------------------------------
        /// @brief コンストラクタ
        /// @param[in] in_layout_auth  GameConsoleシーン
        /// @param[in] in_seat         座席番号
        public SeatPlate(AEPlayer in_layout_auth, int in_seat)
        {
            m_seat = in_seat;
            m_mode = PlateMode.DEFAULT;
            m_is_ready = false;
            m_is_waiting_avatar_texture = false;
            // Player data is loaded before PaoAuthInit because the pao player is parented to the
            // avatar plate that update creates.
            update(in_layout_auth, in_seat);
            PaoAuthInit();
        }
        //------------------------------------------------------------
        /// @brief Destroyイベント
        public void OnDestroy()
        {
            // The avatar plate is disposed only if it has not been disposed already; the shadow
            // and pao players are disposed whenever present.
            if ( m_avatar_plate != null && !m_avatar_plate.IsDisposed ) m_avatar_plate.Dispose();
            if ( m_shadow_plate != null ) m_shadow_plate.Dispose();
            if( m_pao_auth !=null ) m_pao_auth.Dispose();
        }
        private void PaoAuthInit()
        {
            m_pao_auth = new AEPlayer();
            m_pao_auth = GameConsole.spawnNamePlateParts2D(FileSets.GAME.NAMEPLATE.CompList.PAO);
            if ( m_pao_auth == null ) return;
            // Without an avatar plate, the spawned pao player is kept but is neither configured
            // nor parented.
            if ( m_avatar_plate == null ) return;

            m_pao_auth.wrapMode = AEU.WrapMode.Loop;
            m_pao_auth.priority = -49;
            m_pao_auth.gameObject.layer = m_avatar_plate.gameObject.layer;
            GameConsole.ConnectToLayoutPivot(m_pao_auth.gameObject, DraveBex.AEScreens.GameConsoleAvatar, DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);

            // After setup the pao player is stopped, parented at the avatar plate's origin so that
            // it follows the plate between layout positions, and hidden until PaoDispControl shows
            // it.
            m_pao_auth.Stop();
            ObjDisp.ObjDispUtil.attachToParent_Origin ( m_pao_auth.gameObject, m_avatar_plate.gameObject );
            m_pao_auth.videoActive = false;
        }

        public void PaoDispControl(bool in_isDisp)
        {
            if (m_pao_auth == null) return;
            // Acts only when the requested state differs and the plate is not INVISIBLE; showing
            // restarts the loop from 0, and hiding stops it.
            if (m_pao_auth.videoActive != in_isDisp && m_mode != PlateMode.INVISIBLE)
            {
                m_pao_auth.videoActive = in_isDisp;

                if (in_isDisp)
                {
                    m_pao_auth.Seek(0.0f);
                    m_pao_auth.Play();
                }
                else
                {
                    m_pao_auth.Stop();
                }
            }
        }

        //------------------------------------------------------------
        /// @brief アバター画像設定
        /// @param[in] avatarTexture              アバター画像
        /// @param[in] avatarTexture_NamePlate    アバター画像(ネームプレート用)
        /// @param[in] avatarWaku_NamePlate       枠画像
        /// @param[in] avatarBG_NamePlate         名前の背景画像
        /// @param[in] avatarSurface_NamePlate    枠の表面画像
		public void updateAvatarTexture( Texture2D avatarTexture, Texture2D avatarTexture_NamePlate, Texture2D avatarWaku_NamePlate,Texture2D avatarBG_NamePlate,Texture2D avatarSurface_NamePlate )
		{if ( !m_is_waiting_avatar_texture ) return;
            // The nameplate-specific image takes precedence and goes to SPCharaTexture; the plain
            // avatar is used only when no nameplate image is given. Null frame, background or
            // surface images leave the current ones, and the waiting flag is cleared even when
            // every texture is null.
            if ( m_avatar_plate == null ) return;
            if ( avatarTexture_NamePlate != null ) m_avatar_plate.SPCharaTexture = avatarTexture_NamePlate;
            else if ( avatarTexture != null )  m_avatar_plate.AvatarTexture = avatarTexture;
            if ( avatarWaku_NamePlate != null ) m_avatar_plate.WakuTexture = avatarWaku_NamePlate;
            if ( avatarBG_NamePlate != null) m_avatar_plate.BGTexture = avatarBG_NamePlate;
            if ( avatarSurface_NamePlate != null) m_avatar_plate.HyoumenTexture = avatarSurface_NamePlate;
			m_is_waiting_avatar_texture = false;
		}

        //------------------------------------------------------------
        /// @brief テストモードのテストデータをセットする。
        /// @param[in] in_data テスト構造体
        /// @see NamePlate/NamePlateTestData
		public void setTestData(NamePlateTestData in_data)
        {
            // Applies only in TEST_MODE. The second title is used only when the first is
            // non-empty, and TextureUpdate runs once after all fields are set.
            if (DispConfig.getStartupMode() != DispConfig.StartupMode.TEST_MODE) return;
            if (m_avatar_plate == null) return;
            
            m_avatar_plate.NameLabel = in_data.m_ringname;
            m_avatar_plate.AvatarTexture = in_data.m_avatar_tex;
            m_avatar_plate.DaniLevel = in_data.m_dani;
            // 肩書き
            if (in_data.m_degree1.Length > 0)// 肩書き1がなければ肩書きはなし
            {
                if (in_data.m_degree2.Length > 0)
                {
                    m_avatar_plate.SetKatagaki(in_data.m_degree1, in_data.m_degree2);
                }
                else
                {
                    m_avatar_plate.SetKatagaki(in_data.m_degree1);
                }
            }
            m_avatar_plate.TextureUpdate();

            m_is_ready = true;
        }
        //------------------------------------------------------------
        /// @brief 更新
        /// @param[in] in_layout_auth  SeatConsoleシーン
        /// @param[in] in_player_cnt   座席番号
        public void update(AEPlayer in_layout_auth, int in_player_cnt)
        {
            if (m_is_ready) return;

            // アバタープレート未処理なら
            if (m_avatar_plate == null)
            {
                // The avatar plate and the shadow are created only once each, with names built
                // from the seat, e.g. "AVATAR2" and "SHADOW2".
                m_avatar_plate = new MJM.Avatar.NamePlate("AVATAR" + m_seat, DraveBex.AEScreens.GameConsoleAvatar);
                m_avatar_plate.Priority = -50;
            }

            // 影プレート未処理なら
            if (m_shadow_plate == null)
            {
                m_shadow_plate = GameConsole.spawnNamePlateParts2D("SHADOW" + m_seat);

                m_shadow_plate.Pause();
                m_shadow_plate.priority = -51;
                // The shadow shares the avatar item's manager so that both are handled by the same
                // manager.
                m_shadow_plate.manager = m_avatar_plate.aeItem.manager;
            }

            // リプレイ or テストモード
            if (SpAPI.IsReplayGSE() || DispConfig.getStartupMode() == DispConfig.StartupMode.TEST_MODE)
            {
                string[] default_nickname = new string[] { "プレイヤーＡ", "プレイヤーＢ", "プレイヤーＣ", "プレイヤーＤ" };
                // The seat is clamped to 0..3 so that the default name list is always indexed in
                // range, and the ID, replay nickname and rank are read with the clamped value.
                int player = Mathf.Clamp(in_player_cnt, 0, default_nickname.Length - 1);
                
                int player_id = SpAPI.GetPlayerID(player);
                string nickname = SpAPI.GetReplayNicknameBySeat(player);
                int dan = GSEmu.GetReplayDani(player_id);

                if (GameModeUtil.IsSanma())
                {
                    int seat4p = SpAPI.GetSeat(3);
                    // In three-player games, seats after the one returned by SpAPI.GetSeat(3)
                    // shift down by one for the default name only. For example, if GetSeat(3)
                    // returns 1, player 3 becomes 2 and falls back to the third entry.
                    if (player > seat4p)
                    {
                        player -= 1;
                    }
                }

                // The replay nickname is used when it is not null; otherwise the default name is
                // used.
                m_avatar_plate.NameLabel = nickname != null ? nickname : default_nickname[player];
                m_avatar_plate.AccountType = UserAccountType.Normal;
                m_avatar_plate.AvatarTexture = MJM.NpcManager.getGuestTexture();
                // The guest texture is always used, while rank and titles are set only when the
                // replay rank is non-negative.
                if (dan >= 0)
                {
                    m_avatar_plate.DaniLevel = (MJM.DaniLevel)GSEmu.GetReplayDani(player_id);

                    string title1 = GSEmu.GetReplayDegree(player_id, 1);
                    string title2 = GSEmu.GetReplayDegree(player_id, 2);
                    if (!string.IsNullOrEmpty(title1))
                    {
                        if (!string.IsNullOrEmpty(title2))
                        {
                            m_avatar_plate.SetKatagaki(title1, title2);
                        }
                        else
                        {
                            m_avatar_plate.SetKatagaki(title1);
                        }
                    }
                }
                m_avatar_plate.TextureUpdate();

                m_is_ready = true;

                // モード切替
                m_mode = PlateMode.MAX;
                changeMode(in_layout_auth, PlateMode.DEFAULT);
            }
            else
            {
                // The flag is raised before the internal updateAvatarTexture call so that local
                // textures pass its check; if none are found, it stays raised for
                // NamePlate.updateAvatarTexture.
                m_is_waiting_avatar_texture = true;

                // A seat counts as CPU only outside multiplayer and when it is not seat 0.
                bool useDefaultAvatar = !GameModeUtil.IsMultiPlay() && m_seat != 0;
                bool useOriginalAvatar = false;

                int player_id = SpAPI.GetPlayerID(m_seat);


                // 入っている自分(ダウンロードしてもらったもの)ならそちらを使う。
                Texture2D avatar = AvatarUtil.GetAvatarTexture(m_seat);
                Texture2D avatar_np = AvatarUtil.GetNamePlateAvatarTexture(m_seat);
                if (avatar == null)
                {
                }
                else
                {
                    // When a local avatar exists, its frame, background and surface images are
                    // applied at once, and the NPC texture below is skipped.
                    Texture2D waku = AvatarUtil.GetNamePlateWakuTexture(m_seat);
                    Texture2D bg = AvatarUtil.GetNamePlateBGTexture(m_seat);
                    Texture2D hyoumen = AvatarUtil.GetNamePlateSurfaceTexture(m_seat);

                    updateAvatarTexture(avatar, avatar_np, waku, bg, hyoumen);

                    useOriginalAvatar = true;
                }

                // COM
                if (useDefaultAvatar)
                {
                    // NPC data is looked up by player ID cast to short, and a found NPC always
                    // gets rank KYU_10.
                    NpcManager.NpcData npc_data = NpcManager.getNpcData((short)player_id);
                    if (npc_data != null)
                    {
                        m_avatar_plate.NameLabel = npc_data.m_name;
                        m_avatar_plate.AccountType = UserAccountType.Normal;
                        if (!useOriginalAvatar) m_avatar_plate.AvatarTexture = npc_data.m_texture; // 新規アバターがない場合NpcManagerから
                        m_avatar_plate.DaniLevel = MJM.DaniLevel.KYU_10;
                        m_avatar_plate.TextureUpdate();
                        
                        m_is_ready = true;
                    }
                    else
                    {

                        // 見つからない場合はデフォルト
                        m_avatar_plate.NameLabel = "Unknown CPU";

                        // An NPC that cannot be found gets the "Unknown CPU" name but no texture
                        // or rank.
                        m_avatar_plate.AccountType = UserAccountType.Normal;
                        m_avatar_plate.TextureUpdate();
                        
                        m_is_ready = true;
                    }

                }
                // MPならMPの情報を参照
                else
                {
                    SpAPI.VsPlayerData data;
                    
                    if (SpAPI.GetVsPlayerData(player_id, out data))
                    {
                        // When HideAnotherPlayerName is on, other seats show placeholder names
                        // while seat 0 always shows its real name.
                        if (m_seat != 0 && AvatarUtil.HideAnotherPlayerName)
                        {
                            // 他プレイヤーの方の名前は仮想プレイヤ名を表示する。
                            // 3人用照合通信の仮想プレイヤ名
                            // A:人間 B:人間 C:空き
                            // 表示  Aから見て Bは"プレイヤーＡ" Cは"プレイヤーＢ"
                            string[] name_list = { string.Empty, "プレイヤーＡ", "プレイヤーＢ", "プレイヤーＣ" };
                            if (GameModeUtil.IsSanma())
                            {
                                int seat4p = SpAPI.GetSeat(3);
                                // In three-player games, seats after the one from SpAPI.GetSeat(3)
                                // shift down one entry. For example, with GetSeat(3) = 2, seat 1
                                // shows "プレイヤーＡ" and seat 3 shows "プレイヤーＢ".
                                m_avatar_plate.NameLabel = name_list[m_seat - ((m_seat > seat4p) ? 1 : 0)];
                            }
                            else
                            {
                                m_avatar_plate.NameLabel = name_list[m_seat];
                            }
                            m_avatar_plate.AccountType = UserAccountType.Normal;                            
                        }
                        else
                        {
                            m_avatar_plate.NameLabel = data.name;
                            m_avatar_plate.AccountType = (MJM.UserAccountType)data.user_account_type;
                        }
                        // The rank always comes from the multiplayer data, whether the real or a
                        // placeholder name is shown.
                        m_avatar_plate.DaniLevel = (MJM.DaniLevel)data.dani;

                        // 肩書き
                        string title1 = data.degree1;
                        string title2 = data.degree2;
                        if (!string.IsNullOrEmpty(title1))
                        {// 肩書き1がなければ肩書きはなし
                            if (!string.IsNullOrEmpty(title2))
                            {
                                m_avatar_plate.SetKatagaki(title1, title2);
                            }
                            else
                            {
                                m_avatar_plate.SetKatagaki(title1);
                            }
                        }

                        // レート
                        if (MJM.DispUtil.checkDispRating(data.rating, m_seat == 0))
                        {
                            m_avatar_plate.Rating = MJM.DispUtil.createRatingString(data.rating);
                        }
                        m_avatar_plate.TextureUpdate();

                        m_is_ready = true;
                    }
                    else
                    {
                        // When no multiplayer data exists, the plate shows "Unknown" and is still
                        // marked ready.
                        m_avatar_plate.NameLabel = "Unknown";
                        m_avatar_plate.AccountType = UserAccountType.Normal;
                        m_avatar_plate.TextureUpdate();

                        m_is_ready = true;
                    }
                }


                // モード切替
                if (m_mode != PlateMode.INVISIBLE)
                {
                    // The same MAX step as in the replay branch forces the DEFAULT layout, unless
                    // the plate was already made INVISIBLE.
                    m_mode = PlateMode.MAX;
                    changeMode(in_layout_auth, PlateMode.DEFAULT);
                }
            }
        }


        //------------------------------------------------------------
        /// @brief NamePlateモードの取得
        /// @retval NamePlateモード
        public PlateMode getMode()
        {
            return m_mode;
        }

        //------------------------------------------------------------
        /// @brief NamePlateモードの変更
        /// @param[in] in_layout_auth  SeatConsoleシーン
        /// @param[in] in_mode         NamePlateモード
        /// @retval    true 変更成功
        /// @retval    false 変更失敗
        public bool changeMode(AEPlayer in_layout_auth, PlateMode in_mode)
        {
            // Returns false for an unchanged mode; INVISIBLE or MAX hide the plate, and only
            // DEFAULT and DISP_SMALL reposition it.
            if (in_mode == m_mode) return false;

            //--------------------------------------------------
            // 通常又はSMAOLLに変更
            if (in_mode == PlateMode.DISP_SMALL || in_mode == PlateMode.DEFAULT)
            {
                AE.ILayer layer;
                if (in_mode == PlateMode.DISP_SMALL)
                {
                    // Layer names are built from the seat; for seat 2, small mode uses "P2_S__POS"
                    // and default mode uses "P2__POS".
                    layer = AEFunctions.FindLayer(in_layout_auth.gameObject, "P" + m_seat + "_S__POS");
                }
                else
                {
                    layer = AEFunctions.FindLayer(in_layout_auth.gameObject, "P" + m_seat + "__POS");
                }
                // The avatar item and the shadow are snapped to the same layer and then
                // re-parented under the layout, and the shadow also takes the layout's render
                // layer.
                ScreenUtil.SnapToAELayer_SeatConsoles(in_layout_auth, layer, m_avatar_plate.aeItem);

                // AEKitのItemを作ってしまったのでParentをつけなおす
                m_avatar_plate.transform.parent = in_layout_auth.transform;

                ScreenUtil.SnapToAELayer_SeatConsoles(in_layout_auth, layer, m_shadow_plate);
                m_shadow_plate.transform.parent = in_layout_auth.transform;
                m_shadow_plate.gameObject.layer = in_layout_auth.gameObject.layer;


                // The plate is shown only after both parts are positioned.
                setDispFlag(true);
            }

            //--------------------------------------------------
            // 非表示に変更

            else
            {
                setDispFlag(false);
            }

            // The new mode is stored only after the layout or hide step has run.
            m_mode = in_mode;

            return true;
        }

        public GameObject getGameObject()
        {
            // Returns null until update creates the avatar plate; NamePlate reads this object's
            // layer for its cursor and reparents the cursor under it.
            if (m_avatar_plate == null) return null;
            return m_avatar_plate.gameObject;
        }

        //------------------------------------------------------------
        /// @brief 座席ネームプレート表示/非表示
        /// @param[in] in_flag 表示/非表示
        public void setDispFlag(bool in_flag)
        {
            // The avatar plate is toggled through Visible and the shadow through videoActive,
            // skipping whichever one does not exist yet.
            if (m_avatar_plate != null) m_avatar_plate.Visible = in_flag;
            if (m_shadow_plate != null) m_shadow_plate.videoActive = in_flag;
        }

    }
}
