/*
 * Start page where the user picks a bitrate kind (CAN, CAN FD, SJA1000 or Ethernet gateway) and
 * moves on to the matching Page3 page, which is created on first use and then kept. The page can
 * also open a saved JSON result and send it to Page5_Calculation or Page5_CANFD_Calculation. It
 * can also validate a typed bitrate string through BitrateStringHelper and jump straight to the
 * matching calculation page. Checking a radio button sets the picture and description, and
 * btnNext_Click reads which button is checked. Navigation always goes through PageSwitcher.
 */
using BitrateTool.Model;
using BitrateTool.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using BitrateTool.Helpers;

namespace BitrateTool
{
    /// <summary>
    /// Interaction logic for Page2_BitrateKind.xaml
    /// </summary>
    public partial class Page2_BitrateKind : Page
    {
        /// <summary>
        /// Cached Page3 pages: a page handed back through the second constructor is stored here, so
        /// Next reuses it instead of building a new one.
        /// </summary>
        private Page3_CAN m_CAN;
        private Page3_CANFD m_CANFD;
        private Page3_SJA1000 m_SJA1000;
        private Page3_Gateway m_gateway;

        /// <summary>
        /// Holds the typed bitrate string; after each assignment it reports BitrateValid and
        /// IsFdBitrate.
        /// </summary>
        BitrateStringHelper m_bitrateStringHelper = new BitrateStringHelper();

        /// <summary>
        /// Open-dialog filter in "label|pattern" form, so only .json files are listed.
        /// </summary>
        private const string DEFAULT_TEXT_FILE = "TextFiles|*.json";
        private const string DEFAULT_FILE_EXT = ".json";
        private const string CANFD_TYPE = "CANFD";
        private const string CAN_TYPE = "CAN";

        /// <summary>
        /// Fresh start: no page is cached, and CAN is preselected, which runs rdbCan_Checked and
        /// fills in the picture and text.
        /// </summary>
        public Page2_BitrateKind()
        {
            this.InitializeComponent();
            this.AdjustDefaultInformation();
        }

        /// <summary>
        /// Used when coming back from a Page3 page, so the earlier choice and that page instance
        /// are restored.
        /// </summary>
        public Page2_BitrateKind(Page page)
        {
            this.InitializeComponent();
            this.AdjustInformation(page);
        }

        #region Private Methods

        /// <summary>
        /// Adjust all needed information on this screen for default start
        /// </summary>
        private void AdjustDefaultInformation()
        {
            PageSwitcher.StayOnTop = false;
            this.rdbCan.IsChecked = true;
        }

        /// <summary>
        /// Adjust all needed information on this screen
        /// </summary>
        private void AdjustInformation(Page page)
        {
            PageSwitcher.StayOnTop = false;

            // The exact runtime type is compared, not assignability. A page of any other type
            // leaves every radio button unchecked and caches nothing.
            if (page.GetType() == typeof(Page3_CANFD))
            {
                this.rdbCanFd.IsChecked = true;
                m_CANFD = (Page3_CANFD)page;
            }
            if (page.GetType() == typeof(Page3_CAN))
            {
                this.rdbCan.IsChecked = true;
                m_CAN = (Page3_CAN)page;
            }
            if (page.GetType() == typeof(Page3_SJA1000))
            {
                this.rdbSja1000.IsChecked = true;
                m_SJA1000 = (Page3_SJA1000)page;
            }
            if (page.GetType() == typeof(Page3_Gateway))
            {
                this.rdbEthernetGateway.IsChecked = true;
                m_gateway = (Page3_Gateway)page;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Each Checked handler swaps the device picture and description to match the chosen kind.
        /// </summary>
        private void rdbCan_Checked(object sender, RoutedEventArgs e)
        {
            this.imgDevice.Source = new BitmapImage(new Uri("pack://application:,,,/BitrateTool;component/Pics/PCAN-miniPCIe.jpg"));
            this.txtDescription.Text = BitrateTool.Properties.Resources.EN_Page2_CAN_Description;
            // IsChecked is already true here, so setting it again changes nothing and does not
            // raise Checked a second time.
            CheckCANrdb();
        }

        private void rdbCanFd_Checked(object sender, RoutedEventArgs e)
        {
            this.imgDevice.Source = new BitmapImage(new Uri("pack://application:,,,/BitrateTool;component/Pics/PCAN-PCI-Express-FD.jpg"));
            txtDescription.Text = BitrateTool.Properties.Resources.EN_Page2_CANFD_Description;
            CheckCANFDrdb();
        }

        private void rdbSja1000_Checked(object sender, RoutedEventArgs e)
        {
            this.imgDevice.Source = new BitmapImage(new Uri("pack://application:,,,/BitrateTool;component/Pics/PCAN-USB.jpg"));
            txtDescription.Text = BitrateTool.Properties.Resources.EN_Page2_SJA1000_Description;
            CheckSJA1000rdb();
        }

        private void rdbEthernetGateway_Checked(object sender, RoutedEventArgs e)
        {
            this.imgDevice.Source = new BitmapImage(new Uri("pack://application:,,,/BitrateTool;component/Pics/PCAN-Ethernet-Gateway.jpg"));
            txtDescription.Text = BitrateTool.Properties.Resources.EN_Page2_FlexCAN_Description;
        }

        /// <summary>
        /// Clicking the text label next to a radio button, or pressing Space on it, selects that
        /// button.
        /// </summary>
        private void rdbCanLabel_Click(object sender, RoutedEventArgs e)
        {
            CheckCANrdb();
        }
        private void rdbCanLabel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                CheckCANrdb();
            }
        }

