/*
 * Builds bottom-bar buttons on an animation-player widget. The self-referencing generic parameter
 * lets each subclass register and unregister with the bar's button manager under its own type.
 * Construction picks a composition by layout and by how many buttons are already registered, then
 * shows one icon layer and sets the label. Resize repeats this choice later. Pushes are throttled
 * by a frame-counted cooldown on a global coroutine. Blinking is a separate looping player
 * parented under the button. Visible is buffered while the button is being added to the bar.
 */
using UnityEngine;
using System.Collections;
using AEU = DraveBex;

namespace MJM 
{

	/// <summary>
	/// 下部の汎用ボタン
	/// </summary>
	public abstract class BottomBarButtonBase<Derived> : AEWidget.LoopPushMarkerButton, IResizableBottomBarButton where Derived : BottomBarButtonBase<Derived>
	{
		/// <summary>レイアウト</summary>
		private Layout layout;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="text">ボタンの文字列</param>
		public BottomBarButtonBase(string text, IconType type, Layout layout)
            : base(Global.BottomBarAEManager.Instance.BarFileAsset, layoutToCompName(layout, GetCreateButtonSize()), 1,Global.BottomBarAEManager.Instance.BarScreenManager, text)
		{
			this.layout = layout;
            this.iconType = type;
			this.text = text;
            // Computed the same way as for the composition name in the base call, from the
            // manager's current count, so both agree.
            this.size = GetCreateButtonSize();
            this.CooldownFrame = 6;
            // Starts a cooldown at construction, so pushes in the first frames after creation are
            // ignored.
            this.requestCooldown();
            // Multiplies the existing scale, not replacing it.
            this.transform.localScale *= ScreenUtil.getResolutionScale();
            this.setupIconLayer();
            this.setupTextLayer();

            // Registration comes last, so the button is not counted in its own size choice. The
            // cast relies on Derived being the subclass itself.
            Global.BottomBar.ButtonManager.Add<Derived>(this as Derived);
        }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="text">ボタンの文字列</param>
		public BottomBarButtonBase(string text, IconType type)
            : this(text, type, BottomBarButtonBase<Derived>.Layout.CenterIcon) { }

        /// <summary>ボタンサイズ</summary>
        enum ButtonSize{MAX_6=0, MAX_8=1}
        /// <summary>アイコン種別</summary>
        public enum IconType
        {
            ArrowLeft, ArrowRight, ArrowUp, ArrowDown, 
            Help, Info, Setting, Close,
            Record, Score, History, Logout, IDInput, Shop, MyItem, MainMenu, Gacha, Item, Exit,
            MyData, Offline, OfficialSite, NoahOffer,
            Skip, PCSkip,MailBox,
            Replay,CacheClear,PrivacyPolicy
        }

		void setupTextLayer()
		{
            if (this.text != null)
            {
                // Does nothing when the text is null or the composition has no layer with this
                // name.
                var lblLayer = aePlayer.FindTextLayer("LABEL__TEXT");

                if (lblLayer != null)
                    lblLayer.Text = text;
            }
		}

        void setupIconLayer()
		{
			try
			{
				// Null references along this chain are swallowed, which leaves the icon unchanged.
				// An unmapped icon type still throws from iconTypeToLayerName.
				AE.ILayer iconCompLayer = aePlayer.composition.FindLayerByName("ICON");
				AE.IComposition iconComp = iconCompLayer.sourceItem as AE.IComposition;
				DraveBex.AEFunctions.SetVisibleLayer(iconComp, iconTypeToLayerName(iconType), true); 
			}
			catch(System.NullReferenceException) { }
		}

        /// <summary>
        /// 開放
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Clearing the flag destroys the separately created blink player and clears the
            // reference.
            this.IsBlink = false; // important !
            // Unregisters under the same Derived type the constructor used to add it.
            Global.BottomBar.ButtonManager.Remove<Derived>(this as Derived);
        }

        /// <summary>
        /// 互換性維持用のメソッド
        /// </summary>
        public AEWidget.AEWidgetPlayer AEPlayer
        {
            get { return this.aePlayer; }
        }

