/*
 * Shows and edits the time-quanta and synchronization jump width filters of a BitrateSeeker that
 * is handed from page to page. The constructor reads range limits for the seeker's mode and loads
 * the seeker's flags and values into the checkboxes and text boxes. Focus-loss handlers keep typed
 * values inside those limits. Both navigation buttons write the controls back into the same seeker
 * through CompileValues before switching pages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Peak.Can.Bitrate;

namespace BitrateTool
{
    public partial class Page4_CAN_Config_2 : Page
    {
        /// <summary>
        /// Shared with the other wizard pages; this page edits it in place and passes it on.
        /// </summary>
        BitrateSeeker m_Calculator;
        /// <summary>
        /// Time-quanta bounds for the seeker's mode, read once in the constructor.
        /// </summary>
        readonly CalculationLimits.DataRanges m_dataRanges;

        public Page4_CAN_Config_2(BitrateSeeker seeker)
        {
            InitializeComponent();

            m_Calculator = seeker;
            m_dataRanges = CalculationLimits.GetLimits(seeker.Mode);
            // Runs after InitializeComponent because it writes to the named controls.
            AdjustInformation();
        }

        #region "EVENT HANDLER"
        private void AdjustInformation()
        {
            txtDescriptionTimeQuanta.Text = Properties.Resources.EN_CAN_TimeQuanta;
            txtDescriptionSjw.Text = Properties.Resources.EN_CAN_SynchronisationJumpWidth;

            CheckBitDuration();
            CheckSjw();
        }

        private void CheckBitDuration()
        {
            // FilterBy is a flag set, and the box is checked when the TimeQuanta bit is present.
            chbTimeQuanta.isCheckboxChecked = (m_Calculator.FilterBy & FilterOptions.TimeQuanta) != 0;
            txtTimeQuantaFrom.Text = m_Calculator.MinimumTimeQuantumCount.ToString();
            txtTimeQuantaTo.Text = m_Calculator.MaximumTimeQuantumCount.ToString();
        }

        private void CheckSjw()
        {
            chbSjw.isCheckboxChecked = (m_Calculator.FilterBy & FilterOptions.SynchronizationJumpWidth) != 0;
            uint checkSjw = m_Calculator.SynchronizationJumpWidth;
            // The shown value is capped at 128, so a stored 200 displays as 128. The seeker keeps
            // 200 until CompileValues copies the text back.
            txtSJW.Text = checkSjw > 128 ? "128" : checkSjw.ToString();
        }

        private void CompileValues()
        {
            // Clearing the SJW and time-quanta bits first means an unchecked box leaves them off;
            // each XOR only runs when its bit is set, so it can only clear.
            if ((m_Calculator.FilterBy & FilterOptions.SynchronizationJumpWidth) != 0)
            {
                m_Calculator.FilterBy ^= FilterOptions.SynchronizationJumpWidth;
            }
            if ((m_Calculator.FilterBy & FilterOptions.TimeQuanta) != 0)
            {
                m_Calculator.FilterBy ^= FilterOptions.TimeQuanta;
            }
            // The checked boxes then set their bits again and copy their text into the seeker.
            CheckSjwValues();
            CheckBitDurationValues();
        }

        private void CheckSjwValues()
        {
            if (chbSjw.isCheckboxChecked)
            {
                m_Calculator.FilterBy |= FilterOptions.SynchronizationJumpWidth;
                m_Calculator.SynchronizationJumpWidth = Convert.ToUInt32(txtSJW.Text);
            }
        }

        private void CheckBitDurationValues()
        {
            if (chbTimeQuanta.isCheckboxChecked)
            {
                m_Calculator.FilterBy |= FilterOptions.TimeQuanta;
            }
            // The counts are copied even when the box is unchecked, while the SJW value is copied
            // only when its box is checked.
            m_Calculator.MinimumTimeQuantumCount = Convert.ToUInt32(txtTimeQuantaFrom.Text);
            m_Calculator.MaximumTimeQuantumCount = Convert.ToUInt32(txtTimeQuantaTo.Text);
        }

        #endregion

        #region "CONTROL EVENTS"
        private void txtTimeQuanta_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtInput = sender as TextBox;
            // Empty is tested first so int.Parse never sees empty text. The value is then held to
            // the mode's range, and From and To are swapped if they are out of order, e.g. From 25
            // and To 8 become 8 and 25.
            if (txtInput.Text == string.Empty || (int.Parse(txtInput.Text) < m_dataRanges.MinimumTimeQuanta))
            {
                txtInput.Text = m_dataRanges.MinimumTimeQuanta.ToString();
            }
            if (int.Parse(txtInput.Text) > m_dataRanges.MaximumTimeQuanta)
            {
                txtInput.Text = m_dataRanges.MaximumTimeQuanta.ToString();
            }
            if (int.Parse(txtTimeQuantaFrom.Text) > int.Parse(txtTimeQuantaTo.Text))
            {
                string toSwap = txtTimeQuantaFrom.Text;
                txtTimeQuantaFrom.Text = txtTimeQuantaTo.Text;
                txtTimeQuantaTo.Text = toSwap;
            }
        }

        private void txtSJW_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtInput = sender as TextBox;
            // SJW is held to 1..128, the same cap used when it is displayed.
            if (txtInput.Text == string.Empty || (uint.Parse(txtInput.Text) < 1))
            {
                txtInput.Text = "1";
            }
            if (uint.Parse(txtInput.Text) > 128)
            {
                txtInput.Text = "128";
            }
        }
        /******************************************************************************************/
        /*                            CONTROL -> BUTTON CLICK EVENTS                              */
        /******************************************************************************************/

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Values are saved into the seeker first, so the page built next starts from them.
            CompileValues();
            PageSwitcher.Switch(new Page4_CAN_Config(m_Calculator));
        }

        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            CompileValues();
            PageSwitcher.Switch(new Page5_Calculation(m_Calculator));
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
