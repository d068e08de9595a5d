/*
 * Shows and edits the sample point, time-quanta and synchronization jump width filters of a
 * BitrateSeeker for a gateway. Limits always come from the Gateway range, whatever the seeker's
 * mode, and the loaded values are clamped into it for display. Keyboard and focus handlers keep
 * the text boxes numeric and in range. On Back or Calculate, CompileValues rebuilds the seeker's
 * filter from the checkboxes and fixes the required frequency to 24 MHz. The same seeker is then
 * passed to the next page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peak.Can.Bitrate;

namespace BitrateTool
{
    public partial class Page4_Gateway_Config : Page
    {
        /// <summary>
        /// Shared with the other wizard pages and changed in place.
        /// </summary>
        BitrateSeeker m_Calculator;
        /// <summary>
        /// Bounds are read for BitrateType.Gateway rather than for seeker.Mode.
        /// </summary>
        readonly CalculationLimits.DataRanges m_dataRanges;

        public Page4_Gateway_Config(BitrateSeeker seeker)
        {
            InitializeComponent();

            m_Calculator = seeker;
            m_dataRanges = CalculationLimits.GetLimits(BitrateType.Gateway);
            AdjustInformation();
        }

        #region "EVENT HANDLER"
        private void AdjustInformation()
        {
            txtDescriptionSamplePoint.Text = Properties.Resources.EN_Gateway_SamplePoint;
            txtDescriptionTimeQuanta.Text = Properties.Resources.EN_Gateway_TimeQuanta;
            txtDescriptionSjw.Text = Properties.Resources.EN_Gateway_SynchronisationJumpWidth;

            // Fills the controls from the seeker; nothing is written back until CompileValues
            // runs.
            CheckSamplePointValues();
            CheckBitDurationValues();
            CheckSjwValues();
        }

        private void CheckSamplePointValues()
        {
            // The checkbox shows whether the SamplePoint bit is set in the FilterBy flags.
            chbSamplePoint.isCheckboxChecked = (m_Calculator.FilterBy & FilterOptions.SamplePoint) != 0;
            txtSamplePointFrom.Text = m_Calculator.MinimumSamplePoint.ToString();
            txtSamplePointTo.Text = m_Calculator.MaximumSamplePoint.ToString();
        }

        private void CheckBitDurationValues()
        {
            chbTimeQuanta.isCheckboxChecked = (m_Calculator.FilterBy & FilterOptions.TimeQuanta) != 0;
            // The seeker's stored counts are shown within the gateway range, as the SJW below.
            txtTimeQuantaFrom.Text = Math.Max(m_Calculator.MinimumTimeQuantumCount, m_dataRanges.MinimumTimeQuanta).ToString();
            txtTimeQuantaTo.Text = Math.Min(m_Calculator.MaximumTimeQuantumCount, m_dataRanges.MaximumTimeQuanta).ToString();
        }

        private void CheckSjwValues()
        {
            chbSjw.isCheckboxChecked = (m_Calculator.FilterBy & FilterOptions.SynchronizationJumpWidth) != 0;
            // A stored SJW above the gateway maximum is shown as that maximum; the seeker keeps
            // its own value until CompileValues runs.
            txtSJW.Text = m_Calculator.SynchronizationJumpWidth > m_dataRanges.MaximumSynchronizationJumpWidth ? m_dataRanges.MaximumSynchronizationJumpWidth.ToString() : m_Calculator.SynchronizationJumpWidth.ToString();
        }

        private bool CompileValues()
        {
            // Assigning rather than OR-ing drops every earlier filter bit. Only Frequency plus the
            // bits of checked boxes remain, and 24 MHz is the only required clock.
            m_Calculator.FilterBy = FilterOptions.Frequency;
            m_Calculator.RequiredFrequencies = new ClockFrequency[] { ClockFrequency.Mhz_24 };
            CheckSamplePoint();
            CheckBitDuration();
            CheckSjw();
            // Always true, so both buttons always switch pages.
            return true;
        }

        private void CheckSamplePoint()
        {
            if (chbSamplePoint.isCheckboxChecked)
            {
                m_Calculator.FilterBy |= FilterOptions.SamplePoint;
                // txtSamplePoint_LostFocus limits these to numbers from 1 to 100; they are stored
                // here as doubles.
                m_Calculator.MinimumSamplePoint = Convert.ToDouble(txtSamplePointFrom.Text);
                m_Calculator.MaximumSamplePoint = Convert.ToDouble(txtSamplePointTo.Text);
            }

        }

        private void CheckBitDuration()
        {
            // An unchecked box leaves the seeker's stored counts unchanged; only the filter bit is
            // missing.
            if (chbTimeQuanta.isCheckboxChecked)
            {
                m_Calculator.FilterBy |= FilterOptions.TimeQuanta;
                m_Calculator.MinimumTimeQuantumCount = Convert.ToUInt32(txtTimeQuantaFrom.Text);
                m_Calculator.MaximumTimeQuantumCount = Convert.ToUInt32(txtTimeQuantaTo.Text);
            }
        }

        private void CheckSjw()
        {
            if (chbSjw.isCheckboxChecked)
            {
                m_Calculator.FilterBy |= FilterOptions.SynchronizationJumpWidth;
                m_Calculator.SynchronizationJumpWidth = Convert.ToUInt32(txtSJW.Text);
            }
        }
        #endregion

        #region "CONTROL EVENTS"

        private void txtInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Marks Paste as handled so it never runs; other commands go through.
            e.Handled = e.Command == ApplicationCommands.Paste;
        }

        private void txtInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox txtInput = sender as TextBox;
            // A typed character is refused when the current text with it appended would not parse
            // as an int, e.g. 12 followed by 'a' or '.'. The check appends at the end, whatever
            // the caret position.
            e.Handled = !int.TryParse(txtInput?.Text + e.Text, out _);
        }

        private void txtTimeQuanta_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtInput = sender as TextBox;
            // Empty is tested first so int.Parse never sees empty text; values are held to the
            // gateway time-quanta range.
            if (txtInput.Text == string.Empty || (int.Parse(txtInput.Text) < m_dataRanges.MinimumTimeQuanta))
            {
                txtInput.Text = m_dataRanges.MinimumTimeQuanta.ToString();
            }
            if (int.Parse(txtInput.Text) > m_dataRanges.MaximumTimeQuanta)
            {
                txtInput.Text = m_dataRanges.MaximumTimeQuanta.ToString();
            }
            // Either box can trigger this check; From and To are swapped when out of order, e.g.
            // From 30 and To 10 become 10 and 30.
            if (int.Parse(txtTimeQuantaFrom.Text) > int.Parse(txtTimeQuantaTo.Text))
            {
                string toSwap = txtTimeQuantaFrom.Text;
                txtTimeQuantaFrom.Text = txtTimeQuantaTo.Text;
                txtTimeQuantaTo.Text = toSwap;
            }
        }

        private void txtSamplePoint_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtInput = sender as TextBox;
            // Empty is tested first so double.Parse never sees empty text; the value is then held
            // to 1..100.
            if (txtInput.Text == string.Empty || (double.Parse(txtInput.Text) < 1))
            {
                txtInput.Text = "1";
            }
            if (double.Parse(txtInput.Text) > 100)
            {
                txtInput.Text = "100";
            }
            // After clamping, the pair is put in order, e.g. From 90 and To 60 become 60 and 90.
            if (double.Parse(txtSamplePointFrom.Text) > double.Parse(txtSamplePointTo.Text))
            {
                string toSwap = txtSamplePointFrom.Text;
                txtSamplePointFrom.Text = txtSamplePointTo.Text;
                txtSamplePointTo.Text = toSwap;
            }
        }

        private void txtSJW_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtInput = sender as TextBox;
            // SJW is held between 1 and the gateway maximum.
            if (txtInput.Text == string.Empty || (uint.Parse(txtInput.Text) < 1))
            {
                txtInput.Text = "1";
            }
            if (uint.Parse(txtInput.Text) > m_dataRanges.MaximumSynchronizationJumpWidth)
            {
                txtInput.Text = m_dataRanges.MaximumSynchronizationJumpWidth.ToString();
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the window header each time the page loads.
            PageSwitcher.Header = Properties.Resources.EN_Title;
        }
        /******************************************************************************************/
        /*                            CONTROL -> BUTTON CLICK EVENTS                              */
        /******************************************************************************************/

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (CompileValues())
            {
                // Back leads to Page3_Gateway, carrying the updated seeker.
                PageSwitcher.Switch(new Page3_Gateway(m_Calculator));
            }
        }

        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            if (CompileValues())
            {
                PageSwitcher.Switch(new Page5_Calculation(m_Calculator));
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
        #endregion
    }
}
