/*
 * Shows an animated telop for the player's waiting-hand value type and slides it from x 0 to a
 * spot above the hand window. request maps the type to a part name, spawns it through
 * ConsoleSpawnerBase, and finds its end position by snapping it to a layer of a temporary
 * LAYOUT_BR part, which is then destroyed. The start and end positions are shared with update,
 * which must run each frame to move the telop along its "move" marker span. clear stops and
 * destroys every spawned player and resets the state; request calls it before each new spawn.
 */
namespace Game.Console
{
	using AE;
	using AEU = DraveBex;
	using UnityEngine;
	using System.Collections.Generic;

	using dravebex = DraveBex;
	using mjc = NORLATEC;
	using DraveBex;

	public class YakuTelops
	{
		/// <summary>
		/// NORMAL plays from the start with a sound, BEGIN_STOP stays paused at the "move" marker,
		/// and LOOP_START plays from the "loop" marker.
		/// </summary>
		public enum YakuViewType
		{
			NONE = 0,
			NORMAL,
			BEGIN_STOP,
			LOOP_START,
		}
		mjc.PlMachiYakuType m_machi_yaku_type;
		YakuViewType m_yaku_view_type = YakuViewType.NORMAL;
		ConsoleSpawnerBase m_spawner;
		/// <summary>
		/// Players owned by this object; request clears before adding, so the list holds at most
		/// one.
		/// </summary>
		List<dravebex.AEPlayer> m_auth_list = new List<dravebex.AEPlayer>();
		Vector3 m_start_position = Vector3.zero;
		Vector3 m_end_position = Vector3.zero;

		public YakuViewType GetYakuViewType
		{
			get { return this.m_yaku_view_type; }
		}

		public YakuTelops(AEAuthFileSet in_auth_asset)
		{
			m_spawner = new ConsoleSpawnerBase(in_auth_asset);
		}

		/// <summary>
		/// After this the current type is NONE, so the next request for any showable type spawns a
		/// fresh telop.
		/// </summary>
		public void clear()
		{
			foreach (var auth in m_auth_list)
			{
				auth.Stop();
				auth.Dispose();
				if (auth != null && auth.gameObject != null)
				{
					Object.Destroy(auth.gameObject);
				}
			}

			m_auth_list.Clear();
			m_machi_yaku_type = mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_NONE;
			m_yaku_view_type = YakuViewType.NONE;
		}

		public void OnDestroy()
		{
			clear();
		}


		/// <summary>
		/// Returns true only when a new telop was spawned and started.
		/// </summary>
		public bool request(mjc.PlMachiYakuType in_type, YakuViewType in_yaku_view_type)
		{

			//リセット
			switch(in_type)
			{
			// NONE removes the current telop, while NOTEN and MAX return without touching it.
			case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_NONE:
				clear();
				return false;
			case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_NOTEN:
			case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MAX:
				return false;
			}

			//既に起動済み
			if (in_type == m_machi_yaku_type)
			{
				// A repeat of the same type is ignored unless the view types differ and one of
				// them is BEGIN_STOP: current BEGIN_STOP plus a NORMAL request replays, but
				// current NORMAL plus a LOOP_START request returns false.
				if ((in_yaku_view_type == m_yaku_view_type) || (in_yaku_view_type != YakuViewType.BEGIN_STOP && m_yaku_view_type != YakuViewType.BEGIN_STOP))
				{
					return false;
				}
			}

			clear();

			//立ち絵を取得
			dravebex.AEPlayer spr_player = spawn_parts(in_type);
			// The old telop is already cleared at this point, so a failed spawn leaves nothing on
			// screen.
			if (spr_player == null)
			{
				return false;
			}

			//ループエリアを切り取る
			DraveBex.AEFunctions.SetTimeRangeByMarker(spr_player, "loop");
			// Limits playback to the "loop" marker's range and loops it; it stays paused until the
			// view-type switch below decides whether to play.
			spr_player.wrapMode = AEU.WrapMode.Loop;
			spr_player.Pause();
			spr_player.priority = 19;

			
			//正しい位置を計算する為にLAYOUTを置いて正しい座標を求める
			dravebex.AEPlayer pivot_player = GameConsole.spawnConsoleParts2D("LAYOUT_BR");
			if (pivot_player == null)
			{
				return false;
			}
			DraveBex.AEFunctions.SetAnchorPoint(pivot_player.gameObject, LayoutPivot.BottomRight);
			GameConsole.ConnectToLayoutPivot(pivot_player.gameObject, AEScreens.GameConsole, LayoutBase.BOTTOM_RIGHT, LayoutMode.SAFE_AREA);
			DraveBex.AEFunctions.SnapToAELayer(pivot_player, "TELOP__POS", spr_player.transform);

			//立ち絵の終点
			m_end_position = spr_player.transform.localPosition;

			//LAYOUTの破棄
			pivot_player.Dispose();
			Object.Destroy(pivot_player.gameObject);
			
			//手牌の上＋ウインドウの上部に来るようにY座標を伸ばし終点を設定
			float window_height = GameConsole.GetTehaiWindowHeight();
			// The end point is raised by the window height, and the start point shares that y with
			// x set to 0: an end of (500, 80) with a 200 high window gives an end of (500, 280)
			// and a start of (0, 280).
			m_end_position.y += window_height;

			//立ち絵の始点を取得
			m_start_position = m_end_position;
			m_start_position.x = 0.0f;
			spr_player.transform.localPosition = m_start_position;
			
			//管理的な
			m_auth_list.Add(spr_player);

			switch (in_yaku_view_type)
			{
				case YakuViewType.BEGIN_STOP:
					{
						// Left paused exactly at the marker time, which update treats as the start
						// position.
						AE.Marker move_marker = spr_player.composition.FindMarkerByComment("move");
						spr_player.currentTime = move_marker.time;
					}
					break;
				case YakuViewType.LOOP_START:
					{
						AE.Marker move_marker = spr_player.composition.FindMarkerByComment("loop");
						spr_player.currentTime = move_marker.time;
						spr_player.Play();
					}
					break;
				case YakuViewType.NORMAL:
					SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_MANGAN_CHANCE, SoundManager.SourceCategory.SE_2D);
					spr_player.Play();
					break;
				default:
					spr_player.Play();
					break;
			}
			// Recorded last so the same-type check above sees what is actually on screen.
			m_machi_yaku_type = in_type;
			m_yaku_view_type = in_yaku_view_type;
			return true;
		}

