/*
 * Handles exceptions that reach the dispatcher unhandled by showing their message in an error
 * dialog.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace BitrateTool
{
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            string errMessage = $"An exception occurred: {e.Exception.Message}";
            Utility.ShowMessageDialog("Error message", errMessage, DialogType.Error);

            // Marking the exception handled keeps the application running after the dialog closes.
            e.Handled = true;
        }
    }
}
