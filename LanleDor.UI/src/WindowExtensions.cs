/*
 * Window helpers: an input-error message box, a wrapper for modal display, and Win32 calls that
 * enable or disable Close in the system menu.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace LanleDor.UI
{
	public static class WindowExtensions
	{
		private const int SC_CLOSE = 0xF060;
		private const int MF_DISABLED = 0x00000002;
		private const int MF_ENABLED = 0x00000000;

		[DllImport("User32")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[DllImport("User32")]
		private static extern int EnableMenuItem(IntPtr hMenu, int wIDEnableItem, int wEnable);

		public static void DisplayInputError(this Window window, string invalidMessage) {
			MessageBox.Show(invalidMessage, "Invalid Input", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		public static void SetCloseButtonState(this Window window, bool isEnabled) {
			// The handle is zero until the window's native source exists, so this call needs a
			// window that has been shown.
			IntPtr windowHandle = new WindowInteropHelper(window).Handle;
			IntPtr systemMenuHandle = GetSystemMenu(windowHandle, false);
			int newMenuState = isEnabled ? MF_ENABLED : MF_DISABLED;
			// Changing the Close item in the system menu also changes the title-bar close button.
			EnableMenuItem(systemMenuHandle, SC_CLOSE, newMenuState);
		}

		public static bool ShowModal(this Window window) {
			// A null or false dialog result both give false.
			return (window.ShowDialog() == true);
		}
	}
}
