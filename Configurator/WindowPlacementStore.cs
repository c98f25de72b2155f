/*
 * Converts a window's Win32 placement to an XML string and back, so its position and state can be
 * kept between runs. SavePlacement reads the placement with GetWindowPlacement and serializes it.
 * RestorePlacement deserializes it, then either maximizes the WPF window or applies the placement
 * to the handle.
 */
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Interop;
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows.Forms;
using branolix.m.Sdk;
using branolix.FrontFace.TK.Configurator;

namespace App.Dialogs
{
    /// <summary>
    /// Window settings serializer (UTF8)
    /// </summary>
    static public class WindowPlacementStore
    {
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetWindowPlacement(IntPtr hWnd,
           [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowPlacement(IntPtr hWnd,
           out WINDOWPLACEMENT lpwndpl);

        /// <summary>
        /// Both are shared by the two methods; the serializer is built once for WINDOWPLACEMENT.
        /// </summary>
        private static UTF8Encoding encoding = new UTF8Encoding();
        private static XmlSerializer serializer = new XmlSerializer(typeof(WINDOWPLACEMENT));

        /// <summary>
        /// Setting the new window layout.
        /// </summary>
        public static void RestorePlacement(IntPtr windowHandle,
           string serializedLayout, Window window)
        {
            // A null or empty layout means nothing was saved yet, so the window keeps its default
            // placement.
            if (string.IsNullOrEmpty(serializedLayout)) return;

            byte[] xmlBytes = encoding.GetBytes(serializedLayout);
            WINDOWPLACEMENT wndPlacement;
            using (MemoryStream memoryStream = new MemoryStream(xmlBytes))
            {
                try
                {
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // DTD processing is prohibited and no resolver is set, so the stored text
                    // cannot pull in external entities.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    using (XmlReader xmlReader = XmlReader.Create(memoryStream, readerSettings))
                        wndPlacement =
                           (WINDOWPLACEMENT)serializer.Deserialize(xmlReader);
                }
                catch (InvalidOperationException)
                {
                    // Missing or corrupt windows settings is no big
                    // deal. We're not loosing any important data.
                    // Hence we can just ignore this exception.
                    return;
                }

                // SetWindowPlacement expects length to hold the structure size, so it is set here
                // instead of being taken from the stored text.
                wndPlacement.length = Marshal.SizeOf(
                   typeof(WINDOWPLACEMENT));
                wndPlacement.flags = 0;
                // A window saved while minimized is reopened normal: a stored showCmd of 2 becomes
                // 1, while other values pass through.
                wndPlacement.showCmd = 
                    wndPlacement.showCmd == SW_SHOWMINIMIZED ? 
                    SW_SHOWNORMAL : wndPlacement.showCmd;
                // A maximized state is applied through WindowState; in that case the stored normal
                // position is not applied.
                if (wndPlacement.showCmd == SW_SHOWMAXIMIZED)
                    window.WindowState = WindowState.Maximized;
                else
                    SetWindowPlacement(windowHandle, ref wndPlacement);
            }
        }

        /// <summary>
        /// Serialize the window layout.
        /// </summary>
        public static string SavePlacement(IntPtr windowHandle)
        {
            WINDOWPLACEMENT wndPlacement;
            // Reads the current placement, including the show command, from the native window.
            GetWindowPlacement(windowHandle, out wndPlacement);

            using (MemoryStream memoryStream = new MemoryStream())
            using (XmlTextWriter xmlTextWriter = new XmlTextWriter(
               memoryStream, Encoding.UTF8))
            {
                serializer.Serialize(xmlTextWriter, wndPlacement);
                byte[] xmlBytes = memoryStream.ToArray();

                // The UTF-8 bytes written by the serializer are decoded into the string form that
                // RestorePlacement accepts.
                return encoding.GetString(xmlBytes);
            }
        }
    }
}
