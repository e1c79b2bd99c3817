/*
 * Shows the test protocol as a FlowDocument. It holds the archive file name, then the bank
 * parameters and the time assessments blocks when they are present.
 */
using System.Windows;
using System.Windows.Documents;
using Sequencer.ViewModel;

namespace Sequencer.View
{
    /// <summary>
    /// Протокол испытания: документ собирается из блоков протокола view-model.
    /// </summary>
    public partial class ProtocolControl : Window
    {
        public ProtocolControl()
        {
            InitializeComponent();
            // The document is rebuilt only when the DataContext changes, so later edits in the
            // view model are not shown until the context is set again.
            DataContextChanged += (sender, e) => BuildDocument();
        }

        private void BuildDocument()
        {
            var vm = DataContext as ProtocolVM;
            var doc = new FlowDocument();
            if (vm != null)
            {
                doc.Blocks.Add(new Paragraph(new Run(vm.ArchiveFileName)));
                if (vm.BanksPredOut != null)
                    doc.Blocks.Add(vm.BanksPredOut.Protocol);
                if (vm.SeqVM != null && vm.SeqVM.TimeAssessments != null)
                    doc.Blocks.Add(vm.SeqVM.TimeAssessments.Protocol);
            }
            // A null context, or one that is not a ProtocolVM, gives an empty document that
            // replaces the previous one.
            Viewer.Document = doc;
        }
    }
}
