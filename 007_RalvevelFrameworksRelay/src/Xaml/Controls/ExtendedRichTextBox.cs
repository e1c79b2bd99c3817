/*
 * Provides a RichTextBox whose content is exchanged as an RTF string through the DocumentRtf
 * dependency property. Setting DocumentRtf or PageFormatRtf rebuilds the displayed FlowDocument in
 * UpdateDocument. Losing focus writes the edited Document back into DocumentRtf, and whenever that
 * string changes the rebuild runs again. Paste handling is extended so that a copied file, a file
 * picked in a dialog, or a string given as a command parameter is put on the clipboard and then
 * inserted through the control's own Paste.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media.TextFormatting;

using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Text;
using Ralvevel.Frameworks.Relay.Xaml.Windows;
using Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel;
using System.Windows.Controls;
using System.Collections.Specialized;

using Bitmap = System.Drawing.Bitmap;
using System.Windows.Media;
using System.Windows.Documents;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
	public class ExtendedRichTextBox : RichTextBox
	{
        /// <summary>
        /// Defaults to true, so the document is laid out with a fixed page width and height until
        /// this is set to false.
        /// </summary>
        public static readonly DependencyProperty PageFormatRtfProperty = DependencyProperty.Register("PageFormatRtf", typeof(bool), typeof(ExtendedRichTextBox), new PropertyMetadata(true, PageFormatRtfChanged));
	    /// <summary>
	    /// Defaults to an empty string. The callback fires only when the value changes, so the
	    /// default value alone never builds a document.
	    /// </summary>
	    public static readonly DependencyProperty DocumentRtfProperty = DependencyProperty.Register("DocumentRtf", typeof(string), typeof(ExtendedRichTextBox), new PropertyMetadata("", DocumentRtfChanged));
        ICommand _PasteImage;
        ICommand _PasteText;

        public ExtendedRichTextBox()
            : base()
        {
            Init();
        }

        public bool PageFormatRtf
        {
            get { return (bool)GetValue(PageFormatRtfProperty); }
            set { SetValue(PageFormatRtfProperty, value); }
        }

        private static void PageFormatRtfChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((ExtendedRichTextBox)sender).UpdateDocument();
        }

        public string DocumentRtf
        {
            get { return (string)GetValue(DocumentRtfProperty); }
            set { SetValue(DocumentRtfProperty, value); }
        }

        private static void DocumentRtfChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((ExtendedRichTextBox)sender).UpdateDocument();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Writes the edited content back to the bound string. If the result differs from the
            // stored string, DocumentRtfChanged fires and UpdateDocument replaces Document with a
            // freshly parsed copy.
            DocumentRtf = FlowDocumentHelper.ParseFlowDocument(Document);
        }

        #region control behaviors

        private void Init()
        {
            // When the clipboard holds a file drop list, the first file is loaded as a Bitmap and
            // replaces the list on the clipboard, and Paste then inserts it as an image. A file
            // that can't be loaded as a Bitmap makes the constructor throw; the catch drops the
            // error and e.Handled stays false.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, (sender, e) =>
            {
                if (Clipboard.ContainsFileDropList())
                {
                    try
                    {
                        StringCollection sc = Clipboard.GetFileDropList();
                        if (sc.Count > 0)
                        {
                            Clipboard.SetDataObject(new Bitmap(sc[0]));

                            Paste();
                            e.Handled = true;
                        }
                    }
                    catch
                    {}
                }
            }, (sender, e) =>
            {
                // Enables Paste here only for file drop lists. For any other clipboard content the
                // event is left unhandled, so the control's usual paste check decides.
                if(Clipboard.ContainsFileDropList())
                {
                    e.CanExecute = true;
                    e.Handled = true;
                }
            }));

            CommandBindings.Add(new CommandBinding(XamlCommands.PasteImage, (sender, e) =>
            {
                PasteImageEval();
                e.Handled = true;
            }, (sender, e) =>
            {
                e.CanExecute = true;
                e.Handled = true;
            }));
        }

        #endregion // control behaviors

        #region UpdateDocument

        private void UpdateDocument()
        {
            // If parsing yields null, an empty FlowDocument is used, so the control always
            // receives a document.
            FlowDocument doc = (FlowDocumentHelper.ParseString(DocumentRtf, false) ?? new FlowDocument());
            doc.FontFamily = new FontFamily("Arial");

            // LengthConverter turns centimetres into device-independent pixels at 96 per inch:
            // 16cm gives 16 × 96 / 2.54 ≈ 604.7, and 29.7cm gives ≈ 1122.5.
            if (PageFormatRtf)
            {
                doc.PageWidth = (double)new LengthConverter().ConvertFromInvariantString("16cm");
                doc.PageHeight = (double)new LengthConverter().ConvertFromInvariantString("29.7cm");
            }

            // An infinite column width keeps the content in a single column. The control's Width
            // is then set to the page width, so text wraps at the page edge.
            doc.ColumnWidth = double.PositiveInfinity;
            Width = doc.PageWidth;

            Document = doc;
        }

        private static double ConvertToPixel(string str)
        {
            return (double)new LengthConverter().ConvertFromInvariantString(str);
        }

        #endregion // UpdateDocument

        #region paste image

        /// <summary>
        /// Created once on first access and then reused. It shares PasteImageEval with the
        /// XamlCommands.PasteImage binding.
        /// </summary>
        public ICommand PasteImage { get {
             _PasteImage = _PasteImage ?? new RelayCommand((param) =>
            {
                PasteImageEval();
            });
            return _PasteImage; } }

        /// <summary>
        /// Replaces the clipboard content with the chosen image before pasting, so whatever was on
        /// the clipboard is lost. A cancelled dialog, or a file that can't be loaded as a Bitmap,
        /// inserts nothing.
        /// </summary>
        void PasteImageEval()
        {
            OpenFileDialogViewModel vm = new OpenFileDialogViewModel();
            vm.Filter = "Image|*.png;*.jpeg;*.bmp;*.jpg|*.*|*.*";

            if(vm.ShowDialog() == true && vm.FileName != null)
            {
                try
                {
                    Clipboard.SetDataObject(new Bitmap(vm.FileName));
                    Paste();
                }
                catch
                {}
            }
        }

        #endregion // paste image

        #region paste text

        /// <summary>
        /// Takes the text to insert as the command parameter. The lazily created command is enabled
        /// only while that parameter is a non-empty string and this control is focused.
        /// </summary>
        public ICommand PasteText
        {
            get
            {
                _PasteText = _PasteText ?? new RelayCommand((param) =>
                {
                    PasteTextEval(param);
                }, (param) =>
                {
                    return PasteTextEvalEnabled(param);
                });
                return _PasteText;
            }
        }

        /// <summary>
        /// Goes through the clipboard instead of inserting text directly, so the text replaces the
        /// selection or lands at the caret as a normal paste does. The previous clipboard content
        /// is overwritten.
        /// </summary>
        void PasteTextEval(Object param)
        {
            String str = param as String;

            if(!String.IsNullOrEmpty(str))
            {
                try
                {
                    Clipboard.SetDataObject(str);
                    Paste();
                }
                catch
                {}
            }
        }

        bool PasteTextEvalEnabled(Object param)
        {
            return !String.IsNullOrEmpty(param as String) && IsFocused;
        }

        #endregion // paste text
	}
}
