using System.Windows.Controls;

namespace BitrateTool
{
    /// <summary>
    /// Static access for the pages to the host that MainWindow hands in.
    /// </summary>
    public static class PageSwitcher
    {
        public static IPageSwitcher pageSwitcher;

        /// <summary>
        /// Time in milliseconds that the welcome and goodbye splashes stay.
        /// </summary>
        public static int SplashDelay { get; set; }

        public static string Header
        {
            get { return pageSwitcher.HeaderText; }
            set { pageSwitcher.HeaderText = value; }
        }

        public static bool StayOnTop
        {
            get { return pageSwitcher.TopMost; }
            set { pageSwitcher.TopMost = value; }
        }

        public static void Switch(Page nextPage)
        {
            pageSwitcher.Navigate(nextPage);
        }

        public static bool StepForward()
        {
            return pageSwitcher.GoForward();
        }

        public static bool StepBack()
        {
            return pageSwitcher.GoBack();
        }

        public static void Close()
        {
            pageSwitcher.CloseApplication();
        }
    }
}
