/*
 * Lazily creates one shared holder for the bottom bar's AE file asset and screen manager. Start
 * loads both only when no instance exists, and marks the screen manager's whole root hierarchy
 * DontDestroyOnLoad. Reset drops the instance, so the next access to Instance loads them again.
 */
using UnityEngine;
using DraveBex;

namespace Global {
	/// <summary>
	/// ボトムバー関連のAE管理
	/// </summary>
	public class BottomBarAEManager {
		/// <summary>
		/// AE基本順序
		/// </summary>
		public enum Priority {
			/// <summary>
			/// バー下地
			/// </summary>
			Base,

			/// <summary>
			/// ボタン
			/// </summary>
			Button,

			/// <summary>
			/// テキスト
			/// </summary>
			Text,

			/// <summary>
			/// お知らせ
			/// </summary>
			Notify,
		}

		public AEAuthFileSet BarFileAsset { get; private set; }
		public AEAuthScreenManager BarScreenManager { get; private set; }

		/// <summary>
		/// BarAssetsとBarScreenManagerの初期化と、
		/// 基底オブジェクトとその子へのDontDestroyOnLoadの設定を行う。
		/// </summary>
		/// <exception cref="MissingReferenceException">DontDestroyOnLoadの呼び出しに失敗した際に発生</exception>
		public static void Start() {
			if (theInstance == null) {
				theInstance = new BottomBarAEManager() {
					BarFileAsset = FileManager.LoadFileAssets("AE/CMN/BOTTOMBAR"),
					BarScreenManager = DraveBex.AEFunctions.GetAEManager(AEScreens.Bar),
				};

				// Marks the topmost ancestor, so the screen manager's parents survive scene loads
				// along with it.
				GlobalUtility.DontDestroyOnLoadRecursive(findRootComponent(Instance.BarScreenManager));
			}
		}

		/// <summary>
		/// インスタンスの再利用を防ぐ
		/// </summary>
		public static void Reset() {
			if (theInstance != null) {
				theInstance.BarFileAsset = null;
				theInstance.BarScreenManager = null;
				theInstance = null;
			}
		}

		/// <summary>
		/// Starts on first access, so callers never receive null unless Start itself throws.
		/// </summary>
		public static BottomBarAEManager Instance {
			get {
				if (theInstance == null) {
					Start();
				}

				return theInstance;
			}
		}

		#region 自前初期化式

		// 親をたどって最上位のComponentを返す
		private static Component findRootComponent(Component comp) {
			// Recurses up through the Transform parents; a component with no parent is its own
			// root.
			if (comp.transform.parent == null) {
				return comp;
			} else {
				return findRootComponent(comp.transform.parent);
			}
		}

		// インスタンス管理
		private static BottomBarAEManager theInstance = null;

		#endregion
	}
}
