/*
 * Shows item textures in a full-screen four-column grid until the user picks one whose character
 * type is Special. The picked header and texture are then kept together and the grid stops
 * drawing. Construction unzips the header/texture pairs into two parallel sequences that share
 * indices.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MJM;
using MJM.Item;
using Prj;

namespace TestScene.CharaChangeAPI
{
	/// <summary>
	/// アイテム一覧
	/// </summary>
	class ItemSelector
	{
		/// <summary>
		/// 選択されたID
		/// </summary>
		private Prj.Tuple<ItemHeader, Texture2D>? selectItem = null;

		private Prj.Tuple<IEnumerable<ItemHeader>, IEnumerable<Texture2D>> selection;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="items">アイテムリスト</param>
		public ItemSelector (List<Prj.Tuple<ItemHeader, Texture2D>> items)
		{
			// アイテムデータ格納
			this.selection = TupleUtil.Unzip (items);
		}

		/// <summary>
		/// 選択されたアイテムを取得
		/// </summary>
		public Prj.Tuple<ItemHeader, Texture2D> SelectItem {
			// Reading this before IsFinish is true throws, because Value is read from an empty
			// nullable.
			get { return this.selectItem.Value; }
		}

		/// <summary>
		/// 選択完了したか
		/// </summary>
		public bool IsFinish {
			get { return this.selectItem != null; }
		}

		/// <summary>
		/// OnGUI
		/// </summary>
		public void OnGUI ()
		{
			if (!this.IsFinish) {
				// Passing -1 as the current selection highlights no cell, so sel is non-negative
				// only in the frame a cell is clicked.
				int sel = GUILayout.SelectionGrid(-1, this.selection.Item2.ToArray(), 4, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));
				
				if (sel >= 0) {
					// Clicks on non-Special items are ignored and the grid stays open.
					if (this.selection.Item1.ToArray()[sel].CharacterType == CharacterType.Special) {
						this.selectItem = Prj.TupleUtil.Make(this.selection.Item1.ToArray()[sel], this.selection.Item2.ToArray()[sel]);
					}
				}
			}
		}
	}
}
