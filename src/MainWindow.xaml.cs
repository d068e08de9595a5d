using BitrateTool.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BitrateTool
{
    public partial class MainWindow : Window, IPageSwitcher
    {
        private Page1_Welcome m_Splash;
        private Page6_GoodbyePage m_Splash_End;
        private RegistryPreferences m_Preferences;

        public MainWindow()
        {
            this.InitializeComponent();
            InitializeWizard();
        }

        #region init

        #region init wizard

        private void InitializeWizard()
        {
            this.m_Preferences = new RegistryPreferences();
            // The licence dialog is modal and runs before any page is shown; declining shuts the
            // application down.
            if (!this.m_Preferences.AcceptedEULAVersion)
            {
                ShowLicenseAgreement();
            }

            // setup the page switcher static class
            PageSwitcher.pageSwitcher = this;

            // set initial splash timing
            PageSwitcher.SplashDelay = 1500; // 1.5 seconds

            // start showing the welcome page
            PageSwitcher.Switch(m_Splash = new Page1_Welcome());
        }

        private void ShowLicenseAgreement()
        {
            LicenceDialog licDialog = new LicenceDialog();

            if (licDialog.showDialog() == false)
            {
                // Shutdown only requests application exit; the rest of InitializeWizard still runs
                // afterwards.
                Application.Current.Shutdown();
            }
            else
            {
                // The acceptance is saved only after the user confirms, so a declined or closed
                // dialog asks again on the next start.
                this.m_Preferences.AcceptedEULAVersion = true;
                licDialog.Close();
            }
        }

        #endregion

        #region window interaction

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The window has no system title bar, so the caption label is the only place to drag
            // it.
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseApplication();
        }

        #endregion

        #endregion

        #region Page switcher

        /// <summary>
        /// go to the next page
        /// </summary>
        /// <param name="nextPage"></param>
        public void Navigate(Page nextPage)
        {
            // The close button stays hidden during the welcome splash and becomes visible from the
            // first real page onwards.
            if (nextPage.GetType() != typeof(Page1_Welcome) && btnClose.IsVisible == false)
            {
                btnClose.Visibility = Visibility.Visible;
            }

            // Hidden on the goodbye page so the user cannot start a second close while the delayed
            // close is pending.
            if (nextPage.GetType() == typeof(Page6_GoodbyePage))
            {
                btnClose.Visibility = Visibility.Hidden;
            }

            StepContainer.Content = nextPage;
        }

        /// <summary>
        /// goes back to the previous page
        /// </summary>
        /// <returns></returns>
        public bool GoBack()
        {
            if (StepContainer.CanGoBack)
            {
                StepContainer.GoBack();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// goes to the next page
        /// </summary>
        /// <returns></returns>
        public bool GoForward()
        {
            if (StepContainer.CanGoForward)
            {
                StepContainer.GoForward();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// display the goodbye message and close the app
        /// </summary>
        public void CloseApplication()
        {
            // Clears the caption and keeps the window on top so the goodbye splash stays in view
            // until the window closes.
            this.HeaderText = "";
            PageSwitcher.StayOnTop = true;
            PageSwitcher.Switch(m_Splash_End = new Page6_GoodbyePage());

            // delay for a set amount
            System.Threading.Tasks.Task.Delay(PageSwitcher.SplashDelay).ContinueWith(task =>
            {
                Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        Close();
                    }));
            });
        }

        #endregion

        #region Page database

        #region current page

        /// <summary>
        /// gets/sets the page shown by the main window
        /// </summary>
        public Page CurrentPage
        {
            get { return (Page)this.StepContainer.Content; }
            set { Navigate(value); }
        }

        /// <summary>
        /// Gets/sets the header text displayed in the main window
        /// </summary>
        public string HeaderText
        {
            get { return (string)txtCaption.Content; }
            set { txtCaption.Content = value; }
        }

        /// <summary>
        /// Gets/sets whether this window stays on top of other windows
        /// </summary>
        public bool TopMost
        {
            get { return Topmost; }
            set { Topmost = value; }
        }
        #endregion

        #endregion		
    }
}
