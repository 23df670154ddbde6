/*
 * Spawns animated action banners on the game console and places each one at a seat-specific layer
 * of a shared layout animation. The constructor spawns that layout once, raises it by an offset
 * and pauses it with video and audio off. If that spawn fails, request and the machihai snap do
 * nothing. request spawns a banner by enum name, picks one-shot or hold-last-frame playback, snaps
 * the banner to a layout layer, parents it under the layout and records it in a list. update must
 * be called regularly to dispose of finished one-shot banners, and clear and OnDestroy dispose of
 * whatever remains.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game;

using ButtonFeedbackDelegate = GameConsole.ButtonFeedbackDelegate;
using AEU = DraveBex;

namespace Game.Console
{
	//コンソール上に出すアクションテロップ関連(立直宣言のときに出るやつとかポンとか)をまとめたもの
	public class ActionTelops
	{
		/// <summary>
		/// Each member's name, produced by ToString in spawn_parts, is the resource id handed to
		/// the spawner, so renaming a member changes which asset is loaded.
		/// </summary>
		public enum TelopType : int
		{
			CHI,
			KAN,
			NAGASI,
			NOTEN,
			OPNREACH,
			PON,
			REACH,
			RON,
			RON_ATAMA,
			TSUMO,
			TENPAI,
			RYUKYOKU,
			LAYOUT,
		};

		ConsoleSpawnerBase		m_spawner;
		DraveBex.AEPlayer         m_layout;
		List<DraveBex.AEPlayer>	m_auth_list = new List<DraveBex.AEPlayer>();

		public ActionTelops(AEAuthFileSet in_auth_asset)
		{
			m_spawner = new ConsoleSpawnerBase(in_auth_asset);
            m_layout = spawn_parts(TelopType.LAYOUT);
            if (m_layout == null)
            {
                return;
            }
            // The layout is moved up by the camera offset scaled by the current resolution scale,
            // so layer positions read from it carry the same shift.
            float pos_y = DispManager.CameraUpriseOffset * MJM.ScreenUtil.getResolutionScale();

            m_layout.transform.localPosition = new Vector3(0, pos_y, 0) ;

            // The layout is not meant to be seen or heard; it supplies layer positions for
            // snapping and a parent transform for the banners.
            m_layout.Pause();
            m_layout.videoActive = false;
            m_layout.audioActive = false;
        }
		//アクショントロープを全削除する
		public void clear()
		{
			foreach( DraveBex.AEPlayer disp in m_auth_list )
			{
                disp.Stop();
				disp.Dispose();

                if (disp.gameObject!=null){
                    UnityEngine.Object.Destroy(disp.gameObject);
                }
			}
			m_auth_list.Clear();
		}

        public void OnDestroy()
        {

            if (m_layout != null)
            {
                m_layout.Dispose();
				m_layout = null;
            }
            clear();
        }
		//アクショントロープを作成する
		public bool request( int seat, TelopType in_type, AEU.EventHandler in_callback = null )
		{
            if (m_layout == null)
            {
                return false;
            }

			DraveBex.AEPlayer disp = spawn_parts(in_type);
            if (disp == null)
            {
                return false;
            }

			// Tenpai, ryukyoku and noten banners hold their last frame, so update never removes
			// them and they stay until clear. All other banners play once, and update collects
			// them after they stop.
			switch( in_type )
			{
			case TelopType.TENPAI:
			case TelopType.RYUKYOKU:
			case TelopType.NOTEN:
				disp.wrapMode = AEU.WrapMode.ClampForever;
				break;
			default:
				disp.wrapMode = AEU.WrapMode.Once;
				break;
			}
			disp.priority = 20;
			disp.Play();
            GameObject obj = disp.gameObject;
            if (obj!=null)
            {
                string layerName;
                // Ryukyoku ignores the seat and uses "CENTER__POS". Otherwise the seat is
                // appended, so PON at seat 2 gives "NAKI2__POS" and NOTEN at seat 1 gives
                // "NOTEN1__POS".
                if (TelopType.RYUKYOKU==in_type){
                    layerName = "CENTER__POS";
                }
                else{
                    switch(in_type)
                    {
                        case TelopType.NOTEN:
                            layerName = "NOTEN";
                            break;
                        case TelopType.TENPAI:
                            layerName = "TENPAI";
                            break;
                        default:
                            layerName = "NAKI";
                            break;
                    }
                    layerName += seat.ToString() + "__POS";
                }

                AE.ILayer aeLayer = DraveBex.AEFunctions.FindLayer(m_layout, layerName);
                MJM.ScreenUtil.SnapToAELayer_SeatConsoles(m_layout, aeLayer, disp);
                // セーフエリア対応
                if (MJM.ScreenUtil.IsSafeAreaExist())
                {
                    Vector3 pos = obj.transform.localPosition;
                    // This shifts the banner down by half the gap between target and safe-area
                    // height; for example, 1080 and 1000 move it down 40.
                    pos.y -= (MJM.ScreenUtil.TARGET_HEIGHT - MJM.ScreenUtil.SAFE_AREA.height) * 0.5f;
                    obj.transform.localPosition = pos;
                }
                // Reparenting happens after the snap, so later moves of the layout carry the
                // banner with it.
                obj.transform.parent = m_layout.gameObject.transform;
            }
			
			m_auth_list.Add( disp );

            if( in_callback != null ) {
                disp.PlayEnd += in_callback;
            }

			return true;
		}
      
        public void SnapGobjToRyukyokuMachihaiLayout(int in_seat, GameObject in_gobj){
            if (m_layout == null)
                return;

            // For example, seat 3 gives "MACHIHAI3__POS". The object is then reparented under the
            // layout just as the banners are.
            string layer_name = "MACHIHAI" + in_seat + "__POS";
            AE.ILayer aeLayer = DraveBex.AEFunctions.FindLayer(m_layout, layer_name);
            MJM.ScreenUtil.SnapToAELayer_SeatConsoles(m_layout, aeLayer, in_gobj);
            
            in_gobj.transform.parent = m_layout.gameObject.transform;
        }

		//アクショントロープを生成する
		DraveBex.AEPlayer spawn_parts( TelopType in_type )
		{
			if( m_spawner == null )
				return null;

			string resource_id = in_type.ToString();
			DraveBex.AEPlayer resource	= m_spawner.spawn_parts(resource_id);
            if (resource == null) {
                return null;
            }
            GameObject obj = resource.gameObject;
            if (obj != null)
            {
                // Every spawned part, the layout included, gets a middle-center anchor, is tied to
                // the console's middle-center safe-area pivot and is reset to local origin.
                // request then moves the part onto its layer.
                DraveBex.AEFunctions.SetAnchorPoint(obj, AEU.LayoutPivot.MiddleCenter);
                GameConsole.ConnectToLayoutPivot(obj, DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);

                obj.transform.localPosition = Vector3.zero;
            }
			return resource;
		}

		//アクショントロープの更新
		public void update()
		{
			// Survivors are copied into an array sized to the current count. The list is rebuilt
			// only when something was removed, and null entries are dropped in that rebuild
			// because they are never copied.
			DraveBex.AEPlayer[] play_list = new DraveBex.AEPlayer[m_auth_list.Count];
			int play_count = 0;
			for( int i = 0; i < m_auth_list.Count; ++i )
			{
				DraveBex.AEPlayer disp = m_auth_list[i];
				if( disp == null )
					continue;

				if( disp.wrapMode == AEU.WrapMode.Once && disp.playState == AEU.PlayState.Stopped )
				{
					disp.Dispose();
                    if (disp.gameObject!=null){
                        UnityEngine.Object.Destroy(disp.gameObject);
                    }
				}
				else
				{
					play_list[play_count++] = disp;
				}
			}
			if( play_count != m_auth_list.Count )
			{
				m_auth_list.Clear();
				for( int i = 0; i < play_count; ++i )
				{
					m_auth_list.Add( play_list[i] );
				}
			}
		}
	}
}
