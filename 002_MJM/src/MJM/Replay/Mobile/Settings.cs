/*
 * Defines one read-only key string, "URLString", for the mobile replay URL.
 */
namespace MJM.Replay.Mobile {
	internal static class Settings {
		public static readonly string ReplayURLKey = "URLString";
	}
}
