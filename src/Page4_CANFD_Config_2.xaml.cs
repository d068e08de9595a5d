/*
 * Shows and edits the data-phase search settings of a CAN FD bitrate seeker: a sample point range,
 * a time quanta range and whether the arbitration prescaler is reused for data. The constructor
 * copies the seeker's current values into the controls. Back and Next run CompileValues to write
 * the controls back into that same seeker object, then pass it to the neighbouring page. The input
 * handlers keep the boxes numeric, and the LostFocus handlers clamp each box and swap reversed
 * From/To pairs, so the compile step can parse them.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace BitrateTool
{
    using Peak.Can.Bitrate;

    public partial class Page4_CANFD_Config_2 : Page
    {
        /// <summary>
        /// Seeker received from the previous page; it is edited in place, and the same reference
        /// goes to whichever page comes next.
        /// </summary>
        private readonly BitrateSeekerFD m_Calculator;
        /// <summary>
        /// Only its DataFilterBy is used, as the baseline that CompileValues starts from.
        /// </summary>
        private readonly BitrateSeekerFD defaultValues;
        /// <summary>
        /// Limits for CAN FD data values; MinimumTimeQuanta and MaximumTimeQuanta bound the time
        /// quanta boxes on LostFocus.
        /// </summary>
        private readonly CalculationLimits.DataRanges m_dataRanges;

        public Page4_CANFD_Config_2(BitrateSeekerFD savedBitrateSeekerFD)
        {
            InitializeComponent();
            this.m_Calculator = savedBitrateSeekerFD;
            this.m_dataRanges = CalculationLimits.GetLimits(BitrateType.FromBitrateSeekerFD);
            this.defaultValues = Utility.GetDefaultBitrateSeekerFDValues();
            // Runs after InitializeComponent has created the controls, so the page opens showing
            // the seeker's stored settings.
            AdjustInformation();
        }

        /// <summary>
        /// Adjust textblocks and checkboxes
        /// </summary>
        private void AdjustInformation()
        {
            this.txtDescriptionSamplePoint.Text = Properties.Resources.EN_CANFD_SamplePointData;
            this.txtDescriptionTimeQuanta.Text = Properties.Resources.EN_CANFD_TimeQuantaData;
            this.txtDescriptionPrescaler.Text = Properties.Resources.EN_CANFD_PrescalerData;

            CheckDataSamplePointValues();
            CheckBitDurationValues();
            CheckArbitrationPrescaler();
        }

        /// <summary>
        /// Check sample point values
        /// </summary>
        private void CheckDataSamplePointValues()
        {
            // A filter counts as on when its flag bit is set in DataFilterBy; for example, a value
            // with only TimeQuanta set leaves this box unchecked.
            chbSamplePoint.isCheckboxChecked = (this.m_Calculator.DataFilterBy & FilterOptions.SamplePoint) != 0;
            txtSamplePointFrom.Text = m_Calculator.DataMinimumSamplePoint.ToString();
            txtSamplePointTo.Text = m_Calculator.DataMaximumSamplePoint.ToString();
        }

        /// <summary>
        /// Check current bit duration value
        /// </summary>
        private void CheckBitDurationValues()
        {
            chbTimeQuanta.isCheckboxChecked = (this.m_Calculator.DataFilterBy & FilterOptions.TimeQuanta) != 0;
            txtTimeQuantaFrom.Text = this.m_Calculator.DataMinimumQuantumCount.ToString();
            txtTimeQuantaTo.Text = this.m_Calculator.DataMaximumQuantumCount.ToString();
        }

        /// <summary>
        /// Check arbitration prescaler to `use as data value`
        /// </summary>
        private void CheckArbitrationPrescaler()
        {
            chbSamePrescaler.isCheckboxChecked = this.m_Calculator.UseArbitrationPrescalerAsDataPrescaler;
        }

        /// <summary>
        /// Compile values
        /// </summary>
        private bool CompileValues()
        {
            // Starting from the default filter instead of the current one means an unchecked box
            // drops its flag here; any flag set in the defaults stays set.
            this.m_Calculator.DataFilterBy = defaultValues.DataFilterBy;
            // Each helper adds its flag and range only when its box is checked; an unchecked
            // filter keeps its old range values in the seeker.
            CheckSamplePoint();
            CheckBitDuration();
            this.m_Calculator.UseArbitrationPrescalerAsDataPrescaler = chbSamePrescaler.isCheckboxChecked;
            // The result is always true, so Back and Next always switch pages.
            return true;
        }

        /// <summary>
        /// Check sample point value & add to 'FilterBy' value
        /// </summary>
        private void CheckSamplePoint()
        {
            if (chbSamplePoint.isCheckboxChecked)
            {
                this.m_Calculator.DataFilterBy |= FilterOptions.SamplePoint;
                this.m_Calculator.DataMinimumSamplePoint = Convert.ToDouble(txtSamplePointFrom.Text);
                this.m_Calculator.DataMaximumSamplePoint = Convert.ToDouble(txtSamplePointTo.Text);
            }
        }

        /// <summary>
        /// Check bit duration value & add to 'FilterBy' value
        /// </summary>
        private void CheckBitDuration()
        {
            if (chbTimeQuanta.isCheckboxChecked)
            {
                this.m_Calculator.DataFilterBy |= FilterOptions.TimeQuanta;
                // The LostFocus clamp keeps these within the time quanta limits, and the swap
                // there keeps the minimum not above the maximum.
                this.m_Calculator.DataMinimumQuantumCount = Convert.ToUInt32(txtTimeQuantaFrom.Text);
                this.m_Calculator.DataMaximumQuantumCount = Convert.ToUInt32(txtTimeQuantaTo.Text);
            }
        }

        /// <summary>
        /// Disable command insertion
        /// </summary>
        /// <param name="sender"> TextBox </param>
        private void txtInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Marking Paste as handled stops it, so text can only arrive through the
            // PreviewTextInput check.
            e.Handled = e.Command == ApplicationCommands.Paste;
        }

        /// <summary>
        /// Check numbers as inputs for textbox.
        /// </summary>
        /// <param name="sender"> TextBox </param>
        private void txtInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input is accepted only if the current text with it appended parses as an int; "12"
            // plus "a" is rejected, as is a decimal point or a lone minus sign. The check always
            // appends at the end, whatever the caret position.
            e.Handled = !int.TryParse((sender as TextBox)?.Text + e.Text, out _);
        }

        /// <summary>
        /// Textblock TimeQuanta
        /// </summary>
        private void txtTimeQuanta_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox inputBox = sender as TextBox;

            // The empty test comes first, so int.Parse is never given an empty string; a box left
            // empty or below the minimum is set to MinimumTimeQuanta.
            if ((inputBox.Text == string.Empty) || int.Parse(inputBox.Text) < m_dataRanges.MinimumTimeQuanta)
            {
                inputBox.Text = m_dataRanges.MinimumTimeQuanta.ToString();
            }
            if (int.Parse(inputBox.Text) > m_dataRanges.MaximumTimeQuanta)
            {
                inputBox.Text = m_dataRanges.MaximumTimeQuanta.ToString();
            }
            // Reads both boxes, not just the sender, so editing either one can reorder the pair;
            // From 30 and To 10 become From 10 and To 30.
            if (int.Parse(txtTimeQuantaFrom.Text) > int.Parse(txtTimeQuantaTo.Text))
            {
                var temp = txtTimeQuantaFrom.Text;
                txtTimeQuantaFrom.Text = txtTimeQuantaTo.Text;
                txtTimeQuantaTo.Text = temp;
            }
        }

        /// <summary>
        /// Textblock SamplePoint
        /// </summary>
        private void txtSamplePoint_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox inputBox = sender as TextBox;

            // The sample point is kept as a percentage from 1 to 100; a loaded value may hold a
            // fraction. An empty box becomes 1.
            if ((inputBox.Text == string.Empty) || double.Parse(inputBox.Text) < 1)
            {
                inputBox.Text = "1";
            }
            // A value of 150 becomes 100; a loaded 0.5 has already become 1 through the check
            // above.
            if (double.Parse(inputBox.Text) > 100)
            {
                inputBox.Text = "100";
            }
            // Same reorder as for time quanta, but compared as doubles so fractional values from
            // the seeker still compare correctly.
            if (double.Parse(txtSamplePointFrom.Text) > double.Parse(txtSamplePointTo.Text))
            {
                var temp = txtSamplePointFrom.Text;
                txtSamplePointFrom.Text = txtSamplePointTo.Text;
                txtSamplePointTo.Text = temp;
            }
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            PageSwitcher.Header = Properties.Resources.EN_Title;
        }

        private void btnBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The same seeker object is handed back, so the earlier page sees the values just
            // compiled.
            if (CompileValues())
            {
                PageSwitcher.Switch(new Page4_CANFD_Config(this.m_Calculator));
            }
        }
        private void btnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CompileValues())
            {
                PageSwitcher.Switch(new Page4_CANFD_Config_3(this.m_Calculator));
            }
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Utility.closeApp();
        }

        private void btnAbout_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Utility.ShowAboutPage();
        }
    }
}
