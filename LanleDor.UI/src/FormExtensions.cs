/*
 * Enables or greys out the Close command of a Windows Forms window through its Win32 window menu,
 * which also governs the title-bar close button.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace LanleDor.UI
{
    public static class FormExtensions
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, int wIDEnableItem, int wEnable);

        private const int SC_CLOSE = 0xF060;
        private const int MF_DISABLED = 0x00000002;
        private const int MF_ENABLED = 0x00000000;

        public static void SetCloseButtonState(this Form form, bool isEnabled)
        {
            // Passing false returns the window's current menu rather than resetting it, and
            // SC_CLOSE is addressed by its command identifier.
            IntPtr menuHandle = GetSystemMenu(form.Handle, false);

            int menuEnabledState = isEnabled ? MF_ENABLED : MF_DISABLED;

            EnableMenuItem(menuHandle, SC_CLOSE, menuEnabledState);
        }
    }
}
