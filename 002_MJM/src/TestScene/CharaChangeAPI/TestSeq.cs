/*
 * Runs a character-change API test as one coroutine: login, find the character-selector item
 * location, list its character items, load a texture for each, let the user pick one, upload the
 * avatar and download the result. Each server call sits inside a MessageDialog and yields every
 * frame until its callback sets a local isDone flag. A failure stores an ApplicationException and
 * ends the coroutine, after which OnGUI shows only that exception. The coroutine sets and clears
 * loginPannel, itemSelector and result in turn, and OnGUI draws whichever one is set.
 */
using MJM;
using MJM.Avatar;
using MJM.Item;
using MJM.Network;
using MJM.Network.AvatarParts;
using MJM.Network.Userdata;
using MJM.Network.UserCustomize;
using MJM.Sequence;
using MJM.SystemUI;
using Prj;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TestScene.SceneLoader;
using UnityEngine;

namespace TestScene.CharaChangeAPI
{
	class TestSeq : SequenceBase<TestCharaChangeAPI>
	{
		SceneLoaderLoginPannel	loginPannel;
		ItemSelector		itemSelector;
		ApplicationException	exception;
		Texture2D		result;
		bool			isFinish;

		public TestSeq( TestCharaChangeAPI parent )
		: base(parent)
		{
		}

		/// <summary>
		/// Returns a fresh instance of the same test sequence with the same parent.
		/// </summary>
		public override SequenceBase<TestCharaChangeAPI> CreateNextSequence()
		{
			return new TestSeq(parent);
		}

		public override bool IsFinish()
		{
			return isFinish;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// The coroutine is started through the parent manager, so its steps advance each frame
			// while this sequence is active.
			parent.StartCoroutine(task());
		}

		public override void OnExit()
		{
			base.OnExit();
		}

		public override void OnUpdate ()
		{
			base.OnUpdate();
		}

		public override void OnGUI()
		{
			base.OnGUI();

			// The branches are exclusive, so an error hides any panel, selector or result that is
			// still set.
			if (exception != null)
			{
				GUILayout.Label(exception.ToString());
			}
			else if (loginPannel != null)
			{
				loginPannel.OnGUI();
			}
			else if (itemSelector != null)
			{
				itemSelector.OnGUI();
			}
			else if (result != null)
			{
				GUILayout.Label(result);

				// Only the finish button sets isFinish, so IsFinish stays false until the user has
				// seen the downloaded avatar.
				if (GUILayout.Button("finish", GUILayout.Width(80), GUILayout.Height(80)))
				{
					isFinish = true;
				}
			}
		}



