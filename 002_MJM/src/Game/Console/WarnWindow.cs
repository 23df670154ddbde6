/*
 * Shows one timed warning message and up to three per-seat wait plates on the game console.
 * reqWindow builds the warning's box for a Type, picking its text, size, vertical offset and
 * whether a sound plays, and pins it to the User screen's middle-centre pivot. update counts the
 * warning's timer down each frame and removes only the warning when it runs out. Wait plates live
 * in a seat-indexed array: reqWaitPlate creates them, eraseWaitPlate or clear disposes them, and
 * changeWaitPlateDispFlag shows or hides all of them at once without disposing them.
 */
namespace Game.Console
{
	using UnityEngine;

	using DraveBex;
	using AEU = DraveBex;
	using AEWidget;
	using MJM;
	using BribeVex;

	public class WarnWindow
	{
		/// <summary>
		/// Chooses the wait plate's text in reqWaitPlate; a value without a case there gets the
		/// text "ERROR".
		/// </summary>
		public enum WaitPlateType {
			GettingReady = 0,
			CpuDaisou,
		};

		/// <summary>
		/// NONE means no warning is up; reqWindow shows a box only for the types it has a branch
		/// for.
		/// </summary>
		public enum Type {
			NONE = 0,
			KUIKAE,
			FURITEN,
			KYU_SYU,
			SUFUSHI,
			SUKAIKAN,
			NOTEN,
			NAGASHIMANGAN,
			TIME_ZERO,
			RECOVERY,
			DISCONNECT,
			RECOVERY_NOW,
			RECOVERY_FIN,
			TRAINING_SUCCESS,
			TRAINING_FAILED,
			TRAINING_SKIP,
			TRAINING_SKIP_END,
			DAISOU_CANCEL,
			ATAMAHANE,
		};

		/// <summary>
		/// reqWindow compares new requests against this, so asking again for the warning already
		/// shown only restarts its timer.
		/// </summary>
		Type		m_current_type;
		MessageBox	m_mes_box;
		/// <summary>
		/// Seconds until update removes the warning; a warning requested with in_time 0 never
		/// counts down, because update only acts while this is above zero, so it stays until
		/// replaced or cleared.
		/// </summary>
		float		m_timer;
		/// <summary>
		/// Indexed directly by seat number; reqWaitPlate only fills slots 1 to 3.
		/// </summary>
		MessageBox[] m_wait_plate;

		public WarnWindow()
		{
			m_wait_plate = new MessageBox[4];
			for(int i = 0; i < 4; ++i)
			{
				m_wait_plate[i] = null;
			}
			// Resets the timer and type to NONE so the first reqWindow call always builds a box.
			clear();
		}

		public void OnDestroy()
		{
			clear();
		}

		/// <summary>
		/// This disposes the wait plates as well as the warning. Warning expiry and reqWindow only
		/// remove the warning and leave the seat plates in place.
		/// </summary>
		public void clear()
		{
			if(m_wait_plate != null)
			{
				for(int i = 0; i < m_wait_plate.Length; ++i)
				{
					if(m_wait_plate[i] != null)
					{
						m_wait_plate[i].Dispose();
						m_wait_plate[i] = null;
					}
				}
			}

			if(m_mes_box != null)
			{
				m_mes_box.Dispose();
				m_mes_box = null;
			}
			m_timer = 0.0f;
			m_current_type = Type.NONE;
		}


		/// <summary>
		/// Removes only the warning, so reqWindow and timer expiry never touch the seat plates.
		/// </summary>
		private void clearWarning()
		{
			if(m_mes_box != null)
			{
				m_mes_box.Dispose();
				m_mes_box = null;
			}
			m_timer = 0.0f;
			m_current_type = Type.NONE;
		}

		/// <summary>
		/// Must run once per frame for warnings to expire: with in_time 2.0 and frames of 0.5 s,
		/// the fourth call brings the timer to 0 and disposes the box.
		/// </summary>
		public void update()
		{
			if(m_timer > 0.0f)
			{
				m_timer -= Time.deltaTime;
				if(m_timer <= 0.0f)
				{
					clearWarning();
				}
			}
		}


