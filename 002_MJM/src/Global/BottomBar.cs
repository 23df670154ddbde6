/*
 * Static bottom bar shared across scenes. Start loads the AE assets through BottomBarAEManager and
 * creates the background bar player, whose play state provides IsVisible. ButtonManager queues Add
 * and Remove requests, keeping buttons only through weak references. Update applies pending
 * additions in Order position, then removals, then resizing and layout. Each Add locks the button
 * until Update inserts it and runs its unlock action.
 */
using DraveBex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AEU = DraveBex;

namespace Global {
	/// <summary>
	/// 戻る、閉じる、スキップなどのボタンからなるシーン下部のボタンバー
	/// </summary>
	public static class BottomBar {
		private static BottomBarAuthManager authManager;

		/// <summary>
		/// ボトムバーの高さ
		/// </summary>
		public static readonly int BarHeight;

		static BottomBar() {
			// Scales the 64-unit base height and rounds up. For example, a resolution scale of 1.5
			// gives 96.
			BarHeight = Mathf.CeilToInt(64f * MJM.ScreenUtil.getResolutionScale());
		}

		/// <summary>
		/// ゲーム開始時に呼ばれる <para />
		/// ボトムバーの初期化処理を行います
		/// </summary>
		public static void Start() {
			// Must run before the auth manager is built, because its constructor reads
			// BottomBarAEManager.Instance.
			BottomBarAEManager.Start();
			authManager = new BottomBarAuthManager();
		}

		/// <summary>
		/// ボトムバーの可視判定
		/// </summary>
		public static bool IsVisible {
			// Start must have been called first; until then authManager is null.
			get { return authManager.IsVisible; }
			set { authManager.IsVisible = value; }
		}

		/// <summary>
		/// フレーム毎に呼ばれる更新処理
		/// </summary>
		public static void Update() {
			ButtonManager.Update();
		}

		/// <summary>
		/// ボトムバー上のボタンの管理
		/// </summary>
		public static class ButtonManager {

			/// <summary>
			/// 登録しているボタンの並ぶ順番
			/// <para />
			/// index(=並び順) 0 が画面左寄せ、その他が均等に並んで配置される
			/// </summary>
			private enum Order {
				/// <summary>
				/// 戻る
				/// </summary>
				Back,

				/// <summary>
				/// 閉じる
				/// </summary>
				Close,

				/// <summary>
				/// キャンセル
				/// </summary>
				Cancel,

				/// <summary>
				/// ID入力
				/// </summary>
				IDInput,

				/// <summary>
				/// DLキャッシュを削除して再DLするダウンロード開始シーン用ボタン
				/// </summary>
				CacheClear,

				/// <summary>
				/// オフラインでの遊び方
				/// </summary>
				Offline,

				/// <summary>
				/// MainmenuButtonBase派生クラス以外
				/// </summary>
				Common,

				/// <summary>
				/// 設定ボタン
				/// </summary>
				Config,

				/// <summary>
				/// メールボックスボタン
				/// </summary>
				MailBox,

				/// <summary>
				/// マイページボタン
				/// </summary>
				MyData,

				/// <summary>
				/// 牌譜ボタン
				/// </summary>
				Replay,

				/// <summary>
				/// アイテムボタン
				/// </summary>
				Item,

				/// <summary>
				/// ショップボタン
				/// </summary>
				Shop,

				/// <summary>
				/// ガチャボタン
				/// </summary>
				Gacha,

				/// <summary>
				/// ヘルプボタン
				/// </summary>
				Help,

				/// <summary>
				/// プライバシーポリシーボタン
				/// </summary>
				PrivacyPolicy,

				/// <summary>
				/// 公式サイトボタン
				/// </summary>
				OfficialSite,

				/// <summary>
				/// スキップ(右寄せ)
				/// </summary>
				Skip,
			}

			#region フィールド

			/// <summary>
			/// Ordered by Order value. Entries are weak references, so a collected button is
			/// dropped at the next layout.
			/// </summary>
			private static List<ButtonData> buttons;
			private static Dictionary<Type, Order> typeOrderTable;

			/// <summary>
			/// isNeedAdjustTouchArea is set by the resize step and is consumed at the start of the
			/// next Update.
			/// </summary>
			private static bool isNeedAdjustLayout, isNeedAdjustTouchArea;
			private static List<ButtonData> addList;
			private static List<AEWidget.TouchableBase> removeList;

