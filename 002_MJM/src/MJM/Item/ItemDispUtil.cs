/*
 * Static helpers for item screens. They copy textures, count pages, load PNG entries from tar
 * archives into textures and sort them into avatar render layers or name-plate images, show one
 * child layer of an AE composition, and build item menu buttons. Static fields hold state shared
 * by every caller: a short multi-push lock that must be ticked with updateMultiPush each frame,
 * one queued warning message driven by updateWarnMessage, a reference-counted NowLoading busy
 * effect, and a single warning dialog. The nested BlackScreen and DispMessage each own one sprite
 * or message box and release it when disposed.
 */
using System.IO;
using UnityEngine;
using AEWidget;
using MJM.Avatar;
using AEU = DraveBex;

namespace MJM.Item
{
	public class ItemDispUtil
	{
		//! 名前プレート用テクスチャの識別子
		public static readonly string TEXNAME_SUFFIX_FOR_NAMEPLATE = "_name";
		
		/*==========================================================================*/
		// テクスチャ複製の便利関数

		public static Texture2D duplicateTexture(Texture2D in_original , string in_name)
		{
			// Returns null for a null source. Otherwise it builds a new texture of the same size
			// and format and copies the pixels through GetPixels and SetPixels, so the source must
			// be CPU-readable.
			if( in_original == null )
			{
				return null;
			}

			// The copy gets mipmaps only if the source has more than one mip level. SetPixels
			// fills level 0, and Apply rebuilds the other levels.
			bool isMipMap = false;
			if( in_original.mipmapCount > 1 )
			{
				isMipMap = true;
			}

			Texture2D copy = new Texture2D( in_original.width , in_original.height , in_original.format , isMipMap );
			copy.name = in_name;
			copy.SetPixels( in_original.GetPixels() );
			copy.anisoLevel = in_original.anisoLevel;
			copy.filterMode = in_original.filterMode;
			copy.mipMapBias = in_original.mipMapBias;
			copy.wrapMode = in_original.wrapMode;
			// Apply uploads the pixels to the GPU. Without it the copy would draw with its initial
			// contents instead of the copied pixels.
			copy.Apply();
			return copy;
		}

		/*==========================================================================*/
		// ページャ関連

		/*
		 * @brief 最大ページ数の計算
		 */
		public static int calcMaxPageNumber( int in_nb_total_contents , int in_nb_contents_at_page )
		{
			// Rounds up. 25 contents at 10 per page gives 2 with a remainder of 5, so the result
			// is 3. Zero contents gives 0, which the Max below raises to 1.
			int result = in_nb_total_contents / in_nb_contents_at_page;
			if( in_nb_total_contents % in_nb_contents_at_page > 0 )
			{
				result += 1;
			}
			// 背景などで、ブラインド要素のためにページを増やす場合もあるので、
			// 最低でもページは１は持つようにする
			result = Mathf.Max( 1 , result );
			return result;
		}

		/// アイテムカテゴリの総数を取得
		public static int getNumOfItemCategory()
		{
			// Counts every declared member of ItemCategory, so members that share a value are each
			// counted.
			return System.Enum.GetValues( typeof( ItemCategory ) ).Length;
		}

		/*==========================================================================*/
		// アイテム用テクスチャ群系の便利関数

		/*
		 * @brief テクスチャ群作成便利関数
		 */
		public static Texture2D[] createTexturesFromTarFile( Prj.Tar.TarFile in_tar_file )
		{
			// A null archive yields an empty array, not null. Only entries whose name contains
			// ".png" anywhere are turned into textures, in archive order.
			System.Collections.Generic.List< Texture2D > result = new System.Collections.Generic.List< Texture2D >();
			
			if( in_tar_file != null )
			{
				foreach( Prj.Tar.TarEntry entry in in_tar_file.Entries )
				{
					if( ! entry.Name.Contains( ".png" ) )
					{
						continue;
					}
					// The 8x8 size is a placeholder: LoadImage replaces the size and format with
					// those of the decoded PNG. The entry name, extension included, becomes the
					// texture name, which the name-plate check and the priority parsing below rely
					// on.
					Texture2D tex = new Texture2D( 8 , 8 , TextureFormat.ARGB32 , false );
					tex.LoadImage( entry.Content );
					tex.name = entry.Name;
					tex.wrapMode = TextureWrapMode.Clamp;
					result.Add( tex );
				}
			}

			return result.ToArray();
		}
	
