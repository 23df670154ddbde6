/*
 * Shows a native message box with a title and a message, choosing the backend from
 * Application.platform on every call: iOS calls a function linked into the player, Android calls a
 * static Show on a Java class, and Windows and the Windows editor call the Win32 MessageBoxW.
 * Every other platform goes to a backend that does nothing. The backends share no state, and
 * nothing about the user's response is returned.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace MJM.Device
{
	/// <summary>
	/// Native system dialog.
	/// </summary>
	public static class SystemDialog
	{
		/// <summary>
		/// Shows a system dialog.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		public static void ShowSystemDialog(string title, string message)
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					MJM.Device.Internal.SystemDialogAndroid.Show(title, message);
					break;
				case RuntimePlatform.IPhonePlayer:
					MJM.Device.Internal.SystemDialogiOS.Show(title, message);
					break;
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.WindowsEditor:
					MJM.Device.Internal.SystemDialogWindows.Show(title, message);
					break;
				default:
					MJM.Device.Internal.SystemDialogNull.Show(title, message);
					break;
			}
		}
	}
}

namespace MJM.Device.Internal
{
	internal static class SystemDialogiOS
	{
		/// <summary>
		/// "__Internal" makes the runtime bind to a symbol linked into the app binary itself rather
		/// than to a separate library.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "ShowSystemDialog_")]
		private static extern void ShowSystemDialog_(string title, string message);

		public static void Show(string title, string message)
		{
			ShowSystemDialog_(title, message);
		}
	}

	internal static class SystemDialogAndroid
	{
		public static void Show(string title, string message)
		{
			try
			{
				var dialogClass = new AndroidJavaClass("jp.co.dorbetor.vellavio.mjmobile.ui.SystemDialog");
				dialogClass.CallStatic("Show", title, message);
			}
			catch (Exception e)
			{
				// A failure to find or call the Java class is logged and swallowed, so callers
				// never see an exception from this path.
				Debug.LogException(e);
			}
		}
	}

	internal static class SystemDialogWindows
	{
		[DllImport("User32.dll", EntryPoint = "MessageBoxW", CharSet = CharSet.Unicode)]
		private static extern int MessageBoxW(IntPtr hWnd, string message, string title, uint style);

		[DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
		private static extern IntPtr FindWindow(string className, string windowName);

		public static void Show(string title, string message)
		{
			// MessageBoxW takes the message before the title, the reverse of Show's parameter
			// order. The call is modal and returns only once the box is closed.
			MessageBoxW(getHWnd(), message, title, (uint)MessageBoxStyle.MB_OK);
		}

		private static IntPtr getHWnd()
		{
			// Three window titles are tried in turn. If none matches, IntPtr.Zero is returned and
			// the box opens with no owner window.
			IntPtr hWnd = FindWindow(null, PrjConfig.GetConfig(PrjConfig.Platform.iOS).AppTitle);
			if (hWnd == IntPtr.Zero)
			{
				hWnd = FindWindow(null, PrjConfig.WindowTitleEN);
				if (hWnd == IntPtr.Zero)
				{
					hWnd = FindWindow(null, PrjConfig.AppNameFullJP);
				}
			}
			return hWnd;
		}

		/// <summary>
		/// Only MB_OK is used. Icon members share values because they are alternative names for the
		/// same flag.
		/// </summary>
		private enum MessageBoxStyle : uint
		{
			MB_OK = 0u,
			MB_OKCANCEL = 1u,
			MB_ABORTRETRYIGNORE = 2u,
			MB_YESNOCANCEL = 3u,
			MB_YESNO = 4u,
			MB_RETRYCANCEL = 5u,
			MB_CANCELTRYCONTINUE = 6u,
			MB_ICONHAND = 16u,
			MB_ICONERROR = 16u,
			MB_ICONSTOP = 16u,
			MB_ICONQUESTION = 32u,
			MB_ICONEXCLAMATION = 48u,
			MB_ICONWARNING = 48u,
			MB_ICONASTERISK = 64u,
			MB_ICONINFORMATION = 64u,
		}
	}

	internal static class SystemDialogNull
	{
		public static void Show(string title, string message)
		{
		}
	}
}
