/*
 * Shows the in-app purchase window over the item menu. It is made of a half-black full-screen
 * mask, a looping base animation, up to eight gold-pack buttons with gold and bonus labels, a
 * banner, two info web views and a close button. The owner constructs it, calls Update each frame
 * and disposes it once IsCloseRequested turns true. Update polls InAppPurchaseManager to toggle
 * the busy indicator, build product buttons once the store is ready, and absorb touches while
 * buying. A product press runs an age-verification request and dialog as a coroutine before
 * BuyProduct. Other web views stay hidden from construction until Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.Assertions;
using AEU = DraveBex;
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using MJM;
using MJM.Banner;
using MJM.Collider2D;
using MJM.InAppPurchase;
using MJM.Network;
using MJM.Network.Internal;
using MJM.Network.Payment;
using MJM.SystemUI;
using MJM.SystemUI.Android;
using TouchWrapper;
using FileSets = DraveBex.FileSets;

namespace Menu
{
	internal class PurchaseWindow : IDisposable
	{
		/// <summary>
		/// Number of product slots in the base animation, matching layers OBON1 to OBON8 and
		/// BUTTON_YEN1__POS to BUTTON_YEN8__POS; products past the eighth are never shown.
		/// </summary>
		private static readonly int SellProductMax = 8;

		public PurchaseWindow(){
			// Priority 73 is the lowest among the window's parts, which climb through 74 (base),
			// 75 (buttons), 76 (banner) and 77 (busy touch mask).
			this.bgMask = new TouchableRectSprite("PurchaseWindow.touchMask",
				new Rect(0,0,Screen.width, Screen.height), 73, new Color(0,0,0,0.5f),
				Internal.MenuAEManager.Instance.ItemMenuScreenManager);

			// The flag passed here is true while the store is not yet ready; from the first Update
			// on, updateBusyAuth decides whether it plays.
			this.busyAuth = new BusyAuth("PurchaseWindow", !InAppPurchaseManager.IsReadyForBusiness());
			this.baseAuth = AEItemCreator.CreateAEPlayar("EXCHANGE_BASE", Internal.MenuAEManager.Instance.PurchaseFileSet, AEScreens.ItemMenu);
			this.baseAuth.priority = 74;
			this.baseAuth.wrapMode = AEU.WrapMode.Loop;
			this.baseAuth.Play();

			this.closeButton = new CloseButton();
			AEFunctions.SnapToAELayer(this.baseAuth, "BUTTON_CLOSE__POS", this.closeButton.aeItem);

			this.commercialLowButton = new LoopPushMarkerButton(FileSets.MENU.EXCHANGE.FileSet, FileSets.MENU.EXCHANGE.CompList.BUTTON_CAUTION,
				75, Internal.MenuAEManager.Instance.ItemMenuScreenManager, null);
			AEFunctions.SnapToAELayer(this.baseAuth, FileSets.MENU.EXCHANGE.CompList.BUTTON_CAUTION + "__POS", this.commercialLowButton.aeItem);
			this.commercialLowButton.OnPush.AddEventListener(delegate(object sender){
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
			});
			// The view opens only after the press animation ends, and only when no earlier view is
			// alive, so repeated presses never stack views; when web views are unsupported the
			// factory opens the browser and returns null, so the next press tries again.
			this.commercialLowButton.OnPushAnimEnded.AddEventListener(delegate(object sender){
				if(this.commercialLowView == null || this.commercialLowView.IsDisposed){
					this.commercialLowView = PurchaseWindow.createCommercialLowView();
				}
			});

			this.helpButton = new LoopPushMarkerButton(FileSets.MENU.EXCHANGE.FileSet, FileSets.MENU.EXCHANGE.CompList.HELP_BTN,
				75, Internal.MenuAEManager.Instance.ItemMenuScreenManager, null);
			AEFunctions.SnapToAELayer(this.baseAuth, FileSets.MENU.EXCHANGE.CompList.HELP_BTN + "__POS", this.helpButton.aeItem);
			this.helpButton.OnPush.AddEventListener(delegate(object sender){
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
			});
			// Same single-instance rule as the caution button, for the help page.
			this.helpButton.OnPushAnimEnded.AddEventListener(delegate(object sender){
				if(this.helpView == null || this.helpView.IsDisposed){
					this.helpView = PurchaseWindow.createHelpView();
				}
			});

			// Fill gold and bonus labels from whatever product list is known now, so the slots
			// look filled before the store is ready; updateProductButtons refreshes them later.
			this.setOrDefaultGoldLayer();
			this.setOrDefaultOtokuLayer();

			// Other web views stay hidden while this window exists; Dispose shows them again.
			if(WebView.IsExist){
				WebView.HideAll();
			}
		}

		/// <summary>
		/// Product IDs sorted by ascending Gold, fetched on the first ready frame with a non-empty
		/// list; their order defines the slot index of each button and label.
		/// </summary>
		private MJM.InAppPurchase.ProductID[] products = null;
		/// <summary>
		/// Stays null until buttons are built; after that it is never rebuilt, even if it ended up
		/// empty because every product lacked a title or price.
		/// </summary>
		private List<ProductButton> productButtons = null;
		private BusyAuth busyAuth = null;
		private AEPlayer baseAuth = null;
		private LoopPushMarkerButton commercialLowButton = null;
		private LoopPushMarkerButton helpButton = null;
		private CloseButton closeButton = null;
		private TouchableRectSprite bgMask = null;
		/// <summary>
		/// Exists only while a purchase is in progress.
		/// </summary>
		private TouchMask busyTouchMask = null;
		/// <summary>
		/// At most one of each view is alive at a time, enforced by the null-or-disposed checks
		/// before creating one.
		/// </summary>
		private WebViewWithSkin commercialLowView = null;
		private WebViewWithSkin helpView = null;
		private WebViewWithSkin bannerView = null;
		private MJM.Banner.BannerManagerMenu banner = null;

		public bool IsCloseRequested { get; private set; }

		/// <summary>
		/// Releases every part and nulls its field; the final ShowAll undoes the HideAll from the
		/// constructor.
		/// </summary>
		public void Dispose(){
			if(this.bannerView != null){
				this.bannerView.Dispose();
				this.bannerView = null;
			}

			if(this.banner != null){
				this.banner.Dispose();
				this.banner = null;
			}

			if(this.bgMask != null){
				this.bgMask.Dispose();
				this.bgMask = null;
			}

			if(this.busyAuth != null){
				this.busyAuth.Dispose();
				this.busyAuth = null;
			}

			if(this.baseAuth != null){
				this.baseAuth.Dispose();
				this.baseAuth = null;
			}

			if(this.closeButton != null){
				this.closeButton.Dispose();
				this.closeButton = null;
			}

			if(this.productButtons != null){
				this.productButtons.ForEach(delegate(ProductButton btn){
					btn.Dispose();
				});
				this.productButtons = null;
			}

			if(this.busyTouchMask != null){
				this.busyTouchMask.Dispose();
				this.busyTouchMask = null;
			}

			if(this.commercialLowButton != null){
				this.commercialLowButton.Dispose();
				this.commercialLowButton = null;
			}

			if(this.commercialLowView != null){
				this.commercialLowView.Dispose();
				this.commercialLowView = null;
			}

			if(this.helpButton != null){
				this.helpButton.Dispose();
				this.helpButton = null;
			}

			if(this.helpView != null){
				this.helpView.Dispose();
				this.helpView = null;
			}

			if(this.closeButton != null){
				this.closeButton.Dispose();
				this.closeButton = null;
			}

			if(WebView.IsExist){
				WebView.ShowAll();
			}
		}

		/// <summary>
		/// IsCloseRequested is first copied from the close button, then forced true whenever no
		/// purchase is running and InAppPurchaseSettingManager is not open, so the later check
		/// wins.
		/// </summary>
		public void Update(){
			updateBusyAuth();
			updateProductButtons();
			updatePlayerGoldLayer();
			updateBusyTouchMask();
			updateBanner();

			this.IsCloseRequested = closeButton.isEnd;
			
			// Only one web view is left visible, chosen in the order caution view, help view,
			// banner view; when none is alive nothing is changed.
			if(WebView.IsExist){
				if(this.commercialLowView != null && !this.commercialLowView.IsDisposed){
					WebView.HideOtherThan(this.commercialLowView);
				}
				else if(this.helpView != null && !this.helpView.IsDisposed){
					WebView.HideOtherThan(this.helpView);
				}
				else if(this.bannerView != null && !this.bannerView.IsDisposed){
					WebView.HideOtherThan(this.bannerView);
				}
			}

			if(!InAppPurchaseManager.IsBuying() && !InAppPurchaseSettingManager.IsOpen){
				this.IsCloseRequested = true;
			}
		}

		/// <summary>
		/// A full-screen touch area at priority 77, above the buttons' 75, exists exactly while
		/// buying: created once when buying starts and disposed when it ends.
		/// </summary>
		private void updateBusyTouchMask(){
			if(InAppPurchaseManager.IsBuying()){
				if(this.busyTouchMask == null){
					this.busyTouchMask = new TouchMask(TouchAreaGroupName.ItemMenu, 77);
				}
			}
			else{
				if(this.busyTouchMask != null){
					this.busyTouchMask.Dispose();
					this.busyTouchMask = null;
				}
			}
		}

		/// <summary>
		/// The indicator stops when the store is ready and idle, or reports an error; in every
		/// other state (not ready yet, or buying) it plays. IsPlaying is checked first so Play and
		/// Stop run only on a change.
		/// </summary>
		private void updateBusyAuth(){
			if(InAppPurchaseManager.IsReadyForBusiness() && !InAppPurchaseManager.IsBuying()) {
				if(this.busyAuth.IsPlaying){
					this.busyAuth.Stop();
				}
				return;
			}
			
			if(InAppPurchaseManager.IsErrorState()){
				if(this.busyAuth.IsPlaying){
					this.busyAuth.Stop();
				}
				return;
			}
			
			if(!this.busyAuth.IsPlaying){
				this.busyAuth.Play();
			}
		}
		
		/// <summary>
		/// Builds product buttons once, on the first frame the store is ready with a non-empty
		/// product list; until then it returns early and retries each frame.
		/// </summary>
		private void updateProductButtons(){
			if(!InAppPurchaseManager.IsReadyForBusiness()){
				return;
			}

			if(this.products == null || this.products.Length <= 0){
				this.products = InAppPurchaseManager.GetProductIDList().ToArray();
				// Ascending by gold: packs of 1000, 100 and 550 become 100, 550, 1000, so slot 1
				// holds the smallest pack.
				Array.Sort(this.products, (x,y) => x.Gold - y.Gold);
			}

			if(this.productButtons == null && this.products.Length > 0){
				this.productButtons = new List<ProductButton>();
				for(int i = 0; i < this.products.Length; i++){
					if(i >= PurchaseWindow.SellProductMax){
						break;
					}

					ProductInfo info = InAppPurchaseManager.GetProductInfo(this.products[i]);
					// A product with no title or price gets no button, yet index i is still used,
					// so that slot's button position stays empty and its gold label keeps the
					// value from setOrDefaultGoldLayer.
					if(string.IsNullOrEmpty(info.Title) || string.IsNullOrEmpty(info.Price)){
						continue;
					}
					
					ProductButton productButton = new ProductButton(this.baseAuth, i, this.products[i]);
					this.productButtons.Add(productButton);

					this.setupGoldLayer(i, this.products[i].Gold);
				}

				// Prices are now known, so the bonus labels are computed again.
				this.setOrDefaultOtokuLayer();
			}
		}

		/// <summary>
		/// Takes the first eight IDs in list order, sorts their gold values ascending and writes
		/// them to slots 1 upward; slots past the end, or all eight when the list is null, have
		/// their whole OBON layer hidden.
		/// </summary>
		private void setOrDefaultGoldLayer(){
			List<int> golds = new List<int>(PurchaseWindow.SellProductMax);
			
			var productIds = InAppPurchaseManager.GetProductIDList();
			if(productIds != null){
				ProductID[] products = productIds.ToArray();
				for(int i = 0; i < products.Length; i++){
					if(i >= PurchaseWindow.SellProductMax){
						break;
					}
					golds.Add(products[i].Gold);
				}
				golds.Sort();
			}

			for(int i = 0; i < PurchaseWindow.SellProductMax; i++){
				if(i < golds.Count){
					this.setupGoldLayer(i, golds[i]);
				}
				else{
					this.disableGoldLayer(i);
				}
			}
		}

		/// <summary>
		/// Compares each of the first eight packs, sorted by gold, with the smallest pack's gold
		/// per price unit. A slot's label is hidden when the list is null, the slot is empty,
		/// either price parses to zero or less, or the bonus is not positive.
		/// </summary>
		private void setOrDefaultOtokuLayer(){
			var productIds = InAppPurchaseManager.GetProductIDList();
			if(productIds != null){
				ProductID[] products = productIds.ToArray();

				List<ProductInfo> infos = new List<ProductInfo>(PurchaseWindow.SellProductMax);
				for(int i = 0; i < products.Length; i++){
					if(i >= PurchaseWindow.SellProductMax){
						break;
					}
					infos.Add(InAppPurchaseManager.GetProductInfo(products[i]));
				}
				infos.Sort(delegate(ProductInfo x, ProductInfo y){
					return x.ID.Gold - y.ID.Gold;
				});

				for(int i = 0; i < PurchaseWindow.SellProductMax; i++){
					if(i < infos.Count){
						int baseValue = InAppPurchaseManager.PriceStringToInt(infos[0].Price);
						int value = InAppPurchaseManager.PriceStringToInt(infos[i].Price);
						if(baseValue <= 0 || value <= 0){
							this.setupOtokuLayer(i, false);
							continue;
						}

						// Integer math, multiplication first. Base 100 gold at 120, this pack 1100
						// gold at 1200: 1100 - 100*1200/120 = 1100 - 1000 = 100. Slot 1 compares
						// with itself and gets 0, so its label is always hidden.
						int otoku = infos[i].ID.Gold - infos[0].ID.Gold * value / baseValue;
						if(otoku <= 0){
							this.setupOtokuLayer(i, false);
						}
						else{
							this.setupOtokuLayer(i, true, otoku);
						}
					}
					else{
						this.setupOtokuLayer(i, false);
					}
				}
			}
			else{
				for(int i = 0; i < PurchaseWindow.SellProductMax; i++){
					this.setupOtokuLayer(i, false);
				}
			}
		}
		
		/// <summary>
		/// Writes a gold amount into slot index+1 (index 0 is OBON1) through its five NUM_ digit
		/// layers; a missing OBON or GOLD layer makes the call do nothing.
		/// </summary>
		private void setupGoldLayer(int index, int gold){
			AE.ILayer goldObon = baseAuth.composition.FindLayerByName(string.Format("OBON{0}", index + 1));
			if(goldObon == null){
				return;
			}

			AE.ILayer moneyLayer = goldObon.FindLayerByName("GOLD");
			if(moneyLayer == null){
				return;
			}

			AE.IComposition[] comps = new AE.IComposition[]{
				moneyLayer.FindLayerByName("NUM_0").sourceItem as AE.IComposition,
				moneyLayer.FindLayerByName("NUM_00").sourceItem as AE.IComposition,
				moneyLayer.FindLayerByName("NUM_000").sourceItem as AE.IComposition,
				moneyLayer.FindLayerByName("NUM_0000").sourceItem as AE.IComposition,
				moneyLayer.FindLayerByName("NUM_00000").sourceItem as AE.IComposition,
			};

			AE.ILayer commaLayer = moneyLayer.FindLayerByName("COMMA_000");

			// Digits are written the same way in both branches; only the comma differs, hidden for
			// 999 and shown for 1200.
			if(gold < 1000){
				AEFunctions.SetNumberLayer(gold, false, comps);
				commaLayer.videoActive = false;
			}
			else{
				AEFunctions.SetNumberLayer(gold, false, comps);
				commaLayer.videoActive = true;
			}
		} 

		/// <summary>
		/// Hides the whole slot, its digits and bonus label included; a missing slot layer is
		/// ignored.
		/// </summary>
		private void disableGoldLayer(int index){
			AE.ILayer goldObon = baseAuth.composition.FindLayerByName(string.Format("OBON{0}", index + 1));
			if(goldObon == null){
				return;
			}
			
			goldObon.videoActive = false;
		}

		/// <summary>
		/// When shown, the label becomes the bonus with group separators and a fixed suffix, so
		/// 1500 reads +1,500G before the suffix. A missing OTOKU or LABEL__TEXT layer, or a label
		/// whose source is not a FontFootage, ends the call with no text change.
		/// </summary>
		private void setupOtokuLayer(int index, bool isVisible, int otokuValue = 0){
			AE.ILayer goldObon = baseAuth.composition.FindLayerByName(string.Format("OBON{0}", index + 1));
			if(goldObon == null){
				return;
			}

			AE.ILayer otokuLayer = goldObon.FindLayerByName("OTOKU");
			if(otokuLayer == null){
				return;
			}

			if(!isVisible){
				otokuLayer.videoActive = false;
				return;
			}

			otokuLayer.videoActive = true;
			AE.ILayer labelLayer = otokuLayer.FindLayerByName("LABEL__TEXT");
			if(labelLayer == null){
				return;
			}

			FontFootage font = labelLayer.sourceItem as FontFootage;
			if(font == null){
				return;
			}

			font.Text = string.Format("+{0:N0}Gおトク！", otokuValue);
		}

		/// <summary>
		/// Runs every frame: IGOLD is always hidden, and GOLD is shown with the player's gold only
		/// while a PlayerProfile record exists.
		/// </summary>
		private void updatePlayerGoldLayer(){
			AE.ILayer goldMarker = baseAuth.composition.FindLayerByName("GOLD"); 
			AE.ILayer igoldMarker = baseAuth.composition.FindLayerByName("IGOLD"); 
			AE.ILayer displayMarker = null;
			
			igoldMarker.videoActive = false;
			displayMarker = goldMarker;

			Nullable<PlayerProfileData> playerData = UserDataManager.GetNullableData<PlayerProfileData>(UserDataType.PlayerProfile);
			if(!playerData.HasValue){
				displayMarker.videoActive = false;
			}
			else{
				displayMarker.videoActive = true;
				AE.ILayer textLayer = displayMarker.FindLayerByName("GOLD__TEXT");
				FontFootage font = textLayer.sourceItem as FontFootage;
				font.Text = string.Format("{0:N0}", playerData.Value.Gold);
			}
		}

		/// <summary>
		/// Setup spans frames: the first call builds the manager from banner entries placed on the
		/// purchase window and starts loading; a later call, once loading finishes, starts it at
		/// priority 76 and attaches the push handler. IsStarted keeps the handler from being
		/// attached twice.
		/// </summary>
		private void updateBanner(){
			if(this.banner == null){
				var data = BannerInfoManager.BannerInfoList.Where(delegate(BannerInfo bnr){
					return bnr.Place == BannerInfo.DispPlace.PurchaseWindow;
				}).ToArray();
				this.banner = new BannerManagerMenu(data);
				this.banner.SetBasePlayer(BannerInfo.DispPlace.PurchaseWindow, this.baseAuth);
				this.banner.Enable();
				this.banner.Load();
			}
			else if(this.banner.IsLoaded() && !this.banner.IsStarted){
				this.banner.Start(Internal.MenuAEManager.Instance.ItemMenuScreenManager, 76);
				this.banner.OnPush.AddEventListener(delegate(object sender){
					// Reads the banner current at press time, not the one shown when the handler
					// was attached.
					this.onBannerPushed(this.banner.CurrentBannerInfo);
				});
			}
		}

		private void onBannerPushed(BannerInfo info){
			SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);

			// Browser actions open externally; WebView actions open in-app when supported, keeping
			// one live view, and otherwise fall back to the browser; SequenceJump throws
			// NotSupportedException; any other action only plays the sound.
			switch(info.Action){
			case BannerInfo.ActionType.Browser:
				NetworkUtil.OpenBrowser(info.Destination);
				break;
			case BannerInfo.ActionType.WebView:
				if (WebView.IsWebViewSupported){
					if(this.bannerView == null || this.bannerView.IsDisposed){
						this.bannerView = PurchaseWindow.createBannerView(info.Destination);
					}
				}
				else{
					NetworkUtil.OpenBrowser(info.Destination);
				}
				break;
			case BannerInfo.ActionType.SequenceJump:
				throw new NotSupportedException("PurchaseWindow : SequenceJump not supported.");
			}
		}

		/// <summary>
		/// When in-app web views are unsupported it opens the system browser and returns null,
		/// leaving the caller with nothing to track.
		/// </summary>
		private static WebViewWithSkin createCommercialLowView(){
			var url = Settings.ApplicationServerURL + "info/tokutei_a.html";
			if(WebView.IsWebViewSupported){
				return new WebViewWithSkin(url, true);
			}
			else{
				NetworkUtil.OpenBrowser(url);
				return null;
			}
		}

		/// <summary>
		/// Builds a relative help path and adds a ver query with the app version (empty if null)
		/// only when session data exists. The in-app view prefixes the application server URL; the
		/// browser fallback passes the relative path to OpenAPIWithBrowser.
		/// </summary>
		private static WebViewWithSkin createHelpView(){
			System.Text.StringBuilder url = new System.Text.StringBuilder("payment_select_view/help");
			NetworkSessionManager.SessionData data = NetworkSessionManager.sessionData;
			if(data != null){
				NameValueCollection param = new NameValueCollection();
				param.Add("ver", PrjConfig.AppVersion ?? string.Empty);
				url.AppendFormat("?{0}", HttpPostUtil.EncodeHttpPostQuery(param));
			}

			if(WebView.IsWebViewSupported){
				var webView = new WebViewWithSkin(Settings.ApplicationServerURL + url, true);
				return webView;
			}
			else{
				NetworkUtil.OpenAPIWithBrowser(url.ToString());
				return null;
			}
		}

		private static WebViewWithSkin createBannerView(string url){
			if(WebView.IsWebViewSupported){
				return new WebViewWithSkin(url, true);
			}
			else{
				NetworkUtil.OpenBrowser(url);
				return null;
			}
		}

		/// <summary>
		/// Registers itself with BackButtonEventManager on creation and unregisters on Dispose, so
		/// the Android back key and a tap both end by setting isEnd, which Update copies into
		/// IsCloseRequested.
		/// </summary>
		private class CloseButton : MJM.SystemUI.Android.IAndroidBackButton{
			public CloseButton(){
				this.isEnd = false;
				this.button = new LoopPushMarkerButton(Internal.MenuAEManager.Instance.PurchaseFileSet, "BUTTON_CLOSE", 75, Internal.MenuAEManager.Instance.ItemMenuScreenManager, null);
				this.button.OnPush.AddEventListener(delegate(object sender){
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1);
				});
				this.button.OnPushAnimEnded.AddEventListener(delegate(object sender){
					this.isEnd = true;
				});

				BackButtonEventManager.getInstance().pushButton(this);
			}

			public LoopPushMarkerButton button;
			public bool isEnd{ get; private set; }

			public void onAndroidBackButtonPush(){
				// Fires the press-animation-ended event directly, so the back key sets isEnd
				// without the push sound or animation.
				this.button.OnPushAnimEnded.Exec(this.button);
			}

			public AEU.SpriteBase aeItem{
				get{
					return this.button.aeItem;
				}
			}

			public void Dispose(){
				// Checks the button's own disposed flag, so a second Dispose neither disposes
				// again nor pops from the back-button manager twice.
				if(!this.button.IsDisposed){
					this.button.Dispose();
					BackButtonEventManager.getInstance().popMatchButton(this);
				}
			}
		}

		/// <summary>
		/// One purchase button per shown product, placed on layer BUTTON_YEN{index+1}__POS of the
		/// base player.
		/// </summary>
		private class ProductButton : LoopPushMarkerButton{
			public ProductButton(AEPlayer basePlayer, int index, ProductID productID)
			: base(Internal.MenuAEManager.Instance.PurchaseFileSet, "BUTTON_YEN", 75, Internal.MenuAEManager.Instance.ItemMenuScreenManager, null){
				this.product = productID;
				ProductInfo info = InAppPurchaseManager.GetProductInfo(productID);
				AEFunctions.SnapToAELayer(basePlayer, string.Format("BUTTON_YEN{0}__POS", index + 1), this.transform);

				// A backslash in the store price becomes a full-width yen sign; the parsed integer
				// price is kept for the age-verification request.
				this.aePlayer.FindTextLayer("PRICE__TEXT").Text = info.Price.Replace('\\', '￥');
				this.price = InAppPurchaseManager.PriceStringToInt(info.Price);

				this.OnPush.AddEventListener(delegate(object sender){
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TOUCH_DECIDE);
					this.onPushed();
				});
			}

			private readonly ProductID product;
			private readonly int price = 0;

			/// <summary>
			/// Presses are ignored while the store is not ready or a purchase is running; otherwise
			/// the age check starts as a coroutine.
			/// </summary>
			private void onPushed(){
				if(!InAppPurchaseManager.IsReadyForBusiness()){
					return;
				}
				if(InAppPurchaseManager.IsBuying()){
					return;
				}

				CoroutineBeh.StartCoroutine(this.confirmAge());
			}

			/// <summary>
			/// Sends the price to the server, waits frame by frame for the callback under a busy
			/// indicator, shows any message in a dialog, then opens age registration or buys. On a
			/// failed request the message is a fixed cannot-reach-server text and both flags stay
			/// false, so nothing is bought.
			/// </summary>
			private IEnumerator confirmAge(){
				bool needRegist = false;
				bool buyable = false;
				string message = null;
				using(var auth = new BusyAuth(string.Format("ProductButton[{0}].confirmAge", this.product.Gold), true)){
					bool busy = true;
					ApplicationServerAPI.RequestAgeVerification(price,
						delegate(bool success_, HttpStatusCode code_, AgeVerificationResponseCode res_, string mes_){
							busy = false;
							message = success_ ? mes_ : "サーバーと通信できません。" ;
							if(success_){
								// UNREGISTERED asks for registration and OK allows buying; any
								// other code leaves both flags false.
								needRegist = res_ == AgeVerificationResponseCode.UNREGISTERED;
								buyable = (res_ == AgeVerificationResponseCode.OK);
							}
						}
					);
					while(busy){ 
						yield return null;
					}
				}
				// With an empty message no dialog is shown and the flags decide at once.
				if(!string.IsNullOrEmpty(message)){
					// The registration case gets Regist and Back; every other case gets a
					// one-element array left at the enum's default value.
					MessageDialog.ButtonType[] buttons = needRegist ?
						new MessageDialog.ButtonType[]{
							MessageDialog.ButtonType.Regist,
							MessageDialog.ButtonType.Back
						}
						: new MessageDialog.ButtonType[1]
					;
					using(var dialog = new MessageDialog(message, buttons)){
						bool busy = true;
						dialog.OnPush.AddEventListener(delegate(MessageDialog.ButtonType btn){
							busy = false;
							// Any choice but Regist cancels registration; buyable is untouched, so
							// an OK result still buys once the dialog closes.
							if(btn != MessageDialog.ButtonType.Regist){
								needRegist = false;
							}
						});
						while(busy){
							yield return null;
						}
					}
				}

				if (needRegist) {
					new AgeConfirmView();
				} else if (buyable) {
					InAppPurchaseManager.BuyProduct (this.product);
				}
			}
		}

		/// <summary>
		/// Full-screen touch area added to a touch group on creation and removed on Dispose; the
		/// isDisposed flag makes repeat Dispose calls do nothing.
		/// </summary>
		private class TouchMask : TouchWrapper.TouchArea, IDisposable{
			private bool isDisposed = false;
			public TouchMask(TouchAreaGroupName touchGroup, int priority)
			: base("TouchMask", new RectCollider(new Rect(0,0,Screen.width,Screen.height)), priority){
				TouchManager.AddTouchArea(this, touchGroup);
			}

			public void Dispose(){
				if(!this.isDisposed){
					TouchManager.RemoveTouchArea(this);
					this.isDisposed = true;
				}
			}
		}
	}
}