        private void rdbCanFdLabel_Click(object sender, RoutedEventArgs e)
        {
            CheckCANFDrdb();
        }
        private void rdbCanFdLabel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                CheckCANFDrdb();
            }
        }

        private void rdbSja1000Label_Click(object sender, RoutedEventArgs e)
        {
            CheckSJA1000rdb();
        }
        private void rdbSja1000Label_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                CheckSJA1000rdb();
            }
        }
        private void rdbEthernetGatewayLabel_Click(object sender, RoutedEventArgs e)
        {
            CheckEthernetGateway();
        }
        private void rdbEthernetGatewayLabel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                CheckEthernetGateway();
            }
        }

        #endregion

        private void CheckCANrdb()
        {
            this.rdbCan.IsChecked = true;
        }
        private void CheckCANFDrdb()
        {
            this.rdbCanFd.IsChecked = true;
        }
        private void CheckSJA1000rdb()
        {
            this.rdbSja1000.IsChecked = true;
        }

        private void CheckEthernetGateway()
        {
            this.rdbEthernetGateway.IsChecked = true;
        }

        /// <summary>
        /// Picks the target page from the checked radio button. The ??= pattern creates the page
        /// only when none is cached, so returning to it keeps the same instance.
        /// </summary>
        private void btnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.rdbCan.IsChecked.Value)
            {
                PageSwitcher.Switch(m_CAN ?? (m_CAN = new Page3_CAN()));
            }
            else if (this.rdbCanFd.IsChecked.Value)
            {
                PageSwitcher.Switch(m_CANFD ?? (m_CANFD = new Page3_CANFD()));
            }
            else if (this.rdbSja1000.IsChecked.Value)
            {
                PageSwitcher.Switch(m_SJA1000 ?? (m_SJA1000 = new Page3_SJA1000()));
            }
            else
            {
                // Reached whenever none of the first three buttons is checked, not only when the
                // gateway button is checked.
                PageSwitcher.Switch(m_gateway ?? (m_gateway = new Page3_Gateway()));
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Header = BitrateTool.Properties.Resources.EN_Title;
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = DEFAULT_TEXT_FILE;
            dialog.DefaultExt = DEFAULT_FILE_EXT;
            // The dialog opens in the "Results" folder under the application's base directory.
            dialog.InitialDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Results");
            Nullable<bool> result = dialog.ShowDialog();
            if (result == true)
            {
                using (System.IO.StreamReader fileReader = new System.IO.StreamReader(dialog.FileName))
                {
                    string jsonResult = fileReader.ReadToEnd();
                    // A blank or whitespace-only file gets its own warning. Returning inside the
                    // using block still disposes the reader.
                    if (string.IsNullOrWhiteSpace(jsonResult))
                    {
                        Utility.ShowMessageDialog(BitrateTool.Properties.Resources.EN_MessageDialogWarningTitle, BitrateTool.Properties.Resources.EN_MessageDialogEmptyFileWarning, DialogType.Warning);
                        return;
                    }

                    // A file that is not a saved result is reported as a warning, like a blank one.
                    try
                    {
                        // The type check runs first, so the right DTO is deserialized. If it
                        // throws, or deserialization throws, the catch below shows the
                        // wrong-format warning.
                        if (CheckBitrateType(jsonResult).Equals(CANFD_TYPE))
                        {
                            BitrateSeekerFDDto deserializedProduct = JsonConvert.DeserializeObject<BitrateSeekerFDDto>(jsonResult);
                            // A null result from deserialization, for example for JSON that is
                            // just null, leaves the page as it is and shows no message.
                            if (deserializedProduct != null)
                            {
                                PageSwitcher.Switch(new Page5_CANFD_Calculation(deserializedProduct));
                            }
                        }
                        else
                        {
                            BitrateSeekerDto deserializedProduct = JsonConvert.DeserializeObject<BitrateSeekerDto>(jsonResult);
                            if (deserializedProduct != null)
                            {
                                PageSwitcher.Switch(new Page5_Calculation(deserializedProduct));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Utility.ShowMessageDialog(BitrateTool.Properties.Resources.EN_MessageDialogWarningTitle, BitrateTool.Properties.Resources.EN_MessageDialogWrongFileFormatWarning, DialogType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Tells saved single-bitrate results from CAN FD ones by whether the root object has a
        /// non-null "Mode" value.
        /// </summary>
        private string CheckBitrateType(string jsonResult)
        {
            try
            {
                JObject jsonObject = JObject.Parse(jsonResult);
                // An absent "Mode" and a JSON null both cast to null and count as CAN FD. A "Mode"
                // holding an object or array makes the cast throw, which the catch turns into a
                // format error.
                if ((string)jsonObject["Mode"] != null)
                {
                    return CAN_TYPE;
                }
                else
                {
                    return CANFD_TYPE;
                }
            }
            catch (Exception ex)
            {
                // Parse errors are rethrown with a format message; the load handler reports them.
                throw new Exception("Wrong file format." + ex.Message);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Utility.closeApp();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            Utility.ShowAboutPage();
        }

        private void btnCheck_Clicked(object sender, RoutedEventArgs e)
        {
            this.gridBitrateString.Visibility = Visibility.Visible;
            this.txtBitratStringInput.Focus();
        }

        /// <summary>
        /// Clearing the text raises TextChanged, which resets the helper and disables the Next
        /// button again.
        /// </summary>
        private void btnStringInputClose_Clicked(object sender, RoutedEventArgs e)
        {
            this.gridBitrateString.Visibility = Visibility.Collapsed;
            this.txtBitratStringInput.Text = "";
        }

        private void btnStringInputNext_Clicked(object sender, RoutedEventArgs e)
        {
            // Navigation is refused while the current text is not a valid bitrate, whatever state
            // the button is in.
            if (!m_bitrateStringHelper.BitrateValid)
            {
                return;
            }

            if (m_bitrateStringHelper.IsFdBitrate)
            {
                PageSwitcher.Switch(new Page5_CANFD_Calculation(m_bitrateStringHelper));
            }
            else
            {
                PageSwitcher.Switch(new Page5_Calculation(m_bitrateStringHelper));
            }
        }

        private void txtBitratStringInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Assigning the text makes the helper re-evaluate it, and the checks below read the
            // new result.
            m_bitrateStringHelper.BitrateString = this.txtBitratStringInput.Text;
            if (m_bitrateStringHelper.BitrateValid)
            {
                // The enabled state and the icon colour follow validity on every keystroke.
                btnStringInputNext.isButtonEnabled = true;
                btnStringInputNext.iconColor = Application.Current.Resources["svgEnabled"] as System.Windows.Media.SolidColorBrush;
            }
            else
            {
                btnStringInputNext.isButtonEnabled = false;
                btnStringInputNext.iconColor = Application.Current.Resources["svgDisabled"] as System.Windows.Media.SolidColorBrush;
            }
        }
    }
}