		/*
		 * @brief キャラクタテクスチャをtarから読みこむ
		 */
		public static Texture2D[] loadCharaTexture( CharacterType in_chara_type )
		{
			// The tar archive is looked up under Resources by loadTarTexture. The number comes
			// from the character type.
			string path = "Texture/CHARA/NAKED/CHARA_" + CharaUtil.GetCharaSequentialID_String( in_chara_type ) + ".tar";

			return loadTarTexture( path );
		}

		/*
		 * @brief ダミーキャラクタを読み込む
		 */
		public static Texture2D[] loadDummyCharaTexture( CharacterType in_chara_type )
		{
			// Same as loadCharaTexture, but the archive is read from the DUMMY folder.
			string path = "Texture/CHARA/DUMMY/CHARA_" + CharaUtil.GetCharaSequentialID_String( in_chara_type ) + ".tar";

			return loadTarTexture( path );
		}

		/*
		 * カテゴリがトップス系か？
		 */
		public static bool isTops( ItemCategory in_category )
		{
			// Only Inner and Outer count as tops.
			if( in_category == ItemCategory.Inner )
			{
				return true;
			}
			if( in_category == ItemCategory.Outer )
			{
				return true;
			}
			
			return false;
		}

		//! ItemHeaderから、アバタ用のトップスデータが取れるか
		public static TopsTypes getTopsTypes( ItemHeader in_header )
		{
			// Outerで、Innerも装備可能なアイテムはOuter
			if( ( in_header.Category == ItemCategory.Outer ) && ( in_header.CanEquipWith( ItemCategory.Inner ) ) )
			{
				// The order of checks matters. An Outer that can also be worn with an Inner is
				// treated as OUTER, and the mirror case as INNER, before the generic tops check
				// below.
				return TopsTypes.OUTER;
			}

			// Innerで、Outerも装備可能なアイテムはInner
			if( ( in_header.Category == ItemCategory.Inner ) && ( in_header.CanEquipWith( ItemCategory.Outer ) ) )
			{
				return TopsTypes.INNER;
			}

			// それ以外で、OuterまたはInnerは、どちらか判別できないので、TOPS処理として行う
			if( ( in_header.Category == ItemCategory.Outer ) || ( in_header.Category == ItemCategory.Inner ) )
			{
				// Reached by an Outer or Inner item that cannot be combined with the other
				// category.
				return TopsTypes.TOPS;
			}

			// Every category other than Outer and Inner.
			return TopsTypes.NONE;
		}

		/*
		 * テクスチャ配列をアバタのレンダラレイヤに変換し、追加をする
		 */
		public static void addTexturesToAvatarRenderLayer( System.Collections.Generic.List< AvatarRendererLayer > in_dst , Texture2D[] in_textures )
		{
			// Priority comes from the third token of the texture name split on '_' and '.'. For
			// example, "A_B_12.png" splits into A, B, 12 and png, giving priority 12. A
			// non-numeric third token gives priority 0.
			char[] seps = { '_' , '.' };
			foreach( Texture2D tex in in_textures ) 
			{
				if( tex == null )
				{
					continue;
				}

				// 名前プレート用だったらスキップ
				if( ! isTextureNameForAvatar( tex.name ) )
				{
					continue;
				}

				string[] words = tex.name.Split( seps );
				int priority;
				if( ! int.TryParse( words[2], out priority ) )
				{
					priority = 0;
				}
				// Each texture that is kept becomes one layer with zero for the first two
				// constructor arguments and the parsed priority.
				in_dst.Add( new AvatarRendererLayer( 0.0f , 0.0f , priority , tex ) );
			}
		}
		// 背景用テクスチャをアバタのレンダラレイヤに変換し、追加をする
		public static void addBGTexturesToAvatarRenderLayer( System.Collections.Generic.List< AvatarRendererLayer > in_dst , Texture2D[] in_textures )
		{
			// Background layers start at priority -100 and count upward: the first kept texture
			// gets -100, the next -99, and so on.
			addPriorityTexturesToAvatarRenderLayer( in_dst , in_textures , -100 );
		}
		// 表面用テクスチャをアバタのレンダラレイヤに変換し、追加をする
		public static void addSurfaceTexturesToAvatarRenderLayer( System.Collections.Generic.List< AvatarRendererLayer > in_dst , Texture2D[] in_textures )
		{
			// Surface layers start at priority 100 and count upward.
			addPriorityTexturesToAvatarRenderLayer( in_dst , in_textures , 100 );
		}
		/// <summary>
		/// Textures that are null or name-plate images are skipped and do not take up a priority
		/// number. Three kept textures at base 100 get 100, 101 and 102, in array order.
		/// </summary>
		private static void addPriorityTexturesToAvatarRenderLayer( System.Collections.Generic.List< AvatarRendererLayer > in_dst , Texture2D[] in_textures , int in_priority )
		{
			int add_priority = in_priority;
			foreach( Texture2D tex in in_textures ) 
			{
				if( tex == null )
				{
					continue;
				}

				// 名前プレート用だったらスキップ
				if( ! isTextureNameForAvatar( tex.name ) )
				{
					continue;
				}

				in_dst.Add( new AvatarRendererLayer( 0.0f , 0.0f , add_priority , tex ) );
				add_priority += 1;
			}
		}

