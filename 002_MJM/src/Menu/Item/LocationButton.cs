/*
 * Describes one menu button for an item location or a shop and builds its widget on demand.
 * ButtonData keeps the location, a garage or shop number, a use count and a capacity, plus the
 * file set, priority and screen needed to build the widget. createButton picks the widget template
 * from the location's LocInMenu, and createButtonInClass caches the result so it is built once.
 * For web shops it also starts an asynchronous icon load whose callback draws onto the button's
 * ICON__POS layer if the button still exists. MyItemLocation and ShopLocation are the two
 * ILocation kinds shown, pairing a menu kind with stored-location data or shop data.
 */
using UnityEngine;
using MJM.Item;

namespace Menu.Item
{
	public partial class LocationButtons
	{
		//	===========================
		/// <summary>
		/// ボタン表示情報
		/// </summary>
		public class ButtonData : System.IDisposable
		{
			/// <summary>
			/// Cached widget; createButtonInClass fills it and disposeButtonInClass clears it.
			/// </summary>
			AEWidget.LoopPushMarkerButton m_button = null;

			public ILocation m_location_interface = null;
			/// <summary>
			/// Holds the garage number (counted from 1 among garages) for garage buttons and the
			/// shop ID for shop buttons; createButton reads it only in the garage case.
			/// </summary>
			public uint m_garage_id = 0;
			public int m_use_count = 0;
			public int m_capacity = 0;

			private AEAuthFileSet m_ae_file_set = null;
			private int m_priority = 0;
			private DraveBex.AEScreens m_ae_screen;
 
 			/// <summary>
 			/// Set only by the WEB_SHOP branch of createButton; this object releases it on dispose.
 			/// </summary>
 			public AsyncTexture.IAsyncTexture m_icon_texture = null;
			//	===========================
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public ButtonData(ILocation in_location_interface, uint in_garage_id, int in_use_count, int in_capacity, AEAuthFileSet in_ae_file_set, int in_priority, DraveBex.AEScreens in_ae_screen)
			{
				m_button = null;

				m_location_interface = in_location_interface;
				m_garage_id = in_garage_id;
				m_use_count = in_use_count;
				m_capacity = in_capacity;

				m_ae_file_set = in_ae_file_set;
				m_priority = in_priority;
				m_ae_screen = in_ae_screen;

				this.m_icon_texture = null;
			}


			//	===========================
			/// <summary>
			/// 内部保持アイテムボタンの作成
			/// </summary>
			public void createButtonInClass()
			{
				// Returning early makes repeated calls keep one widget instead of building
				// another.
				if (m_button != null)
				{
					return;
				}
				m_button = createButton();
			}
			//	===========================
			/// <summary>
			/// 内部保持アイテムボタンの取得
			/// </summary>
			public AEWidget.LoopPushMarkerButton getButtonInClass()
			{
				return m_button;
			}
			//	===========================
			/// <summary>
			/// 内部保持アイテムボタンの破棄
			/// </summary>
			public void disposeButtonInClass()
			{
				// The icon texture is released even when m_button is null, because createButton
				// can be called directly and create the texture without filling m_button.
				if( m_icon_texture != null )
				{
					this.m_icon_texture.Dispose();
					this.m_icon_texture = null;
				}
				
				if (m_button == null)
				{
					return;
				}
				m_button.Dispose();
				m_button = null;
			}

			//	===========================
			/// <summary>
			/// IDisposableインターフェース準拠
			/// </summary>
			public void Dispose()
			{
                disposeButtonInClass();
			}

