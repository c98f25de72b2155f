/*
 * Provides a ShowIcon attached property that, when set to false on a Window, removes the title-bar
 * icon by giving the native window the dialog-modal-frame extended style once its handle exists.
 * Setting the value back to true does not restore the icon.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace App.Dialogs
{
    #region WindowIconBehavior
    /// <summary>
    /// Allows the icon used a window title to be toggled.
    /// </summary>
    public class WindowIconBehavior
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_DLGMODALFRAME = 0x0001;
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOZORDER = 0x0004;
        private const int SWP_FRAMECHANGED = 0x0020;

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The default is true, so the change callback runs only when a value other than the
        /// default is set.
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.RegisterAttached("ShowIcon",
            typeof(bool),
            typeof(WindowIconBehavior),
            new FrameworkPropertyMetadata(true, OnShowIconChanged));
        public static bool GetShowIcon(UIElement element)
        {
            return (bool)element.GetValue(ShowIconProperty);
        }
        public static void SetShowIcon(UIElement element, bool value)
        {
            element.SetValue(ShowIconProperty, value);
        }
        /// <summary>
        /// The sender must be a Window; attaching this to any other element throws an
        /// InvalidCastException. Only False removes the icon.
        /// </summary>
        private static void OnShowIconChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
                HookSourceInitialized((Window)s);
        }
        public static void HookSourceInitialized(Window target)
        {
            // The style can only be changed once the Win32 handle exists, which is when
            // SourceInitialized fires; on a window whose source is already initialized, this hook
            // has no effect.
            target.SourceInitialized += (s, a) =>
            {
                IntPtr hwnd = new WindowInteropHelper(target).Handle;
                int extendedStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
                // The new bit is ORed into the current extended style, keeping the existing bits.
                SetWindowLong(hwnd, GWL_EXSTYLE, extendedStyle | WS_EX_DLGMODALFRAME);
                // SWP_FRAMECHANGED makes Windows recompute the non-client frame so the new style
                // takes effect, while the other flags keep position, size and Z order unchanged.
                SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0,
                    SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
            };
        }

    }
    #endregion
}