		dravebex.AEPlayer spawn_parts(mjc.PlMachiYakuType in_type)
		{
			if (m_spawner == null)
			{
				return null;
			}
			dravebex.AEPlayer parts = m_spawner.spawn_parts(yaku_types_convert(in_type));
			if (parts == null)
			{
				return null;
			}
			
			return parts;
		}

		/// <summary>
		/// Types without a case map to null.
		/// </summary>
		string yaku_types_convert(mjc.PlMachiYakuType in_type)
		{
			switch (in_type)
			{
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_MANGAN:
					return "CHANCE_MANGAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_MANGAN:
					return "KAKUTEI_MANGAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_MANGAN:
					return "IJOU_MANGAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_HANEMAN:
					return "CHANCE_HANEMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_HANEMAN:
					return "KAKUTEI_HANEMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_HANEMAN:
					return "IJOU_HANEMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_BAIMAN:
					return "CHANCE_BAIMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_BAIMAN:
					return "KAKUTEI_BAIMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_BAIMAN:
					return "IJOU_BAIMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_3BAIMAN:
					return "CHANCE_3BAIMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_3BAIMAN:
					return "KAKUTEI_3BAIMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_MORE_3BAIMAN:
					return "IJOU_3BAIMAN";

				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_CHANCE_YAKUMAN:
					return "CHANCE_YAKUMAN";
				case mjc.PlMachiYakuType.PL_MACHI_YAKU_TYPE_FIXED_YAKUMAN:
					return "KAKUTEI_YAKUMAN";
			}

			return null;
		}

		/// <summary>
		/// Before the "move" marker the telop stays at the start, during it the position is
		/// linearly interpolated, and after it the telop stays at the end; with a marker at 1.0 s
		/// lasting 0.5 s, a currentTime of 1.25 gives t = 0.5, halfway between the two points.
		/// </summary>
		public void update()
		{
			// 停止コマンドが無いので終端に来たらこちらで座標を停止させる
			for (int i = 0; i < m_auth_list.Count; ++i)
			{
				var auth = m_auth_list[i];
				if (auth == null)
				{
					continue;
				}

				AE.Marker move_marker = auth.composition.FindMarkerByComment("move");
				if (auth.currentTime <= move_marker.time)
				{
					auth.transform.localPosition = m_start_position;
				}
				else if (auth.currentTime <= move_marker.time + move_marker.duration)
				{
					float t = (auth.currentTime - move_marker.time) / move_marker.duration;

					Vector3 newposA = m_start_position * (1.0f - t);
					Vector3 newposB = m_end_position * t;
					auth.transform.localPosition = newposA + newposB;
				}
				else
				{
					auth.transform.localPosition = m_end_position;
				}
			}
		}

	}
}
