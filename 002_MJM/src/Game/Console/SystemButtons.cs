/**
 * @file SystemButtons.cs
 * @brief 設定操作ボタンの表示に関するクラス
 */

using MJM.SystemUI;
using MJM.TrainingMode;
using ObjDisp;
using Sound;
using AEU = DraveBex;

namespace Game.Console
{
///////////////////////////////////////////////////////////////////////////////
//
// class SystemButtons
// 設定操作ボタンクラス
///////////////////////////////////////////////////////////////////////////////

public class SystemButtons
{
    /// <summary>
    /// Only the shared spawner is made here; every ActionButton and the AssistMenu are created
    /// lazily on first activation and all draw through this spawner.
    /// </summary>
    public SystemButtons(AEAuthFileSet in_auth_asset)
    {
        m_spawner = new ConsoleSpawnerBase(in_auth_asset);
    }

    /**
     * @brief 盤面の設定ボタンをActiveにする
     */
    public void activate() 
    {
        // Auto-agari is activated with false, so it starts in DISABLE with the player's
        // IsAutoAgari cleared; the machihai condition is switched off only after
        // activateMachihaiButton, so the button it acts on already exists.
        activateAutoAgari(false);        //オート和了ボタンの初期化
        activateNakiSetting();           //ナキ設定ボタンの初期化
        activateOpenAssistButton(true);  //アシストメニューオープンボタンの初期化
        // Unlike the other buttons, the machihai button has no training-mode or multiplay check,
        // so it is shown in every mode.
        activateMachihaiButton();        //待ち牌ボタンの初期化
        changeEnableMachiDisp(false);    //待ち牌ボタンの初期化
        
        // ドラ表示ボタン初期化はTrue->Falseだと画面がおかしくなるので機能だけ停止する
        if( !GameCardItemDisplay.IsReady )
        {
            // When GameCardItemDisplay is ready the chudan button is neither created nor shown;
            // only the card icon is switched on.
            activateChudanButton();      //中断ボタンの初期化
        }
        else
        {
            GameCardItemDisplay.DispIcon( true );
        }
    }

    /**
     * @brief 盤面の設定ボタンをすべて非表示にする
     */
    public void clear()
    {
        // The buttons are only hidden here and stay allocated; the next activate finds them
        // inactive and re-activates them without rebuilding their layout. Hiding the assist button
        // also disposes the assist menu.
        deactivateAutoAgari();           //オート和了ボタンの非表示
        deactivateNakiSetting();         //ナキ設定ボタンの非表示
        deactivateOpenAssistButton();    //アシストメニューオープンボタンの非表示
        deactivateMachihaiButton();      //待ち牌ボタンの非表示
        
        // ドラ表示ボタン解除はTrue->Falseだと画面がおかしくなるので機能だけ動作させる
        if( !GameCardItemDisplay.IsReady )
        {
            deactivateChudanButton();    //中断ボタンの非表示
        }
        else
        {
            GameCardItemDisplay.DispIcon( false );
        }
    }
    
    /**
     * @brief 対局画面の終了処理。Gameシーンの遷移無しの場合。
     * @note SystemButtonクラスがGameシーン終了まで存続するため、Gameシーンの再接続時に、ボタン関連をすべて削除するために必要
    */
    public void onQuitGame()
    {
        // Activeなボタンをすべて消す
        clear();
    
        // すべて無効にする
        if (m_auto_agari != null)
        {
            // Disposing and nulling each button makes the next activate* call build it anew, with
            // a fresh layout and feedback hookup.
            m_auto_agari.Dispose();
            m_auto_agari = null;
        }
        if (m_naki_setting != null)
        {
            m_naki_setting.Dispose();
            m_naki_setting = null;
        }
        if (m_chudan != null)
        {
            m_chudan.Dispose();
            m_chudan = null;
        }
        if (m_machihai != null)
        {
            m_machihai.Dispose();
            m_machihai = null;
        }
        if (m_open_assist != null)
        {
            m_open_assist.Dispose();
            m_open_assist = null;
        }
        // clear already disposed the menu through deactivateOpenAssistButton; disposeAssistMenu
        // does nothing when the menu is null.
        disposeAssistMenu();
    }
    