			//	===========================
			/// <summary>
			/// アイテムボタンの作成
			/// </summary>
			public AEWidget.LoopPushMarkerButton createButton()
			{
				AEWidget.LoopPushMarkerButton button = null;
				// Every branch builds from the same file set, priority and screen; LocInMenu
				// values with no case here, such as NONE and SHOP, leave button null.
				switch (m_location_interface.LocInMenu)
				{
					//	---------------------------
					// クローゼット
				case LocationInMenu.CLOSET:
					button = ItemDispUtil.createItemMenuButton(m_ae_file_set, "MYITEM_BUTTON", "CLOSET", m_priority, m_ae_screen);
					// Closet, card binder and garage buttons show the use count against the
					// capacity; the other kinds show no count.
					ItemDispUtil.setCapacityToMyItemButton(button, m_use_count, m_capacity);
					break;

					//	---------------------------
					// カードバインダー
				case LocationInMenu.CARD_BINDER:
					button = ItemDispUtil.createItemMenuButton(m_ae_file_set, "MYITEM_BUTTON", "CARDBINDER", m_priority, m_ae_screen);
					ItemDispUtil.setCapacityToMyItemButton(button, m_use_count, m_capacity);
					break;

					//	---------------------------
					// 引換所
				case LocationInMenu.TEMPORARY:
					button = ItemDispUtil.createItemMenuButton(m_ae_file_set, "MYITEM_BUTTON", "TEMPORARY", m_priority, m_ae_screen);
					break;

					//	---------------------------
					// 車庫
				case LocationInMenu.GARAGE:
					// Uses the numbered templates only when both exist: for example, garage id 7
					// takes "MYITEM_BUTTON_GARAGE_0" and id 12 takes "MYITEM_BUTTON_GARAGE_00"; if
					// either is missing, every garage uses "MYITEM_BUTTON_GARAGE".
					if (m_ae_file_set.Contain("MYITEM_BUTTON_GARAGE_0") && m_ae_file_set.Contain("MYITEM_BUTTON_GARAGE_00"))
						if (m_garage_id < 10)
							button = ItemDispUtil.createItemMenuButton_WithNumber(m_ae_file_set, "MYITEM_BUTTON_GARAGE_0", m_garage_id, m_priority, m_ae_screen);
						else
							button = ItemDispUtil.createItemMenuButton_WithNumber(m_ae_file_set, "MYITEM_BUTTON_GARAGE_00", m_garage_id, m_priority, m_ae_screen);
					else
						button = ItemDispUtil.createItemMenuButton_WithNumber(m_ae_file_set, "MYITEM_BUTTON_GARAGE", m_garage_id, m_priority, m_ae_screen);
					ItemDispUtil.setCapacityToMyItemButton(button, m_use_count, m_capacity);
					break;

					//	---------------------------
					// メダル
                case LocationInMenu.MEDAL:
					button = ItemDispUtil.createItemMenuButton(m_ae_file_set, "MYITEM_BUTTON", "MEDAL", m_priority, m_ae_screen);
					break;

					//	---------------------------
					// チケット
                case LocationInMenu.TICKET:
					button = ItemDispUtil.createItemMenuButton(m_ae_file_set, "MYITEM_BUTTON", "TICKET", m_priority, m_ae_screen);
					break;

					//	---------------------------
					// キャラクターセレクター
                case LocationInMenu.CHARA_SELECTOR:
					button = ItemDispUtil.createItemMenuButton(m_ae_file_set, "MYITEM_BUTTON", "CHARA", m_priority, m_ae_screen);
					break;

					//	---------------------------
					// ボイスセレクター
                case LocationInMenu.VOICE_SELECTOR:
					button = ItemDispUtil.createItemMenuButton(m_ae_file_set, "MYITEM_BUTTON", "VOICE", m_priority, m_ae_screen);
					break;

					//	-----------------------------
					// BGMセレクター
                case LocationInMenu.BGM_SELECTOR:
					// From here on, buttons are built directly from a named composition instead of
					// going through ItemDispUtil.
					button = new AEWidget.LoopPushMarkerButton(m_ae_file_set, "BGM_BUTTON", m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
					break;

					//	-----------------------------
					// メダル交換所
                case LocationInMenu.MEDAL_EXCHANGE:
					button = new AEWidget.LoopPushMarkerButton(m_ae_file_set, "SHOP_BUTTON_MEDAL", m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
					break;

					//	-----------------------------
					// ショップ
                case LocationInMenu.WEB_SHOP:
					button = new AEWidget.LoopPushMarkerButton(m_ae_file_set, "SHOP_BUTTON_TEMP", m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
					{
						// The icon is requested only for a ShopLocation, since loading it needs
						// the shop data.
						ShopLocation location = m_location_interface as ShopLocation;
						if (location != null)
						{
							// The callback captures the local button, which is already assigned
							// above, so it can check whether the widget still exists when the
							// texture arrives.
							this.m_icon_texture = new ShopIconTexture(location.m_shop, delegate(AsyncTexture.IAsyncTexture shop_icon)
							{
								// Nothing is drawn until the texture is ready and has loaded
								// without error.
								if (!shop_icon.IsReady)
								{
									return;
								}
								if( shop_icon.Error != AsyncTexture.AsyncError.None )
								{
									return;
								}
								if( button == null || button.IsDisposed )
								{
									// The button is gone, so the texture is released here instead
									// of being drawn.
									this.m_icon_texture.Dispose();
									return;
								}
								AE.ILayer icon_layer = DraveBex.AEFunctions.FindLayer(button.gameObject, "ICON__POS");
								if (icon_layer != null)
								{
									// Reuses the layer's existing texture footage if it has one;
									// otherwise the layer's source is overridden with the loaded
									// texture.
									AEWidget.Footage.TextureFootage texture_footage = icon_layer.sourceItem as AEWidget.Footage.TextureFootage;
									if (texture_footage != null)
									{
										texture_footage.UpdateTexture(m_icon_texture.Texture, true);
									}
									else
									{
										AEWidget.Footage.TextureFootage.Override(icon_layer, m_icon_texture.Texture);
									}
								}
							});
						}
                    }
                    break;

					//	-----------------------------
					// NOAH
                case LocationInMenu.NOAH:
					// NoahOfferButton is given no composition name, unlike the other direct
					// builds.
					button = new NoahOfferButton(m_ae_file_set, m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
                    break;

					//	--------------------------
					// ニックネーム変更
                case LocationInMenu.CHANGE_NICKNAME:
					button = new AEWidget.LoopPushMarkerButton(m_ae_file_set, DraveBex.FileSets.MENU.ITEM.CompList.NICKNAME_BUTTON, m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
					break;

					//	---------------------------
					// カラーセレクター
                case LocationInMenu.PAI_COLOR_SELECTOR:
					button = new AEWidget.LoopPushMarkerButton(m_ae_file_set, DraveBex.FileSets.MENU.ITEM.CompList.PAI_BUTTON, m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
                    break;

					//	-----------------------------
					// カラー引換所
                case LocationInMenu.PAI_COLOR_EXCHANGE:
					button = new AEWidget.LoopPushMarkerButton(m_ae_file_set, DraveBex.FileSets.MENU.ITEM.CompList.SHOP_BUTTON_PAI, m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
					break;

					//	-----------------------------
					// 和了专用エフェクトセレクター
                case LocationInMenu.AGARI_EFFECT_SELECTOR:
					button = new AEWidget.LoopPushMarkerButton(m_ae_file_set, DraveBex.FileSets.MENU.ITEM.CompList.AGARI_BUTTON, m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
					break;

					//	-----------------------------
					// 和了专用エフェクト引換所
                case LocationInMenu.AGARI_EFFECT_EXCHANGE:
					button = new AEWidget.LoopPushMarkerButton(m_ae_file_set, DraveBex.FileSets.MENU.ITEM.CompList.SHOP_BUTTON_AGARI, m_priority, DraveBex.AEFunctions.GetAEManager(m_ae_screen));
					break;
                default:
                    break;
				}

                return button;
			}
		}
	}
}

namespace Menu.Item
{
	/// <summary>
	/// いつもの保管場所を表現するクラス
	/// </summary>
	public class MyItemLocation : ILocation
	{
		/// <summary>
		/// Menu kind set at construction and exposed read-only through LocInMenu.
		/// </summary>
		private LocationInMenu m_loc_in_menu;

		// いつもの保管場所の情報
		public ItemLocation m_item_location;

		// コンストラクタ
		public MyItemLocation(LocationInMenu in_loc_in_menu, ItemLocation in_item_location)
		{
			this.m_loc_in_menu = in_loc_in_menu;
			this.m_item_location = in_item_location;
		}

		public LocationInMenu LocInMenu
		{
			get
			{
				return this.m_loc_in_menu;
			}
		}
	}
}

namespace Menu.Item
{
	/// <summary>
	/// ショップを表現するクラス
	/// </summary>
	public class ShopLocation : ILocation
	{
		private LocationInMenu m_loc_in_menu;

		/// <summary>
		/// Shop data read by ButtonData to load the web shop icon and by MedalExchangeListLoader to
		/// request items.
		/// </summary>
		public ShopData m_shop;

		public ShopLocation( LocationInMenu in_loc_in_menu, ShopData in_shop )
		{
			this.m_loc_in_menu = in_loc_in_menu;
			this.m_shop = in_shop;
		}

		public LocationInMenu LocInMenu
		{
			get
			{
				return this.m_loc_in_menu;
			}
		}
	}
}
