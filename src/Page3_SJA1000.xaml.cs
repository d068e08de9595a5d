using Peak.Can.Bitrate;
using BitrateTool.Controls;
using BitrateTool.Properties;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BitrateTool
{
    /// <summary>
    /// Interaction logic for Page3_SJA1000.xaml
    /// </summary>
    public partial class Page3_SJA1000 : Page
    {
        #region Internal Declarations
        Page4_SJA1000_Config m_ConfigPage;
        BitrateSeeker m_Calculator;
        const String MBIT_UNIT = "Mbit/s";
        const String KBIT_UNIT = "kbit/s";
        const String BIT_UNIT = "bit/s";

        #endregion


        #region Constructors

        public Page3_SJA1000() {
            InitializeComponent();
            m_Calculator = new BitrateSeeker(0, default(BitrateType), 75, 85, 8, 385, uint.MaxValue, null, FilterOptions.None);
            AdjustDefaultInformation();
        }

        public Page3_SJA1000(BitrateSeeker bitrateSeeker) {
            InitializeComponent();
            m_Calculator = bitrateSeeker;
            AdjustInformation();
        }

        #endregion
        #region Check Data

        /// <summary>
        /// Adjusts the default information.
        /// </summary>
        void AdjustDefaultInformation() {
            SetCommonDefaultValues();
            txtBitrate.Text = "500";
            cbbUnit.SelectedIndex = 1;
            cbbUnit.Tag = 1;
        }

        /// <summary>
        /// Adjusts the information.
        /// </summary>
        void AdjustInformation() {
            SetCommonDefaultValues();
            SetBitrateUnitValues();
            SetBitrateToleranceValue();
        }

        /// <summary>
        /// Sets the common deafult values.
        /// </summary>
        void SetCommonDefaultValues() {
            txtDescriptionBitrate.Text = Properties.Resources.EN_SJA1000_BitrateToSearch;
            txtDescriptionTolerance.Text = Properties.Resources.EN_SJA1000_BitrateTolerance;
            // Items are appended, not replaced, so this must run only once per page instance. The
            // order must match the power-of-1000 mapping used when compiling.
            cbbUnit.Items.Add(BIT_UNIT);
            cbbUnit.Items.Add(KBIT_UNIT);
            cbbUnit.Items.Add(MBIT_UNIT);
        }

        /// <summary>
        /// Sets the bitrate unit values.
        /// </summary>
        void SetBitrateUnitValues() {
            double bitrate = m_Calculator.TargetedBitsPerSecond;
            // The largest unit that keeps the shown value at or above 1 is picked. For example,
            // 250000 is shown as 250 kbit/s and 1000000 as 1 Mbit/s.
            if (bitrate / 1000000 >= 1) {
                txtBitrate.Text = Convert.ToString(bitrate / 1000000);
                cbbUnit.SelectedIndex = 2;            
            }
            else if (bitrate / 1000 >= 1) {
                txtBitrate.Text = Convert.ToString(bitrate / 1000);
                cbbUnit.SelectedIndex = 1;
            }
            else {
                txtBitrate.Text = Convert.ToString(bitrate);
                cbbUnit.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sets the bitrate tolerance value.
        /// </summary>
        void SetBitrateToleranceValue() {
            chbAllowDataBitrateDev.isCheckboxChecked = m_Calculator.AllowTolerance;
            txtTolerance.Text = m_Calculator.BitrateTolerance.ToString();
        }


        #endregion
        #region Massage Data

        /// <summary>
        /// Compiles the entered values into the calculator.
        /// </summary>
        bool CompileValues() {
            // The unit index doubles as the power of 1000: index 0 is bit/s, 1 is kbit/s, 2 is
            // Mbit/s. For example, 0.5 with Mbit/s gives 0.5 * 1000^2 = 500000
            // bit/s. Reordering the unit items breaks this.
            double multiplicator = Math.Pow(1000, cbbUnit.SelectedIndex);
            double bitrate = Convert.ToDouble(txtBitrate.Text);
            m_Calculator.Mode = BitrateType.ClassicalController;
            // A rate above int.MaxValue bit/s is held there, which no clock reaches.
            m_Calculator.TargetedBitsPerSecond = Convert.ToInt32(Math.Min(multiplicator * bitrate, int.MaxValue));
            m_Calculator.BitrateTolerance = Convert.ToDouble(txtTolerance.Text);
            m_Calculator.AllowTolerance = chbAllowDataBitrateDev.isCheckboxChecked;
            return true;
        }

        #endregion


        #region Event Handlers

        private void txtDoubleInput_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // The keystroke is rejected unless the text with it appended still parses as a double.
            // The check always reads txtBitrate, whatever box raised the event.
            e.Handled = !double.TryParse(txtBitrate.Text + e.Text, out _);
        }

        private void txtDoubleInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e) {
            // Paste is swallowed so that text cannot skip the keystroke check.
            e.Handled = e.Command == ApplicationCommands.Paste;
        }

        private void txtBitrate_LostFocus(object sender, RoutedEventArgs e) {
            // An empty, unreadable or non-positive bitrate falls back to 1 in the selected unit.
            if (!double.TryParse(txtBitrate.Text, out double bitrate) || (bitrate <= 0)) {
                txtBitrate.Text = "1";
            }
        }

        private void txtTolerance_LostFocus(object sender, RoutedEventArgs e) {
            // The tolerance is held within 1 to 5. Empty or unreadable input also falls back to 1.
            if (!double.TryParse(txtTolerance.Text, out double tolerance) || (tolerance <= 0)) {
                txtTolerance.Text = "1";
            }
            if (double.Parse(txtTolerance.Text) > 5) {
                txtTolerance.Text = "5";
            }
        }

        #endregion


        #region Button Events

        void Page_Loaded(object sender, RoutedEventArgs e) {
            PageSwitcher.Header = Properties.Resources.EN_Title;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e) {
            PageSwitcher.Switch(new Page2_BitrateKind(this));
        }

        private void btnNext_Click(object sender, RoutedEventArgs e) {
            if (CompileValues()) {
                // The page is created only when no page lies ahead in the switcher history. Once
                // created, it is reused with the same calculator.
                if (!PageSwitcher.StepForward()) {
                    PageSwitcher.Switch(m_ConfigPage ?? (m_ConfigPage = new Page4_SJA1000_Config(m_Calculator)));
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Utility.closeApp();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e) {
            Utility.ShowAboutPage();
        }

        #endregion
    }
}