		/// <summary>
		/// A repeat of the current type keeps the existing box and skips the sound; any other type
		/// first removes the old warning, even one with no branch below.
		/// </summary>
		public void reqWindow(Type in_type, float in_time)
		{
			if(m_current_type == in_type)
			{
				m_timer = in_time;
				return;
			}

			clearWarning();

			// Vertical offset from the pivot: 120 by default, 40 for TIME_ZERO, -40 for recovery,
			// training and DAISOU_CANCEL messages; it is adjusted by ScreenUtil and then negated
			// when applied.
			float warn_window_pos_y = 120.0f;
			// The sound plays by default; FURITEN, TRAINING_SKIP, TRAINING_SKIP_END and
			// DAISOU_CANCEL turn it off.
			bool is_se = true;
			if(in_type == Type.KUIKAE)
			{
				// The second MessageBox argument is 48 for most types, 40 for RECOVERY and 72 for
				// TRAINING_SKIP_END.
				m_mes_box = new MessageBox("食いかえはできません", 48);
			}
			else if(in_type == Type.FURITEN)
			{
				m_mes_box = new MessageBox("フリテン", 48);
				is_se = false;
			}
			else if(in_type == Type.KYU_SYU)
			{
				m_mes_box = new MessageBox("九種九牌", 48);
			}
			else if(in_type == Type.SUFUSHI)
			{
				m_mes_box = new MessageBox("四風子連打", 48);
			}
			else if(in_type == Type.SUKAIKAN)
			{
				m_mes_box = new MessageBox("四開槓", 48);
			}
			else if(in_type == Type.NOTEN)
			{
				m_mes_box = new MessageBox("ノーテン", 48);
			}
			else if(in_type == Type.NAGASHIMANGAN)
			{
				m_mes_box = new MessageBox("流し満貫", 48);
			}
			else if(in_type == Type.TIME_ZERO)
			{
				m_mes_box = new MessageBox("TIME切れです\n以後TIME1.0以内に\n選択してください", 48);
				warn_window_pos_y = 40.0f;
			}
			else if(in_type == Type.RECOVERY)
			{
				m_mes_box = new MessageBox("復旧中のプレーヤーがいます\nしばらくお待ちください", 40);
				warn_window_pos_y = -40.0f;
			}
			else if(in_type == Type.DISCONNECT)
			{
				m_mes_box = new MessageBox("通信できません", 48);
			}
			else if(in_type == Type.RECOVERY_NOW)
			{
				m_mes_box = new MessageBox("復旧中です", 48);
				warn_window_pos_y = -40.0f;
			}
			else if(in_type == Type.RECOVERY_FIN)
			{
				m_mes_box = new MessageBox("復旧が完了しました", 48);
				warn_window_pos_y = -40.0f;
			}
			else if(in_type == Type.TRAINING_SUCCESS)
			{
				m_mes_box = new MessageBox("成功 o(^-^)o", 48);
				warn_window_pos_y = -40.0f;
			}
			else if(in_type == Type.TRAINING_FAILED)
			{
				m_mes_box = new MessageBox("失敗 orz", 48);
				warn_window_pos_y = -40.0f;
			}
			else if(in_type == Type.TRAINING_SKIP)
			{
				m_mes_box = new MessageBox("スキップ中です", 48);
				warn_window_pos_y = -40.0f;
				is_se = false;
			}
			else if(in_type == Type.TRAINING_SKIP_END)
			{
				m_mes_box = new MessageBox("スタート！", 72);
				warn_window_pos_y = -40.0f;
				is_se = false;
			}
			else if(in_type == Type.DAISOU_CANCEL)
			{
				m_mes_box = new MessageBox("代走解除中", 48);
				warn_window_pos_y = -40.0f;
				is_se = false;
			}
            else if (in_type == Type.ATAMAHANE)
            {
                m_mes_box = new MessageBox("頭ハネ", 48);
            }
            else
			{
				// An unlisted type still ran clearWarning() above, so the previous warning is
				// gone and the current type is NONE.
				return;
			}

			// Reached only when a branch above created a box.
			m_mes_box.Margin = 16;
			GameConsole.ConnectToLayoutPivot(
				m_mes_box.gameObject,
				AEScreens.User,
				LayoutBase.MIDDLE_CENTER,
				LayoutMode.SAFE_AREA
			);
			warn_window_pos_y = MJM.ScreenUtil.recalcPosY_ConsoleOnTehai(warn_window_pos_y);
			// Rounds up to a whole unit before it is used, so 37.2 becomes 38.
			warn_window_pos_y = Mathf.CeilToInt(warn_window_pos_y);
			m_mes_box.gameObject.transform.localPosition = new Vector3(0.0f, -warn_window_pos_y, 0.0f);
		
			// Type and timer are recorded only after the box is placed, so an unlisted type leaves
			// the state NONE.
			m_timer = in_time;
			m_current_type = in_type;
			if(is_se)
			{
				SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_AGARI_HYOUJI, SoundManager.SourceCategory.SE_2D);
			}
		}

