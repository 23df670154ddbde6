/*
 * Keeps a fixed table of four CPU opponents and a four-seat list holding CHARA_IDs that index into
 * it. createCharacters deals the table into the seats in random order and loads each seated
 * character's texture from Resources if it isn't cached. getNpcData maps a player index 0–3 to its
 * seated entry. freeCharacters empties every seat and drops every cached texture, including the
 * guest texture that getGuestTexture loads lazily in offline mode. MAX marks an empty seat, so
 * getNpcData returns null before createCharacters has run and after freeCharacters.
 */
using UnityEngine;
using System.Collections.Generic;
using MJM;

/////////////////////////////////////////////////////////////////////////////
// NPC管理クラス
/////////////////////////////////////////////////////////////////////////////
namespace MJM {
	/////////////////////////////////////////////////////////////////////////////
	public static class NpcManager
	{
		///////////////////////////////////////////////////////////////////////////
		// 定義
		///////////////////////////////////////////////////////////////////////////
		public enum CHARA_ID {
			GISOU = 0,
			BAKUTO,
			KURENAI,
			HIMAWARI,
			/// <summary>
			/// MAX serves both as the character count used by the loops and as the marker for an
			/// unfilled seat.
			/// </summary>
			MAX,
		};

		public class NpcData
		{
			public CHARA_ID m_chara_id;
			public string m_filename;
			public string m_name;
			public string m_cv_id_str;
			public Texture m_texture;

			public NpcData(CHARA_ID in_chara_id, string in_filename, string in_name, string in_cv_id_str, Texture in_texture)
			{
				m_chara_id = in_chara_id;	// NPCキャラID
				m_filename = in_filename;	// 読み込みファイル名
				m_name = in_name;			// NPC名
				m_cv_id_str = in_cv_id_str;	// CVのアセットバンドル名のIDを示す文字列(設定が無ければnull)
				m_texture = in_texture;		// テクスチャ
			}
		};

		/// <summary>
		/// Each entry sits at the index equal to its CHARA_ID, which the code relies on whenever it
		/// indexes the table with (int)chara_id.
		/// </summary>
		private static NpcData[] m_npc_data = new NpcData[]
		{
			new NpcData(CHARA_ID.GISOU, "CPU_06", 	"偽装出社",		"mjcv_10", null),
			new NpcData(CHARA_ID.BAKUTO, "CPU_11",  "博徒無宿",		"mjcv_92", null),
			new NpcData(CHARA_ID.KURENAI, "CPU_15", "紅のお京",	"mjcv_22", null),
			new NpcData(CHARA_ID.HIMAWARI, "CPU_22", "ひまわり小町",	"mj3cv_41", null),
		};

		/// <summary>
		/// Seat i holds the CHARA_ID for player index i; the four slots match the fixed
		/// four-iteration loops.
		/// </summary>
		private static CHARA_ID[] m_chara_list = new CHARA_ID[4];

		///////////////////////////////////////////////////////////////////////////
		// キャラを配置する
		///////////////////////////////////////////////////////////////////////////
		public static void createCharacters()
		{
			if (m_npc_data == null)	{
				return;
			}
			if (m_chara_list == null) {
				return;
			}

			// とりあえずMAXで初期化しておく
			for (int i = 0; i < 4; ++i) {
				m_chara_list[i] = CHARA_ID.MAX;
			}

			// 配置候補になるキャラクタを抽出しておく
			List<CHARA_ID> set_chara = new List<CHARA_ID>();
			for (int i = 0; i < (int)CHARA_ID.MAX; ++i) {
				if (m_npc_data[i] == null) {
					continue;
				}
				set_chara.Add((CHARA_ID)i);				///< NPCを抽出しておく
			}

			// キャラの並び順を決める(ランダムにする)
			for (int i = 0; i < 4; ++i) {
				// とりあえず候補からランダムで並ばせる
				int random = UnityEngine.Random.Range(0, set_chara.Count);
				// Range with int bounds excludes the upper bound, and each pick is removed
				// afterwards, so the seats draw from 4, 3, 2, then 1 candidates without repeats.
				// This requires at least four non-null table entries.
				m_chara_list[i] = set_chara[random];

				// 並んだキャラのデータを参照させる
				NpcData npc = m_npc_data[(int)m_chara_list[i]];

				// テクスチャ読み込み
				if(npc.m_texture == null) {
					// Textures stay cached in the shared table across calls, so reseating loads
					// only characters whose textures were freed. A missing resource leaves
					// m_texture null.
					string texture_path = "Texture/CPU/"+npc.m_filename;
					npc.m_texture = Resources.Load(texture_path) as Texture;
				}
				set_chara.RemoveAt(random);			// 1回配置したデータは消しておく
			}
		}

		///////////////////////////////////////////////////////////////////////////
		/// 配置したキャラを開放する
		///////////////////////////////////////////////////////////////////////////
		public static void freeCharacters()
		{
			if (m_chara_list != null) {
				for (int i = 0; i < 4; ++i) {
					m_chara_list[i] = CHARA_ID.MAX;
				}
			}

			if (m_npc_data != null) {
				for (int i = 0; i < (int)CHARA_ID.MAX; ++i) {
					if (m_npc_data[i] == null) {
						continue;
					}

					// テクスチャ参照を外す
					m_npc_data[i].m_texture = null;
				}
			}

			freeGuestTexture();
		}

		///////////////////////////////////////////////////////////////////////////
		/// ゲストテクスチャ参照
		///////////////////////////////////////////////////////////////////////////
		private static Texture2D m_guest_texture;

		public static Texture2D getGuestTexture()
		{
			// The texture is loaded only in offline mode, so online this returns null unless it
			// was loaded earlier while offline. freeGuestTexture clears it, so the next offline
			// call reloads it.
			if (m_guest_texture == null && GameModeUtil.IsOfflineMode()) {
				m_guest_texture = Resources.Load("Texture/CHARA/GUEST/CHARA_01") as Texture2D;
			}
			return m_guest_texture;
		}

		public static void freeGuestTexture()
		{
			if (m_guest_texture != null) {
				m_guest_texture = null;
			}
		}

		///////////////////////////////////////////////////////////////////////////
		/// キャラクターテクスチャ参照
		///////////////////////////////////////////////////////////////////////////
		public static NpcData getNpcData(short in_player_id)
		{
			// An index outside 0..3, a null array, or an empty seat (MAX) each yield null, so
			// callers must handle null.
			if (in_player_id < 0 || in_player_id >= 4) {
				return null;
			}
			if (m_npc_data == null) {
				return null;
			}
			if (m_chara_list == null) {
				return null;
			}
			CHARA_ID chara_id = m_chara_list[in_player_id];
			if (chara_id == CHARA_ID.MAX) {
				return null;
			}

			return m_npc_data[(int)chara_id];
		}

		///////////////////////////////////////////////////////////////////////////
		/// キャラクターリスト参照
		///////////////////////////////////////////////////////////////////////////
		public static NpcData[] getNpcDataArray()
		{
			// Returns the shared array itself, so texture changes a caller makes to its entries
			// are seen by every other user.
			return m_npc_data;
		}
	}
}
