/*
 * Helpers for the training menus. They find a layer's text area in world space, strip the
 * rich-text line-feed code, build a left-aligned font style without shadow, and register the
 * training sprite layers as rich-text images.
 */
using UnityEngine;
using System.Collections.Generic;

using MJM.RichText;
using AEWidget;
using AEWidget.Impl;
using FontRender;

using AEU = DraveBex;
using DraveBex.SpriteDB;

namespace Menu.TrainingMode
{
	internal static class DispUtil
	{
		/// <summary>
		/// 指定レイヤの矩形（テキストを置くワールド座標）。レイヤが無ければ空の矩形で false。
		/// </summary>
		public static bool getTextRect(AEWidgetPlayer in_player, string in_layer_name, out Rect out_rect)
		{
			out_rect = new Rect();
			if (in_player == null || in_player.composition == null) { return false; }
			AE.ILayer layer = in_player.composition.FindLayerByName(in_layer_name);
			if (layer == null) { return false; }

			// Both corners are transformed and then re-sorted with min and max. This keeps the
			// Rect valid even when the transform flips an axis and a ends up greater than b.
			Bounds bounds = AEU.Conversion.GetLayerBounds(in_player, layer);
			Matrix4x4 to_world = in_player.transform.localToWorldMatrix;
			Vector3 a = to_world.MultiplyPoint3x4(bounds.min);
			Vector3 b = to_world.MultiplyPoint3x4(bounds.max);
			out_rect = Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
			return true;
		}

		public static string removeLineFeed(string in_text)
		{
			if (string.IsNullOrEmpty(in_text)){
				return in_text;
			}

			return in_text.Replace(RichTextUtil.LINE_FEED_CODE.ToString(), string.Empty);

		}
		
		public static FontRenderStyle getFontRenderStyle(
			Color in_color,
			int in_size = 24)
		{
			// LetterSpace uses integer division, so size 24 gives 6 and size 28 gives 7.
			return new FontRenderStyle{
				FontColor = in_color,
				ShadowEnable = false,
				FontSize = in_size,
				Alignment = TextAlignment.Left,
				LetterSpace = in_size / 4
			};
		}


			/// <summary>
			/// トレーニングモード専用のリッチテキスト用画像をDBに追加する
			/// </summary>
			/// <param name="in_dst_db"></param>
			public static void addTrainingImagesToDB(RichTextSpriteDB in_dst_db)
			{


			if (!DraveBex.FileSets.MENU.TRAINING.IsLoaded) { return; }


			// Layer names are collected while the composition is open, because the using block
			// disposes it right after the SpriteDB is built.
			List<string> width_layers = new List<string>();

			SpriteDB db;

			using (AE.IComposition composition = DraveBex.FileSets.MENU.TRAINING.FileSet.NewComposition("SPRITES"))
			{
				if (composition == null)
				{
					return;
				}

				for (int i = 0; i < composition.layerCount; i++)
				{
                    AE.ILayer layer = composition.GetLayer(i);
					if (layer == null)
					{
						continue;
					}

					width_layers.Add(layer.name);
				}

				db = new SpriteDB(composition);
			}

			if(db == null){
				return;
			}

			AEAuthScreenManager manager =
				DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.User);

			Material material = null;

			foreach(string name in width_layers){

				ClipTexture texture = db.GetClipTexture(name);

				if (texture == null)
				{
					continue;
				}

				// The material is taken once from a temporary sprite of the first layer that has a
				// texture, and that sprite is then destroyed. Every later entry shares this
				// material, and if creating the sprite fails, the next layer tries again.
				if (material == null)
				{
					DraveBex.AESprite prefab = db.CreateSprite(name, manager);
					if (prefab != null)
					{
						material = prefab.material;
						GameObject.Destroy(prefab);
					}
				}
				
				in_dst_db.AddParts(name,
					new RichTextSpriteParam(texture, material,
				                  			Vector2.one));

			}

			material = null;
			
			db.Dispose();

		}



	}
}
