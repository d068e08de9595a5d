using BitrateTool.Properties;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;

namespace BitrateTool
{
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // CenterOwner needs an owner, so the main window is used.
            this.Owner = Application.Current.MainWindow;
            ReadVersions();
        }

        /// <summary>
        /// gets the current software version
        /// </summary>
        void ReadVersions()
        {
            var assembly = Assembly.GetExecutingAssembly();
            AppVersions.Text = string.Format("Version: {0}", assembly.GetName().Version);
            AppCopyright.Text = FileVersionInfo.GetVersionInfo(assembly.Location).LegalCopyright;
        }

        public void ShowAboutDialog()
        {
            // A new dialog is shown, so the instance this is called on stays hidden.
            AboutDialog aboutDialog = new AboutDialog();
            aboutDialog.Title = Properties.Resources.EN_AboutPageTitle;
            aboutDialog.ShowDialog();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        private void Hyperlink_RequestNavigateMail(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
            // Marks the navigation as dealt with by this handler.
            e.Handled = true;
        }

        private void FaceBookButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://social.example/company-page");
        }

        private void YouTubeButton_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://video.example/company-channel");
        }
    }
}