		/*
		 * テクスチャが名前プレートに関するものかどうか
		 */
		public static bool isTextureNameForAvatar( string in_name )
		{
			// Any texture name that is not a name-plate name counts as an avatar texture.
			return ( ! isTextureNameForNamePlate( in_name ) );
		}
		public static bool isTextureNameForNamePlate( string in_name )
		{
			// 拡張子削除
			string bareName = Path.GetFileNameWithoutExtension( in_name );
			// 名前プレート識別子がついているかどうか
			return bareName.EndsWith( TEXNAME_SUFFIX_FOR_NAMEPLATE );
		}
	
		/*
		 *  アバタ用テクスチャを配列から選択する
		 */
		public static Texture2D getItemTextureForAvatar( Texture2D[] in_textures )
		{
			if( in_textures == null )
			{
				return null;
			}
			
			// Returns the first matching texture in array order and ignores any later match.
			foreach( Texture2D tex in in_textures ) 
			{
				if( isTextureNameForAvatar( tex.name ) )
				{
					return tex;
				}
			}

			return null;
		}

		/*
		 *  名前プレート用テクスチャを配列から選択する
		 */
		public static Texture2D getItemTextureForNamePlate( Texture2D[] in_textures )
		{
			if( in_textures == null )
			{
				return null;
			}
			
			foreach( Texture2D tex in in_textures ) 
			{
				// Like getItemTextureForAvatar, but the first name-plate texture wins.
				if( isTextureNameForNamePlate( tex.name ) )
				{
					return tex;
				}
			}

			return null;
		}
		/*==========================================================================*/
		// AEアイテム系の便利機能

		/*
		 * @brief AEアイテムの表示差し替え
		 */
		public static void selectSingleChildLayer( AE.IComposition in_base_composition , string in_parent_layer_name , string in_child_select_layer_name )
		{
			// Does nothing if the parent layer is not found. Otherwise every child of the parent's
			// source composition is shown only if its name equals the selected name, so an unknown
			// name hides all children.
			AE.ILayer parent_layer = in_base_composition.FindLayerByName( in_parent_layer_name );
			if( parent_layer == null )
			{
				return;
			}

			AE.IComposition childs = parent_layer.sourceItem as AE.IComposition;
			for( int i = 0; i < childs.layerCount; ++i )
			{
				AE.ILayer layer = childs.GetLayer( i );
				if( layer == null )
				{
					continue;
				}
				if( layer.name == in_child_select_layer_name )
				{
					layer.videoActive = true;
					layer.audioActive = true;
				}
				else
				{
					layer.videoActive = false;
					layer.audioActive = false;
				}
			}
		}

		/*==========================================================================*/
		// 個数表示ボタン

		/*
		 * @brief 個数ボタン表示変更
		 * @param in_capacity = 0 で個数表示消去
		 */
		public static void setCapacityToMyItemButton( LoopPushMarkerButton in_button , int in_uset_count , int in_capacity )
		{
			if( in_button == null )
			{
				return;
			}

			AE.IComposition composition = in_button.Composition;
			AE.ILayer message_body_layer
				= composition.FindLayerByName( "MESSAGE" );
			if( message_body_layer == null )
			{
				return;
			}

			// A capacity of 0 hides the whole MESSAGE layer. Any other value shows the layer.
			if( in_capacity == 0 )
			{
				message_body_layer.videoActive = false;
				message_body_layer.audioActive = false;
			}
			else
			{
				message_body_layer.videoActive = true;
				message_body_layer.audioActive = true;
				AEWidget.Footage.FontFootage text =
					in_button.FindTextLayer( "LABEL__TEXT" );
				if( text != null )
				{
					// For example, 3 used out of 10 shows "3/10". If the text layer is missing,
					// the layer stays visible but its text is left unchanged.
					text.Text = string.Format( "{0}/{1}" , in_uset_count , in_capacity );
				}
			}
		}

		/*==========================================================================*/
		// その他、補助条

