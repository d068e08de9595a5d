/*
 * Defines an attached string property that, when set on a RichTextBox, parses the string as RTF
 * and replaces the box's document with the result. The static Get and Set pair is how XAML reads
 * and writes the attached value.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BitrateTool.LicenseAgreement
{
    public class RichTextBoxHelper : DependencyObject
    {
        public static string GetDocumentRtf(DependencyObject obj)
        {
            return (string)obj.GetValue(DocumentRtfProperty);
        }

        public static void SetDocumentRtf(DependencyObject obj, string value)
        {
            obj.SetValue(DocumentRtfProperty, value);
        }

        /// <summary>
        /// Two-way binding is the default, but the callback itself only pushes text into the
        /// document, never back.
        /// </summary>
        public static readonly DependencyProperty DocumentRtfProperty =
            DependencyProperty.RegisterAttached("DocumentRtf", typeof(string), typeof(RichTextBoxHelper),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    PropertyChangedCallback = (obj, e) =>
                    {
                        // The cast throws InvalidCastException if the property is set on any other
                        // element type.
                        RichTextBox richTextBox = (RichTextBox)obj;
                        
                        string text = GetDocumentRtf(richTextBox);
                        
                        FlowDocument doc = new FlowDocument();
                        TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                        // The text is encoded as UTF-8 bytes and loaded as RTF into the empty
                        // range of a fresh FlowDocument, which then replaces the old document
                        // whole.
                        range.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)), DataFormats.Rtf);
                        richTextBox.Document = doc;
                    }
                });
    }
}
