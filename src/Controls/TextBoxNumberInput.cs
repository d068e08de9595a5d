/*
 * TextBox that rejects typed input and paste commands that would not leave a valid number: an
 * integer by default, or a decimal when AllowDecimalNumbers is true.
 */
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BitrateTool.Controls
{
    internal class TextBoxNumberInput : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty AllowDecimalNumbersProperty = DependencyProperty.Register("AllowDecimalNumbers", typeof(bool), typeof(TextBoxNumberInput), new PropertyMetadata(false));

        public bool AllowDecimalNumbers
        {
            get { return (bool)GetValue(AllowDecimalNumbersProperty); }
            set { SetValue(AllowDecimalNumbersProperty, value); }
        }

        public TextBoxNumberInput()
        {
            PreviewTextInput += new TextCompositionEventHandler(TextBoxNumberInput_PreviewTextInput);
            CommandManager.AddPreviewExecutedHandler(this, TextBoxNumberInput_PreviewExecuted);
        }
        
        private void TextBoxNumberInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Checks the text as if the input were appended at the end, whatever the caret
            // position or selection. For example, "12" plus "a" gives "12a", which fails parsing
            // and is rejected.
            string text = (sender as TextBox).Text + e.Text;

            if (AllowDecimalNumbers)
            {
                e.Handled = !IsValidDecimalNumber(text);
            }
            else
            {
                e.Handled = !IsValidIntegerNumber(text);
            }
        }

        private bool IsValidDecimalNumber(string number)
        {
            string decimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Both checks must pass: the current culture must parse the text as a double, and
            // every character must be a digit or part of its decimal separator, which rules out
            // signs, exponents and group separators.
            return double.TryParse(number, out _) &&
                number.ToCharArray().All(c => char.IsDigit(c) || decimalSeparator.Contains(c));
        }

        private bool IsValidIntegerNumber(string number)
        {
            // int.TryParse also fails on overflow, so typing "0" after "2147483647" is rejected.
            return int.TryParse(number, out _);
        }

        private void TextBoxNumberInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Handling Paste in the preview phase stops it from executing, so pasted text never
            // bypasses the typing check; other commands still run.
            e.Handled = e.Command == ApplicationCommands.Paste;
        }
    }
}
