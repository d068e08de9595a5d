/*
 * Shows CAN FD bitrate results in a list that is filled in one of three ways, chosen by the
 * constructor: from a live seeker lookup, from imported saved results shown as numbered rows, or
 * from a single typed bitrate string. In the lookup case, the list is refilled on the UI thread
 * when the seeker reports completion. The flags m_ImportResult and m_showingSingleBitrate are set
 * at construction. They later decide where Back goes, which item type the copy menu casts to, and
 * whether Save is disabled. Clicking a column header sorts the list's default view. A
 * bitrate-string panel checks typed text through the helper and opens a CAN FD or classic CAN
 * result page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Peak.Can.Bitrate;
using BitrateTool.Model;
using BitrateTool.Mapper;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BitrateTool.Helpers;
using System.Diagnostics;
using Microsoft.Win32;

namespace BitrateTool
{
    /// <summary>
    /// Interaction logic for Page5_CANFD_Calculation.xaml
    /// </summary>

    public partial class Page5_CANFD_Calculation : Page
    {
        #region private fields

        /// <summary>
        /// Set only by the seeker constructor; the lookup-finished handler reads its results and
        /// the save handler builds the file name and contents from it.
        /// </summary>
        private BitrateSeekerFD m_Calculator;
        /// <summary>
        /// Kept so Back can turn the saved results into a seeker through BitrateMapper and reopen
        /// the configuration page with them.
        /// </summary>
        private BitrateSeekerFDDto m_SavedResults;
        /// <summary>
        /// Set true only by ImportResults; it makes Page_Loaded disable Save, sends Back to the
        /// configuration page, and makes the copy menu cast rows to the dto item type.
        /// </summary>
        private bool m_ImportResult = false;
        /// <summary>
        /// True only when built from a bitrate string; Back then returns to Page2_BitrateKind
        /// instead of stepping back.
        /// </summary>
        private bool m_showingSingleBitrate;
        /// <summary>
        /// Set only by the string constructor; the input panel's text-change and Next handlers read
        /// and write it.
        /// </summary>
        private BitrateStringHelper m_bitrateStringHelper;

        /// <summary>
        /// Helper class object to sort items in column mode to list
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;

        /// <summary>
        /// Helper class object to handle sorting order
        /// </summary>
        private ListSortDirection _lastDirection = ListSortDirection.Ascending;

        #endregion

        #region Constructor

        public Page5_CANFD_Calculation(BitrateSeekerFD seekerObject)
        {
            InitializeComponent();
            m_Calculator = seekerObject;
            // The returned task is not awaited, so the constructor returns at once and the list is
            // filled later, when the seeker raises OnLookupFinished.
            AdjustInformationAsync();
        }

        public Page5_CANFD_Calculation(BitrateSeekerFDDto savedResults)
        {
            InitializeComponent();
            m_SavedResults = savedResults;
            // Only LastResults is imported now; the whole dto stays in m_SavedResults for Back.
            ImportResults(savedResults.LastResults);
        }

        public Page5_CANFD_Calculation(BitrateStringHelper bitrateStringHelper)
        {
            InitializeComponent();
            m_bitrateStringHelper = bitrateStringHelper;
            m_showingSingleBitrate = true;

            lsvResults.Items.Clear();
            // A single row is built from the helper's FD bitrate and selected, so the details and
            // copy actions have an item to act on.
            lsvResults.Items.Add(new CanFDBitrateViewItem(m_bitrateStringHelper.FDBitrate));
            lsvResults.SelectedIndex = 0;

            btnSave.isButtonEnabled = false;
            btnSave.iconColor = Application.Current.Resources["svgDisabled"] as SolidColorBrush;

            btnBack.isButtonEnabled = false;
            btnBack.iconColor = Application.Current.Resources["svgDisabled"] as SolidColorBrush;

            btnCheck.isButtonEnabled = true;
            btnCheck.iconColor = Application.Current.Resources["svgEnabled"] as SolidColorBrush;

            // The input box starts with the string that produced this row.
            txtBitratStringInput.Text = m_bitrateStringHelper.BitrateString;
        }

        #endregion

        #region private methods

        private async Task AdjustInformationAsync()
        {
            // Subscribing before the lookup starts means a lookup that finishes quickly still
            // reaches the handler.
            m_Calculator.OnLookupFinished += OnLookupFinished;
            await m_Calculator.LookUpBitratesAsync();
        }


        private void OnLookupFinished(object sender, LookUpFinishedEventArgs args)
        {
            // List and header changes are queued on the page's Dispatcher because WPF controls may
            // only be touched from their own thread.
            Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        lsvResults.Items.Clear();
                                        foreach (var item in m_Calculator.LastResults)
                                        {
                                            lsvResults.Items.Add(new CanFDBitrateViewItem(item));
                                        }

                                        if (lsvResults.Items.Count > 0)
                                        {
                                            lsvResults.SelectedIndex = 0;
                                            lsvResults.Focus();
                                        }
                                        // The group header shows the result count, e.g.
                                        // "Calculation results (12)" when LastResults has 12
                                        // entries.
                                        grbResults.Content = $"{Properties.Resources.EN_CalculationResults} ({m_Calculator.LastResults.Length})";

                                    }));
            // Unsubscribing right after queuing the update means a later lookup on the same seeker
            // does not refill this page again.
            m_Calculator.OnLookupFinished -= OnLookupFinished;
        }

        private void ImportResults(List<CanFDBitrateDto> savedResults)
        {
            lsvResults.Items.Clear();

            foreach (var item in savedResults)
            {
                // Rows are numbered from 1 by position: the first dto gets Items.Count + 1 = 1,
                // and the third gets 3.
                lsvResults.Items.Add(new CanFDBitrateViewItemDto(item, lsvResults.Items.Count + 1));
            }

            if (lsvResults.Items.Count > 0)
            {
                lsvResults.SelectedIndex = 0;
                lsvResults.Focus();
            }
            grbResults.Content = $"{Properties.Resources.EN_CalculationResults} ({savedResults.Count})";
            m_ImportResult = true;
        }

        #endregion

        #region UI Events

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            LoadHeaders();
            // Only imported results get Save disabled here; the seeker and string paths keep the
            // button states they already have.
            if (!m_ImportResult)
            {
                return;
            }
            btnSave.iconColor = Application.Current.Resources["svgDisabled"] as SolidColorBrush;
            btnSave.isButtonEnabled = false;
        }

        private void LoadHeaders()
        {
            PageSwitcher.Header = Properties.Resources.EN_Title;
            tabData.Header = Properties.Resources.EN_TabDetailsData;
            tabNominal.Header = Properties.Resources.EN_TabDetailsNominal;
            headerFrequency.Header = Properties.Resources.EN_HeaderFrequency;
            headerNominalSamplePoint.Header = Properties.Resources.EN_HeaderNominalSamplePoint;
            headerDataSamplePoint.Header = Properties.Resources.EN_HeaderDataSamplePoint;
            headerBitRate.Header = Properties.Resources.EN_HeaderBitRate;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order, so import mode wins over single-bitrate mode; the plain
            // seeker path falls back to the switcher's StepBack.
            if (m_ImportResult)
            {
                PageSwitcher.Switch(new Page4_CANFD_Config_2(BitrateMapper.BitrateSeekerFDMapper(m_SavedResults)));
                return;
            }

            if (m_showingSingleBitrate)
            {
                PageSwitcher.Switch(new Page2_BitrateKind());
                return;
            }
            PageSwitcher.StepBack();
        }

        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Switch(new Page2_BitrateKind());
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            PageSwitcher.Close();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // With no selected row, the event is marked handled and nothing is copied.
            if (lsvResults.SelectedIndex < 0)
            {
                e.Handled = true;
                return;
            }
            // Imported rows hold CanFDBitrateViewItemDto and the other rows hold
            // CanFDBitrateViewItem, so the cast follows the import flag.
            if (m_ImportResult)
            {
                Clipboard.SetText(((CanFDBitrateViewItemDto)lsvResults.SelectedItem).ToString());
                return;
            }
            Clipboard.SetText(((CanFDBitrateViewItem)lsvResults.SelectedItem).ToString());
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = FileHelper.GetFileDialog(FileHelper.GetTemplateNameCanFD(m_Calculator));

            var saveResult = fileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, so both cancel (false) and null skip saving.
            if (saveResult != true)
            {
                return;
            }
            try
            {
                FileHelper.SaveCanFDFile(m_Calculator, fileDialog.FileName);
                Utility.ShowMessageDialog(Properties.Resources.EN_MessageDialogInfoTitle, Properties.Resources.EN_MessageDialogSuccessUpload, DialogType.Info);
            }
            catch (Exception ex)
            {
                // A failure to save is rethrown as a new exception whose message starts with
                // "Saving file error" followed by the original message.
                throw new Exception("Saving file error " + ex.Message);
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

        public void GridViewColumnHeaderClickedHandler(object sender,
                                                RoutedEventArgs e)
        {
            // Clicks on the padding header or on headers with no content are ignored.
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null &&
                headerClicked.Role != GridViewColumnHeaderRole.Padding && headerClicked.Content != null)
            {
                ListSortDirection direction;
                // Clicking the same header again toggles the direction, and a different header
                // starts ascending: the first click on a header sorts ascending, the second
                // descending, the third ascending again.
                if (!Equals(headerClicked, _lastHeaderClicked))
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    direction = _lastDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }

                var columnBinding = headerClicked.Column.DisplayMemberBinding as Binding;
                // The sort key is the column's binding path; a column without a
                // DisplayMemberBinding falls back to its header text.
                var sortBy = columnBinding?.Path.Path ?? headerClicked.Column.Header as string;

                Sort(sortBy, direction);


                _lastHeaderClicked = headerClicked;
                _lastDirection = direction;
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            var dataView = CollectionViewSource.GetDefaultView(lsvResults.Items);

            // Earlier descriptions are cleared first, so only the last clicked column drives the
            // order, and Refresh reapplies it to the view.
            dataView.SortDescriptions.Clear();
            var sortDescription = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sortDescription);
            dataView.Refresh();
        }

        private void ClipboardButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null && button.Tag != null)
            {
                // The row's item is CanFDBitrateViewItem on calculated or typed rows and
                // CanFDBitrateViewItemDto on imported ones; both copy their own text, as the
                // context menu does.
                if (button.Tag is CanFDBitrateViewItem || button.Tag is CanFDBitrateViewItemDto)
                {
                    Clipboard.SetText(button.Tag.ToString());
                }
            }
        }

        private childItem FindVisualChild<childItem>(DependencyObject obj)
         where childItem : DependencyObject
        {
            // Depth-first search: each child is tested and then searched into before its next
            // sibling, so the first match in that order is returned, or null if none is found.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child != null && child is childItem)
                {
                    return (childItem)child;
                }
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);

                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }

                }
            }
            return null;
        }

        private void btnCheck_Clicked(object sender, RoutedEventArgs e)
        {
            // Opens the string input panel and focuses the box so the user can type at once.
            gridBitrateString.Visibility = Visibility.Visible;
            txtBitratStringInput.Focus();
        }

        private void btnStringInputClose_Clicked(object sender, RoutedEventArgs e)
        {
            gridBitrateString.Visibility = Visibility.Hidden;
            // Closing hides the panel and empties the box, so it opens blank next time.
            txtBitratStringInput.Text = "";
        }

        private void btnStringInputNext_Clicked(object sender, RoutedEventArgs e)
        {
            // Nothing happens for an invalid string; a valid FD string opens a new instance of
            // this page, and any other valid string opens the classic Page5_Calculation.
            if (!m_bitrateStringHelper.BitrateValid)
            {
                return;
            }
            if (m_bitrateStringHelper.IsFdBitrate)
            {
                PageSwitcher.Switch(new Page5_CANFD_Calculation(m_bitrateStringHelper));
                return;
            }
            PageSwitcher.Switch(new Page5_Calculation(m_bitrateStringHelper));
        }

        private void txtBitratStringInput_TextChanged(object sender, TextChangedEventArgs e)
        {   
            // Every edit is pushed into the helper and its BitrateValid is read back, so Next is
            // enabled only while the current text is valid.
            m_bitrateStringHelper.BitrateString = txtBitratStringInput.Text;
            if (m_bitrateStringHelper.BitrateValid)
            {
                btnStringInputNext.isButtonEnabled = true;
                btnStringInputNext.iconColor = Application.Current.Resources["svgEnabled"] as SolidColorBrush;
                return;
            }
            btnStringInputNext.isButtonEnabled = false;
            btnStringInputNext.iconColor = Application.Current.Resources["svgDisabled"] as SolidColorBrush;
        }
        #endregion
    }
}