		/*
		 * @brief アイテム実機メニューボタンの作成
		 * @precondition エラー処理あり
		 */
		public static LoopPushMarkerButton createItemMenuButton( AEAuthFileSet in_file_set , string in_button_compo_name , string in_active_icon_layer , int in_priority , DraveBex.AEScreens in_ae_screen )
		{
			// After building the button, only the child of the ICON layer named by
			// in_active_icon_layer is shown, and the count display is hidden by passing capacity
			// 0.
			LoopPushMarkerButton result
				= new LoopPushMarkerButton( in_file_set , in_button_compo_name , in_priority , DraveBex.AEFunctions.GetAEManager( in_ae_screen ) );

			if( result == null )
			{
				return null;
			}

			// 差し替え
			selectSingleChildLayer( result.Composition , "ICON" , in_active_icon_layer );

			// 個数表示ボタン表示消去
			setCapacityToMyItemButton( result , 0 , 0 );

			return result;

		}

		/*
		 * @brief アイテム実機メニューボタンの作成_数字版
		 * @precondition エラー処理あり
		 */
		public static LoopPushMarkerButton createItemMenuButton_WithNumber(
			AEAuthFileSet in_file_set , string in_button_compo_name , uint in_number , int in_priority , DraveBex.AEScreens in_ae_screen )
		{
			LoopPushMarkerButton result
				= new LoopPushMarkerButton( in_file_set , in_button_compo_name , in_priority , DraveBex.AEFunctions.GetAEManager( in_ae_screen ) );

			if( result == null )
			{
				return null;
			}

			// 差し替え
			uint ones = in_number % 10;
			// Only the last two decimal digits are shown. 123 gives ones 3 and tens 2, selecting
			// the child layers named "3" under NUM__0 and "2" under NUM__00; the hundreds digit is
			// dropped.
			uint tens = in_number / 10 % 10;
			selectSingleChildLayer( result.Composition , "NUM__0" , ones.ToString() );
			selectSingleChildLayer( result.Composition , "NUM__00" , tens.ToString() );
			
			// 個数表示ボタン表示消去
			setCapacityToMyItemButton( result , 0 , 0 );

			return result;
		}

		/*
		 * @brief アイテム表示インスタンスを別の画面に持っていきたいときに使う
		 * @details AEManger系が未定義なので、inspectorから設定すると死ぬことがあるので注意
		 */
		public static void changeDispScreen( AEU.SpriteBase in_aeitem , DraveBex.AEScreens in_connect_screen )
		{
			if( in_aeitem == null )
			{
				return;
			}
			GameObject go = in_aeitem.gameObject;
			// Setting transform.parent keeps the world position, which changes localPosition. The
			// saved value is written back at the end so the item keeps its offset inside the new
			// parent.
			Vector3 localPosition = go.transform.localPosition;

			// AEManager 接続
			global::AEAuthScreenManager manager = DraveBex.AEFunctions.GetAEManager( in_connect_screen );
			go.transform.parent = manager.transform;
			// The sprite's manager field is switched too, so the sprite and its transform parent
			// point to the same screen manager.
			in_aeitem.manager = manager;

			// レイヤ情報設定
			int ui_layer = DraveBex.AEFunctions.GetLayerIdForAEScreens( in_connect_screen );
			// Only this GameObject's layer is changed to the screen's layer id; children keep
			// their own layers.
			go.layer = ui_layer;
		
			// position はリセットされているので、再設定
			go.transform.localPosition = localPosition;
		}

		/*
		 * @brief 空のアイテムロケーションを作る
		 */
		public static ItemLocation createEmptyItemLocation()
		{
			// An empty location: zero numeric fields, type None and empty strings.
			return new ItemLocation( 0 , ItemLocationType.None , 0 , 0 , string.Empty , string.Empty );
		}

		/*
		 * @brief 空の装備アイテムロケーションを作る（現在のメニューから見た表示用）
		 */
		public static Menu.Item.MyItemLocation createEmptyMyItemLocation( Menu.Item.LocationInMenu in_loc_in_menu = Menu.Item.LocationInMenu.NONE )
		{
			// Wraps an empty location with the given menu position, which defaults to NONE.
			return new Menu.Item.MyItemLocation( in_loc_in_menu , createEmptyItemLocation() );
		}