        public void Resize()
        {
            this.size = GetCreateButtonSize();
            // The size is recomputed from the current button count, then the icon and label are
            // re-applied to the reloaded composition.
            this.ReloadComposition(layoutToCompName(this.layout, size));

            this.setupIconLayer();
            this.setupTextLayer();

            if (IsBlink)
            {
                // Turning blink off and on recreates the blink player, so its BTN_BLINK or
                // BTN_BLINK_8 variant matches the new size.
                IsBlink = false;
                IsBlink = true;
            }
        }

        /// <summary>
        /// ボタン作成時のサイズ
        /// </summary>
        static ButtonSize GetCreateButtonSize()
        {
            // Strictly more than six: six registered buttons give MAX_6, and seven give MAX_8.
            if (Global.BottomBar.ButtonManager.Count > 6)
                return ButtonSize.MAX_8;
            
            return ButtonSize.MAX_6;
        }

		/// <summary>
		/// レイアウトからリソース名への変換関数
		/// </summary>
		/// <param name="layout">レイアウト</param>
		/// <returns>リソース名</returns>
        static string layoutToCompName(Layout layout, ButtonSize size)
		{
            // When the bar is hidden, every layout and size uses BTN_METAL. Left and right layouts
            // share one composition at both sizes; only the center layout has an _8 variant.
            if (Global.BottomBar.IsVisible)
            {
                if (size == ButtonSize.MAX_8)
                {
                    return layout == Layout.LeftIcon ? "BTN_LEFTICON" :
                           layout == Layout.RightIcon ? "BTN_RIGHTICON" :
                           "BTN_CENTERICON_8";
                }
                else
                {
                    return layout == Layout.LeftIcon ? "BTN_LEFTICON" :
                           layout == Layout.RightIcon ? "BTN_RIGHTICON" :
                           "BTN_CENTERICON";
                }
            }
            else
                return "BTN_METAL";
		}
        static string iconTypeToLayerName(IconType type)
        {
            // Maps each icon to its layer name in the ICON composition; Record maps to "SENSEKI"
            // and Score to "RECORD". Any value outside the enum throws.
            switch (type)
            {
                case IconType.ArrowLeft: return "ARROW_LEFT";
                case IconType.ArrowRight: return "ARROW_RIGHT";
                case IconType.ArrowUp: return "ARROW_UP";
                case IconType.ArrowDown: return "ARROW_DOWN";
                case IconType.Help: return "HELP";
                case IconType.Info: return "INFO";
                case IconType.Setting: return "SETTING";
                case IconType.Close: return "CLOSE";
                case IconType.Record: return "SENSEKI";
                case IconType.Score: return "RECORD";
                case IconType.History: return "HISTORY";
                case IconType.Logout: return "LOGOUT";
                case IconType.IDInput: return "IDINPUT";
                case IconType.Shop: return "SHOP";
                case IconType.MyItem: return "MYITEM";
                case IconType.MainMenu: return "MAINMENU";
                case IconType.Gacha: return "GACHA";
                case IconType.Item: return "ITEM";
                case IconType.Exit: return "EXIT";
                case IconType.MyData: return "DATA";
                case IconType.Offline: return "OFFLINE";
                case IconType.OfficialSite: return "OFFICIAL_SITE";
                case IconType.NoahOffer: return "REWARDS";
                case IconType.Skip: return "SKIP";
                case IconType.PCSkip: return "PC_SKIP";
                case IconType.MailBox: return "MAIL";
                case IconType.Replay: return "REPLAY";
                case IconType.CacheClear: return "CACHE";
                case IconType.PrivacyPolicy: return "PRIVACY";
                default: throw new System.ArgumentOutOfRangeException("BottomBarButton.iconTypeToLayerName : out of range");
            }
        }

        #region 点滅関係
        DraveBex.AEPlayer blinkAuth = null;
        /// <summary>点滅フラグ</summary>
		public bool IsBlink
		{
			// Blinking is on exactly when a blink player exists.
			get { return blinkAuth != null; }
			set
			{
                // Setting the current value does nothing, so repeated true does not create extra
                // players.
                if (IsBlink == value)
                    return;
				
				if(value) this.blinkAuth = requestBlinkAuth();
				else 
				{
					DraveBex.AEItemCreator.DestroyAEPlayer(blinkAuth);
					blinkAuth = null;
				}
			}
		}