    /**
     * @brief ボタン画像のTransform操作
     * @param[out] in_button 編集するボタン
     * @param[in] in_layout_name レイアウト名
     * @param[in] in_position_layer_name 位置取得レイヤの名前
     * @param[in] in_anchor オブジェクトの基準となるアンカー
     */ 
    private void setupButtonTransform(
        ActionButton in_button,
        string       in_layout_name,
        string       in_position_layer_name,
        AEU.LayoutPivot in_anchor
    )
    {
        // A null button or a missing GameObject leaves the button where it was spawned instead of
        // throwing.
        if( in_button == null ) { return; }
    
        var targetObj = in_button.getGameObject();
        if( targetObj == null ) { return; }
        
        Util.setupConsoleTransform(
            targetObj,
            in_anchor,
            in_layout_name,
            in_position_layer_name,
            Util.SnapMode.SNAP_TO_SIDELINE
        );
        
        return;
    }

    /**
     * @brief ナキありなし設定ボタンをActiveにし、表示に切り替える
     */
    public void activateNakiSetting()
    {
        //対人戦のみ表示
        if( TrainingMode.IsTrainingMode() ){ return; }
        
        // There are three paths: the first call builds and lays out the button; an existing but
        // hidden button skips the build and is re-activated; a visible one returns at once, so its
        // current state is kept.
        if( m_naki_setting == null )
        {
            // The composition names are positional in the same order as the auto and assist
            // buttons; here the ON side shows naki-ari, and an empty string is passed where the
            // others give a DISABLE composition.
            m_naki_setting = new ActionButton(
                ActionButton.Type.TOGGLE,
                m_spawner,
                "SETTING_NAKIARI_LOOP",
                "SETTING_NAKINASHI_IN",
                "SETTING_NAKINASHI_LOOP",
                "SETTING_NAKIARI_IN", string.Empty);
 
            // ボタンのレイアウトを決定
            setupButtonTransform(
                m_naki_setting,
                "LAYOUT_TR",
                "SETTING_NAKI__POS",
                AEU.LayoutPivot.MiddleRight
                );
        }
        else if( m_naki_setting.isActive() )
        {
            return;        //初期化済みですでに表示しているので、リターン
        }
        var player = DispManager.getRefPlayerBySeat(0);

        // The feedback function is registered again on each activation, and the composition is set
        // from the player: a missing player or IsNakiNashi false gives ON_LOOP, and IsNakiNashi
        // true gives OFF_LOOP.
        m_naki_setting.activate();
        m_naki_setting.setFeedbackFunc( OnPush_Nakiari );

        // player情報をもとに、フラグを決める
        if( player == null || player.actionButton.IsNakiNashi == false )
        {
            m_naki_setting.changeComposition( ActionButton.State.ON_LOOP );
        }
        else
        {
            m_naki_setting.changeComposition( ActionButton.State.OFF_LOOP );
        }
    }
    
    /**
     *  @brief ナキ設定ボタンを非表示にする
     */
    public void deactivateNakiSetting()
    {
        if( m_naki_setting != null )        { m_naki_setting.deactivate(); }
    }
    
    /**
     *  @brief タッチエリアの有効/無効を切り替える
     *  @param[in] in_flag false = 無効、true = 有効
     */
    public void toggleTouchNakiSetting( bool in_flag )        
    {
        if( m_naki_setting != null )         m_naki_setting.toggleTouchArea( in_flag );
    }

    /**
     * @brief オート変更ボタンをActiveにし、表示に切り替える
     */
    public void activateAutoAgari( bool in_is_enable )
    {
        //対人戦のみ表示
        if( TrainingMode.IsTrainingMode() ){ return; }
        
        if( m_auto_agari == null )
        {
            m_auto_agari = new ActionButton(
                ActionButton.Type.TOGGLE,
                m_spawner,
                "SETTING_AUTO_ON_LOOP",
                "SETTING_AUTO_OFF_IN",
                "SETTING_AUTO_OFF_LOOP",
                "SETTING_AUTO_ON_IN",
                 "SETTING_AUTO_DISABLE" );

            // ボタンのレイアウトを決定
            setupButtonTransform(
                m_auto_agari,
                "LAYOUT_TR",
                "SETTING_AUTO__POS",
                AEU.LayoutPivot.MiddleRight
                );
        }
        else if( m_auto_agari.isActive() )
        {
            return; //初期化済みで、すでに表示しているので、リターン
        }

        // changeEnableAutoAgari runs after activate so the composition it picks is applied to the
        // visible button; activate() passes false, which lands on DISABLE.
        m_auto_agari.activate();
        m_auto_agari.setFeedbackFunc( OnPush_Auto );

        // オート和了ボタンのフラグを、is_enableに応じて変更
        changeEnableAutoAgari(in_is_enable);
    }