			#endregion

			/// <summary>
			/// ボトムバー上のボタンの数
			/// </summary>
			public static Int32 Count { get { return buttons.Count; } }

			/// <param name="button">追加するボタン</param>
			/// <exception cref="ArgumentNullException">buttonがnull</exception>
			public static void Add<ButtonType>(ButtonType button) where ButtonType : MJM.BottomBarButtonBase<ButtonType> {
				if (null == button) {
					throw new ArgumentNullException(string.Format(
						"BottomBar.ButtonManager.Add : argument is null (button type is {0}",
						typeof(ButtonType).ToString()
					));
				}

				// Lookup uses the exact generic type. Types missing from typeOrderTable are
				// ignored without locking the button.
				if (typeOrderTable.ContainsKey(typeof(ButtonType))) {
					Order order = typeOrderTable[typeof(ButtonType)];
					addList.Add(new ButtonData() { button = new WeakReference(button), order = order, unlock = () => button.UnlockForAddingBottomBar() });
					button.LockForAddingBottomBar();
					isNeedAdjustLayout = true;
				}
			}

			/// <summary>
			/// ボトムバーからボタンを削除する
			/// </summary>
			/// <param name="button">削除するボタン</param>
			/// <exception cref="ArgumentNullException">buttonがnull</exception>
			public static void Remove<ButtonType>(ButtonType button) where ButtonType : AEWidget.TouchableBase {
				if (null == button) {
					throw new ArgumentNullException(string.Format(
						"BottomBar.ButtonManager.Remove : argument is null (button type is {0}",
						typeof(ButtonType).ToString()
					));
				}

				// Deferred until Update, where removals run after additions, so a button added and
				// removed in the same frame ends up absent.
				removeList.Add(button);
				isNeedAdjustLayout = true;
			}

			/// <summary>
			/// ボトムバーから登録済みの全ボタンを削除する
			/// </summary>
			public static void RemoveAll() {
				// Clears pending additions without running their unlock actions.
				buttons.Clear();
				addList.Clear();
				removeList.Clear();
				isNeedAdjustLayout = true;
			}

			/// <summary>
			/// ボトムバーからボタンを探す
			/// </summary>
			/// <typeparam name="ButtonType">探すボタンの型</typeparam>
			/// <returns>見つかったボタン。見つからなかった場合はnull</returns>
			public static ButtonType Find<ButtonType>() where ButtonType : AEWidget.TouchableBase {
				Predicate<ButtonData> r;
				// Matches the exact runtime type, not subclasses. Pending additions are searched
				// before registered buttons.
				r = (data) => data.button.IsAlive && data.button.Target.GetType() == typeof(ButtonType);

				ButtonData found = addList.Find(r);
				if (found != null) return found.button.Target as ButtonType;

				found = buttons.Find(r);
				if (found != null) return found.button.Target as ButtonType;

				return null;
			}

