/*
 * Collects the CAN FD arbitration and data bit rates, their units and tolerances, and stores them
 * in a BitrateSeekerFD calculator that the configuration page then uses. The parameterless
 * constructor builds a default calculator and fills the controls with default values. The other
 * constructor takes an existing calculator and writes its stored values back into the controls.
 * Text boxes filter keystrokes, refuse paste and are normalized when they lose focus, so
 * CompileValues can convert their text. Next copies the controls into the calculator, then steps
 * forward or switches to a configuration page that is created once and reused.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peak.Can.Bitrate;
using BitrateTool.Controls;

namespace BitrateTool
{
    /// <summary>
    /// Interaction logic for Page3_CANFD.xaml
    /// </summary>
    public partial class Page3_CANFD : Page
    {
        #region Fields

        /// <summary>
        /// Created on the first Next and kept, so returning here and pressing Next again reuses the
        /// same configuration page and calculator.
        /// </summary>
        Page4_CANFD_Config m_ConfigPage;
        /// <summary>
        /// Every value read or written by this page goes through this object, which is also handed
        /// to the configuration page.
        /// </summary>
        BitrateSeekerFD m_Calculator;
        const string MBIT_UNIT = "Mbit/s";
        const string KBIT_UNIT = "kbit/s";
        const string BIT_UNIT = "bit/s";
        #endregion

        #region Constructor
        public Page3_CANFD()
        {
            InitializeComponent();
            // Fresh calculator with no clock list; SetDefaultFrequency then sets 80 MHz as the
            // only targeted frequency.
            m_Calculator = Utility.GetDefaultBitrateSeekerFDValues();
            AdjustDefaultInformation();
        }

        /// <summary>
        /// Frequencies already stored in the given calculator are left unchanged; only the controls
        /// are filled from its rate and tolerance values.
        /// </summary>
        public Page3_CANFD(BitrateSeekerFD bitrateSeekerFD)
        {
            InitializeComponent();
            m_Calculator = bitrateSeekerFD;
            AdjustInformation();
        }
        #endregion

        #region Default Value Adjustments
        private void AdjustDefaultInformation()
        {
            SetDefaultFrequency();
            SetCommonDefaultValues();
            // Defaults are 500 kbit/s for arbitration and 2 Mbit/s for data; each Tag is set to
            // match its SelectedIndex.
            txtBitrateStd.Text = "500";
            cbbUnitStd.SelectedIndex = 1;
            cbbUnitStd.Tag = 1;
            txtBitrateFD.Text = "2";
            cbbUnitFD.SelectedIndex = 2;
            cbbUnitFD.Tag = 2;
        }

        /// <summary>
        /// set default frequency
        /// </summary>
        private void SetDefaultFrequency()
        {
            ClockFrequency[] frequency = { ClockFrequency.Mhz_80 };
            m_Calculator.TargetedFrequencies = frequency;
        }
        #endregion

        #region Setting Values

        private void AdjustInformation()
        {
            // Runs first because it fills the unit lists that the following index assignments
            // select from.
            SetCommonDefaultValues();
            SetNominalBitrateUnit();
            SetDataBitrateUnit();
            SetNominalDeviationValue();
            SetDataBitrateDeviationValue();
        }

        /// <summary>
        /// set descriptions, prescaler option and bitrate units
        /// </summary>
        private void SetCommonDefaultValues()
        {
            txtDescriptionBitrate.Text = BitrateTool.Properties.Resources.EN_CAN_BitrateToSearch;
            txtDescriptionTolerance.Text = BitrateTool.Properties.Resources.EN_CAN_BitrateTolerance;
            // Both constructors pass through here, so the calculator has this option set to true
            // whenever the page is built.
            m_Calculator.UseArbitrationPrescalerAsDataPrescaler = true;

            // The item order matters: index n stands for 1000^n bit/s, which CompileValues uses as
            // the multiplier.
            cbbUnitStd.Items.Add(BIT_UNIT);
            cbbUnitStd.Items.Add(KBIT_UNIT);
            cbbUnitStd.Items.Add(MBIT_UNIT);

            cbbUnitFD.Items.Add(BIT_UNIT);
            cbbUnitFD.Items.Add(KBIT_UNIT);
            cbbUnitFD.Items.Add(MBIT_UNIT);
        }

        /// <summary>
        /// set NominalBitrate
        /// </summary>
        private void SetNominalBitrateUnit()
        {
            // Picks the largest unit that keeps the number at 1 or more. For example, 2000000
            // gives "2" Mbit/s, 250000 gives "250" kbit/s and 800 gives "800" bit/s. A value such
            // as 1500 shows as 1.5 kbit/s.
            double bitrate = m_Calculator.TargetedArbitrationBitsPerSecond;
            if (bitrate / 1e6 >= 1)
            {
                txtBitrateStd.Text = Convert.ToString(bitrate / 1e6);
                cbbUnitStd.SelectedIndex = 2;
                cbbUnitStd.Tag = 2;
            }
            else if (bitrate / 1000 >= 1)
            {
                txtBitrateStd.Text = Convert.ToString(bitrate / 1000);
                cbbUnitStd.SelectedIndex = 1;
                cbbUnitStd.Tag = 1;
            }
            else
            {
                txtBitrateStd.Text = Convert.ToString(bitrate);
                cbbUnitStd.SelectedIndex = 0;
                cbbUnitStd.Tag = 0;
            }
        }
        /// <summary>
        /// set DataBitrate
        /// </summary>
        private void SetDataBitrateUnit()
        {
            // The data rate uses the same three tiers as the arbitration rate, shown in the FD
            // text box and unit list.
            double bitrate = m_Calculator.TargetedDataBitsPerSecond;
            if (bitrate / 1e6 >= 1)
            {
                txtBitrateFD.Text = Convert.ToString(bitrate / 1e6);
                cbbUnitFD.SelectedIndex = 2;
                cbbUnitFD.Tag = 2;
            }
            else if (bitrate / 1000 >= 1)
            {
                txtBitrateFD.Text = Convert.ToString(bitrate / 1000);
                cbbUnitFD.SelectedIndex = 1;
                cbbUnitFD.Tag = 1;
            }
            else
            {
                txtBitrateFD.Text = Convert.ToString(bitrate);
                cbbUnitFD.SelectedIndex = 0;
                cbbUnitFD.Tag = 0;
            }
        }

        /// <summary>
        /// set NominalBitrateToleranceValue
        /// </summary>
        private void SetNominalDeviationValue()
        {
            chbAllowNomDev.isCheckboxChecked = m_Calculator.AllowArbitrationTolerance;
            // The stored tolerance is shown as it is; the 1 to 5 limit is only applied when the
            // box loses focus.
            txtToleranceStd.Text = m_Calculator.ArbitrationBitrateTolerance.ToString();
        }

        /// <summary>
        /// set DataBitrateToleranceValue
        /// </summary>
        private void SetDataBitrateDeviationValue()
        {
            chbAllowDataBitrateDev.isCheckboxChecked = m_Calculator.AllowDataTolerance;
            txtToleranceFD.Text = m_Calculator.DataBitrateTolerance.ToString();
        }

        #endregion

        #region Events

        /// <summary>
        /// complete input values
        /// </summary>
        /// <returns>true:finish making values</returns>
        private Boolean CompileValues()
        {
            // Arbitration rate: 500 with kbit/s selected gives 1000^1 * 500 = 500000 bit/s;
            // Convert.ToInt32 rounds, and a rate above Int32.MaxValue is held there.
            double bitrateValue = (Math.Pow(1000, cbbUnitStd.SelectedIndex) * Convert.ToDouble(txtBitrateStd.Text));
            m_Calculator.TargetedArbitrationBitsPerSecond = Convert.ToInt32(Math.Min(bitrateValue, int.MaxValue));
            // The data rate is converted the same way; for example, "2" with Mbit/s selected gives
            // 1000^2 * 2 = 2000000 bit/s.
            bitrateValue = (Math.Pow(1000, cbbUnitFD.SelectedIndex) * Convert.ToDouble(txtBitrateFD.Text));
            m_Calculator.TargetedDataBitsPerSecond = Convert.ToInt32(Math.Min(bitrateValue, int.MaxValue));
            m_Calculator.AllowArbitrationTolerance = chbAllowNomDev.isCheckboxChecked;
            m_Calculator.ArbitrationBitrateTolerance = Convert.ToDouble(txtToleranceStd.Text);
            m_Calculator.AllowDataTolerance=chbAllowDataBitrateDev.isCheckboxChecked;
            m_Calculator.DataBitrateTolerance = Convert.ToDouble(txtToleranceFD.Text);
            // No value is checked here, so this always returns true and the caller's test always
            // passes.
            return true;
        }
      
        /// <summary>
        /// allow only number input
        /// </summary>
        private void txtDoubleInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textbox = sender as TextBox;
            string fulltextInput = textbox.Text + e.Text;
            // The test is made on the current text with the typed characters appended at the end,
            // whatever the caret position. A keystroke is rejected when that combined string would
            // not parse as a double under the current culture.
            e.Handled = !double.TryParse(fulltextInput, out _);
        }


        /// <summary>
        /// prevent text paste
        /// </summary>
        private void txtDoubleInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Paste is cancelled so that pasted text cannot get past the keystroke filter above.
            e.Handled = e.Command == ApplicationCommands.Paste;
        }

        /// <summary>
        /// set value for none input data and Set value for too big or small data
        /// </summary>
        private void txtBitrate_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            // Shared by both rate boxes through the sender; an empty, unreadable or non-positive
            // value becomes 1 in that box's unit.
            if (!double.TryParse(textbox.Text, out double bitrate) || bitrate <= 0)
            {
                textbox.Text = "1";
            }
        }

        /// <summary>
        /// set value for none input data and Set value for too big or small data
        /// </summary>
        private void txtTolerance_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            // Empty, unreadable or below-1 input becomes 1, and the next check caps the value at
            // 5. For example, 0.5 becomes 1 and 7.5 becomes 5, so a box that has lost focus holds
            // a tolerance from 1 to 5.
            if (!double.TryParse(textbox.Text, out double tolerance) || tolerance < 1)
            {
                textbox.Text = "1";
            }
            if (double.Parse(textbox.Text) > 5)
            {
                textbox.Text = "5";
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
            // This page instance is passed to the previous page.
            PageSwitcher.Switch(new Page2_BitrateKind(this));
        }
     
        /// <summary>
        /// next button action
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (CompileValues())
            {
                // StepForward is tried first. Only when it returns false is the configuration page
                // switched to, built from m_Calculator on first use and cached in m_ConfigPage.
                if (!PageSwitcher.StepForward())
                    PageSwitcher.Switch(m_ConfigPage ?? (m_ConfigPage = new Page4_CANFD_Config(m_Calculator)));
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