    /**
     * @brief オート変更ボタンを非表示にする
     */
    public void deactivateAutoAgari()     { if( m_auto_agari != null )         m_auto_agari.deactivate(); }

    /**
     * @brief オート和了ボタンの有効化フラグを変更する
     * @param[out] in_flag 有効化/無効化(true/false)
     */
    public void changeEnableAutoAgari( bool in_flag )
    {
        if( m_auto_agari == null ) { return; }

        // The current state is read first so changeComposition is only called when the target
        // state differs.
        var state   = m_auto_agari.getState();
        var player  = DispManager.getRefPlayerBySeat(0);

        // 引数判定
        if( in_flag )
        {
            // When enabled, the button shows ON_LOOP only when a player exists with IsAutoAgari
            // true; a missing player or IsAutoAgari false gives OFF_LOOP.
            if(player != null && player.actionButton.IsAutoAgari == true )
            {
                if( state != ActionButton.State.ON_LOOP )
                {
                    m_auto_agari.changeComposition( ActionButton.State.ON_LOOP );
                }
            }
            else
            {
                if( state != ActionButton.State.OFF_LOOP )
                {
                    m_auto_agari.changeComposition( ActionButton.State.OFF_LOOP );
                }
            }
        }
        else
        {
            // Disabling clears the player's IsAutoAgari only on the transition into DISABLE; a
            // button already in DISABLE leaves the flag as it is.
            if( state != ActionButton.State.DISABLE )
            {
                m_auto_agari.changeComposition( ActionButton.State.DISABLE );
                if( player != null )
                    player.actionButton.IsAutoAgari  = false;        // 無効にした時は自動でオフにする
            }
        }
    }

    /**
     *  @brief タッチエリアの有効/無効を切り替える
     *  @param[in] in_flag false = 無効、true = 有効
     */
    public void toggleTouchAutoAgari( bool in_flag )        
    {
        if( m_auto_agari != null )         m_auto_agari.toggleTouchArea( in_flag );
    }

    // 逆転アシストボタンのメッソドラッパー
    public bool changeEnableGyakutenDisp(bool in_flag)
    {
        // While the menu is closed these return false and do nothing; createAssistMenu later reads
        // the gyakuten and anzenhai states from GameConsole instead.
        return m_assist_menu != null ? m_assist_menu.changeEnableGyakutenDisp(in_flag) : false;
    }
    
    // 安全牌表示ボタンのメッソドラッパー
    public bool changeEnableAnzenhaiDisp(bool in_flag)
    {
        return m_assist_menu != null ? m_assist_menu.changeEnableAnzenhaiDisp(in_flag) : false;
    }
    
    // 大捨て表示ボタンのメッソドラッパー
    public bool changeEnableDaisouDisp(bool in_flag)
    {
        // The daisou flag is kept here because createAssistMenu has no other source for it when
        // the menu is rebuilt.
        m_save_daisou = in_flag; // 一旦保持
        return m_assist_menu != null ? m_assist_menu.changeEnableDaisouDisp(in_flag) : false;
    }
    
    public bool isHoldingAnzenhaiButton()
    {
        // False whenever the assist menu does not exist.
        return m_assist_menu != null ? m_assist_menu.isHoldingAnzenhaiButton() : false;
    }

