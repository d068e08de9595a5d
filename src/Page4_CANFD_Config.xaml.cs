/*
 * Shows and edits the nominal (arbitration) search settings of a CAN FD bitrate search: clock
 * frequencies, a sample point range and a time quanta range. The constructor copies the current
 * values of the BitrateSeekerFD into the checkboxes and text boxes. On Back or Next, CompileValues
 * writes the entries back into that same calculator, which is then handed to the previous page or
 * to the second configuration page. LostFocus handlers clamp each range box and swap the From and
 * To boxes when they are out of order. CheckState stops the user from clearing the last checked
 * frequency.
 */
using BitrateTool.Controls;
using BitrateTool.Properties;
using Peak.Can.Bitrate;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BitrateTool
{
    /// <summary>
    /// Interaction logic for Page4_CANFD_Config.xaml
    /// </summary>
    public partial class Page4_CANFD_Config : Page
    {
        #region Internal Declarations
        /// <summary>
        /// Created on the first Next that cannot step forward, then reused, so later Next clicks
        /// return to the same page instance with its entries intact.
        /// </summary>
        Page4_CANFD_Config_2 m_ConfigPage;
        BitrateSeekerFD m_Calculator;
        /// <summary>
        /// Holds the time quanta limits for the flexible data rate controller, used to clamp the
        /// time quanta boxes.
        /// </summary>
        CalculationLimits.DataRanges m_dataRanges;
        #endregion


        #region Constructors

        public Page4_CANFD_Config(BitrateSeekerFD seekerObject) {
            InitializeComponent();
            m_Calculator = seekerObject;
            m_dataRanges = CalculationLimits.GetLimits(BitrateType.FlexibleDateRateController);
            AdjustInformation();
            // The checkbox handlers are attached only after AdjustInformation has set the
            // checkboxes from the calculator.
            InitHandlersForCheckboxes();
        }

        #endregion

        #region Adjust Information

        private void AdjustInformation() {
            txtDescriptionFrequencies.Text = Properties.Resources.EN_CANFD_Frequencies;
            txtDescriptionSamplePoint.Text = Properties.Resources.EN_CANFD_SamplePointNominal;
            txtDescriptionTimeQuanta.Text = Properties.Resources.EN_CANFD_TimeQuantaNominal;
            CheckFrequencyValues();
            CheckSamplePointValues();
            CheckBitDurationValues();
        }

        /// <summary>
        /// Only checks the boxes for frequencies found in TargetedFrequencies. A box whose
        /// frequency is absent is left as it was, not cleared.
        /// </summary>
        private void CheckFrequencyValues() {
            int clockFrequency20 = Array.FindIndex(m_Calculator.TargetedFrequencies, x => x == ClockFrequency.Mhz_20);
            int clockFrequency24 = Array.FindIndex(m_Calculator.TargetedFrequencies, x => x == ClockFrequency.Mhz_24);
            int clockFrequency30 = Array.FindIndex(m_Calculator.TargetedFrequencies, x => x == ClockFrequency.Mhz_30);
            int clockFrequency40 = Array.FindIndex(m_Calculator.TargetedFrequencies, x => x == ClockFrequency.Mhz_40);
            int clockFrequency60 = Array.FindIndex(m_Calculator.TargetedFrequencies, x => x == ClockFrequency.Mhz_60);
            int clockFrequency80 = Array.FindIndex(m_Calculator.TargetedFrequencies, x => x == ClockFrequency.Mhz_80);

            if (clockFrequency20 != -1) {
                chb20MHz.isCheckboxChecked = true;
            }

            if (clockFrequency24 != -1) {
                chb24MHz.isCheckboxChecked = true;
            }

            if (clockFrequency30 != -1) {
                chb30MHz.isCheckboxChecked = true;
            }

            if (clockFrequency40 != -1) {
                chb40MHz.isCheckboxChecked = true;
            }

            if (clockFrequency60 != -1) {
                chb60MHz.isCheckboxChecked = true;
            }

            if (clockFrequency80 != -1) {
                chb80MHz.isCheckboxChecked = true;
            }
        }

        private void CheckSamplePointValues() {
            // The checkbox shows whether the SamplePoint flag is set. The range boxes are filled
            // either way, so a disabled filter still shows its stored bounds.
            chbSamplePoint.isCheckboxChecked = ((m_Calculator.ArbitrationFilterBy & FilterOptions.SamplePoint) != FilterOptions.None);
            txtSamplePointFrom.Text = m_Calculator.ArbitrationMinimumSamplePoint.ToString();
            txtSamplePointTo.Text = m_Calculator.ArbitrationMaximumSamplePoint.ToString();
        }

        private void CheckBitDurationValues() {
            chbTimeQuanta.isCheckboxChecked = ((m_Calculator.ArbitrationFilterBy & FilterOptions.TimeQuanta) != FilterOptions.None);
            txtTimeQuantaFrom.Text = m_Calculator.ArbitrationMinimumQuantumCount.ToString();
            txtTimeQuantaTo.Text = m_Calculator.ArbitrationMaximumQuantumCount.ToString();
        }

        #endregion

        #region Massage Data

        /// <summary>
        /// Collects the checked frequencies in ascending order from 20 to 80 MHz. The result can be
        /// empty if no box is checked.
        /// </summary>
        private ClockFrequency[] GetRequiredFrequencies() {
            
            List<ClockFrequency> freqList = new List<ClockFrequency>();

            if (chb20MHz.isCheckboxChecked)
                freqList.Add(ClockFrequency.Mhz_20);

            if (chb24MHz.isCheckboxChecked)
                freqList.Add(ClockFrequency.Mhz_24);

            if (chb30MHz.isCheckboxChecked)
                freqList.Add(ClockFrequency.Mhz_30);

            if (chb40MHz.isCheckboxChecked)
                freqList.Add(ClockFrequency.Mhz_40);

            if (chb60MHz.isCheckboxChecked)
                freqList.Add(ClockFrequency.Mhz_60);

            if (chb80MHz.isCheckboxChecked)
                freqList.Add(ClockFrequency.Mhz_80);

            return freqList.ToArray();
        }

        private void CompileValues() {
            // Clears every arbitration filter flag except SynchronizationJumpWidth, so the steps
            // below add back only the filters that are checked now. For example,
            // Frequency|SamplePoint|SynchronizationJumpWidth with the sample point box unchecked
            // ends up as Frequency|SynchronizationJumpWidth.
            m_Calculator.ArbitrationFilterBy &= FilterOptions.SynchronizationJumpWidth;
            CheckFrequency();
            CheckSamplePoint();
            CheckBitDuration();
        }

        private void CheckFrequency() {
            ClockFrequency[] targetedFrequencies = GetRequiredFrequencies();
            // An empty selection falls back to 80 MHz alone.
            if (targetedFrequencies.Length == 0) {
                targetedFrequencies = new ClockFrequency[] { ClockFrequency.Mhz_80 };
            }
            m_Calculator.TargetedFrequencies = targetedFrequencies;
            // The Frequency filter is always set for both phases. DataFilterBy is only OR-ed here
            // and is never cleared.
            m_Calculator.ArbitrationFilterBy |= FilterOptions.Frequency;
            m_Calculator.DataFilterBy |= FilterOptions.Frequency;
        }


        private void CheckSamplePoint() {
            if (chbSamplePoint.isCheckboxChecked) {
                m_Calculator.ArbitrationFilterBy |= FilterOptions.SamplePoint;
                m_Calculator.ArbitrationMinimumSamplePoint = Convert.ToDouble(txtSamplePointFrom.Text);
                m_Calculator.ArbitrationMaximumSamplePoint = Convert.ToDouble(txtSamplePointTo.Text);
            }
        }

        private void CheckBitDuration() {
            if (chbTimeQuanta.isCheckboxChecked) {
                m_Calculator.ArbitrationFilterBy |= FilterOptions.TimeQuanta;
                // Convert.ToUInt32 throws on empty, negative or unreadable text.
                m_Calculator.ArbitrationMinimumQuantumCount = Convert.ToUInt32(txtTimeQuantaFrom.Text);
                m_Calculator.ArbitrationMaximumQuantumCount = Convert.ToUInt32(txtTimeQuantaTo.Text);
            }
        }

        #endregion

        private void InitHandlersForCheckboxes() {
            chb80MHz.CheckAllCheckBoxesState += CheckState;
            chb60MHz.CheckAllCheckBoxesState += CheckState;
            chb40MHz.CheckAllCheckBoxesState += CheckState;
            chb30MHz.CheckAllCheckBoxesState += CheckState;
            chb24MHz.CheckAllCheckBoxesState += CheckState;
            chb20MHz.CheckAllCheckBoxesState += CheckState;
        }

        /// <summary>
        /// Keeps at least one clock frequency checked: if none is left, the sender is checked again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckState(object sender, EventArgs e) {
            // The cast fails for any sender that is not a CheckboxLabel. Only the six frequency
            // boxes subscribe to this handler.
            CheckboxLabel ChkBox = (CheckboxLabel)sender;
            if (!(chb80MHz.isCheckboxChecked || chb60MHz.isCheckboxChecked || chb40MHz.isCheckboxChecked ||
                  chb30MHz.isCheckboxChecked || chb24MHz.isCheckboxChecked || chb20MHz.isCheckboxChecked)) {
                // Re-checks the box that was just cleared. Both the label's flag and its inner
                // CheckBox are set, so the stored state and the visible state stay the same.
                ChkBox.isCheckboxChecked = true;
                ChkBox._checkBox.IsChecked = true;
            }
        }
        

        #region Check Value ranges

        private void txtInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e) {
            e.Handled = e.Command == ApplicationCommands.Paste;
        }

        private void txtInput_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // A keystroke is accepted only if the current text with the new text appended at the
            // end still parses as an int. Caret position is ignored, and a lone minus sign does
            // not parse, so it is rejected.
            e.Handled = !int.TryParse((sender as TextBox)?.Text + e.Text, out _);
        }

        private void txtTimeQuanta_LostFocus(object sender, RoutedEventArgs e) {
            TextBox textBoxRelatedToEvent = sender as TextBox;
            // Empty text or a value below the minimum becomes the minimum. A value above the
            // maximum then becomes the maximum.
            if ((textBoxRelatedToEvent.Text == string.Empty) || (int.Parse(textBoxRelatedToEvent.Text) < m_dataRanges.MinimumTimeQuanta)) {
                textBoxRelatedToEvent.Text = m_dataRanges.MinimumTimeQuanta.ToString();
            }
            if (int.Parse(textBoxRelatedToEvent.Text) > m_dataRanges.MaximumTimeQuanta) {
                textBoxRelatedToEvent.Text = m_dataRanges.MaximumTimeQuanta.ToString();
            }
            // After clamping, the two boxes are swapped if they are out of order. For example,
            // From 20 and To 10 become From 10 and To 20.
            if (int.Parse(txtTimeQuantaFrom.Text) > int.Parse(txtTimeQuantaTo.Text)) {
                String inBetween = txtTimeQuantaFrom.Text;
                txtTimeQuantaFrom.Text = txtTimeQuantaTo.Text;
                txtTimeQuantaTo.Text = inBetween;
            }
        }

        private void txtSamplePoint_LostFocus(object sender, RoutedEventArgs e) {
            // The sample point bounds are fixed at 1 to 100 rather than read from m_dataRanges.
            int minimumSamplePoint = 1;
            int maximumSamplePoint = 100;

            TextBox textBoxRelatedToEvent = sender as TextBox;
            // Empty text or a value below 1 becomes 1, and a value above 100 becomes 100. For
            // example, 150 becomes 100.
            if ((textBoxRelatedToEvent.Text == string.Empty) || (double.Parse(textBoxRelatedToEvent.Text) < minimumSamplePoint)) {
                textBoxRelatedToEvent.Text = "1";
            }
            if (double.Parse(textBoxRelatedToEvent.Text) > maximumSamplePoint) {
                textBoxRelatedToEvent.Text = "100";
            }
            // As with time quanta, a From value above To makes the two boxes swap. For example,
            // From 90 and To 70 become From 70 and To 90.
            if (double.Parse(txtSamplePointFrom.Text) > double.Parse(txtSamplePointTo.Text)) {
                String inBetween = txtSamplePointFrom.Text;
                txtSamplePointFrom.Text = txtSamplePointTo.Text;
                txtSamplePointTo.Text = inBetween;
            }
        }
        #endregion

        #region Button Events
        void Page_Loaded(object sender, RoutedEventArgs e) {
            PageSwitcher.Header = Properties.Resources.EN_Title;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e) {
            // Back also compiles, so the previous page is built from a calculator that already
            // holds this page's entries.
            CompileValues();
            PageSwitcher.Switch(new Page3_CANFD(m_Calculator));
        }

        private void btnNext_Click(object sender, RoutedEventArgs e) {
            // Values are compiled before stepping forward through history too, so the next page
            // searches with the entries on this page.
            CompileValues();
            // When the switcher can step forward to a page in its history, that page is shown
            // instead of the cached one.
            if (!PageSwitcher.StepForward()) {
                PageSwitcher.Switch(m_ConfigPage ?? (m_ConfigPage = new Page4_CANFD_Config_2(m_Calculator)));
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
