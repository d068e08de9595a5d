using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace BitrateTool
{
    /// <summary>
    /// Interaktionslogik für LicenceDialog.xaml
    /// </summary>
    public partial class LicenceDialog : Window
    {
        private Uri filePath = new Uri(@"pack://application:,,,/LicenseAgreement/EULA_eng.rtf");

        public string LicenceAgreementText
        {
            get;
            set;
        }

        public LicenceDialog()
        {
            InitializeComponent();

            // Loads on a worker thread, which has no UI context to deadlock on, and waits for it:
            // the property raises no change notification, so the text is read before the window
            // binds to it.
            Task.Run(() => { return LoadLicenceAgreement(); }).Wait();
            this.DataContext = this;
        }

        //reads the EULA from rtf file
        private async Task LoadLicenceAgreement()
        {
            // Resolves the pack URI from this assembly's embedded resources; the file is read as
            // raw RTF text, not parsed.
            using (StreamReader reader = new StreamReader(Application.GetResourceStream(filePath).Stream))
            {
                LicenceAgreementText = await reader.ReadToEndAsync();
            }
        }

        /// <summary>
        /// shows the licence dialog box
        /// </summary>
        public bool? showDialog()
        {
            //init
            LicenceDialog licenseDialog = new LicenceDialog();
            // Like AboutDialog, this shows a new instance, so the caller's instance stays unused
            // and unshown.
            licenseDialog.Title = Properties.Resources.EN_Title;

            //determine result
            bool? result = licenseDialog.ShowDialog();

            //the 'accepted' case
            return result;
        }

        //closes the dialog box
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is left unset unless accepted, so closing returns false from ShowDialog
            // for both "not accept" and no choice.
            if (rdbAccept.IsChecked == true)
            {
                this.DialogResult = true;
            }

            Close();
        }

        private void rdbNotAccept_Checked(object sender, RoutedEventArgs e)
        {
            this.rdbAccept.IsChecked = false;
        }

        private void rdbAccept_Checked(object sender, RoutedEventArgs e)
        {
            this.rdbNotAccept.IsChecked = false;
        }

        /// <summary>
        /// Clicking the label text sets both buttons explicitly so the pair stays mutually
        /// exclusive even outside a shared group.
        /// </summary>
        private void rdbAcceptLabel_Click(object sender, MouseButtonEventArgs e)
        {
            this.rdbNotAccept.IsChecked = false;
            this.rdbAccept.IsChecked = true;
        }

        private void rdbNotAcceptLabel_Click(object sender, MouseButtonEventArgs e)
        {
            this.rdbAccept.IsChecked = false;
            this.rdbNotAccept.IsChecked = true;
        }
    }
}