    /**
     * @brief アシストメニューオープンボタンをActiveにし、表示に切り替える
     * @param in_is_enable 有効/無効(true = 有効, false = 無効)
     */
    public void activateOpenAssistButton( bool in_is_enable  )
    {
        //対人戦のみ表示
        if( TrainingMode.IsTrainingMode() ){ return; }
        
        if( m_open_assist == null )
        {
            m_open_assist = new ActionButton(
                ActionButton.Type.TOGGLE,
                m_spawner,
                "SETTING_ASSIST_ON_LOOP",
                "SETTING_ASSIST_OFF_IN",
                "SETTING_ASSIST_OFF_LOOP",
                "SETTING_ASSIST_ON_IN",
                 "SETTING_ASSIST_DISABLE" );

            // ボタンのレイアウトを決定
            setupButtonTransform(
                m_open_assist,
                "LAYOUT_TL",
                "SETTING_ASSIST__POS",
                AEU.LayoutPivot.MiddleLeft
                );
        }
        else if( m_open_assist.isActive() )
        {
            return; //初期化済みで、すでに表示しているので、リターン
        }

        m_open_assist.activate();
        m_open_assist.setFeedbackFunc( OnPush_OpenAssistButton );
        
        // There are three outcomes: disabled gives DISABLE and disposes the menu; enabled with
        // GameConsole.IsAssistMenuOpen set gives OFF_LOOP and rebuilds the menu; otherwise the
        // button shows ON_LOOP with no menu. OFF_LOOP thus pairs with an open menu, matching
        // OnPush_OpenAssistButton, which opens the menu on flag true.
        if( in_is_enable == false )
        {
            disableOpenAssistButton();
        }
        else if( GameConsole.IsAssistMenuOpen )
        {
            m_open_assist.changeComposition( ActionButton.State.OFF_LOOP );
            createAssistMenu(); // メニュー内部ボタン生成
        }
        else
        {
            m_open_assist.changeComposition( ActionButton.State.ON_LOOP );
        }
    }

    /**
     * @brief アシストメニューオープンボタンを非表示にする
     */
    public void deactivateOpenAssistButton()
    {
        // The menu is disposed even if the button was never created, while
        // GameConsole.IsAssistMenuOpen is left alone, so the next activation with the button
        // enabled rebuilds the menu if it was open.
        if( m_open_assist != null )
        {
            m_open_assist.deactivate();
        }
        disposeAssistMenu();
    }
    
    /// <summary>
    /// The button stays visible in its DISABLE composition, and the menu is disposed on every call,
    /// even when the button was already disabled.
    /// </summary>
    public void disableOpenAssistButton()
    {
        if( m_open_assist == null ) { return; }

        var state = m_open_assist.getState();
        if( state != ActionButton.State.DISABLE )
        {
            m_open_assist.changeComposition( ActionButton.State.DISABLE );
        }
        disposeAssistMenu();
    }

    /**
     * @brief 中断ボタンをActiveにし、表示に切り替える
     */
    public void activateChudanButton()
    {
        //通信戦なら表示しない
        if( MJM.GameModeUtil.IsMultiPlay() ){ return; }
        
        // This button is shown in training mode too; only multiplay hides it. The on and off
        // compositions are the same pair, so the toggle looks alike in both states and each push
        // just opens the quit dialog.
        if( m_chudan == null )
        {
            m_chudan = new ActionButton(
                ActionButton.Type.TOGGLE,
                m_spawner,
                "SETTING_CHUDAN_ON_LOOP",
                "SETTING_CHUDAN_ON_PUSH",
                "SETTING_CHUDAN_ON_LOOP",
                "SETTING_CHUDAN_ON_PUSH",
                 "SETTING_CHUDAN_DISABLE" );

            // ボタンのレイアウトを決定
            setupButtonTransform(
                m_chudan,
                "LAYOUT_TL",
                "SETTING_CHUDAN__POS",
                AEU.LayoutPivot.MiddleLeft
                );

        }
        else if( m_chudan.isActive() )
        {
            return;        //初期化済みですでに表示しているので、リターン
        }

        m_chudan.activate();
        m_chudan.setFeedbackFunc( OnPush_Chudan );
        m_chudan.changeComposition( ActionButton.State.ON_LOOP );   //アイドルアニメ
    }

    /**
     * @brief 中断ボタンを非表示に切り替える
     */
    public void deactivateChudanButton()
    {
        // Hiding the button also disposes any open quit dialog, so no dialog stays up without its
        // button.
        if( m_chudan != null ) { m_chudan.deactivate(); }

        // システム呼び出し系ダイアログがあれば消す
        if( m_quit_dialog != null )
        {
            m_quit_dialog.Dispose();
            m_quit_dialog = null;
        }
    }

