using Peak.Can.Bitrate;
using BitrateTool.Properties;
using System;
using System.Windows;
using System.Windows.Controls;

//This class handles the bit-searching options for CAN-FD (nominal values, data phase bits)
namespace BitrateTool
{
    public partial class Page4_CANFD_Config_3 : Page
    {
        private BitrateSeekerFD m_Calculator;

        //Constructor.
        public Page4_CANFD_Config_3(BitrateSeekerFD seekerFD)
        {
            InitializeComponent();

            this.m_Calculator = seekerFD;
            AdjustInformation();
        }

        //adjust the GUI components after data is recieved from the seeker
        private void AdjustInformation()
        {
            //description text
            this.txtDescriptionSjw.Text = Properties.Resources.EN_CANFD_SynchronisationJumpWidth;

            //nominal sjw
            chbSjwNominal.isCheckboxChecked = this.m_Calculator.ArbitrationFilterBy.HasFlag(FilterOptions.SynchronizationJumpWidth);
            var nominalSjwValue = this.m_Calculator.ArbitrationSynchronizationJumpWidth;
            // Shown values are capped at 128, the same upper limit that txtSJWNominal_LostFocus
            // enforces.
            this.txtSJWNominal.Text = nominalSjwValue > 128 ? "128" : nominalSjwValue.ToString();

            //data sjw
            this.chbSjwData.isCheckboxChecked = this.m_Calculator.DataFilterBy.HasFlag(FilterOptions.SynchronizationJumpWidth);
            var dataSjwValue = this.m_Calculator.DataSynchronizationJumpWidth;
            // The data phase SJW display is capped at 16, matching txtSJWData_LostFocus.
            this.txtSJWData.Text = dataSjwValue > 16 ? "16" : dataSjwValue.ToString();            
        }

        //handles the reception of the significant information on CAN-FD
        private void CompileValues()
        {
            //if the CAN_FD_SJW option is checked on the last page then remove it from the flags
            if (m_Calculator.ArbitrationFilterBy.HasFlag(FilterOptions.SynchronizationJumpWidth))
            {
                // XOR clears the flag here only because HasFlag has just confirmed it is set;
                // without that check it would set it.
                m_Calculator.ArbitrationFilterBy ^= FilterOptions.SynchronizationJumpWidth;
            }

            //if data phase is checked on the last page then remove it from the flags
            if (m_Calculator.DataFilterBy.HasFlag(FilterOptions.SynchronizationJumpWidth))
            {
                m_Calculator.DataFilterBy ^= FilterOptions.SynchronizationJumpWidth;
            }

            //handle the retreival of values
            CheckSjwNominalValues();
            // Each flag is cleared first and then set again only if its checkbox is ticked, so
            // unticking removes it from the filter.
            CheckSjwDataValues();
        }

        //handles the reception of the significant data on sjw nominal values
        private void CheckSjwNominalValues()
        {
            //nominal sjw
            if (chbSjwNominal.isCheckboxChecked)
            {
                m_Calculator.ArbitrationFilterBy |= FilterOptions.SynchronizationJumpWidth;
                // Throws if the text is empty or not numeric; the LostFocus handler is what
                // normally leaves a value from 1 to 128.
                m_Calculator.ArbitrationSynchronizationJumpWidth = Convert.ToUInt32(this.txtSJWNominal.Text);
            }
        }

        //handles the reception of the significant data on sjw data values
        private void CheckSjwDataValues()
        {
            //data sjw
            if (chbSjwData.isCheckboxChecked)
            {
                m_Calculator.DataFilterBy |= FilterOptions.SynchronizationJumpWidth;
                m_Calculator.DataSynchronizationJumpWidth = Convert.ToUInt32(this.txtSJWData.Text);
            }
        }

        //controls on lost focus (nominal values)
        private void txtSJWNominal_LostFocus(object sender, RoutedEventArgs e)
        {
            // Shared-style handler; relies on sender being a TextBox, otherwise txtBox is null.
            TextBox txtBox = sender as TextBox;
            //if input is alphanumeric, set min value
            if (txtBox.Text == string.Empty || UInt32.Parse(txtBox.Text) < 1)
            {
                txtBox.Text = "1";
            }

            //if input is higher than maximum value of CAN, set max value
            if (UInt32.Parse(txtBox.Text) > 128)
            {
                txtBox.Text = "128";
            }
        }

        //controls on lost focus (CAN Data Phase)
        private void txtSJWData_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            //if input is alphanumeric, set min value
            if (txtBox.Text == string.Empty || UInt32.Parse(txtBox.Text) < 1)
            {
                txtBox.Text = "1";
            }

            //if input is higher than maximum value of CAN, set max value
            if (UInt32.Parse(txtBox.Text) > 16)
            {
                txtBox.Text = "16";
            }
        }

        ///navigation buttons
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Values are saved before going back too, so edits made on this page survive the
            // return trip.
            CompileValues();
            PageSwitcher.Switch(new Page4_CANFD_Config_2(this.m_Calculator));
        }

        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            CompileValues();
            PageSwitcher.Switch(new Page5_CANFD_Calculation(this.m_Calculator));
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
