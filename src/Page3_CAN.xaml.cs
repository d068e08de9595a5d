using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peak.Can.Bitrate;
using BitrateTool.Controls;

namespace BitrateTool
{
    /// <summary>
    /// Interaction logic for Page3_CAN.xaml
    /// </summary>
    public partial class Page3_CAN : Page
    {
        #region Fields

        /// <summary>
        /// Built on first use by the Next button and reused afterwards, so edits made on that page
        /// survive going back and forward again.
        /// </summary>
        Page4_CAN_Config m_ConfigPage;
        BitrateSeeker m_Calculator;
        const string MBIT_UNIT = "Mbit/s";
        const string KBIT_UNIT = "kbit/s";
        const string BIT_UNIT = "bit/s";
        #endregion

        #region Constructor
        /// <summary>
        /// Used when the wizard arrives here for the first time; the calculator starts with 80 MHz
        /// as its only clock and a 500 kbit/s entry.
        /// </summary>
        public Page3_CAN()
        {
            InitializeComponent();
            m_Calculator = Utility.GetDefaultBitrateSeekerValues();
            AdjustDefaultInformation();
        }

        /// <summary>
        /// Used when returning with an existing calculator, so the page shows the values it already
        /// holds instead of the defaults.
        /// </summary>
        public Page3_CAN(BitrateSeeker bitrateSeeker)
        {
            InitializeComponent();
            m_Calculator = bitrateSeeker;
            AdjustInformation();
        }
        #endregion


        #region Default Value Adjustments

        private void AdjustDefaultInformation()
        {
            SetDefaultFrequency();
            SetCommonDefaultValues();
        }

        /// <summary>
        /// set default frequency
        /// </summary>
        private void SetDefaultFrequency()
        {
            ClockFrequency[] frequency = { ClockFrequency.Mhz_80 };
            m_Calculator.RequiredFrequencies = frequency;
        }

        #endregion

        #region Setting Values

        private void AdjustInformation()
        {
            SetCommonDefaultValues();
            SetBitrateUnit();
            SetBitrateToleranceValue();
        }

        /// <summary>
        /// set descriptions, bitrate units and default bitrate
        /// </summary>
        private void SetCommonDefaultValues()
        {
            txtDescriptionBitrate.Text = BitrateTool.Properties.Resources.EN_CAN_BitrateToSearch;
            txtDescriptionTolerance.Text = BitrateTool.Properties.Resources.EN_CAN_BitrateTolerance;
            cbbUnit.Items.Add(BIT_UNIT);
            cbbUnit.Items.Add(KBIT_UNIT);
            cbbUnit.Items.Add(MBIT_UNIT);
            // The index doubles as the power of 1000 applied in CompileValues, so the unit items
            // must stay in the order bit/s, kbit/s, Mbit/s.
            cbbUnit.SelectedIndex = 1;
            cbbUnit.Tag = 1;
            txtBitrate.Text = "500";
        }

        /// <summary>
        /// set Bitrate
        /// </summary>
        private void SetBitrateUnit()
        {
            double bitrate = m_Calculator.TargetedBitsPerSecond;
            // Picks the largest unit that keeps the shown value at or above 1, e.g. 500000 becomes
            // 500 kbit/s and 1000000 becomes 1 Mbit/s.
            if (bitrate / 1e6 >= 1)
            {
                txtBitrate.Text = Convert.ToString(bitrate / 1e6);
                cbbUnit.SelectedIndex = 2;
            }
            else if (bitrate / 1000 >= 1)
            {
                txtBitrate.Text = Convert.ToString(bitrate / 1000);
                cbbUnit.SelectedIndex = 1;
            }
            else
            {
                txtBitrate.Text = Convert.ToString(bitrate);
                cbbUnit.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// set BitrateToleranceValue
        /// </summary>
        private void SetBitrateToleranceValue()
        {
            chbAllowBitrateDev.isCheckboxChecked = m_Calculator.AllowTolerance;
            txtTolerance.Text = m_Calculator.BitrateTolerance.ToString();
            // Clamps the stored tolerance into 0 to 5 before the user sees it.
            CheckToleranceValue();
        }
        #endregion

        #region Events
        /// <summary>
        /// complete input values
        /// </summary>
        /// <returns>true:finish making values</returns>
        private Boolean CompileValues()
        {
            // The unit index is the exponent: "1.5" with Mbit/s selected gives 1000^2 * 1.5 =
            // 1500000 bit/s.
            double bitrateValue = (Math.Pow(1000, cbbUnit.SelectedIndex) * Convert.ToDouble(txtBitrate.Text));
            m_Calculator.Mode = BitrateType.Both;
            // Convert.ToInt32 rounds the product to the nearest whole bit rate; a rate above
            // Int32.MaxValue is held there, which no clock reaches.
            m_Calculator.TargetedBitsPerSecond = Convert.ToInt32(Math.Min(bitrateValue, int.MaxValue));
            m_Calculator.BitrateTolerance = Convert.ToDouble(txtTolerance.Text);
            m_Calculator.AllowTolerance = chbAllowBitrateDev.isCheckboxChecked;
            return true;
        }

        /// <summary>
        /// allow only number input
        /// </summary>
        private void txtDoubleInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textbox = sender as TextBox;
            string fulltextInput = textbox.Text + e.Text;
            String decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // A keystroke is rejected unless the resulting text parses as a double and holds only
            // digits and the current culture's decimal separator, so signs and exponents cannot be
            // typed.
            e.Handled = !double.TryParse(fulltextInput, out _) || fulltextInput.ToCharArray().Any(c => !Char.IsDigit(c) && !(decimalSeparator.Contains(c)));
        }

        /// <summary>
        /// prevent text paste
        /// </summary>
        private void txtInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Paste is blocked because pasted text would skip the per-keystroke check above.
            e.Handled = e.Command == ApplicationCommands.Paste;
        }

        /// <summary>
        /// set value for none input data and Set value for too big or small data
        /// </summary>
        private void txtBitrate_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty, unreadable (e.g. a lone separator) or non-positive rate is replaced by 1 in
            // the selected unit, so CompileValues never converts such a string.
            if (!double.TryParse(txtBitrate.Text, out double bitrate) || bitrate <= 0)
            {
                txtBitrate.Text = "1";
            }
        }

        /// <summary>
        /// set value for none input data and Set value for too big or small data
        /// </summary>
        private void txtTolerance_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckToleranceValue();
        }

        private void CheckToleranceValue()
        {
            // Empty, unreadable or negative input becomes 0; the second check then caps the value
            // at 5, so the tolerance always ends within 0 to 5.
            if (!double.TryParse(txtTolerance.Text, out double tolerance) || tolerance < 0)
            {
                txtTolerance.Text = "0";
            }
            if (double.Parse(txtTolerance.Text) > 5)
            {
                txtTolerance.Text = "5";
            }
        }

        /// <summary>
        /// set page name
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Header = BitrateTool.Properties.Resources.EN_Title;
        }

        /// <summary>
        /// back button action
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Switch(new Page2_BitrateKind(this));
        }

        /// <summary>
        /// next button action
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (CompileValues())
            {
                // StepForward is tried first; only when it returns false is the cached config page
                // shown, or built once from this calculator.
                if (!PageSwitcher.StepForward())
                    PageSwitcher.Switch(m_ConfigPage ?? (m_ConfigPage = new Page4_CAN_Config(m_Calculator)));
            }
        }

        #region common buttons

        /// <summary>
        /// close button action
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Utility.closeApp();
        }

        /// <summary>
        /// about button action
        /// </summary>
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            Utility.ShowAboutPage();
        }
        #endregion

        #endregion
    }
}
