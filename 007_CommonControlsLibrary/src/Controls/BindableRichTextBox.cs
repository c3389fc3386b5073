using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CommonControlsLibrary.Controls
{
    /// <summary>
    /// A rich text box whose document can be bound; read, Document is the document shown.
    /// </summary>
    public class BindableRichTextBox : RichTextBox
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register("Document", typeof(FlowDocument), typeof(BindableRichTextBox),
            new FrameworkPropertyMetadata(null, OnDocumentChanged));

        public new FlowDocument Document
        {
            get { return base.Document; }
            set { SetValue(DocumentProperty, value); }
        }

        private static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((RichTextBox)obj).Document = (FlowDocument)args.NewValue ?? new FlowDocument();
        }
    }
}