			/// <summary>
			/// フレーム毎に呼ばれる更新処理
			/// </summary>
			public static void Update() {
				var previousCnt = Count;

				#region 追加処理

				foreach (var add in addList) {
					if (false == add.button.IsAlive) continue;

					var button = add.button.Target as AEWidget.TouchableBase;
					if (null == button) continue;
					if (button.IsDisposed) continue;

					// Inserts after the last live entry whose order is not greater, so equal
					// orders keep arrival order. For example, with [Back, Config, Skip], adding
					// Shop lands at index 2; with no such entry, -1 + 1 gives 0.
					int index = buttons.FindLastIndex((data) => data.button.IsAlive && false == ((int)data.order > (int)add.order)) + 1;
					buttons.Insert(index, add);
					add.unlock();
				}

				addList.Clear();

				#endregion

				#region 削除処理

				foreach (var rem in removeList) {
					// Matches by reference, so only the exact instance passed to Remove is
					// removed.
					buttons.RemoveAll((data) => data.button.IsAlive && ReferenceEquals(data.button.Target, rem));
				}

				removeList.Clear();

				#endregion

				#region タッチ可能領域の再設定処理

				if (isNeedAdjustTouchArea) {
					foreach (var data in buttons) {
						if (false == data.button.IsAlive) continue;

						var button = data.button.Target as AEWidget.TouchableBase;
						if (button != null) {
							// Flipping IsTouchable twice leaves its value unchanged while running
							// its setter twice, after the previous frame's resize.
							button.IsTouchable = !button.IsTouchable;
							button.IsTouchable = !button.IsTouchable;
						}
					}
					isNeedAdjustTouchArea = false;
				}

				#endregion

				#region リサイズ可能ボタンのリサイズ処理

				// Fires only when the count crosses 6 in either direction. For example, 6 to 7 or
				// 7 to 6 triggers it, but 7 to 8 does not.
				if ((previousCnt <= 6 && 6 < Count) || (6 < previousCnt && Count <= 6)) {
					foreach (var data in buttons) {
						if (false == data.button.IsAlive) continue;

						var resizable = data.button.Target as MJM.IResizableBottomBarButton;
						if (resizable != null) resizable.Resize();
					}

					Menu.Internal.MailBoxButton.AdjustNotificationPosition();
					Menu.Internal.GachaButton.AdjustNotificationPosition();

					isNeedAdjustTouchArea = true;
				}

				#endregion

				#region レイアウト調整処理

				if (isNeedAdjustLayout) {
					adjustLayout();
					isNeedAdjustLayout = false;
				}

				#endregion
			}

			/// <summary>
			/// ボトムバー上のボタンのレイアウトを調整する
			/// </summary>
			private static void adjustLayout() {
				// このメソッドが呼ばれている時点でボタンが画面から消えている あるいは
				// ボタンが存在していない場合はボタンが登録されていない扱いにする
				buttons.RemoveAll((data) => false == data.button.IsAlive);

				// 登録しているボタンが存在しない場合はここで終了
				if (0 == buttons.Count) return;

				// Sums the unscaled content widths of live buttons, then applies the resolution
				// scale once.
				float totalWidth = buttons.Aggregate(0f, (res, btn) => res += (btn.button.Target as AEWidget.TouchableBase).aeItem.contentSize.x);
				totalWidth *= MJM.ScreenUtil.getResolutionScale();
				float baseLocalPosX = MJM.ScreenUtil.SAFE_AREA.xMin;
				// Uses the negated top of the safe area as the bottom edge in local coordinates.
				float baseLocalPosY = -MJM.ScreenUtil.SAFE_AREA.yMax;

				// A lone Back, Close or Cancel button sits at the left, Skip at the right, and any
				// other button at the center.
				if (1 == buttons.Count) {
					var data = buttons.First();
					var button = data.button.Target as AEWidget.TouchableBase;

					if (data.order == Order.Back || data.order == Order.Close || data.order == Order.Cancel) {
						DraveBex.AEFunctions.SetAnchorPoint(button.aeItem, AEU.LayoutPivot.BottomLeft);
						button.transform.localPosition = new Vector3(baseLocalPosX, baseLocalPosY);
					} else if (data.order == Order.Skip) {
						DraveBex.AEFunctions.SetAnchorPoint(button.aeItem, AEU.LayoutPivot.BottomRight);
						button.transform.localPosition = new Vector3(MJM.ScreenUtil.SAFE_AREA.xMax, baseLocalPosY);
					} else {
						DraveBex.AEFunctions.SetAnchorPoint(button.aeItem, AEU.LayoutPivot.BottomCenter);
						button.transform.localPosition = new Vector3(baseLocalPosX + MJM.ScreenUtil.SAFE_AREA.width * 0.5f, baseLocalPosY);
					}
				} else {
					// スペーシング計算
					var buttonCount = buttons.Count;
					// Divides the leftover width among the gaps between buttons. For example, a
					// width of 1000 with three 200-wide buttons gives a spacing of 200 and
					// positions 0, 400 and 800, so the last button ends at 1000.
					var spacing = (MJM.ScreenUtil.SAFE_AREA.width - totalWidth) / (buttonCount - 1);

					// ボタン配置（左寄せ）
					var localPos = new Vector2(baseLocalPosX, baseLocalPosY);
					foreach (var data in buttons) {
						var button = data.button.Target as AEWidget.TouchableBase;
						DraveBex.AEFunctions.SetAnchorPoint(button.aeItem, AEU.LayoutPivot.BottomLeft);
						button.transform.localPosition = localPos;

						var width = button.aeItem.contentSize.x * MJM.ScreenUtil.getResolutionScale();
						// Rounding up at each step can push later buttons right by less than one
						// unit each.
						localPos.x += Mathf.Ceil(width + spacing);
					}
				}
			}

