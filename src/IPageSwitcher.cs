using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BitrateTool
{
    /// <summary>
    /// Contract for the host that switches pages; GoBack and GoForward return whether
    /// navigation happened.
    /// </summary>
    public interface IPageSwitcher
    {
        void Navigate(Page source);
        Page CurrentPage { get; set; }
        string HeaderText { get; set; }
        bool TopMost { get; set; }

        void CloseApplication();
        bool GoBack();
        bool GoForward();
    }
}
