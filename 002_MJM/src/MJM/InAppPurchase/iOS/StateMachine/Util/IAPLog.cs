/*
 * Writes purchase log lines to PlayLog under the InAppPurchase tag, from a format string with
 * arguments, a plain string or any object's ToString.
 */
using MJM.InAppPurchasePlugin;

namespace MJM.InAppPurchase.iOS.StateMachine.Util
{
	internal static class IAPLog {
		private static readonly string Tag = "InAppPurchase";
		public static void Write(string format, params object[] args)
		{
			PlayLog.AppendLine(Tag, string.Format(format, args));
		}

		public static void Write(string log)
		{
			PlayLog.AppendLine(Tag, log);
		}

		public static void Write(object log)
		{
			PlayLog.AppendLine(Tag, log.ToString());
		}
	}
}