		DraveBex.AEPlayer requestBlinkAuth()
		{
			// 点滅用のAEPlayerはスロな感じから結構使われるので、SceneManager管理からはずすか、コンストラクタをいじって
			// screenManager指定を削除したほうがいいと思われる。
			// どっちにしろ他のAEといっしょなのもあれだな。個別管理のほうがよさそう。
            var player = DraveBex.AEItemCreator.CreateAEPlayar(size == ButtonSize.MAX_6 ? "BTN_BLINK" : "BTN_BLINK_8", Global.BottomBarAEManager.Instance.BarFileAsset, Global.BottomBarAEManager.Instance.BarScreenManager);
				// The blink player loops with priority 2 and is centered. It is parented at the
				// button's local origin so it moves with the button, and it is already playing
				// when returned.
				player.wrapMode = AEU.WrapMode.Loop; 
				player.priority = 2; 
				DraveBex.AEFunctions.SetAnchorPoint(player, AEU.LayoutPivot.MiddleCenter);
				player.transform.parent = this.transform;
				player.transform.localPosition = new Vector3(0, 0);
				player.Play();
				return player;
		}
		#endregion

		#region 残り表示
		IconType iconType;
		/// <summary>
		/// Size of the composition in use; requestBlinkAuth reads it to pick the blink variant.
		/// </summary>
		private ButtonSize size;
		private string text;

        #region 連打対策
		ButtonStat currentStat = ButtonStat.None;
        enum ButtonStat{ None, Cooldown }

        public int CooldownFrame { get; set; }

        protected override void onPush(object sender)
        {
            // A push during cooldown is dropped entirely. An accepted push starts a new cooldown
            // before the base handles it.
            if (currentStat == ButtonStat.None)
            {
                this.requestCooldown();
                base.onPush(sender);
                isPushing = true;
            }
        }
        bool isPushing = false;
        protected override void onPushAnimEnded(object sender)
        {
            // The end of a push animation is forwarded only once for each accepted push.
            if (isPushing)
            {
                base.onPushAnimEnded(sender);
                isPushing = false;
            }
        }

		void requestCooldown()
		{
			// Does nothing while a cooldown is running, so cooldown coroutines never overlap.
			if(currentStat == ButtonStat.None)
			{
				currentStat = ButtonStat.Cooldown;
				GlobalSceneManager.StartGlobalCoroutine(cooldown());
			}
		}

		IEnumerator cooldown()
		{
            // Copies CooldownFrame when the count begins; with 6, the button unlocks after six
            // end-of-frame waits.
            int cooldownFrame = CooldownFrame;
			while(cooldownFrame > 0)
			{
				yield return new WaitForEndOfFrame();
				cooldownFrame--;
			}
			currentStat = ButtonStat.None;
		}
        #endregion
        #endregion

        /// <summary>表示フラグ</summary>
        public override bool Visible
        {
            get
            {
                // While the button is being added, Visible reads and writes the buffered value,
                // and the base stays hidden.
                if (isAdding) return this.tempVisible;
                return base.Visible;
            }
            set
            {
                if (isAdding) this.tempVisible = value;
                else base.Visible = value;
            }
        }

        bool isAdding = false;
        bool tempVisible = false;

        /// <summary>
        /// ボトムバーに乗る際のロックを行う
        /// </summary>
        public void LockForAddingBottomBar()
        {
            isAdding = true;
            // Remembers the current visibility before hiding; Visible sets made during the lock
            // change only this copy.
            tempVisible = base.Visible;
            base.Visible = false;
        }

        /// <summary>
        /// ボトムバーに乗る際のロックを解除する
        /// </summary>
        public void UnlockForAddingBottomBar()
        {
            isAdding = false;
            // Restores the buffered value: if the button was visible, locked, set to false, then
            // unlocked, it stays hidden.
            base.Visible = tempVisible;
        }

        /// <summary>レイアウト</summary>
        public enum Layout
        {
            /// <summary>アイコンが左にあるレイアウト</summary>
            LeftIcon,
            /// <summary>アイコンが右にあるレイアウト</summary>
            RightIcon,
            /// <summary>アイコンが中央にあるレイアウト</summary>
            CenterIcon
        }
	}
}
