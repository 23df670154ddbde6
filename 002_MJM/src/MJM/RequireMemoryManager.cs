/*
 * Keeps one shared set of memory requirements, in kilobytes, for reaching the play-auth, yaku
 * display and result scenes. Set replaces all three values together, and each getter reads one
 * field.
 */
namespace MJM {

	public struct RequireMemory {
		public readonly int PlayAuth;
		public readonly int YakuDisplay;
		public readonly int Result;

		public RequireMemory(int playAuth, int yakuDisplay, int result) {
			this.PlayAuth = playAuth;
			this.YakuDisplay = yakuDisplay;
			this.Result = result;
		}
	}

	internal static class RequireMemoryManager {
		/// <summary>
		/// Starts as the default struct, so every getter returns 0 until Set is called.
		/// </summary>
		static RequireMemory requireMemory = new RequireMemory();

		/// <summary>プレイ認証確認シーンまでに必要なメモリ量(KB)を取得</summary>
		public static int RequirePlayAuthMemoryKB() {
			return requireMemory.PlayAuth;
		}

		/// <summary>役表示シーンまでに必要なメモリ量(KB)を取得</summary>
		public static int RequireYakuDisplayMemoryKB() {
			return requireMemory.YakuDisplay;
		}

		/// <summary>リザルトシーンまでに必要なメモリ量(KB)を取得</summary>
		public static int RequireResultMemoryKB() {
			return requireMemory.Result;
		}

		/// <summary>必要メモリ量をセット</summary>
		public static void Set(RequireMemory require) {
			requireMemory = require;
		}
	}
}