			#region 自前初期化式

			// 登録しているボタンとその基本順番
			static ButtonManager() {
				buttons = new List<ButtonData>();

				// LogoutButton shares the Back order, so it is placed and laid out like a Back
				// button.
				typeOrderTable = new Dictionary<Type, Order>() {
					{ typeof(MJM.BackButton),				Order.Back },
					{ typeof(MJM.CloseButton),				Order.Close },
					{ typeof(MJM.MatchingCancelButton),		Order.Cancel },
					{ typeof(Menu.LogoutButton),			Order.Back },
					{ typeof(MJM.IDInputButton),			Order.IDInput },
					{ typeof(MJM.CacheClearButton),			Order.CacheClear },
					{ typeof(MJM.OfflineButton),			Order.Offline },
					{ typeof(MJM.BottomBarButton),			Order.Common },
					{ typeof(Menu.Internal.MailBoxButton),	Order.MailBox },
					{ typeof(Menu.Internal.MyDataButton),	Order.MyData },
					{ typeof(Menu.Internal.ReplayButton),	Order.Replay },
					{ typeof(Menu.Internal.MyItemButton),	Order.Item },
					{ typeof(Menu.Internal.ShopButton),		Order.Shop },
					{ typeof(Menu.Internal.GachaButton),	Order.Gacha },
					{ typeof(Menu.Internal.ConfigButton),	Order.Config },
					{ typeof(MJM.HelpButton),				Order.Help },
					{ typeof(MJM.PrivacyPolicyButton),		Order.PrivacyPolicy },
					{ typeof(Login.PlayersSiteButton),		Order.OfficialSite },
					{ typeof(MJM.SkipButton),				Order.Skip },
				};

				addList = new List<ButtonData>();
				removeList = new List<AEWidget.TouchableBase>();
			}

			/// <summary>
			/// button is a weak reference, while unlock is a closure created in Add.
			/// </summary>
			private class ButtonData {
				public WeakReference button = new WeakReference(null);
				public Order order;
				public Action unlock;
			}

			#endregion
		}

		/// <summary>
		/// ボトムバー表示非表示AE再生・停止管理
		/// </summary>
		private class BottomBarAuthManager {

			/// <summary>
			/// Any exception is swallowed, in which case authPlayer may stay unassigned.
			/// </summary>
			public BottomBarAuthManager() {
				try {
					authPlayer = DraveBex.AEItemCreator.CreateAEPlayar(BarAuthCompName, BottomBarAEManager.Instance.BarFileAsset, BottomBarAEManager.Instance.BarScreenManager);
					authPlayer.priority = 0;

					// 一旦再生させることでAEWidget.TouchableSpriteの初期化関数を呼んでる
					authPlayer.Pause();

					DraveBex.AEFunctions.SetAnchorPoint(authPlayer, AEU.LayoutPivot.BottomCenter);
					DraveBex.AEFunctions.ConnectToLayoutPivot(
						authPlayer.gameObject,
						BottomBarAEManager.Instance.BarScreenManager,
						DraveBex.LayoutBase.BOTTOM_CENTER,
						DraveBex.LayoutMode.SAFE_AREA
					);

					// Scales the width only, so that contentSize.x × scale × resolution scale
					// equals MAINVIEW_WIDTH.
					var scale = MJM.ScreenUtil.MAINVIEW_WIDTH / authPlayer.contentSize.x / MJM.ScreenUtil.getResolutionScale();
					authPlayer.transform.localScale = new Vector3(scale, 1, 1);
				} catch (Exception) { }
			}

			// 可視判定
			public bool IsVisible {
				// Any state other than Stopped counts as visible. Setting true pauses the player,
				// showing it frozen, and setting false stops it.
				get { return authPlayer.playState != AEU.PlayState.Stopped; }

				set {
					if (value) authPlayer.Pause();
					else authPlayer.Stop();
				}
			}

			private AEU.PlayerBase authPlayer;

			private static readonly string BarAuthCompName = "BASE";
		}
	}
}