		//! アイテムロケーションの名前定義
		public static string getItemLocationStringJP( Menu.Item.LocationInMenu in_loc_in_menu , uint in_id )
		{
			// Japanese label for a menu location. Only GARAGE uses in_id, appending it as digits;
			// for example, id 2 gives the storage label followed by "2". Unknown locations give a
			// full-width dash.
			string result = "";
			switch( in_loc_in_menu )
			{
			case Menu.Item.LocationInMenu.CLOSET:		result = "クローゼット";		break;
			case Menu.Item.LocationInMenu.CARD_BINDER:	result = "カードバインダー";	break;
			case Menu.Item.LocationInMenu.GARAGE:		result = "倉庫";	result += in_id.ToString();		break;
			case Menu.Item.LocationInMenu.TEMPORARY:	result = "一時預り所";			break;
			case Menu.Item.LocationInMenu.MEDAL:		result = "メダル";				break;
			case Menu.Item.LocationInMenu.TICKET:		result = "チケット";			break;
			case Menu.Item.LocationInMenu.HISTORY:		result = "履歴";				break;
			case Menu.Item.LocationInMenu.MEDAL_EXCHANGE:	result = "メダル交換所";		break;
			case Menu.Item.LocationInMenu.SHOP:				result = "ショップ";			break;
			case Menu.Item.LocationInMenu.CHARA_SELECTOR:	result = "キャラクター";		break;
			case Menu.Item.LocationInMenu.VOICE_SELECTOR:	result = "ボイス";				break;
			case Menu.Item.LocationInMenu.BGM_SELECTOR:		result = "BGM";					break;
			case Menu.Item.LocationInMenu.PAI_COLOR_EXCHANGE:	result = "牌カラー交換所";	break;
			case Menu.Item.LocationInMenu.AGARI_EFFECT_EXCHANGE:	result = "アガリ演出交換所";	break;
			default:						result = "－";					break;
			}
			return result;
		}

		/// <summary>
		/// With is_mode_tops true, Outer and Inner share one tops label; with false they get
		/// separate labels.
		/// </summary>
		public static string getCategoryStringJP( ItemCategory in_category , bool is_mode_tops = true )
		{
			string result;
			switch( in_category )
			{
			case ItemCategory.Head:		result = "頭";				break;
			case ItemCategory.Acce:		result = "アクセサリー";	break;
			case ItemCategory.Face:		result = "顔";				break;
			case ItemCategory.Deco:		result = "装飾";			break;
			case ItemCategory.Outer:	result = is_mode_tops ? "トップス" : "アウター";			break;
			case ItemCategory.Inner:	result = is_mode_tops ? "トップス" : "インナー";			break;
			case ItemCategory.Waku:		result = "枠";				break;
			case ItemCategory.BG:		result = "背景";			break;
			case ItemCategory.Surface:	result = "表面";			break;
			case ItemCategory.Character:result = "キャラクター";	break;
			case ItemCategory.Voice:	result = "ボイス";	break;
			case ItemCategory.BGM:		result = "BGM";	break;
			case ItemCategory.PaiColor:	result = "牌カラー";	break;
			default:					result = "－";				break;
			}
		
			return result;
		}

		/// <summary>
		/// ASCII names with the same tops merging as getCategoryStringJP. Unknown categories give
		/// an ASCII hyphen, not the full-width dash used there.
		/// </summary>
		public static string getCategoryAuthName( ItemCategory in_category , bool is_mode_tops = true )
		{
			string result;

			switch( in_category )
			{
			case ItemCategory.Head:		result = "HEAD";		break;
			case ItemCategory.Acce:		result = "ACCE";		break;
			case ItemCategory.Face:		result = "FACE";		break;
			case ItemCategory.Deco:		result = "DECO";		break;
			case ItemCategory.Outer:	result = is_mode_tops ? "TOPS" : "OUTER";		break;
			case ItemCategory.Inner:	result = is_mode_tops ? "TOPS" : "INNER";		break;
			case ItemCategory.Waku:		result = "WAKU";		break;
			case ItemCategory.BG:		result = "BG";			break;
			case ItemCategory.Surface:	result = "SURFACE";		break;
			case ItemCategory.Character:result = "CHARA";		break;
			case ItemCategory.Voice:	result = "VOICE";		break;
			case ItemCategory.BGM :		result = "BGM";			break;
			case ItemCategory.PaiColor:	result = "PAI_COLOR";	break;
			default:					result = "-";			break;
			}

			return result;
		}

		/*==========================================================================*/
		// ボタン押下抑止・ウォーニングメッセージの検証

