/*
 * Wraps the Win32 device-context calls needed to read the screen's logical DPI. GetDPI takes the
 * screen DC, asks GetDeviceCaps for the horizontal and vertical pixels per logical inch, and
 * releases the DC again. DeviceCap names the GetDeviceCaps index constants.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace branolix.FrontFace.TK.ContentPresenters
{
    public class Interop
    {
        [DllImport("User32.dll")]
        public static extern int ReleaseDC (IntPtr hWnd, IntPtr hDC);

        [DllImport("User32.dll")]
        public static extern IntPtr GetDC (IntPtr hWnd);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps (
            IntPtr hdc, 
            int nIndex);

        /// <summary>
        /// Each value is passed as the nIndex argument of GetDeviceCaps after a cast to int.
        /// </summary>
        public enum DeviceCap
        {
            DRIVERVERSION = 0,
            TECHNOLOGY = 2,
            HORZSIZE = 4,
            VERTSIZE = 6,
            HORZRES = 8,
            VERTRES = 10,
            BITSPIXEL = 12,
            PLANES = 14,
            NUMBRUSHES = 16,
            NUMPENS = 18,
            NUMMARKERS = 20,
            NUMFONTS = 22,
            NUMCOLORS = 24,
            PDEVICESIZE = 26,
            CURVECAPS = 28,
            LINECAPS = 30,
            POLYGONALCAPS = 32,
            TEXTCAPS = 34,
            CLIPCAPS = 36,
            RASTERCAPS = 38,
            ASPECTX = 40,
            ASPECTY = 42,
            ASPECTXY = 44,
            SHADEBLENDCAPS = 45,

            LOGPIXELSX = 88,
            LOGPIXELSY = 90,

            SIZEPALETTE = 104,
            NUMRESERVED = 106,
            COLORRES = 108,

            PHYSICALWIDTH = 110,
            PHYSICALHEIGHT = 111,
            PHYSICALOFFSETX = 112,
            PHYSICALOFFSETY = 113,
            SCALINGFACTORX = 114,
            SCALINGFACTORY = 115,

            VREFRESH = 116,
            DESKTOPVERTRES = 117,
            DESKTOPHORZRES = 118,
            BLTALIGNMENT = 119
        }

		/// <summary>
		/// Passing IntPtr.Zero to GetDC gives the DC of the whole screen, and the same zero handle
		/// goes to ReleaseDC, which must follow every GetDC. At 100 percent scaling the usual
		/// result is 96 by 96.
		/// </summary>
		public static Point GetDPI()
		{
			Point point = new Point();
			IntPtr intPtr = Interop.GetDC(IntPtr.Zero);
			point.X = Interop.GetDeviceCaps(intPtr, (int)DeviceCap.LOGPIXELSX);
			point.Y = Interop.GetDeviceCaps(intPtr, (int)DeviceCap.LOGPIXELSY);

			Interop.ReleaseDC(IntPtr.Zero, intPtr);
			return point;
		}

    }
}