    /**
     * @brief 中断ボタンの表示を無効にする
     */
    public void disableChudanButton()
    {
        if( m_chudan == null ) return;

        var state = m_chudan.getState();
        if( state != ActionButton.State.DISABLE )
        {
            // Like deactivateChudanButton, disabling also closes any open quit dialog, while the
            // button itself stays visible.
            m_chudan.changeComposition( ActionButton.State.DISABLE );
        }

        // システム呼び出し系ダイアログがあれば消す
        if( m_quit_dialog != null )
        {
            m_quit_dialog.Dispose();
            m_quit_dialog = null;
        }
    }

    /**
     * @brief 待ち牌ボタンをActiveにし、表示に切り替える
     */
    public void activateMachihaiButton()
    {
        if( m_machihai == null )
        {
            // This is a HOLD type rather than TOGGLE, and like the chudan button its on and off
            // compositions are the same pair.
            m_machihai = new ActionButton(
                ActionButton.Type.HOLD,
                m_spawner,
                "SETTING_MACHIHAI_ON_LOOP",
                "SETTING_MACHIHAI_ON_PUSH",
                "SETTING_MACHIHAI_ON_LOOP",
                "SETTING_MACHIHAI_ON_PUSH",
                 "SETTING_MACHIHAI_DISABLE" );

            // ボタンのレイアウトを決定
            setupButtonTransform(
                m_machihai,
                "LAYOUT_TL",
                "SETTING_MACHIHAI__POS",
                AEU.LayoutPivot.MiddleLeft
                );

        }
        else if( m_machihai.isActive() )
        {
            return;
        }

        m_machihai.activate();
        // The inline handler requests the current machihai display when flag is true and clears it
        // otherwise, with no sound effect.
        m_machihai.setFeedbackFunc( ( _flag, _is_touched ) =>
        {
            if( _flag )
            {
                GameConsole.reqCurrentMachiDisp();
            }
            else
            {
                GameConsole.clearMachiWindow(0);
            }
        } 
        );
        m_machihai.changeComposition( ActionButton.State.ON_LOOP ); //アイドルアニメ
    }

    /**
     * @brief 待ち牌ボタンを非表示に切り替える
     */
    public void deactivateMachihaiButton() { if( m_machihai != null )        m_machihai.deactivate(); }

    /**
     * @brief 待ち牌ボタンの有効状態を切り替える
     * @param[in] in_flag(true = 有効, false = 無効)
     * @return 常にfalseを返す。
     */
    public bool changeEnableMachiDisp( bool in_flag )
    {
        // The result is always false, unlike the assist wrappers, whose result comes from the
        // menu.
        if( m_machihai != null )        m_machihai.changeEnableCondition( in_flag );
        return false;
    }
    
    /**
     * @brief 毎フレームの更新処理
     */
    public void update()
    {
        // The seat-0 player is read once per frame and shared by the auto and naki sync blocks;
        // each button's own update runs only while it is active, and the assist menu updates
        // whenever it exists.
        var player = DispManager.getRefPlayerBySeat(0);
        if( m_auto_agari != null && m_auto_agari.isActive() == true )
        {
            // ボタンの表示が無効でなければ
            if( m_auto_agari.getState() != ActionButton.State.DISABLE
             && player != null)
            {
                // The auto button is forced straight into ON_LOOP or OFF_LOOP with
                // changeComposition; DISABLE or a missing player skips the sync but not the
                // button's update.
                bool player_condition = player.actionButton.IsAutoAgari;
                
                // プレイヤーの条件がオフ=>ボタン押されていなければ、押されている状態にする（半ば強制的)
                if( player_condition && m_auto_agari.getState() == ActionButton.State.OFF_LOOP )
                {
                    m_auto_agari.changeComposition( ActionButton.State.ON_LOOP );
                }
                // プレイヤーの条件がオン=>ボタンが押されていれば、押されてない状態にする（半ば強制的）
                else if( !player_condition && m_auto_agari.getState() == ActionButton.State.ON_LOOP )
                {
                    m_auto_agari.changeComposition( ActionButton.State.OFF_LOOP );
                }
            }
            m_auto_agari.update();
        }
            
        if( m_naki_setting != null && m_naki_setting.isActive() == true )
        {
            // プレイヤーがいれば、ボタンの状態をプレイヤーの条件に合わせる
            if( player != null )
            {
                // The naki button is synced through remotePush instead of changeComposition:
                // IsNakiNashi true while ON_LOOP, or false while OFF_LOOP, triggers one push, and
                // the check repeats each frame until state and player agree.
                bool player_condition = player.actionButton.IsNakiNashi;
                
                // プレイヤーの条件がオフ=>ボタン押されていなければ、押されている状態にする（半ば強制的)
                if( player_condition && m_naki_setting.getState() == ActionButton.State.ON_LOOP )
                {
                    m_naki_setting.remotePush();
                }
                // プレイヤーの条件がオン=>ボタンが押されていれば、押されてない状態にする（半ば強制的）
                else if( !player_condition && m_naki_setting.getState() == ActionButton.State.OFF_LOOP )
                {
                    m_naki_setting.remotePush();
                }
            }
                        
            m_naki_setting.update();
        }
            
        if( m_open_assist != null && m_open_assist.isActive() == true )
        {
            m_open_assist.update();
        }
        if( m_assist_menu != null ) { m_assist_menu.update(); }

            
        if( m_chudan != null && m_chudan.isActive() == true )
        {
            m_chudan.update();
        }
    }
        
///////////////////////////////////////////////////////////////////////////////