		/// <summary>
		/// Only seats 1 to 3 are accepted, and a seat that already has a plate keeps it, so
		/// switching a plate's text needs eraseWaitPlate first.
		/// </summary>
		public void reqWaitPlate(int in_seat, WaitPlateType type, int in_base_priority = 0)
		{
			if(in_seat < 1 || 3 < in_seat)
			{
				return;
			}
			
			if(m_wait_plate == null)
			{
				return;
			}
			
			if(m_wait_plate[in_seat] != null)
			{
				return;
			}

			string text;
			switch (type)
			{
				case WaitPlateType.GettingReady: text = "準備中…"; break;
				case WaitPlateType.CpuDaisou: text = "CPU代走中"; break;
				default: text = "ERROR"; break;
			}
			MessageBox mes_box = new MessageBox(text, 24);
			mes_box.Priority = in_base_priority;
			GameConsole.ConnectToLayoutPivot(mes_box.gameObject, AEScreens.GameConsoleAvatar, LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA);

			// Builds a style from the box's current one, changes only its alignment, and assigns
			// it back so the box uses the change.
			FontRender.FontRenderStyle waitPlateStyle = new FontRender.FontRenderStyle(mes_box.Style);
			waitPlateStyle.Alignment = TextAlignment.Center;
			mes_box.Style = waitPlateStyle;
			
			Vector3 position;
			Quaternion rotation;
			Vector3 no_tehai_disp_pos = Vector3.zero;

			//表示基準位置を取得
			
			//牌のおおきさ
			Vector3 pai_size = DispConfig.getPaiSize();
			// Half the tile's y size, used to push the anchor point off the hand's layout pivot.
			float pi_size_half = pai_size.y * 0.5f;

			//手牌エリア1の中心座標を元に各プレイヤーの左端の座標を計算。CPUなのでLAYOUTの高さは牌の立てた幅を使用する
			//手牌エリアの高さと表示基準位置の指定は DispConfig.LayoutID.DEFAULT_SPACE
			GameObject pivotObject = DispConfig.getLayoutTehai(in_seat, DispConfig.LayoutID.DEFAULT_SPACE);
			Vector3 world_position = pivotObject.transform.position;
			// Seats 1 and 3 shift along x and zero z, and seat 2 shifts along z and zeroes x, so
			// the point lies on the line through that seat's hand; y is then raised to the tile's
			// z size.
			switch (in_seat)
			{
				case 1:
					world_position.z = 0.0f;
					world_position.x += pi_size_half;
					break;
				case 2:
					world_position.x = 0.0f;
					world_position.z += pi_size_half;
					break;
				case 3:
					world_position.z = 0.0f;
					world_position.x -= pi_size_half;
					break;
				default:
					world_position.x = 0.0f;
					world_position.z -= pi_size_half;
					break;
			}
			world_position.y = pai_size.z;

			//CPUのコンソールが有るLAYOUTの座標にオブジェクトを置く
			Camera disp_camera = DispManager.getMainCamera();
			// Projects the world point to the screen and then into coordinates relative to the
			// MIDDLE_CENTER pivot the plate is attached to.
			Vector3 screen_position = disp_camera.WorldToScreenPoint(world_position);
			no_tehai_disp_pos = ScreenUtil.ScreenPointToPositionOnPivot(screen_position, LayoutBase.MIDDLE_CENTER);

			//このLAYOUTは中央配置メッセージボックスが略中央に来るように設定されている為、
			//略中央の座標を起点とし手牌基準線にピッタリ置く場合の座標を求める
			float message_height = mes_box.Height;
			// Seats 1 and 3 are rotated 90 and -90 degrees and offset one box height along x, and
			// seat 2 is turned 180 and offset along y; for example, with a pivot x of -300 and a
			// height of 30, seat 1's plate sits at (-330, 40).
			switch (in_seat)
			{
				case 1:
					position = new Vector3(no_tehai_disp_pos.x - message_height, 40.0f, 0.0f);
					rotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);
					break;
				case 2:
					position = new Vector3(0.0f, no_tehai_disp_pos.y - message_height, 0.0f);
					rotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
					break;
				case 3:
					position = new Vector3(no_tehai_disp_pos.x + message_height, 40.0f, 0.0f);
					rotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);
					break;
				default:
					position = new Vector3(0.0f, -250.0f, 0.0f);
					rotation = Quaternion.identity;
					break;
			}

			mes_box.gameObject.transform.localPosition = position;
			mes_box.gameObject.transform.localRotation = rotation;
			// Storing the plate makes later requests for this seat do nothing until it is erased
			// or cleared.
			m_wait_plate[in_seat] = mes_box;
		}

		/// <summary>
		/// Disposes the seat's plate and frees its slot for a new reqWaitPlate; an empty slot is
		/// left as it is.
		/// </summary>
		public void eraseWaitPlate(int in_seat)
		{
			if(m_wait_plate == null)
			{
				return;
			}

			if(m_wait_plate[in_seat] == null)
			{
				return;
			}
			m_wait_plate[in_seat].Dispose();
			m_wait_plate[in_seat] = null;
		}

		/// <summary>
		/// Reports whether a plate exists for the seat, even one hidden by changeWaitPlateDispFlag.
		/// </summary>
		public bool isWaitPlateActive(int in_seat)
		{
			if(m_wait_plate == null)
			{
				return false;
			}

			if(m_wait_plate[in_seat] == null)
			{
				return false;
			}
			return true;
		}

		//!@brief     待機中プレートの見た目を触らずに表示だけを切り替える
		//!@param[in] in_flag = trueならWaitPlateをONに、falseならWaitPlateをOFFにする
		public void changeWaitPlateDispFlag(bool in_flag)
		{
			if(m_wait_plate == null)
			{
				return;
			}

			// Hidden plates keep their slots, so isWaitPlateActive still reports them and
			// reqWaitPlate still refuses those seats.
			for( int i = 0; i < 4; ++i )
			{
				if( m_wait_plate[i] == null )
				{
					continue;
				}

				m_wait_plate[i].gameObject.SetActive(in_flag);
			}
		}
	}
}
