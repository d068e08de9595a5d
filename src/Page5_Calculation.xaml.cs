/*
 * Shows the CAN bitrate candidates on a results page, filled from one of three sources: a live
 * bitrate search, a saved result set, or a single bitrate parsed from a typed string. The
 * constructor used decides which of m_Calculator, m_SavedResults or m_bitrateStringHelper is set.
 * The flags m_ImportResult and m_showingSingleBitrate then steer back navigation, save
 * availability and clipboard casting. Live searches run asynchronously and fill the list when the
 * seeker raises its finished event. A string-entry overlay re-parses input on each edit and opens
 * a new results page for a valid bitrate.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Peak.Can.Bitrate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Xml.Serialization;

namespace BitrateTool
{
    /// <summary>
    /// Interaction logic for Page5_Calculation.xaml
    /// </summary>
    public partial class Page5_Calculation : Page
    {
        /// <summary>
        /// Set only by the search constructor; the save handler and OnLookupFinished read it, so
        /// they assume that construction path.
        /// </summary>
        private Peak.Can.Bitrate.BitrateSeeker m_Calculator;
        /// <summary>
        /// Set only by the saved-results constructor, before ImportResults runs, because
        /// ImportResults and GoBack read its Mode.
        /// </summary>
        private Model.BitrateSeekerDto m_SavedResults;
        /// <summary>
        /// Becomes true once ImportResults has filled the list; rows are then
        /// SingleBitrateViewItemDto instead of SingleBitrateViewItem, which decides the cast used
        /// when copying.
        /// </summary>
        private bool m_ImportResult;
        /// <summary>
        /// True only when a non-FD bitrate string was shown; btnBack_Click then returns to the
        /// bitrate kind page.
        /// </summary>
        private bool m_showingSingleBitrate = false;

        //Stringcheck
        private Helpers.BitrateStringHelper m_bitrateStringHelper;

        /// <summary>
        /// Wires the page to a live search; AdjustInformation starts the lookup right away, so
        /// results arrive after construction.
        /// </summary>
        public Page5_Calculation(BitrateSeeker seekerObject)
        {
            InitializeComponent();
            m_Calculator = seekerObject;
            AdjustInformation();
        }

        public Page5_Calculation(Model.BitrateSeekerDto results)
        {
            this.InitializeComponent();
            m_SavedResults = results;
            ImportResults(results.LastResults);
        }

        /// <summary>
        /// Shows one bitrate parsed from a string. For an FD string it returns before filling the
        /// list or touching any button, leaving the list empty. Otherwise it shows a single row,
        /// hides the BTR fields unless the type is SJA1000, and disables save and back. It fills
        /// the input box with the original string, which also raises TextChanged and sets the Next
        /// button's state.
        /// </summary>
        public Page5_Calculation(Helpers.BitrateStringHelper bitrateStringHelper)
        {
            this.InitializeComponent();
            m_bitrateStringHelper = bitrateStringHelper;

            //Is FD Bitrate -> end here
            if (m_bitrateStringHelper.IsFdBitrate)
                return;

            m_showingSingleBitrate = true;

            //Show bitrate
            lsvResults.Items.Clear();
            lsvResults.Items.Add(new SingleBitrateViewItem(m_bitrateStringHelper.NonFdBitrate));
            lsvResults.SelectedIndex = 0;

            // Collapsed removes the BTR fields from layout here, while the other paths use Hidden,
            // which keeps their space.
            laBtrs.Visibility = txtBtrs.Visibility =  m_bitrateStringHelper.NonFdBitrate.Type == BitrateType.SJA1000
                  ? Visibility.Visible
                  : Visibility.Collapsed;

            //Disable save button
            this.btnSave.isButtonEnabled = false;
            this.btnSave.iconColor = Application.Current.Resources["svgDisabled"] as System.Windows.Media.SolidColorBrush;

            //Disable back button
            this.btnBack.isButtonEnabled = false;
            this.btnBack.iconColor = Application.Current.Resources["svgDisabled"] as System.Windows.Media.SolidColorBrush;

            //Enable check button
            this.btnCheck.isButtonEnabled = true;
            this.btnCheck.iconColor = Application.Current.Resources["svgEnabled"] as System.Windows.Media.SolidColorBrush;
            
            //Set result page text to bitratestring
            txtBitratStringInput.Text = m_bitrateStringHelper.BitrateString;
        }

        private void AdjustInformation()
        {
            // The BTR field is shown only for SJA1000 searches because only SJA1000 rows are
            // copied as BTR strings.
            laBtrs.Visibility = txtBtrs.Visibility = (m_Calculator.Mode == BitrateType.SJA1000) ? Visibility.Visible : Visibility.Hidden;

            // lookup
            m_Calculator.OnLookupFinished += new LookUpFinishedEventHandler(OnLookupFinished);
            // The handler must be attached before the lookup starts so that a fast finish still
            // reaches this page.
            m_Calculator.LookUpAsync();
        }

        /// <summary>
        /// The lookup runs asynchronously, so the list update is queued on the page's dispatcher
        /// instead of touching controls from the raising thread. The header shows the filtered
        /// count; for example, 12 Gateway results of which 9 pass the filter show "… (9)".
        /// </summary>
        private void OnLookupFinished(object sender, LookUpFinishedEventArgs args)
        {

            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                lsvResults.Items.Clear();
                // Gateway searches keep only the results that the Ethernet gateway can use.
                var results = m_Calculator.Mode == BitrateType.Gateway
                    ? FilterEthernetResults(m_Calculator.LastResults)
                    : m_Calculator.LastResults;
                foreach (SingleBitrate result in results)
                {
                    // add result to listview
                    lsvResults.Items.Add(new SingleBitrateViewItem(result));
                }
                if (lsvResults.Items.Count > 0)
                {
                    lsvResults.SelectedIndex = 0;
                    lsvResults.Focus();
                }
                // Uses results.Length, not LastResults, so the count matches what the list shows.
                grbResults.Content = String.Format("{0} ({1})", Properties.Resources.EN_CalculationResults, results.Length);
            }));

            // unregister from event
            m_Calculator.OnLookupFinished -= OnLookupFinished;
        }

        /// <summary>
        /// Keeps a result only if every register value lies in its inclusive range. For example,
        /// TSEG1=13, TSEG2=2, SJW=1, BRP=4 is kept, while TSEG1=20 or BRP=0 drops the result.
        /// </summary>
        private SingleBitrate[] FilterEthernetResults(SingleBitrate[] results)
        {
            return results
                .Where(
                    result =>
                    (result.TSEG1 >= 2 && result.TSEG1 <= 16) && //TSEG1 in range
                    (result.TSEG2 >= 1 && result.TSEG2 <= 8) && //TSEG2 in range
                    (result.SJW >= 1 && result.SJW <= 4) && // SJW in range
                    (result.BRP >= 1 && result.BRP <= 256) //BRP in range
                ).ToArray(); 
        }

        /// <summary>
        /// Rebuilds the list from saved DTOs and numbers rows from 1, because Items.Count + 1 is
        /// read before each add: the first row gets 1, the second 2. Reads m_SavedResults.Mode, so
        /// it needs that field set first.
        /// </summary>
        public void ImportResults(List<Model.SingleBitrateDto> savedResults)
        {
            laBtrs.Visibility = txtBtrs.Visibility = (m_SavedResults.Mode == BitrateType.SJA1000) ? Visibility.Visible : Visibility.Hidden;
            
            lsvResults.Items.Clear();
            foreach (Model.SingleBitrateDto result in savedResults)
            {
                // add result to listview
                lsvResults.Items.Add(new SingleBitrateViewItemDto(result, lsvResults.Items.Count + 1));
              
            }
            if (lsvResults.Items.Count > 0)
            {
                lsvResults.SelectedIndex = 0;
                lsvResults.Focus();
            }

            grbResults.Content = String.Format("{0}({1})", Properties.Resources.EN_CalculationResults, savedResults.Count());

            // Set last; Page_Loaded later reads it to disable saving.
            m_ImportResult = true;
        }

        /// <summary>
        /// Sets localized headers each time the page loads. For imported results it disables
        /// saving, because the save handler builds its file from m_Calculator, which only the
        /// search constructor sets.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Header = Properties.Resources.EN_Title;
            tabNominal.Header = Properties.Resources.EN_TabDetailsNominal;

            headerFrequency.Header = Properties.Resources.EN_HeaderFrequency;
            headerSamplePoint.Header = Properties.Resources.EN_HeaderNominalSamplePoint;
            headerBitDuration.Header = Properties.Resources.EN_HeaderNominalBitDuration;
            headerBitRate.Header = Properties.Resources.EN_HeaderBitRate;

            if (m_ImportResult)
            {
                this.btnSave.iconColor = Application.Current.Resources["svgDisabled"] as System.Windows.Media.SolidColorBrush;
                this.btnSave.isButtonEnabled = false;
            }
        }

        /// <summary>
        /// Imported results go back to the matching config page rebuilt from the saved data; a
        /// shown single bitrate returns to the kind selection; a live search steps back in page
        /// history.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (m_ImportResult)
                GoBack();
            else if (m_showingSingleBitrate)
            {
                PageSwitcher.Switch(new Page2_BitrateKind());
            }
            else
                PageSwitcher.StepBack();
        }

        private void GoBack()
        {
            // ArbitrationPhase goes to the CAN config page, Gateway to the gateway config page,
            // every other mode, SJA1000 included, to the SJA1000 config page.
            if (BitrateType.ArbitrationPhase.Equals(m_SavedResults.Mode))
                PageSwitcher.Switch(new Page4_CAN_Config(Mapper.BitrateMapper.BitrateSeekerMapper(m_SavedResults)));
            else if (BitrateType.Gateway.Equals(m_SavedResults.Mode))
                PageSwitcher.Switch(new Page4_Gateway_Config(Mapper.BitrateMapper.BitrateSeekerMapper(m_SavedResults)));
            else
                PageSwitcher.Switch(new Page4_SJA1000_Config(Mapper.BitrateMapper.BitrateSeekerMapper(m_SavedResults)));
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
             PageSwitcher.Switch(new Page2_BitrateKind());
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Close();
        }

        /// <summary>
        /// Without a selected row there is nothing to copy, so the event is marked handled and
        /// nothing is written to the clipboard.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (lsvResults.SelectedIndex < 0)
            {
                e.Handled = true;
                return;
            }

            if (m_ImportResult)
                SetClipboardImportedResults();
            else
                SetClipboardCalculatedResults();
        }

        /// <summary>
        /// The cast holds for searched and single-string rows, which are both
        /// SingleBitrateViewItem. IsVisible is false when the BTR field is Hidden or Collapsed, so
        /// non-SJA1000 modes copy the row's ToString text.
        /// </summary>
        private void SetClipboardCalculatedResults()
        {
            if (txtBtrs.IsVisible)
            {
                Clipboard.SetText(((SingleBitrateViewItem)lsvResults.SelectedItem).BtrsString);
            }
            else
            {
                Clipboard.SetText(((SingleBitrateViewItem)lsvResults.SelectedItem).ToString());
            }
        }

        /// <summary>
        /// Same rule as the calculated case, but imported rows are DTO view items, so the cast
        /// differs.
        /// </summary>
        private void SetClipboardImportedResults()
        {
            if (txtBtrs.IsVisible)
            {
                Clipboard.SetText(((SingleBitrateViewItemDto)lsvResults.SelectedItem).BtrsString);
            }
            else
            {
                Clipboard.SetText(((SingleBitrateViewItemDto)lsvResults.SelectedItem).ToString());
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var filedialog = Helpers.FileHelper.GetFileDialog(Helpers.FileHelper.GetTemplateNameCan(m_Calculator));

            var saveResult = filedialog.ShowDialog();

            // ShowDialog returns a nullable bool; comparing with true treats both cancel (false)
            // and null as not saving.
            if (saveResult == true)
            {
                try
                {
                    Helpers.FileHelper.SaveCanFile(m_Calculator, filedialog.FileName);
                    Utility.ShowMessageDialog(
                                              Properties.Resources.EN_MessageDialogInfoTitle,
                                              Properties.Resources.EN_MessageDialogSuccessUpload,
                                              DialogType.Info);
                }
                catch (Exception ex)
                {
                    // Only the message text of the caught exception is carried into the new
                    // exception.
                    throw new Exception("Saving file error " + ex.Message);
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //closing app
            Utility.closeApp();
        }
        
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            //Call About UI
            Utility.ShowAboutPage();
        }

        /// <summary>
        /// Copies the clicked row's item, not the selected row, so it works without a selection.
        /// </summary>
        private void ClipboardButton_Click(object sender, RoutedEventArgs e)
        {
            var clickedButton = sender as Button;

            if (clickedButton?.Tag != null)
            {
                // Tag is bound to the row's own item: SingleBitrateViewItem on calculated rows and
                // SingleBitrateViewItemDto on loaded ones. Both copy what the context menu copies.
                SingleBitrateViewItem item = clickedButton.Tag as SingleBitrateViewItem;
                SingleBitrateViewItemDto itemDto = clickedButton.Tag as SingleBitrateViewItemDto;

                if (item != null || itemDto != null)
                {
                    if (txtBtrs.IsVisible)
                    {
                        Clipboard.SetText(item != null ? item.BtrsString : itemDto.BtrsString);
                    }
                    else
                    {
                        Clipboard.SetText(clickedButton.Tag.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the last sorted header and direction so a repeat click on the same column
        /// reverses the order.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;

        /// <summary>
        /// A click on a new column sorts ascending; repeat clicks on it alternate. For example,
        /// Frequency, Frequency, Bit Rate gives ascending, descending, ascending. Clicks on the
        /// padding header past the last column, or on a header without content, are ignored.
        /// </summary>
        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            ListSortDirection direction;
            string header;

            if (headerClicked != null &&
                headerClicked.Role != GridViewColumnHeaderRole.Padding &&
                headerClicked.Content != null)
            {
                if (!headerClicked.Equals(_lastHeaderClicked))
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    direction = (_lastDirection == ListSortDirection.Ascending)
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;
                }

                // The sort key is the column's binding path when it has a DisplayMemberBinding;
                // otherwise it is the header text, which must then name a property of the row
                // items.
                var binding = headerClicked.Column.DisplayMemberBinding as System.Windows.Data.Binding;
                header = (binding != null)
                    ? binding.Path.Path
                    : headerClicked.Column.Header as string;

                Sort(header, direction);

                _lastHeaderClicked = headerClicked;
                _lastDirection = direction;
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            // data binding for the listview
            var view = System.Windows.Data.CollectionViewSource.GetDefaultView(lsvResults.Items);

            // clear the existing sort order
            view.SortDescriptions.Clear();

            // create a new sort order for the sorting that is selected by user
            var newSortDescription = new SortDescription(sortBy, direction);

            // add the new sort order
            view.SortDescriptions.Add(newSortDescription);
            // Only one sort key is active at a time because earlier descriptions are cleared
            // first.
            view.Refresh();
        }

        private void btnCheck_Clicked(object sender, RoutedEventArgs e)
        {
            gridBitrateString.Visibility = Visibility.Visible;
            txtBitratStringInput.Focus();
        }

        /// <summary>
        /// Clearing the text raises TextChanged, which passes the empty string to the helper and
        /// sets the Next button from its validity.
        /// </summary>
        private void btnStringInputClose_Clicked(object sender, RoutedEventArgs e)
        {
            gridBitrateString.Visibility = Visibility.Collapsed;
            txtBitratStringInput.Text = "";
        }

        /// <summary>
        /// Ignores clicks while the string is invalid, then opens an FD page or a new instance of
        /// this page, depending on the parsed kind.
        /// </summary>
        private void btnStringInputNext_Clicked(object sender, RoutedEventArgs e)
        {
            if (!m_bitrateStringHelper.BitrateValid)
                return;

            if (m_bitrateStringHelper.IsFdBitrate)
                PageSwitcher.Switch(new Page5_CANFD_Calculation(m_bitrateStringHelper));
            else
                PageSwitcher.Switch(new Page5_Calculation(m_bitrateStringHelper));
        }

        /// <summary>
        /// Runs on every edit, so the helper always holds the current text, and Next is enabled
        /// only while it parses as valid.
        /// </summary>
        private void txtBitratStringInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            m_bitrateStringHelper.BitrateString = txtBitratStringInput.Text;

            if (m_bitrateStringHelper.BitrateValid)
            {
                this.btnStringInputNext.isButtonEnabled = true;
                this.btnStringInputNext.iconColor = Application.Current.Resources["svgEnabled"] as System.Windows.Media.SolidColorBrush;
            }
            else
            {
                this.btnStringInputNext.isButtonEnabled = false;
                this.btnStringInputNext.iconColor = Application.Current.Resources["svgDisabled"] as System.Windows.Media.SolidColorBrush;
            }
        }
    }
}
