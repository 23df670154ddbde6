/*
 * Shows a full-screen grid of item descriptions and records the one the user clicks. The
 * constructor appends a "remove" entry with ID 0 to the list it receives, then splits the items
 * into button labels and headers that share the same order. OnGUI draws the grid until a choice is
 * made, then sets SelectItem and IsFinish and stops drawing.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Prj;
using UnityEngine;
using MJM;
using MJM.Item;

namespace TestScene.VoiceChange
{
	class ItemSelector
	{
		/// <summary>
		/// Item1 holds the labels and Item2 the headers, and both are built from the same item
		/// sequence, so grid index n in Item1 maps to header n in Item2.
		/// </summary>
		Tuple<IEnumerable<string>, IEnumerable<ItemHeader>>	selection;

		public ItemHeader SelectItem
		{
			get; private set;
		}

		public bool IsFinish
		{
			get; private set;
		}

		public ItemSelector(List<ItemHeader> items)
		{
			// 「何も装着しない」を一番後ろに挿入する
			items.Add(
				new ItemHeader( 
					0, 0, ItemCategory.Voice,
					"外す", "はずす",
					ItemRarity.Common,
					"アイテムを外します。",
					0, 0, false,
					false, 0, "1970-01-01 00:00:00",
					new System.Collections.BitArray(32),
					new System.Collections.BitArray(32),
					false, CharacterType.Street,
					global::Sound.CharaVoiceInfo.DefaultVoiceType.Street,
					MJM.VoiceItemIconType.Unknown, false, 0, 0, string.Empty,
					MJM.Item.TreasureItemType.CustomizeItem));
			// テーブル型
			selection = TupleUtil.Unzip(items
				.Select(item => TupleUtil.Make(HeaderToString(item), item)));
		}

		public void OnGUI()
		{
			if (!IsFinish)
			{
				// Passing -1 as the selection leaves no cell selected, so any click returns that
				// cell's index and a frame with no click returns -1; the four columns fill the
				// whole screen.
				var choice = GUILayout.SelectionGrid(
					-1,
					selection.Item1.ToArray(),
					4,
					GUILayout.Width(Screen.width),
					GUILayout.Height(Screen.height)
				);

				if (choice >= 0)
				{
					SelectItem = selection.Item2.ToArray()[choice];

					IsFinish = true;
				}
			}
		}

		/// <summary>
		/// Builds a multi-line button label from the ID, name, icon type and description, each on
		/// its own line.
		/// </summary>
		public static string HeaderToString( ItemHeader header )
		{
			var builder = new StringBuilder();
			builder.AppendFormat("ID : {0}", header.ID);
			builder.Append('\n');
			builder.AppendFormat("Name : {0}", header.NameJP);
			builder.Append('\n');
			builder.AppendFormat("IconType : {0}", header.VoiceItemIconType);
			builder.Append('\n');
			builder.AppendFormat("Description :");
			builder.Append('\n');
			builder.AppendFormat("{0}", header.DescriptionJP);

			return builder.ToString();
		}
	}
}