		/* @briefボタン多重押し確認の初期化 */
		public static void initLockMultiPush()
		{
			// Clears the lock without touching the timer. lockMultiPush sets both.
			m_is_buttons_locked = false;
		}
		/* @briefボタン多重押し禁止ロック開始 */
		public static void lockMultiPush()
		{
			// 単タッチ禁止ロック処理に入る
			m_is_buttons_locked = true;
			// The lock lasts 0.1 seconds, measured by updateMultiPush.
			m_lock_timer = 0.1f;
		}
		/* @briefボタン多重押しタイマー更新 */
		public static void updateMultiPush()
		{
			// Must be called once per frame. The check comes before the decrement, so the lock
			// clears one frame after the timer reaches zero. With 0.05-second frames, the timer
			// goes 0.1, 0.05, 0, and the lock is released on the third update.
			if( m_is_buttons_locked )
			{
				//単タッチ禁止ロック処理
				//ボタンロック解除
				if( m_lock_timer <= (float)0.0 )
				{
					m_is_buttons_locked = false;
				}
				m_lock_timer = Mathf.Max( 0 , m_lock_timer - Time.deltaTime );
			}
		}
		/* @briefボタン多重押し禁止確認 */
		public static bool isMultiPushLocked()
		{
			return m_is_buttons_locked;
		}
		/* @breif 単タッチボタンタッチ処理宣言 */
        public static bool OnPushSingleTouchButton()
		{
            // Test-and-set: the first call returns true and starts the lock. Later calls return
            // false until updateMultiPush releases it.
            if( isMultiPushLocked() )
            {
                return false;
            }
            lockMultiPush();
			return true;
		}

		/*==========================================================================*/
		//! 警告メッセージ挿入準備
		public static void initWarnMessage()
		{
			// Drops both references. disposeWarnMessage is the path that also disposes a message
			// already shown.
			m_warn_message = null;
			m_warn_message_args = null;
		}
		//! 警告メッセージ挿入申請
		public static void requestWarnMessage( string in_text , float in_time = 2.0f )
		{
			// Only the newest request is kept; a pending request not yet shown is replaced.
			m_warn_message_args = new DispMessageArgs( in_text , in_time );
		}
		//! 警告メッセージ更新
		public static void updateWarnMessage()
		{
			// A pending request becomes a visible message only when none is showing, so it waits
			// until the current message expires.
			if( m_warn_message == null && m_warn_message_args != null )
			{
				m_warn_message = new DispMessage( m_warn_message_args.Text , m_warn_message_args.DispTime );
				m_warn_message_args = null;
			}
			if( m_warn_message != null )
			{
				m_warn_message.Update();
				// DispMessage disposes itself when its time runs out. Clearing the slot here lets
				// the next pending request start on the following call.
				if( m_warn_message.isDisposed() )
				{
					m_warn_message = null;
				}
			}
		}
		//! 警告メッセージ破棄
		public static void disposeWarnMessage()
		{
			if( m_warn_message != null )
			{
				m_warn_message.Dispose();
				m_warn_message = null;
			}
			// The pending request is dropped as well, so nothing appears on a later update.
			m_warn_message_args = null;
		}


		/*==========================================================================*/
		// テクスチャ群読みこみ用のローレベル関数

		/*
		 * @brief テクスチャ群構築便利関数
		 */
		private static Texture2D[] loadTarTexture( string in_asset_name )
		{
			// The tar archive is stored as a TextAsset, and its raw bytes are parsed. A tar that
			// does not parse yields an empty array.
			TextAsset res = Resources.Load( in_asset_name ) as TextAsset;

			Prj.Tar.TarFile tar = Prj.Tar.TarFile.Read( res.bytes );

			if( tar == null )
			{
				Texture2D[] none = new Texture2D[ 0 ];
				return none;
			}

			// テクスチャの生成
			return createTexturesFromTarFile( tar );
		}

		/*==========================================================================*/
		// BusyAuthアイテムについて
		// 全体でBusyAuthが１つでいいケースがあるので、管理方法を定義している

		//! 前段読みこみ(NowLoading)のリクエスト：使用時に一回だけ使用すればいいように、全てリセットして、追加でリクエストする
		public static void requestNowLoadingEffect()
		{
			// Resets any existing effect, then adds one, leaving exactly one live effect with a
			// count of 1.
			endNowLoadingEffect();
			addNowLoadingEffect();
		}
		//! 前段読みこみ終了
		public static void endNowLoadingEffect()
		{
			// The count is set to 0 before decrementing, so the decrement reaches -1, the effect
			// is disposed and the count returns to 0, however many adds came before.
			m_now_loading_refcnt = 0;
			decNowLoadingEffect();
		}
		//! 引数のカウント数だけ、NowLoading(liquid moon)の読み込み表示数を増やす
		public static void addNowLoadingEffect( int in_cnt = 1 )
		{
			// The effect is created lazily on the first add, and the count starts from zero each
			// time it is created.
			if( m_now_loading_effect == null )
			{
				m_now_loading_effect = new MJM.SystemUI.BusyAuth( "MyItemInfo" );
				m_now_loading_refcnt = 0;
			}
			m_now_loading_refcnt += in_cnt;
		}
		//! 引数のカウント数だけ、NowLoading(liquid moon)の読み込み表示数を減らす
		public static void decNowLoadingEffect( int in_cnt = 1 )
		{
			if( m_now_loading_effect != null )
			{
				// Example: add(2) then dec() leaves 1 and the effect stays. Another dec() reaches
				// 0 and disposes it. A call with no effect does nothing.
				m_now_loading_refcnt -= in_cnt;
				if( m_now_loading_refcnt <= 0 )
				{
					m_now_loading_effect.Dispose();
					m_now_loading_effect = null;
					m_now_loading_refcnt = 0;
				}
			}
		}