    /**
     * @brief オートアガリボタンをタップしたときのfeedback_func
     * @param[out] flag タップしたと判別されたときはtrueになる。スライドした際などには、falseが返ってくる。
     * @param[in]  is_touched タッチ中かどうかのflag
     */
    private void OnPush_Auto(bool flag, bool is_touched)
    {
        // デバッグログ登録
        if( flag  ) { GameConsole.writePlayLog(GameConsole.LogCommand.AUTO_OFF); }
        else        { GameConsole.writePlayLog(GameConsole.LogCommand.AUTO_ON ); }
        
        var player = DispManager.getRefPlayerBySeat(0);
        
        // プレイヤーがいれば反映する
        if( player != null)
        {
            // The player flag is the inverse of flag, matching the log above: flag true gives
            // IsAutoAgari false, and update then moves an ON_LOOP button to OFF_LOOP.
            player.actionButton.IsAutoAgari = !flag;
        }
        
        // The sound plays even when no player exists.
        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );
    }
    
    private void OnPush_Nakiari(bool flag, bool is_touched )
    {
        // デバッグログ登録
        if( flag  ) { GameConsole.writePlayLog(GameConsole.LogCommand.NAKI_OFF); }
        else        { GameConsole.writePlayLog(GameConsole.LogCommand.NAKI_ON ); }

        var player = DispManager.getRefPlayerBySeat(0);

        // Without a player the log entry is still written but nothing else happens: no setting
        // change, sound or naki cancel.
        if( player==null ) return;

        // プレイヤーの条件
        player.actionButton.SetNakiNashi( flag );

        // The daiuchi_player, when present, gets the same naki setting as the seat-0 player.
        if( player.daiuchi_player != null )
        {
            player.daiuchi_player.actionButton.SetNakiNashi( flag );
        }

        // 牌の下絵の色設定
        GameConsole.changeGetaColor( flag );

        // 効果音を切り替える
        if( flag )  SoundManager.requestSceneSE( Sound.SoundDefines.GAME_SE_NAKINASHI_ON,  SoundManager.SourceCategory.SE_2D );
        else        SoundManager.requestSceneSE( Sound.SoundDefines.GAME_SE_NAKINASHI_OFF, SoundManager.SourceCategory.SE_2D );

        // ナキなしになったらナキをキャンセルする
        if( player.actionButton.IsNakiNashi )
        {
            // The condition reads back IsNakiNashi after SetNakiNashi rather than using flag
            // directly.
            GameConsole.remoteCancelNaki();
        }
    }

