using Peak.Can.Bitrate;
using BitrateTool.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BitrateTool
{
    public partial class Page3_Gateway : Page
    {
        private Page4_Gateway_Config m_ConfigPage;
        private BitrateSeeker m_Calculator;

        private const string MBIT_UNIT = "Mbit/s";
        private const string KBIT_UNIT = "kbit/s";
        private const string BIT_UNIT = "bit/s";

        public Page3_Gateway()
        {
            InitializeComponent();
            // Default seeker for a fresh page; the target bitrate is filled in later by
            // CompileValues.
            m_Calculator = new BitrateSeeker(0, BitrateType.Standard1, 75.0, 85.0, 8, 385, uint.MaxValue, null, FilterOptions.None);
            AdjustDefaultInformation();
        }

        //set default values
        private void AdjustDefaultInformation()
        {
            SetCommonDefaultValues();

            //bitrate edit box
            this.txtBitrate.Text = "500";
            //bitrate volume
            cbbUnit.SelectedIndex = 1;
            // Default index 1 is kbit/s, matching the "500" above as 500 kbit/s.
            cbbUnit.Tag = 1;
        }

        public Page3_Gateway(BitrateSeeker seeker)
        {
            InitializeComponent();

            this.m_Calculator = seeker;
            AdjustInformation();
        }

        //adjust the gui after data is transmitted
        private void AdjustInformation()
        {
            SetCommonDefaultValues();
            SetBitrateUnitValues();
            SetBitrateToleranceValue();
        }

        //sets the common info
        private void SetCommonDefaultValues()
        {
            this.txtDescriptionBitrate.Text = Properties.Resources.EN_Gateway_BitrateToSearch;
            this.txtDescriptionTolerance.Text = Properties.Resources.EN_Gateway_BitrateTolerance;
            // Item order is bit/s, kbit/s, Mbit/s; CompileValues relies on index n meaning a
            // factor of 1000 to the n.
            cbbUnit.Items.Add(BIT_UNIT);
            cbbUnit.Items.Add(KBIT_UNIT);
            cbbUnit.Items.Add(MBIT_UNIT);
        }

        //adjust the unit and combo box items
        private void SetBitrateUnitValues()
        {
            double targetedBitrate = m_Calculator.TargetedBitsPerSecond;

            // Chooses the largest unit that keeps the value at least 1, e.g. 2000000 gives "2"
            // with Mbit/s and 250000 gives "250" with kbit/s.
            if ((targetedBitrate / 1000000) >= 1)
            {
                this.txtBitrate.Text = Convert.ToString(targetedBitrate / 1000000);

                cbbUnit.SelectedIndex = 2;
            }
            else if ((targetedBitrate / 1000) >= 1)
            {
                this.txtBitrate.Text = Convert.ToString(targetedBitrate / 1000);

                cbbUnit.SelectedIndex = 1;
            }
            else
            {
                this.txtBitrate.Text = Convert.ToString(targetedBitrate);

                cbbUnit.SelectedIndex = 0;
            }
        }

        //adjust the bitrate tolerance areas
        private void SetBitrateToleranceValue() 
        { 
            //set value for the 'tolerance' CheckBox
            chbAllowDataBitrateDev.isCheckboxChecked = this.m_Calculator.AllowTolerance;

            //set value for the BitrateTolerance
            this.txtTolerance.Text = Convert.ToString(this.m_Calculator.BitrateTolerance);
        }

        //takes the significant information
        private bool CompileValues()
        {
            //convert the value to bit/s
            double bitrateValue = Math.Pow(1000, cbbUnit.SelectedIndex) * Convert.ToDouble(this.txtBitrate.Text);

            //save
            this.m_Calculator.Mode = BitrateType.Generated;
            // Convert.ToInt32 rounds to the nearest integer; a rate above int.MaxValue bit/s is
            // held there, which no clock reaches.
            this.m_Calculator.TargetedBitsPerSecond = Convert.ToInt32(Math.Min(bitrateValue, int.MaxValue));

            //save the bitrate tolerance
            m_Calculator.BitrateTolerance = Convert.ToDouble(this.txtTolerance.Text);

            //save the datarate value (tolerance)
            m_Calculator.AllowTolerance = chbAllowDataBitrateDev.isCheckboxChecked;

            // Always true; btnNext_Click still checks it.
            return true;
        }

        //check inputs and prevent wrong inputs
        private void txtDoubleInput_PreviewTextInput(Object sender, TextCompositionEventArgs e)
        {
            // Tests the current text plus the new characters, ignoring caret position and
            // selection, so a keystroke is kept only if appending it still parses as a double.
            e.Handled = !Double.TryParse(this.txtBitrate.Text + e.Text, out _);
        }

        //check inputs and prevent wrong inputs
        private void txtDoubleInput_PreviewExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            // Paste is blocked since it would bypass the per-keystroke check above.
            e.Handled = (e.Command == ApplicationCommands.Paste);
        }

        //check inputs and prevent wrong inputs
        private void txtBitrate_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty, unreadable or non-positive bitrate becomes 1.
            if (!Double.TryParse(this.txtBitrate.Text, out double bitrate) || bitrate <= 0.0)
            {
                this.txtBitrate.Text = "1";
            }
        }

        //check inputs and prevent wrong inputs
        private void txtTolerance_LostFocus(object sender, RoutedEventArgs e)
        {
            // Keeps the tolerance within 1 to 5; empty, unreadable or non-positive becomes 1,
            // anything above 5 becomes 5.
            if (!Double.TryParse(this.txtTolerance.Text, out double tolerance) || tolerance <= 0.0)
            {
                this.txtTolerance.Text = "1";
            }
            if ( Double.Parse(this.txtTolerance.Text) > 5.0)
            {
                this.txtTolerance.Text = "5";
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Header = Properties.Resources.EN_Title;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Switch(new Page2_BitrateKind(this));
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (CompileValues())
            {
                if (!PageSwitcher.StepForward())
                {
                    // The config page is built once and reused, so later visits keep edits made
                    // there and share the same seeker.
                    PageSwitcher.Switch(m_ConfigPage ?? (m_ConfigPage = new Page4_Gateway_Config(m_Calculator)));
                }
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
    }
}
