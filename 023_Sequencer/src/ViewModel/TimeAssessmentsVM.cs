/*
 * Manages the editable list of time assessments behind a TimeAssessments model. It wraps each
 * model item in a TimeAssessmentVM, offers commands to add an item, delete the selected one or
 * delete all, and rebuilds the model list on demand through GetMdl. The event data in
 * EventsFromResult is handed to every assessment, both when assessments are created and whenever
 * the property changes. LoadFromModel must run first, because it creates the collection and the
 * commands, and the enable flags and GetMdl dereference the collection and model it sets. Protocol
 * builds a separate flow-document section for reports.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Ralvevel.Frameworks.Relay.Text;
using System.Windows.Documents;
using Helpers = Sequencer.Helpers;
using Model = Sequencer.Model;
using Sequencer.Core;
using Sequencer.Helpers;
using System;

namespace Sequencer.ViewModel
{
    public class TimeAssessmentsVM : BaseVM
    {
        private Helpers.RelayCommand _addAssessmant;
        private Helpers.RelayCommand _delAssessmant;
        private Helpers.RelayCommand _delAllAssessmants;
        /// <summary>
        /// Shared with every TimeAssessmentVM in the list. UpdateResults pushes each new value to
        /// all of them.
        /// </summary>
        private Model.RetomEvents _eventsFromResult;

        private Model.TimeAssessments _mdl;

        private ObservableCollection<TimeAssessmentVM> _assessments;
        private TimeAssessmentVM _selectedAssessment;

        public Helpers.RelayCommand AddAssessmant 
        {
            get { return _addAssessmant; }
            set
            {
                if (_addAssessmant == value) return;
                _addAssessmant = value;
                RaisePropertyChanged("AddAssessmant");
            }
        }
        public Helpers.RelayCommand DelAssessmant 
        {
            get { return _delAssessmant; }
            set
            {
                if (_delAssessmant == value) return;
                _delAssessmant = value;
                RaisePropertyChanged("DelAssessmant");
            }
        }
        public Helpers.RelayCommand DelAllAssessmants
        {
            get { return _delAllAssessmants; }
            set
            {
                if (_delAllAssessmants == value) return;
                _delAllAssessmants = value;
                RaisePropertyChanged("DelAllAssessmants");
            }
        }


        public TimeAssessmentsVM()
        {
            EventsFromResult = null;
        }

        public TimeAssessmentsVM(Model.RetomEvents events)
        {
            EventsFromResult = events;
        }


        public Model.RetomEvents EventsFromResult
        {
            get { return _eventsFromResult; }
            set
            {
                if (_eventsFromResult == value) return;
                _eventsFromResult = value;
                // The child assessments are updated before the change is announced. With the
                // events constructor this runs before LoadFromModel, finds no collection and
                // returns. The default constructor assigns null over null, so the equality check
                // returns before UpdateResults is reached.
                UpdateResults();
                RaisePropertyChanged("EventsFromResult");
            }
        }

        public Model.TimeAssessments Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl == value) return;
                _mdl = value;
                RaisePropertyChanged("Mdl");
            }
        }

        /// <summary>
        /// Each read clears the model's list and refills it from the view models in their current
        /// order, so the model matches the UI after adds, deletions and edits. LoadFromModel must
        /// have run first.
        /// </summary>
        public Model.TimeAssessments GetMdl
        {
            get
            {
                _mdl.List.Clear();
                foreach (var assessment in _assessments)
                {
                    _mdl.List.Add(assessment.GetMdl);
                }
                return _mdl;
            }
        }

        public ObservableCollection<TimeAssessmentVM> Assessments
        {
            get { return _assessments; }
            set
            {
                if (_assessments == value) return;
                _assessments = value;
                RaisePropertyChanged("Assessments");
            }
        }
        public TimeAssessmentVM SelectedAssessment
        {
            get { return _selectedAssessment; }
            set
            {
                if (_selectedAssessment == value) return;
                _selectedAssessment = value;
                // IsSelectAssessment is derived from the selection, so its notification is raised
                // here too.
                RaisePropertyChanged("IsSelectAssessment");
                RaisePropertyChanged("SelectedAssessment");
            }
        }

        public bool IsEnabledAddAssessment
        {
            // OnAddAssessment does not check this limit itself. The flag is refreshed through
            // AssessmentsCollectionChanged.
            get { return (_assessments.Count < Constants.cstTimeAssessmentsMaxNum); }
        }

        public bool IsSelectAssessment
        {
            get { return (_selectedAssessment != null); }
        }

        public bool IsEnabledRemoveAssessments
        {
            get { return (_assessments.Count > 0); }
        }

        /// <summary>
        /// Builds a three-column table, each column 150 wide, with one header row and three data
        /// rows of fixed strings, wrapped in a new Section on every read. Nothing from the
        /// assessments is used.
        /// </summary>
        public Block Protocol
        {
            get
            {
                Section section = new Section();

                var table = FlowDocumentHelper.Create.Table(new double[] {150, 150, 150});

                TableRowGroup rowGroupHead = new TableRowGroup();
                table.RowGroups.Add(rowGroupHead);

                TableRow row = new TableRow();
                rowGroupHead.Rows.Add(row);

                row.Cells.Add(FlowDocumentHelper.Create.HeadCell("aaa", 1, 1, TextAlignment.Center));
                row.Cells.Add(FlowDocumentHelper.Create.HeadCell("bbb", 1, 1, TextAlignment.Center));
                row.Cells.Add(FlowDocumentHelper.Create.HeadCell("ccc", 1, 1, TextAlignment.Center));



                TableRowGroup rowGroupData = new TableRowGroup();
                table.RowGroups.Add(rowGroupData);

                TableRow row1 = new TableRow();
                rowGroupData.Rows.Add(row1);

                row1.Cells.Add(FlowDocumentHelper.Create.DataCell("aaa1", 1, 1, TextAlignment.Center));
                row1.Cells.Add(FlowDocumentHelper.Create.DataCell("bbb1", 1, 1, TextAlignment.Center));
                row1.Cells.Add(FlowDocumentHelper.Create.DataCell("ccc1", 1, 1, TextAlignment.Center));

                TableRow row2 = new TableRow();
                rowGroupData.Rows.Add(row2);

                row2.Cells.Add(FlowDocumentHelper.Create.DataCell("aaa2", 1, 1, TextAlignment.Center));
                row2.Cells.Add(FlowDocumentHelper.Create.DataCell("bbb2", 1, 1, TextAlignment.Center));
                row2.Cells.Add(FlowDocumentHelper.Create.DataCell("ccc2", 1, 1, TextAlignment.Center));

                TableRow row3 = new TableRow();
                rowGroupData.Rows.Add(row3);

                row3.Cells.Add(FlowDocumentHelper.Create.DataCell("aaa3", 1, 1, TextAlignment.Center));
                row3.Cells.Add(FlowDocumentHelper.Create.DataCell("bbb3", 1, 1, TextAlignment.Center));
                row3.Cells.Add(FlowDocumentHelper.Create.DataCell("ccc3", 1, 1, TextAlignment.Center));

                section.Blocks.Add(table);

                return section;
            }
        }


        public void LoadFromModel(Model.TimeAssessments mdl)
        {

            _mdl = mdl;
            // Each model item is wrapped with the current EventsFromResult. The handler is
            // attached so the enable flags follow later adds and removals.
            _assessments = new ObservableCollection<TimeAssessmentVM>(mdl.List.Select(assess => new TimeAssessmentVM(assess, EventsFromResult)));
            _assessments.CollectionChanged += AssessmentsCollectionChanged;
            RaisePropertyChanged("Assessments");
            // The commands are assigned to their fields directly, bypassing the setters, so no
            // PropertyChanged is raised for them.
            AssotiateCommands();
        }

        private void AssotiateCommands()
        {
            _addAssessmant = new Helpers.RelayCommand(OnAddAssessment);
            _delAssessmant = new Helpers.RelayCommand(OnDelAssessment);
            _delAllAssessmants = new Helpers.RelayCommand(OnDelAssessments);
            
        }

        private void AssessmentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("IsEnabledAddAssessment");
            RaisePropertyChanged("IsEnabledRemoveAssessments");
        }

        public void UpdateResults()
        {
            // Returns while no collection exists yet, which is the case before LoadFromModel.
            if (_assessments == null || _assessments.Count < 0) return;
            foreach (var assessment in _assessments)
            {
                assessment.EventsFromResult = _eventsFromResult;
            }
        }

        private void OnAddAssessment(object param)
        {
            try
            {
                if (_assessments == null)
                {
                    _assessments = new ObservableCollection<TimeAssessmentVM>();
                }

                var assessment = new TimeAssessmentVM(EventsFromResult);
                // Names come from the count: with two items, the new one is named "T3". Names are
                // not checked against existing ones, so deleting T1 from T1–T3 and then adding
                // yields a second "T3".
                assessment.Name = string.Format("T{0}", (_assessments.Count + 1));
                _assessments.Add(assessment);

                RaisePropertyChanged("Assessments");
            }
            catch (Exception e)
            {
                // Any exception is logged and not rethrown, so the command never fails to its
                // caller.
                RetBase.Log.Logging.LogWriteException(e);
            }
        }

        private void OnDelAssessment(object param)
        {
            if (_assessments == null || _assessments.Count < 1 || _selectedAssessment == null) return;
           
            int index = _assessments.IndexOf(_selectedAssessment);            
            _assessments.Remove(_selectedAssessment);
            if (_assessments.Count > 0)
            {
                // Keeps the selection at the same position. Removing B (index 1) from A, B, C
                // selects C. Removing C (index 2) leaves index 2 out of range, so the last item,
                // B, is selected.
                SelectedAssessment = (index >= 0 && index < _assessments.Count) ? _assessments[index] : _assessments.Last();
            }

            RaisePropertyChanged("Assessments");
        }
        
        private void OnDelAssessments(object param)
        {
            if (_assessments == null || _assessments.Count < 1) return;
            // For a collection created by LoadFromModel, clearing raises CollectionChanged, so the
            // enable flags update through AssessmentsCollectionChanged.
            _assessments.Clear();
            RaisePropertyChanged("Assessments");
        }
    }
}
