/*
 * Keeps three looping base-plate animations for the hand area, one for each Mode except None, all
 * parented to one root object, and shows only the one that matches the current mode. The
 * constructor spawns the three paused. ChangeMode turns the matching part on, restarting it from
 * time zero, and pauses the others. Dispose releases every part's player and empties the list.
 */
using DraveBex;
using Prj;
using System;
using System.Collections.Generic;
using AEU = DraveBex;

namespace Game.Console
{
///
/// 手牌エリアのベースプレートに関する処理をまとめたもの
///
internal class TehaiAreaBasePlate : IDisposable
{
    // 表示モード
    public enum Mode
    {
        None,
        Default,   // 自分のターン以外、スライドイン中
        Active,    // 自分のターン中かつスライドイン後
        NoTime,    // 自分のターン中かつスライドイン後、かつ残り時間が10秒以下
    }

    // ベースプレートの生成
    public TehaiAreaBasePlate( UnityEngine.GameObject in_root_gobj )
    {
        // Entry order matters: contentSize reads entry 0, so the Default plate sets the size for
        // every mode.
        m_data_list.Add(
            TupleUtil.Make( Mode.Default, new PlateParts( "PAI_BASE", in_root_gobj ) )
        );
        m_data_list.Add(
            TupleUtil.Make( Mode.Active,  new PlateParts( "PAI_BASE_ACTIVE", in_root_gobj ) )
        );
        m_data_list.Add(
            TupleUtil.Make( Mode.NoTime,  new PlateParts( "PAI_BASE_NOTIME", in_root_gobj ) )
        );
    }

    // 現在の表示モードの取得
    public Mode CurrentDispMode { get { return m_current_disp_mode; } }

    // 破棄
    public void Dispose()
    {
        foreach( var i in m_data_list )
        {   i.Item2.Dispose();  }
        m_data_list.Clear();
    }

    // ベースプレートのモード切り替え
    public void ChangeMode(Mode in_mode)
    {
        // A repeat of the current mode returns early, so the active plate is not seeked back to 0;
        // ChangeMode(Mode.None) turns every plate off because no entry holds None.
        if(in_mode == m_current_disp_mode)
        {   return; }

        m_current_disp_mode = in_mode;
        foreach( var i in m_data_list )
        {  i.Item2.IsActive = ( i.Item1 == in_mode ); }
    }

    // ベースプレートのコンテンツサイズを取得
    public UnityEngine.Vector2 contentSize
    {
        get
        {   return m_data_list[0].Item2.aePlayer.contentSize;   }
    }

    // ベースプレートのパーツ
    private class PlateParts : IDisposable
    {
        // 破棄
        public void Dispose()
        {
            if(m_auth != null)
            {
                m_auth.Dispose();
                m_auth = null;
            }
        }

        // コンストラクタ
        public PlateParts(string in_auth_name, UnityEngine.GameObject in_root_gobj)
        {
            AEPlayer auth = GameConsole.spawnConsoleParts2D( in_auth_name );
            // If spawning fails m_auth stays null: IsActive reads false and setting it does
            // nothing.
            if( auth != null )
            {
                auth.wrapMode = AEU.WrapMode.Loop;
                // The plate starts paused in loop mode; playback begins only when IsActive is set
                // to true.
                auth.Pause();
                DraveBex.AEFunctions.SetAnchorPoint( auth.gameObject, AEU.LayoutPivot.BottomCenter );
                GameConsole.ConnectToLayoutPivot(
                    auth.gameObject,
                    DraveBex.AEScreens.GameConsole,
                    DraveBex.LayoutBase.BOTTOM_CENTER,
                    DraveBex.LayoutMode.SAFE_AREA );
                auth.transform.parent = in_root_gobj.transform ;
                auth.transform.localScale = UnityEngine.Vector3.one;
                m_auth = auth;
            }
        }

        // AEPlayer情報アクセス
        public DraveBex.AEPlayer aePlayer { get{ return m_auth; } }

        // アクティブ設定取得、変更
        public bool IsActive
        {
            // アクティブか
            get
            {   return m_auth != null && m_auth.videoActive;    }
            // アクティブ設定変更
            set
            {
                if( m_auth == null )
                {   return; }
                m_auth.videoActive = value;
                m_auth.audioActive = value;

                if (value)
                {
                    // Each activation restarts the animation from time 0 before playing it.
                    m_auth.Seek( 0.0f );
                    m_auth.Play();
                }
                else
                {   m_auth.Pause(); }
            }
        }

        private DraveBex.AEPlayer m_auth;
    }

    private Mode          m_current_disp_mode = Mode.None;
    private List<Prj.Tuple<Mode, PlateParts>> m_data_list = new List<Prj.Tuple<Mode, PlateParts>>();
}
}