		/*==========================================================================*/
		//! ネット通信ができない時に出す警告ダイアログを表示する
		public static void requestWarnDialog( string in_message )
		{
			// Only one dialog exists at a time; a previous one is disposed first. Pressing the Yes
			// button disposes the dialog through the once-only listener.
			disposeWarnDialog();
			m_dialog = new Menu.MessageDialog_IgnoreBackKey( in_message , MJM.SystemUI.MessageDialog.ButtonType.Yes );
			m_dialog.OnPush.AddOnceEventListener(
				delegate( MJM.SystemUI.MessageDialog.ButtonType btn ){
					disposeWarnDialog();
				}
			);
		}
		//! 削除
		public static void disposeWarnDialog()
		{
			if( m_dialog != null )
			{
				m_dialog.Dispose();
				m_dialog = null;
			}
		}

		/*==========================================================================*/
		//! ブラックスクリーン：画面再構築時よく画面をブラックアウトさせているので、それ用に作った
		public class BlackScreen
		{
			/*==========================================================================*/
			//! コンストラクタ
			public BlackScreen( Color in_color , DraveBex.AEScreens in_screen , int in_priority ) 
			{
				create( in_color , in_screen , in_priority );
			}

			/*==========================================================================*/
			//! 生成
			private void create( Color in_color , DraveBex.AEScreens in_screen , int in_priority )
			{
				// Tears down any existing sprite before making a new one, so a BlackScreen owns at
				// most one sprite.
				if( m_screen != null )
				{
					OnDispose();
				}
				
				// The sprite is sized to the screen dimensions at creation time and anchored at
				// its center.
				m_screen = DraveBex.AEItemCreator.CreateAESprite( "BLACK_SCREEN" , Screen.width , Screen.height , in_screen );
				m_screen.priority = in_priority;
				DraveBex.AEFunctions.SetAnchorPoint( m_screen.gameObject , AEU.LayoutPivot.MiddleCenter );
				m_screen.color = in_color;
			}

			/*==========================================================================*/
			//! 削除
			public void OnDispose()
			{
				if( m_screen == null )
				{
					return;
				}

				// Destroys the sprite's GameObject. Later color changes and updates become no-ops
				// because m_screen is null.
				UnityEngine.Object.Destroy( m_screen.gameObject );
				m_screen = null;
			}
	
			/*==========================================================================*/
			//! 色変更
			public void changeColor( Color in_color )
			{
				// A zero duration applies the color at once.
				reqFadeColor( in_color , 0.0f );
			}
			//! 色変更・フェード
			public void reqFadeColor( Color in_color , float in_time )
			{
				if( m_screen == null )
				{
					return;
				}
				// A non-positive time sets the color immediately and cancels any fade in progress
				// by zeroing m_fade_end.
				if( in_time <= 0.0f )
				{
					m_screen.color = in_color;
					m_fade_timer = 0.0f;
					m_fade_end = 0.0f;
				}
				else
				{
					// The fade starts from the sprite's current color, so a new fade begun
					// mid-fade continues smoothly from the current color.
					m_start_color = m_screen.color;
					m_end_color = in_color;
					m_fade_timer = 0.0f;
					m_fade_end = in_time;
				}
			}

