/*
 * Shows pro player avatar plates on the tournament opening player. The constructor clears unused
 * cached images and starts the dlTask coroutine. That coroutine reads the pro IDs from the
 * tournament menu data, waits until their avatar images are downloaded and cached, builds the
 * plates, and attaches each one to a PROxx__POS layer. Update drives the plate loader, and Dispose
 * stops the coroutine if it is still running and releases the loader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraveBex;
using AEU = DraveBex;
using AEWidget.Footage;
using System.Linq;
using MJM.Item;

namespace Matching.TournamentDisp
{
	/// <summary>
	/// オフィシャル大会演出
	/// </summary>
	public class ProListDisplay : IDisposable
	{
		/// <summary>
		/// The i-th plate goes to layer PRO{id:D2}__POS; for example, the first goes to PRO03__POS
		/// and the fifth to PRO02__POS.
		/// </summary>
		static int[] s_attach_id_list = { 3, 4, 9, 10, 2, 5, 8, 11, 1, 6, 7, 12, };

		/// <summary>
		/// Indexed by attach ID, not by plate order. Odd IDs get 2 and even IDs get 0, so ID 3 ends
		/// up at priority 6 and ID 4 at priority 4.
		/// </summary>
		static int[] s_prio_offset_list = { 0, 2, 0,  2, 0, 2, 0, 2, 0, 2, 0, 2, 0, };

		Tournament.AvatarPlateLoader_Advanced m_loader = null;

		List<Tournament.TournamentAvatarPlate> m_avatar_list = new List<Tournament.TournamentAvatarPlate>();

		IEnumerator m_download_task;

		public ProListDisplay(DraveBex.AEPlayer in_base_auth)
		{
			Tournament.Util.DeleteUnusedTournamentCacheImages();
			m_download_task = dlTask(in_base_auth);
			CoroutineBeh.StartCoroutine(m_download_task);
		}

		IEnumerator dlTask(AEPlayer in_base_auth)
		{
			int tournament_id = 0;
			List<int> pro_list = new List<int>();
			var cache_key_list = new List<LocalItemDB.AvatarImageCacheKey>();

			if (Tournament.Util.IsTournamentV2Game())
			{
				Menu.TournamentV2ModeMenuData tourny_menu = null;
				// Three-player games read the 3ma menu data; others read the Ton data.
				if (MJM.GameModeUtil.IsSanma())
				{
					tourny_menu = MJM.UserDataManager.GetData<Menu.TournamentV2ModeMenuData>(MJM.UserDataType.TournamentV2ModeMenuData3ma);
				}
				else
				{
					tourny_menu = MJM.UserDataManager.GetData<Menu.TournamentV2ModeMenuData>(MJM.UserDataType.TournamentV2ModeMenuDataTon);
				}

				if (tourny_menu != null)
				{
					tournament_id = tourny_menu.Schedule.TournamentID;

					foreach (var it in tourny_menu.Schedule.ProUserIDList.Select((v, i) => new { v, i }))
					{
						// IDs of 0 are skipped, but the index `i` still counts them.
						if (it.v == 0) { continue; }

						pro_list.Add(it.v);
						cache_key_list.Add(new LocalItemDB.AvatarImageCacheKey(it.v, tournament_id));

						// The break is tested after the add, so entries up to source index 12 can
						// be added; StartDispAvatars attaches at most s_attach_id_list.Length
						// plates.
						if (it.i >= s_attach_id_list.Length) { break; }
					}
				}
			}

			// カットインとかぶるので、このシーンン内でなんとしても読み込む。
			{
				bool is_finished = false;

				var avatar_data_list = new List<Tournament.Util.AvatarData>();
				foreach (var cache_key in cache_key_list) { avatar_data_list.Add(new Tournament.Util.AvatarData(cache_key.UserID, cache_key.CacheRoundID)); }

				Tournament.Util.DownloadAndCacheAvatarImage(avatar_data_list, () =>
				{
					is_finished = true;
				}, false);

				// Yields a frame at a time until the download callback sets the flag; an empty key
				// list still waits for that callback.
				while (false == is_finished) { yield return new WaitForEndOfFrame(); }
			}

			m_loader = new Tournament.AvatarPlateLoader_Advanced(false, 5f);
			m_avatar_list = m_loader.CreateProAvatars(pro_list, tournament_id);
			StartDispAvatars(in_base_auth);

			// Cleared on completion so Dispose doesn't try to stop a finished coroutine.
			m_download_task = null;

		}

		public void StartDispAvatars(DraveBex.AEPlayer in_base_auth)
		{
			int i = 0;

			foreach (var avatar in m_avatar_list)
			{
				const int ATTACH_OFFSET = 4;

				int id = s_attach_id_list[i];
				string attach_layer = string.Format("PRO{0:D2}__POS", id);
				DraveBex.AEFunctions.SnapToAELayerPermanent(in_base_auth, attach_layer, avatar.aeItem, false);
				avatar.Priority = ATTACH_OFFSET + s_prio_offset_list[id];
				avatar.ReqVisible(true);

				// Stops once every attach ID has been used.
				if (++i >= s_attach_id_list.Length) { break; }
			}
		}

		public void Update()
		{
			if (m_loader != null)
			{
				m_loader.Update();
			}
		}

		public void Dispose()
		{
			if (m_download_task != null)
			{
				CoroutineBeh.StopCoroutine(m_download_task);
				m_download_task = null;
			}

			m_avatar_list = null;

			if (m_loader != null)
			{
				m_loader.Dispose();
				m_loader = null;
			}
		}
	}
}
