using Peak.Can.Bitrate;

namespace BitrateTool
{
    /// <summary>
    /// Helpers that every page shares: dialogs, closing, and the default search settings.
    /// </summary>
    public static class Utility
    {
        public static void ShowMessageDialog(string title, string text, DialogType type)
        {
            MessageDialog dialog = new MessageDialog
            {
                DialogTitle = title,
                Description = text,
                ButtonText = Properties.Resources.EN_MessageDialogButtonOk,
                dialogType = type
            };
            dialog.ShowDialog();
        }

        public static void closeApp()
        {
            PageSwitcher.Close();
        }

        /// <summary>
        /// ShowAboutDialog opens its own instance, so the one created here is closed after it
        /// and does not keep the application open.
        /// </summary>
        public static void ShowAboutPage()
        {
            AboutDialog aboutDialog = new AboutDialog();
            aboutDialog.ShowAboutDialog();
            aboutDialog.Close();
        }

        /// <summary>
        /// Classic CAN search: 500 kbit/s with 80 MHz as the only clock.
        /// </summary>
        public static BitrateSeeker GetDefaultBitrateSeekerValues()
        {
            return new BitrateSeeker(500000, default(BitrateType), 75, 85, 8, 385, uint.MaxValue,
                new ClockFrequency[] { ClockFrequency.Mhz_80 }, FilterOptions.Frequency);
        }

        public static BitrateSeekerFD GetDefaultBitrateSeekerFDValues()
        {
            return new BitrateSeekerFD(0, 0, 75, 85, 75, 85, 8, 385, 8, 49, uint.MaxValue, uint.MaxValue,
                null, FilterOptions.Frequency, FilterOptions.Frequency, 0, 0);
        }
    }
}