			/*==========================================================================*/
			//! 計算
			public void OnUpdate()
			{
				//! Fade Update
				if( m_screen != null && m_fade_end > 0.0f )
				{
					// Must be called each frame. For a 0.5-second fade, after 0.25 seconds the
					// ratio is 0.5 and each RGBA channel is halfway between the start and end
					// colors.
					m_fade_timer += Time.deltaTime;
					float ratio = Mathf.Clamp01( m_fade_timer / m_fade_end );
					Color setColor = Color.clear;
					setColor.r = Mathf.Lerp( m_start_color.r , m_end_color.r , ratio );
					setColor.g = Mathf.Lerp( m_start_color.g , m_end_color.g , ratio );
					setColor.b = Mathf.Lerp( m_start_color.b , m_end_color.b , ratio );
					setColor.a = Mathf.Lerp( m_start_color.a , m_end_color.a , ratio );
					m_screen.color = setColor;

					// At ratio 1 the end color has just been set. Resetting m_fade_end to 0 stops
					// further fade updates.
					if( ratio >= 1.0f )
					{
						m_start_color = Color.clear;
						m_end_color = Color.clear;
						m_fade_timer = 0.0f;
						m_fade_end = 0.0f;
					}
				}
			}

			/*==========================================================================*/
			//! アクセサ
			public Color color
			{
				set{ if( m_screen != null ){ m_screen.color = value; } }
				// Reads give Color.clear and writes are ignored once the sprite has been disposed.
				get{ if( m_screen != null ){ return m_screen.color; } return Color.clear; }
			}


			/*==========================================================================*/
			//! メンバー変数
			private DraveBex.AESprite m_screen;
			private Color			m_start_color;
			private Color			m_end_color;
			private float			m_fade_timer;
			private float			m_fade_end;
		}


		//! 一時メッセージを表示するための専用クラス：インベントリ出力や使用を促未完了のメッセージに変わって表示する
		public class DispMessage : System.IDisposable
		{
			public DispMessage( string in_text , float in_time )
			{
				// The box is attached to the System screen's manager and pinned to the middle of
				// the safe-area layout.
				m_box = new AEWidget.MessageBox( in_text , 32 , null , DraveBex.AEFunctions.GetAEManager( DraveBex.AEScreens.System ) );
				if( m_box != null )
				{
					m_timer = in_time;
					DraveBex.AEFunctions.ConnectToLayoutPivot( m_box.gameObject , DraveBex.AEScreens.System , DraveBex.LayoutBase.MIDDLE_CENTER , DraveBex.LayoutMode.SAFE_AREA );
				}
			}

			//! アクセサ
			public Transform transform{ get{ return m_box.transform; } }
			public AEWidget.MessageBox Box{ get{ return m_box; } }

			//! 計算
			public void Update()
			{
				if( m_box != null )
				{
					// Counts down by frame time. When it reaches zero the box disposes itself, and
					// the owner detects this through isDisposed.
					m_timer -= Time.deltaTime;
					if( m_timer <= 0.0f )
					{
						Dispose();
					}
				}
			}
			//! 破棄判定
			public bool isDisposed()
			{
				// A message is disposed exactly when its box has been released.
				if( m_box == null )
				{
					return true;
				}
				return false;
			}

			
			//! 破棄
			public void Dispose()
			{
				if( m_box != null )
				{
					m_box.Dispose();
					m_box = null;
				}
				// Safe to call more than once; after the first call it only zeroes the timer.
				m_timer = 0.0f;
			}
			
			//! メンバー変数
			private AEWidget.MessageBox m_box;
			private float m_timer;
		}
	
		/// <summary>
		/// Holds the text and display time of a requested warning until updateWarnMessage turns it
		/// into a DispMessage.
		/// </summary>
		private class DispMessageArgs
		{
			public DispMessageArgs( string in_text , float in_disp_time )
			{
				m_text = in_text;
				m_disp_time = in_disp_time;
			}
			public string Text { get{ return m_text; } }
			public float DispTime { get{ return m_disp_time; } }

			private string m_text;
			private float m_disp_time;
		}

		/*==========================================================================*/
		//! メンバー変数
		
		//! 多重ボタン押下防止
		private static bool		m_is_buttons_locked;				//!< まだロック状態かどうか
		/// <summary>
		/// Seconds left before the multi-push lock may clear. It is counted down by
		/// updateMultiPush.
		/// </summary>
		private static float	m_lock_timer;						//!< ロック時間（多重要求）
		//! ワーニングダイアログによるゲーム本編への影響防止
		private static DispMessage		m_warn_message;					//!< 警告メッセージ
		private static DispMessageArgs	m_warn_message_args;			//!< 警告メッセージの要求受付

		//! busyAuth
		private static MJM.SystemUI.BusyAuth	m_now_loading_effect;			//!< 前段読みのためのNowLoading演出
		/// <summary>
		/// Number of outstanding NowLoading requests. The effect is disposed when this falls to
		/// zero or below.
		/// </summary>
		private static int						m_now_loading_refcnt;			//!< 前段読みのためのNowLoading演出

		//! ダイアログ
		private static MJM.SystemUI.MessageDialog m_dialog;

	}

}
