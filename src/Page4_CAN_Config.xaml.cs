/*
 * Lets the user pick which clock frequencies a classic CAN bitrate seeker searches, along with an
 * optional sample point range. The constructor ticks one box for each frequency already in the
 * seeker and fills the sample point boxes. Each frequency box is then wired to CheckState, which
 * keeps at least one frequency selected. Back and Next run CompileValues, which rebuilds FilterBy,
 * RequiredFrequencies and the sample point range from the controls, and then pass the same seeker
 * object to the neighbouring page.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace BitrateTool
{
    using Peak.Can.Bitrate;

    public partial class Page4_CAN_Config : Page
    {
        /// <summary>
        /// Seeker edited in place and passed on by reference to Page3_CAN or Page4_CAN_Config_2.
        /// </summary>
        private readonly BitrateSeeker m_Calculator;
        private readonly CalculationLimits.DataRanges m_dataRanges;

        public Page4_CAN_Config(BitrateSeeker seekerObject)
        {
            InitializeComponent();
            this.m_Calculator = seekerObject;
            this.m_dataRanges = CalculationLimits.GetLimits(seekerObject.Mode);

            AdjustInformation();

            // Subscribed only after AdjustInformation, so the initial ticks are made before
            // CheckState is attached.
            InitHandlersForCheckboxes();
        }

        /// <summary>
        /// Adjust textblocks and checkboxes
        /// </summary>
        private void AdjustInformation()
        {
            this.txtDescriptionFrequencies.Text = Properties.Resources.EN_CAN_Frequencies;
            this.txtDescriptionSamplePoint.Text = Properties.Resources.EN_CAN_SamplePoint;

            CheckFrequency();
            CheckSamplePoint();
        }

        /// <summary>
        /// Check current clock frequency value
        /// </summary>
        private void CheckFrequency()
        {
            // Array.FindIndex returns -1 when the frequency is absent, so each index serves only
            // as a present/absent test.
            var clockFrequency20 = Array.FindIndex(m_Calculator.RequiredFrequencies, x => x == ClockFrequency.Mhz_20);
            var clockFrequency24 = Array.FindIndex(m_Calculator.RequiredFrequencies, x => x == ClockFrequency.Mhz_24);
            var clockFrequency30 = Array.FindIndex(m_Calculator.RequiredFrequencies, x => x == ClockFrequency.Mhz_30);
            var clockFrequency40 = Array.FindIndex(m_Calculator.RequiredFrequencies, x => x == ClockFrequency.Mhz_40);
            var clockFrequency60 = Array.FindIndex(m_Calculator.RequiredFrequencies, x => x == ClockFrequency.Mhz_60);
            var clockFrequency80 = Array.FindIndex(m_Calculator.RequiredFrequencies, x => x == ClockFrequency.Mhz_80);

            // Boxes are only ticked here, never cleared; a seeker requiring 20 and 80 MHz ticks
            // chb20MHz and chb80MHz and leaves the others unchanged.
            if (clockFrequency20 != -1) { chb20MHz.isCheckboxChecked = true; }
            if (clockFrequency24 != -1) { chb24MHz.isCheckboxChecked = true; }
            if (clockFrequency30 != -1) { chb30MHz.isCheckboxChecked = true; }
            if (clockFrequency40 != -1) { chb40MHz.isCheckboxChecked = true; }
            if (clockFrequency60 != -1) { chb60MHz.isCheckboxChecked = true; }
            if (clockFrequency80 != -1) { chb80MHz.isCheckboxChecked = true; }
        }

        /// <summary>
        /// Check current sample point value
        /// </summary>
        private void CheckSamplePoint()
        {
            // The sample point flag is tested as a bit in FilterBy; the From and To boxes are
            // filled whether or not the filter is on.
            chbSamplePoint.isCheckboxChecked = (this.m_Calculator.FilterBy & FilterOptions.SamplePoint) != 0;
            txtSamplePointFrom.Text = m_Calculator.MinimumSamplePoint.ToString();
            txtSamplePointTo.Text = m_Calculator.MaximumSamplePoint.ToString();
        }

        /// <summary>
        /// Get list with all required frequencies
        /// </summary>
        private ClockFrequency[] GetRequiredFrequencies()
        {
            // Builds the array in fixed order from 20 to 80 MHz, whatever order the boxes were
            // ticked in.
            List<ClockFrequency> listOfFrequencies = new List<ClockFrequency>();

            if (chb20MHz.isCheckboxChecked) { listOfFrequencies.Add(ClockFrequency.Mhz_20); }
            if (chb24MHz.isCheckboxChecked) { listOfFrequencies.Add(ClockFrequency.Mhz_24); }
            if (chb30MHz.isCheckboxChecked) { listOfFrequencies.Add(ClockFrequency.Mhz_30); }
            if (chb40MHz.isCheckboxChecked) { listOfFrequencies.Add(ClockFrequency.Mhz_40); }
            if (chb60MHz.isCheckboxChecked) { listOfFrequencies.Add(ClockFrequency.Mhz_60); }
            if (chb80MHz.isCheckboxChecked) { listOfFrequencies.Add(ClockFrequency.Mhz_80); }
            
            return listOfFrequencies.ToArray();
        }

        /// <summary>
        /// Compile Values
        /// </summary>
        private void CompileValues()
        {
            // Masking with SynchronizationJumpWidth clears every other flag but keeps that one as
            // it was, so the frequency and sample point flags are rebuilt only from the current
            // controls.
            this.m_Calculator.FilterBy &= FilterOptions.SynchronizationJumpWidth;
            CheckFrequencyValues();
            CheckSamplePointValues();
        }

        /// <summary>
        /// Check clock frequency values & addition to 'FilterBy'
        /// </summary>
        private void CheckFrequencyValues()
        {
            // Frequency is always added, so the seeker is always filtered by the frequency list.
            this.m_Calculator.FilterBy |= FilterOptions.Frequency;
            var frequencies = GetRequiredFrequencies();
            // If no box is ticked, the list falls back to 80 MHz alone, so RequiredFrequencies is
            // never empty.
            if (frequencies.Length == 0)
                frequencies = new ClockFrequency[] {ClockFrequency.Mhz_80 };
            this.m_Calculator.RequiredFrequencies = frequencies;
        }

        /// <summary>
        /// Check sample point values & addition to 'FilterBy'
        /// </summary>
        private void CheckSamplePointValues()
        {
            // Only the flag depends on the checkbox; the range below is stored either way, unlike
            // the CAN FD data page, which stores it only when checked.
            if (chbSamplePoint.isCheckboxChecked)
            {
                this.m_Calculator.FilterBy |= FilterOptions.SamplePoint;
            }

            this.m_Calculator.MinimumSamplePoint = Convert.ToDouble(txtSamplePointFrom.Text);
            this.m_Calculator.MaximumSamplePoint = Convert.ToDouble(txtSamplePointTo.Text);
        }

        /// <summary>
        /// Add handler for every checkbox live control
        /// </summary>
        private void InitHandlersForCheckboxes()
        {
            chb80MHz.CheckAllCheckBoxesState += CheckState;
            chb60MHz.CheckAllCheckBoxesState += CheckState;
            chb40MHz.CheckAllCheckBoxesState += CheckState;
            chb30MHz.CheckAllCheckBoxesState += CheckState;
            chb24MHz.CheckAllCheckBoxesState += CheckState;
            chb20MHz.CheckAllCheckBoxesState += CheckState;
        }

        /// <summary>
        /// Check states for all required checkboxes
        /// </summary>
        private void CheckState(object sender, EventArgs e)
        {
            var currentCheckbox = (Controls.CheckboxLabel)sender;
            // If any box is still ticked the change stands; only when the last one would be
            // unticked does the code re-tick the sender.
            if (chb80MHz.isCheckboxChecked || chb60MHz.isCheckboxChecked || chb40MHz.isCheckboxChecked ||
                chb30MHz.isCheckboxChecked || chb24MHz.isCheckboxChecked || chb20MHz.isCheckboxChecked)
            {
                return;
            }

            currentCheckbox.isCheckboxChecked = true;

            // Both the wrapper's flag and its inner CheckBox are set, so the stored state and the
            // displayed tick agree again.
            currentCheckbox._checkBox.IsChecked = true;
        }


        /// <summary>
        /// Disable command insertion
        /// </summary>
        /// <param name="sender"> TextBox </param>
        private void txtInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Blocking Paste means text only enters through PreviewTextInput, where each addition
            // is checked.
            e.Handled = e.Command == ApplicationCommands.Paste;
        }

        /// <summary>
        /// Check numbers as inputs for textbox.
        /// </summary>
        /// <param name="sender"> TextBox </param>
        private void txtInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Accepts input only when the existing text with it appended still parses as an int,
            // so digits pass but letters, a decimal point or a lone minus sign are rejected.
            e.Handled = !int.TryParse((sender as TextBox)?.Text + e.Text, out _);
        }

        /// <summary>
        /// Textblock SamplePoint
        /// </summary>
        private void txtSamplePoint_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox inputBox = sender as TextBox;

            // The empty test short-circuits before double.Parse; a value that is empty or below 1
            // becomes 1, and one above 100 becomes 100, so 250 turns into 100.
            if ((inputBox.Text == string.Empty) || double.Parse(inputBox.Text) < 1)
            {
                inputBox.Text = "1";
            }
            if (double.Parse(inputBox.Text) > 100)
            {
                inputBox.Text = "100";
            }
            // Compares both boxes after clamping and swaps reversed bounds; From 80 and To 60
            // become From 60 and To 80.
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
            // Values are compiled before switching, so the previous page receives the edited
            // seeker.
            CompileValues();
            PageSwitcher.Switch(new Page3_CAN(m_Calculator));
        }

        private void btnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CompileValues();
            PageSwitcher.Switch(new Page4_CAN_Config_2(this.m_Calculator));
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
