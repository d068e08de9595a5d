using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BitrateTool
{
    /// <summary>
    /// Interaction logic for Page1_Welcome.xaml
    /// </summary>
    public partial class Page1_Welcome : Page
    {
        /// <summary>
        /// Splash page; after SplashDelay milliseconds it moves on to the bitrate kind page by
        /// itself.
        /// </summary>
        public Page1_Welcome()
        {
            this.InitializeComponent();
            this.AdjustInformation();
        }

        #region Private Methods

        /// <summary>
        /// Adjust all needed information on this screen
        /// </summary>
        private void AdjustInformation()
        {
            // delay for a set amount
            Task.Delay(PageSwitcher.SplashDelay).ContinueWith(task =>
            {
                Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        PageSwitcher.Switch(new Page2_BitrateKind());
                    }));
            });
        }

        #endregion
    }
}
