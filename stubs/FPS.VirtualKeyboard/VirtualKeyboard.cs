// Stand-in for the on-screen keyboard component. Its licence check stays in force: the validator
// accepts no key, so the keyboard shows that it is unlicensed instead of its keys.
using System.Windows;
using System.Windows.Controls;

namespace FPS.VirtualKeyboard.Common
{
    public static class LicenseValidator
    {
        public static string LicenceKey { get; set; }

        /// <summary>
        /// No key is valid for this stand-in.
        /// </summary>
        public static bool IsLicensed
        {
            get { return false; }
        }
    }
}

namespace FPS.VirtualKeyboard
{
    public class VirtualKeyboard : UserControl
    {
        public VirtualKeyboard()
        {
            if (!Common.LicenseValidator.IsLicensed)
                Content = new TextBlock
                {
                    Text = "On-screen keyboard: unlicensed",
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
        }

        /// <summary>
        /// Set by the web presenter; the stand-in only keeps the value.
        /// </summary>
        public bool IsStandAlone { get; set; }

        public void ForceUpdateLayout()
        {
            InvalidateMeasure();
            UpdateLayout();
        }
    }
}
