using BitrateTool.Properties;
using System.Windows;
using System.Windows.Input;

//This is a custom Dialog Box that can be used to show various info, warning, error messages.

namespace BitrateTool
{
    /// <summary>
    /// Interaktionslogik für MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : Window
    {
        private const string INFO_ICON = @"Pics/info.png";
        private const string WARNING_ICON = @"Pics/warning.png";
        private const string ERROR_ICON = @"Pics/error.png";

        public string DialogTitle
        {
            get;
            set;
        }  

        public string Description
        {
            get;
            set;
        }

        public string ButtonText
        {
            get;
            set;
        }

        public DialogType dialogType
        {
            get;
            set;
        }

        private string IconSource
        {
            get;
            set;
        }

        /// <summary>
        /// Computed from dialogType on each read and raises no change notification, so set
        /// dialogType before the window binds.
        /// </summary>
        public string MessageIconSource
        {
            get
            {
                // The IconSource property above is never read here; this path is the one the view
                // uses.
                return GetImageSource(dialogType);
            }
        }

        public MessageDialog()
        {
            InitializeComponent();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // Owner must be set for CenterOwner to work; it is the application's main window. A
            // dialog that is the first window became the main window itself and keeps no owner.
            if (Application.Current.MainWindow != this)
            {
                this.Owner = Application.Current.MainWindow;
            }

            //As per conventions, the window itself is the DataContext for this case.
            this.DataContext = this; //sets the datacontext for binding
        }

        /// <summary>
        /// gets the icon; if item is not found, a default icon will be given
        /// </summary>
        /// <param name="dialogType"></param>
        /// <returns></returns>
        private string GetImageSource(DialogType dialogType)
        {
            switch(dialogType)
            {
                case DialogType.Info:
                    return INFO_ICON;
                case DialogType.Warning:
                    return WARNING_ICON;
                case DialogType.Error:
                    return ERROR_ICON;
                default:
                    return INFO_ICON;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //make the dialog movable
        private void OnLeftMouseButton_Down(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