    /**
     * @brief 待ち牌表示ボタンを押したときのfeedback_func
     * @param[out] flag タップしたと判別されたときはtrueになる。スライドした際などには、falseが返ってくる。
     * @param[in]  is_touched タッチ中かどうか
     */
    private void OnPush_MachiDisp(bool flag, bool is_touched)
    {
        if( flag )
        {
            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );
            GameConsole.reqCurrentMachiDisp();
        }
        else
        {
            GameConsole.clearMachiWindow(0);
        }
    }    
    
    /**
     * @brief 中断ボタンを押したときのfeedback_func
     * @param[out] flag タップしたと判別されたときはtrueになる。スライドした際などには、falseが返ってくる。
     * @param[in]  is_touched タッチ中かどうか。本ボタンの場合は使用しない。
     */
    private void OnPush_Chudan(bool flag, bool is_touched)
    {
        // The sound plays on every push, including when a dialog is already open and no new one is
        // made.
        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );

        //ダイアログを表示する(すでに他で表示してたら出さない)
        if( m_quit_dialog == null )
        {
            string dialogstr;   //表示するメッセージ
         
            //練習モードのときは別文言
            if( TrainingMode.IsTrainingMode() == true )
            {
                // Training mode builds a multi-line message containing the mission name; any other
                // mode uses a fixed message.
                dialogstr = "課題にチャレンジ\n「";
                dialogstr += TrainingMode.GetMissionName();
                dialogstr += "」\n\n";
                dialogstr += "対局を終了しますか？";
            }
            else
            {
                dialogstr = "CPU戦を終了しますか？";
            }
            
            m_quit_dialog = new MJM.SystemUI.MessageDialog(
                dialogstr,
                new MJM.SystemUI.MessageDialog.ButtonType[]
                {
                    MJM.SystemUI.MessageDialog.ButtonType.OK,
                    MJM.SystemUI.MessageDialog.ButtonType.Cancel,
                }
                );
            
            //ダイアログの入力によって動作を変える
            m_quit_dialog.OnPush.AddOnceEventListener(
                ( (MJM.SystemUI.MessageDialog.ButtonType btn) =>
                    {
                        //OK(Yes)だったら終了を要求する
                        if( btn == MJM.SystemUI.MessageDialog.ButtonType.OK )
                        {
                            GameConsole.IsQuitGameRequested = true;
                            m_quit_dialog.Dispose();
                            m_quit_dialog = null;
                        }
                        //CANCELだったら表示を消す
                        else
                        {
                            m_quit_dialog.Dispose();
                            m_quit_dialog = null;
                        }
                    }
                  )
                );
        }
    }
    
    private void OnPush_OpenAssistButton( bool flag, bool is_touched )
    {
        // The open state is stored in GameConsole so activateOpenAssistButton can rebuild the menu
        // after the button is hidden and shown again.
        GameConsole.IsAssistMenuOpen = flag;
        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );
        if( flag ) createAssistMenu();
        else       disposeAssistMenu();
    }

    private void createAssistMenu()
    {   // メニューの生成
        // The menu is created only once; the restored states come from GameConsole for gyakuten
        // and anzenhai and from m_save_daisou for daisou.
        if( m_assist_menu == null )
        {
            m_assist_menu = new AssistMenu( m_spawner );

            // 表示状態を戻す
            m_assist_menu.changeEnableGyakutenDisp( GameConsole.isGyakutenDispEnable() );
            m_assist_menu.changeEnableAnzenhaiDisp( GameConsole.isAnzenhaiButtonEnable() );
            m_assist_menu.changeEnableDaisouDisp( m_save_daisou );
        }
    }

    private void disposeAssistMenu()
    {   // 破棄
        if( m_assist_menu != null )
        {
            m_assist_menu.Dispose();
            m_assist_menu = null;
        }
    }

    private ConsoleSpawnerBase          m_spawner;
    private ActionButton                m_naki_setting;
    private ActionButton                m_auto_agari;
    private ActionButton                m_open_assist;
    private AssistMenu                  m_assist_menu;
    private ActionButton                m_chudan;
    private ActionButton                m_machihai;
    /// <summary>
    /// Holds the last daisou state requested through changeEnableDaisouDisp, kept while the assist
    /// menu does not exist.
    /// </summary>
    private bool                        m_save_daisou;
    /// <summary>
    /// The open quit dialog; while it is non-null no second dialog is made, and it is cleared by
    /// either dialog button or by hiding or disabling the chudan button.
    /// </summary>
    private MJM.SystemUI.MessageDialog  m_quit_dialog;
}

}
