/*
 * Page shown while the application closes; its code only loads the content defined in XAML.
 */
using System.Windows.Controls;

namespace BitrateTool
{
    public partial class Page6_GoodbyePage : Page
    {
        public Page6_GoodbyePage()
        {
            InitializeComponent();
        }
    }
}
