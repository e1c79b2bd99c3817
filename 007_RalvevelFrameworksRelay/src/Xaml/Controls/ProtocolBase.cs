/*
 * Builds a page-sized copy of a FlowDocument and exposes it both as a document and as a list of
 * bordered page visuals for display. Refresh is triggered by IsOpen changing or by RefreshCommand,
 * and does nothing while IsOpen is false. When it runs, it calls the overridable BeforeRefresh and
 * GetContent hooks, copies the content as RTF into a new A4-sized FlowDocument, stores that in
 * Document and paginates it into DocumentPages. PrintCommand prints Document as it stands, and
 * SaveToRtfCommand writes it to a file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Ralvevel.Frameworks.Relay.ComponentModel;
using System.IO;
using Ralvevel.Frameworks.Relay.Xaml.Windows.ViewModel;
using System.Windows.Controls.Primitives;
using Ralvevel.Frameworks.Relay.Xaml.Windows;

namespace Ralvevel.Frameworks.Relay.Xaml.Controls
{
    public class ProtocolBase : NotificationBaseObject
    {
        bool _IsOpen;
        String _FileName;
        ICommand _PrintCommand;
        ICommand _RefreshCommand;

        /// <summary>
        /// Refresh runs only when SetPropertyValue returns true. When IsOpen has just become false,
        /// that refresh returns at once because it checks IsOpen first.
        /// </summary>
        public bool IsOpen { get { return _IsOpen; } set { if (SetPropertyValue("IsOpen", value, ref _IsOpen)) { Refresh(); } } }
        public String FileName { get { return _FileName; } set { SetProperty("FileName", value, ref _FileName); } }
        /// <summary>
        /// Plain auto-property without change notification, so Refresh raises the Document
        /// notification itself after replacing it. By default this is also what GetContent hands to
        /// the next refresh.
        /// </summary>
        public FlowDocument Document { get; set; }
        /// <summary>
        /// Null until the first Refresh that runs while IsOpen is true. Each such refresh assigns a
        /// new list instead of altering the old one.
        /// </summary>
        public List<FrameworkElement> DocumentPages { get; private set; }

        #region print command

        public ICommand PrintCommand
        {
            get
            {
                _PrintCommand = _PrintCommand ?? new RelayCommand((x) =>
                {
                    PrintCommandEval();
                });
                return _PrintCommand;
            }
        }

        /// <summary>
        /// Prints Document as it stands. Its A4 page size and padding apply only if a refresh has
        /// replaced it.
        /// </summary>
        void PrintCommandEval()
        {
            PrintDialog dlg = new PrintDialog();

            if(dlg.ShowDialog() == true && Document != null)
            {
                dlg.PrintDocument(((IDocumentPaginatorSource)Document).DocumentPaginator, "printing as paginator");
            }
        }

        #endregion // print command

        #region refresh command

        public ICommand RefreshCommand
        {
            get
            {
                _RefreshCommand = _RefreshCommand ?? new RelayCommand((x) =>
                {
                    Refresh();
                });
                return _RefreshCommand;
            }
        }

        protected virtual void BeforeRefresh()
        {}

        /// <summary>
        /// Returns the current Document by default, so a refresh without an override re-wraps the
        /// previous result. Refresh calls this before it assigns the new document.
        /// </summary>
        protected virtual FlowDocument GetContent()
        {
            return Document;
        }

        public void Refresh()
        {
            if(!IsOpen)
            {
                return;
            }

            BeforeRefresh();

            // Page size is A4, with 21cm ≈ 793.7 and 29.7cm ≈ 1122.5 pixels at 96 per inch.
            // Padding is left 3cm ≈ 113.4, top 2cm ≈ 75.6, right 1.5cm ≈ 56.7 and bottom 2cm.
            FlowDocument doc = new FlowDocument()
            {
                Background = new SolidColorBrush(Colors.White),
                ColumnWidth = double.PositiveInfinity,  // *very* important: this makes sure that the columns are never created as they appear on the screen -- you'll want to see more than one column in the viewer, but not in the printing...
                PageWidth = ConvertToPixel("21cm"),
                PageHeight = ConvertToPixel("29.7cm"),
                PagePadding = new Thickness(ConvertToPixel("3cm"), ConvertToPixel("2cm"), ConvertToPixel("1.5cm"), ConvertToPixel("2cm"))
            };

            // copy the content as RTF into a new section
            EvaluationHelper.Try(() =>
            {
                Section s = new Section();
                doc.Blocks.Add(s);

                // The content is serialized to an RTF string, encoded as UTF-8 and loaded at the
                // end of the empty section. The new document therefore gets a copy, and the source
                // document is left as it was.
                new TextRange(s.ContentEnd, s.ContentEnd).Load(new MemoryStream(Encoding.UTF8.GetBytes(ConvertToString(GetContent()))), DataFormats.Rtf);
            });

            // *very* important to set the document *before* we try and use it with different block construct/destructs...
            Document = doc;
            OnPropertyChanged("Document");

            // create a list of FrameworkElements so that we can be more flexible in how this list is constructed -- so that we convert the page into a VisualHost and *then* put in a Border
            DocumentPages = new List<FrameworkElement>();

            IDocumentPaginatorSource paginatorSource = doc;
            DocumentPaginator paginator = paginatorSource.DocumentPaginator;

            // Computes the page count synchronously, so PageCount is final before the loop reads
            // it.
            paginator.ComputePageCount();

            // iterate over the pages so that every page of the FlowDocument shows up, not only the first
            for(int i = 0;i < paginator.PageCount;i++)
            {
                // get the page
                DocumentPage page = paginator.GetPage(i);

                // wrap the page in a VisualHost
                VisualHost host = new VisualHost()
                {
                    Child = page.Visual,
                    Width = page.Size.Width,
                    Height = page.Size.Height
                };

                // put a border around the page visual
                DocumentPages.Add(new Border()
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = new SolidColorBrush(Colors.Black),
                    Margin = new Thickness(10),
                    Width = host.Width,
                    Height = host.Height,
                    Child = host
                });
            }

            // Raised once after the list is complete, so bound views receive every page together.
            OnPropertyChanged("DocumentPages");
        }

        #endregion // refresh command

        #region helpers

        private static double ConvertToPixel(string str)
        {
            return (double)new LengthConverter().ConvertFromInvariantString(str);
        }

        /// <summary>
        /// Save leaves the stream positioned at its end. The seek back to the start is needed, or
        /// ReadToEnd returns an empty string.
        /// </summary>
        private static string ConvertToString(FlowDocument document)
        {
            string xml = null;
            using(MemoryStream stream = new MemoryStream())
            {
                new TextRange(document.ContentStart, document.ContentEnd).Save(stream, DataFormats.Rtf);
                stream.Seek(0, SeekOrigin.Begin);
                using(StreamReader reader = new StreamReader(stream))
                    xml = reader.ReadToEnd();
            }

            return xml;
        }
        #endregion // helpers

        #region save to rtf

        ICommand _SaveToRtfCommand;
        public ICommand SaveToRtfCommand
        {
            get
            {
                _SaveToRtfCommand = _SaveToRtfCommand ?? new RelayCommand((param) =>
                {
                    SaveToRtfCommandEval();
                });
                return _SaveToRtfCommand;
            }
        }

        void SaveToRtfCommandEval()
        {
            SaveFileDialogViewModel vm = new SaveFileDialogViewModel();

            vm.Filter = "*.rtf|*.rtf";
            // Suggests the current file name with an .rtf extension; for example, FileName
            // "C:\data\run.xml" gives "run.rtf". A null FileName makes GetFileNameWithoutExtension
            // return null, and the suggestion becomes "Protocol.rtf".
            vm.FileName = (EvaluationHelper.TryGet(() => Path.GetFileNameWithoutExtension(FileName)) ?? "Protocol") + ".rtf";
            vm.InitialDirectory = AssemblyHelper.GetDirectoryDoc();
            // With this check off, the dialog accepts the name of a file that does not exist yet.
            vm.CheckFileExists = false;

            if(WindowService.Show(vm) == true && Document != null)
            {
                TextRange doc = new TextRange(Document.ContentStart, Document.ContentEnd); 

                try
                {
                    // File.Create replaces an existing file of the same name. Any failure while
                    // creating or writing is reported in a message box that names the target file,
                    // and is not rethrown.
                    using(FileStream fs = File.Create(vm.FileName))
                        doc.Save(fs, DataFormats.Rtf);
                }
                catch(Exception)
                {
                    WindowService.Show(new MessageBoxViewModel(String.Format(FileManagerViewModel.FileAccessErrorMessage.GetValue(null, false), vm.FileName), "", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.Cancel, null));
                }
            }
        }

        #endregion // save to rtf
    }
}
