/*
 * Creates and destroys AE items under a screen manager. CreateAEItem makes a SpriteBase-derived
 * component through Util.CreateItem below the manager's transform and tints it white. The
 * CreateAEPlayar overloads then load a composition, attach the player to a centered layout pivot
 * through Impl.SetupToCenterDisp and start it playing once. Overloads taking an AEScreens value
 * get the manager from Impl.GetAEManager, which builds the screen when none is found, and forward
 * to the manager overloads. A player is disposed before its GameObject is destroyed.
 */
using UnityEngine;

using DraveBex;
using AEU = DraveBex;
using AE;
using AEWidget;

namespace DraveBex {
	internal static class AEItemCreator {

		// AEのオブジェクトインスタンスを追加する
		//
		// 戻り値 : 作成したAEオブジェクトの Layer Component
		//
		public static TYPE CreateAEItem<TYPE>(string name, AEAuthScreenManager aeManager) where TYPE : SpriteBase {
			
			// A null manager yields null before anything is created; the CreateAEPlayar overloads
			// then return null too, as SetupToCenterDisp and ReqPlayOnce both stop on a null
			// player.
			if (aeManager == null) {
				return null;
			}
			
			TYPE aeItem = AEU.Util.CreateItem<TYPE>(aeManager, aeManager.transform, name);
			
			if (aeItem) {
				aeItem.color = Color.white;
			}
			
			return aeItem;
		}
		
		public static AEPlayer CreateAEPlayar(string compName,string authName,AEAuthScreenManager aeManager) {
			
			AEPlayer player = CreateAEItem<AEPlayer>(compName,aeManager);
			
			if (player) {
				// The composition stays null when the file set or name is null or NewComposition
				// gives nothing; the player is still placed and played.
				player.composition = FileManager.LoadComposition(authName,compName);
			}
			Impl.SetupToCenterDisp(player, aeManager);
			ReqPlayOnce(player);
			return player;
		}

		public static AEPlayer CreateAEPlayar(string compName,string authName,AEScreens aeScreen = AEScreens.User) {
			
			AEAuthScreenManager aeManager			= Impl.GetAEManager(aeScreen);

			return CreateAEPlayar(compName,authName,aeManager);
		}
		
		public static AEPlayer CreateAEPlayar(string compName, AEAuthFileSet fileAssets,AEAuthScreenManager aeManager) {
			
			AEPlayer player = CreateAEItem<AEPlayer>(compName,aeManager);
			
			if (player) {
				player.composition = FileManager.LoadComposition(fileAssets,compName);
			}
			
			Impl.SetupToCenterDisp(player, aeManager);
			ReqPlayOnce(player);
			return player;
		}

		public static AEPlayer CreateAEPlayar(string compName, AEAuthFileSet fileAssets,AEScreens aeScreen = AEScreens.User) {

			AEAuthScreenManager aeManager			= Impl.GetAEManager(aeScreen);
			return CreateAEPlayar(compName,fileAssets,aeManager);
		}
		
		public static AEPlayer CreateAEPlayar(DraveBex.FileManage.CompData compData,AEAuthScreenManager aeManager) {

			return CreateAEPlayar(compData.Name,compData.FileSet,aeManager);
		}

		public static AEPlayer CreateAEPlayar(DraveBex.FileManage.CompData compData,AEScreens aeScreen = AEScreens.User) {
			
			AEAuthScreenManager aeManager			= Impl.GetAEManager(aeScreen);
			return CreateAEPlayar(compData,aeManager);
		}

		/// <summary>
		/// A null manager gives null, as CreateAEItem does.
		/// </summary>
		public static AESprite CreateAESprite(string name, AEAuthScreenManager aeManager, int width = 64, int height = 64) {
			
			AESprite sprite = CreateAEItem<AESprite>(name, aeManager);
			if (sprite) {
				sprite.Reset();
				sprite.width		= width;
				sprite.height		= height;
			}
			
			return sprite;
		}