		private IEnumerator task()
		{
			// The using block disposes the panel once login finishes, and clearing the field
			// afterwards lets OnGUI fall through to later branches.
			using (loginPannel = new SceneLoaderLoginPannel())
			{
				while (!loginPannel.IsFinish)
				{
					yield return null;
				}
			}
			loginPannel = null;

			var charaChangeLocation = new ItemLocation();
			using (new MessageDialog("RequestGetItemLocations", MessageDialog.ButtonType.None))
			{
				var isDone = false;

				ApplicationServerAPI.RequestGetItemLocations((_success, _stat, _locations) =>
				{
					if (_success && _locations != null)
					{
						charaChangeLocation = _locations.FirstOrDefault(loc => loc.LocationType == ItemLocationType.CharaSelector);
					}
					// The check runs even when the request succeeded, so a location list with no
					// CharaSelector entry is also treated as a failure.
					if (charaChangeLocation.LocationType != ItemLocationType.CharaSelector)
					{
						this.exception = new ApplicationException("RequestGetItemLocations failed.");
					}

					isDone = true;
				});

				while (!isDone)
				{
					yield return null;
				}

				if (exception != null)
				{
					yield break;
				}
			}



			List<ItemHeader> items = null;
			using (new MessageDialog("RequestGetLocationItems", MessageDialog.ButtonType.None))
			{
				var isDone = false;

				PlayerProfileData prof;
				UserDataManager.GetData(UserDataType.PlayerProfile, out prof);

				// Asks for the first charaChangeLocation.Capacity items, starting at 0, filtered
				// to the player's avatar type taken from the stored profile.
				ApplicationServerAPI.RequestGetLocationItems(charaChangeLocation, ItemCategory.Character, prof.AvatarData.Type, 0, charaChangeLocation.Capacity, ItemSort.Default,
					(_success, _stat, _count, _items) =>
				{
					if (_success && _items != null)
					{
						// 通常のキャラクターだけ切り分ける
						items = _items.Where(i => i.ItemType == TreasureItemType.Character).Select(i => (ItemHeader)i).ToList();
					}

					// items stays null when the request fails, so that single null check covers
					// both a failed call and a null payload.
					if (items == null)
					{
						exception = new ApplicationException("RequestGetLocationItems failed.");
					}

					isDone = true;
				});

				while (!isDone)
				{
					yield return null;
				}

				if (exception != null)
				{
					yield break;
				}
			}


			var itemTexList = new List<Texture2D>();
			// Each item adds exactly one entry to itemTexList, which is null if a download fails,
			// so textures stay aligned with items by index.
			foreach (var header in items)
			{
				using (new MessageDialog("Loading " + header.NameJP, MessageDialog.ButtonType.None))
				{
					var isDone = false;

					if (header.CharacterType == CharacterType.Special)
					{
						ApplicationServerAPI.RequestDownloadAvatarParts(
							header.CharacterType,
							header.Category,
							header.ID,
							(_success, _stat, _tar) =>
						{
							if (_success)
							{
								Texture2D tmp, ex;
								AvatarUtil.getExItemTexture(_tar, out tmp, out ex);

								itemTexList.Add(tmp);
							}
							else
							{
								itemTexList.Add(null);
							}

							isDone = true;
						});
					}
					else
					{
						// Non-special characters use a bundled texture whose number is the enum
						// value plus one, padded to two digits; for example, value 2 gives
						// CHARA_03.
						Texture2D tex = Resources.Load(string.Format("Texture/CHARA/DEFAULT/CHARA_{0:D2}", (((int)header.CharacterType) + 1))) as Texture2D;

						itemTexList.Add(tex);
						isDone = true;
					}

					while (!isDone)
					{
						yield return null;
					}
				}
			}

			// Zip pairs items with textures by position, so the two lists must have the same
			// length before the selector is built.
			if (items.Count != itemTexList.Count)
			{
				exception = new ApplicationException("Load Textures failed.");
				yield break;
			}

			Prj.Tuple<ItemHeader, Texture2D> targetItem = new Prj.Tuple<ItemHeader, Texture2D>();
			{
				var itemCatalog = TupleUtil.Zip(items, itemTexList).ToList();

				itemSelector = new ItemSelector(itemCatalog);

				while (!itemSelector.IsFinish)
				{
					yield return null;
				}

				targetItem = itemSelector.SelectItem;
				itemSelector = null;
			}





			// いちいちキャラ選択するのも煩わしいので、今のアイテム一式を装着しちゃう


			ItemHeader[] myItems = null;
			using (new MessageDialog("RequestGetEquipItems", MessageDialog.ButtonType.None))
			{
				var isDone = false;

				ApplicationServerAPI.RequestGetEquipItems((_succes, _stat, _charaType, _items) =>
				{
					// isDone is set first, but the coroutine only checks it on its next frame,
					// after the whole callback has run.
					isDone = true;
					myItems = _items;

					if (!_succes || _items == null)
					{
						exception = new ApplicationException("get equip items failed.");
					}
				});

				while (!isDone)
				{
					yield return null;
				}

				if (exception != null)
				{
					yield break;
				}
			}

			using (new MessageDialog("RequestUploadAvatar", MessageDialog.ButtonType.None))
			{
				PlayerProfileData data;
				UserDataManager.GetData(UserDataType.PlayerProfile, out data);

				// キャラクターアイテムIDを実験的に変更する. （形状変更自体はこれじゃないので飾りだけ）
				{
					// Only the profile copy is edited, and it is sent in the upload below.
					data.AvatarData.CharacterItemID = targetItem.Item1.ID;
				}

				// Every slot is filled from the current equipment except the character slot, which
				// takes the chosen item; the Waku and BG slots accept either the normal or the EX
				// category.
				var equipItemUID = new EquipItemUID(
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Waku || item.Category == ItemCategory.Waku_EX).UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.BG || item.Category == ItemCategory.BG_EX).UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Head).UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Acce).UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Face).UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Deco).UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Outer).UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Inner).UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Surface).UItemUID,
					targetItem.Item1.UItemUID,
					myItems.FirstOrDefault(item => item.Category == ItemCategory.Voice).UItemUID);

				var isDone = false;
				ApplicationServerAPI.RequestUploadAvatar(data.AvatarData, equipItemUID, targetItem.Item2,
					(_success, _stat, _ok) =>
				{
					// Only _ok is checked here, and it decides on its own whether the upload
					// counts as a failure.
					if (!_ok)
					{
						exception = new ApplicationException("failed to upload!!!");
					}
					isDone = true;
				});

				while (!isDone)
				{
					yield return null;
				}

				if (exception != null)
				{
					yield break;
				}
			}

			using (new MessageDialog("RequestDownloadAvatar", MessageDialog.ButtonType.None))
			{
				var isDone = false;
				ApplicationServerAPI.RequestDownloadAvatar(
					(_success, _stat, _avatar) =>
				{
					if (_success)
					{
						// The 8x8 size is a placeholder, because LoadImage resizes the texture to
						// the decoded image.
						result = new Texture2D(8, 8, TextureFormat.ARGB32, false);
						result.LoadImage(_avatar);
					}

					if (!_success || result == null)
					{
						exception = new ApplicationException("failed to download avatar");
					}

					isDone = true;
				});

				while (!isDone)
				{
					yield return null;
				}

				if (exception != null)
				{
					yield break;
				}
			}
		}
	}
}