		public static AESprite CreateAESprite(string name, int width = 64, int height = 64, AEScreens aeScreen = AEScreens.User) {
			
			AEAuthScreenManager aeManager			= Impl.GetAEManager(aeScreen);
			return CreateAESprite(name,aeManager,width,height);
		}
		
		public static AESprite CreateAESprite(string in_name, AEAuthScreenManager aeManager,Texture in_texture , Rect in_uv_rect,bool in_is_fit_pixel = false) {
			//テクスチャのピクセルにフィットさせるかで分岐
			if( in_is_fit_pixel ){
				//ピクセル数(切り上げ)
				int x0 =  Mathf.CeilToInt(in_texture.width * in_uv_rect.xMin);
				int y0 =  Mathf.CeilToInt(in_texture.height * in_uv_rect.yMin);
				int x1 =  Mathf.CeilToInt(in_texture.width * in_uv_rect.xMax);
				int y1 =  Mathf.CeilToInt(in_texture.height * in_uv_rect.yMax);
				
				int pixel_width = x1 - x0;
				int pixel_height = y1 - y0;
				// Pixel-fit path: the UV edges are rounded up to whole texels and the sprite takes
				// the texel count. Example: texture width 100, xMin 0.105 and xMax 0.5 give x0 11,
				// x1 50, a 39-pixel width and a left u of 0.11. When both sizes are zero it falls
				// through to the plain path.
				if( 0 != pixel_width || 0 != pixel_height ){
					AESprite sprite = AEItemCreator.CreateAESprite(in_name,aeManager, pixel_width, pixel_height);
					sprite.material = ObjDisp.ObjDispUtil.createTextureMaterial(in_texture, "Custom/Transparent2D");

					float new_u_left = (float)x0 / (float)in_texture.width;
					float new_u_right = (float)x1 / (float)in_texture.width;
					float new_v_top = (float)y1 / (float)in_texture.height;
					float new_v_bottom = (float)y0 / (float)in_texture.height;

					// uv0 and uv1 take the upper v edge, uv2 and uv3 the lower one, left before
					// right in each pair.
					sprite.uv0 = new Vector2(new_u_left, new_v_top);
					sprite.uv1 = new Vector2(new_u_right, new_v_top);
					sprite.uv2 = new Vector2(new_u_left, new_v_bottom);
					sprite.uv3 = new Vector2(new_u_right, new_v_bottom);

					return sprite;
				}
			}
			
			{
				// unity的にはの左上が 0,0 で作る rect用
				AESprite sprite = AEItemCreator.CreateAESprite(in_name,aeManager, Mathf.CeilToInt(in_texture.width * in_uv_rect.width), Mathf.CeilToInt(in_texture.height * in_uv_rect.height));
				// The plain path uses the rect's UVs as given and rounds only the size up, e.g.
				// 100 * 0.395 gives 40.
				sprite.material = ObjDisp.ObjDispUtil.createTextureMaterial(in_texture, "Custom/Transparent2D");
				
				sprite.uv0 = new Vector2(in_uv_rect.xMin, in_uv_rect.yMax);
				sprite.uv1 = new Vector2(in_uv_rect.xMax, in_uv_rect.yMax);
				sprite.uv2 = new Vector2(in_uv_rect.xMin, in_uv_rect.yMin);
				sprite.uv3 = new Vector2(in_uv_rect.xMax, in_uv_rect.yMin);

				return sprite;
			}
		}

		public static void DestroyAEItem(SpriteBase item) {
			// Destroying the GameObject removes the item component along with it.
			Object.Destroy(item.gameObject);
		}
		
		public static void DestroyAEPlayer(AEPlayer player) {
			// Dispose runs first, while the player object still exists.
			player.Dispose();
			DestroyAEItem(player);
		}

		public static void DestroyAESprite(AESprite sprite) {
			DestroyAEItem(sprite);
		}
		
		private static bool ReqPlayOnce(AEPlayer auth) {
			
			if (auth == null) {
				return false;
			}
			
			// Once makes playback stop at the end instead of looping.
			auth.wrapMode	= WrapMode.Once;
			auth.Play();
			return true;
		}
	}
}
