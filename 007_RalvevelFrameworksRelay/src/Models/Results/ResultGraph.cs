/*
 * Builds a graph result from a list of raw values and derives its state from them. The main
 * constructor passes the values to SetResults, which turns each value into a PointsContainer
 * (parsing strings). It then hands the whole array to the IGraphManager, whose Parse call fills
 * the point arrays, the deviations and a primary and optional alternate table. The state comes
 * from whether those table groups are valid. Afterwards UpdateGraph redraws the charts through the
 * same manager, SetMedia paints the points, and IsAlternateTable switches which table Table
 * returns.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using DalriRex.GraphView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Linq;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    /// <summary>
    /// ResultGraphTypeConverter reads and writes this type as XML, using the Type, Manager,
    /// Description, DescriptionExtended and Values elements.
    /// </summary>
    [TypeConverter(typeof(ResultGraphTypeConverter))]
    public class ResultGraph : Result, IResultGraph
    {
        private readonly LocalStringData _Type;
        private readonly IGraphManager _Manager;
        /// <summary>
        /// The raw inputs exactly as passed in; the constructors replace a null array with an empty
        /// one.
        /// </summary>
        private readonly object[] _Values;
        private bool _IsActive = true;
        /// <summary>
        /// This can hold true even when no alternate table exists; the IsAlternateTable getter
        /// still reports false in that case.
        /// </summary>
        private bool _IsAlternateTable;
        /// <summary>
        /// Filled by manager.Parse in SetResults; ClearTables resets the primary table to an empty
        /// read-only list and the alternate to null.
        /// </summary>
        private IList<GraphTableRecordGroup>
            _Table,
            _TableAlternate;
        private readonly Charts _ChartsData = new Charts();
        /// <summary>
        /// pointResults gets one slot per value and is created only when there are values; if a
        /// value cannot be converted, the slots from that one onward stay null. pointDeviations is
        /// set only by manager.Parse.
        /// </summary>
        private PointsContainer[]
            pointResults,
            pointDeviations;
        /// <summary>
        /// Backing delegate for IsActiveChanged, changed only through the compare-exchange loops in
        /// the event accessors.
        /// </summary>
        private EventHandler _IsActiveChanged;

        #region Constructors

        /// <summary>
        /// Produces an empty type text, no values, an empty primary table and no manager;
        /// SetResults is not run, so the state stays at whatever the base class starts with.
        /// </summary>
        public ResultGraph()
        {
            _Type = new LocalStringData(new LocalString());
            _Values = new object[] { };
            ClearTables();
        }
        /// <summary>
        /// The error text becomes the only value, and no manager is passed. A LocalString is
        /// neither a PointsContainer nor a string, so SetResults records ExtendError carrying that
        /// text; a null errorString gives Error instead.
        /// </summary>
        public ResultGraph(LocalString type, LocalString errorString, LocalString description = null, LocalString descriptionExtended = null) : this(type, new object[] { errorString }, null, description, descriptionExtended)
        { }
        public ResultGraph(LocalString type, PointsContainer measurment, IGraphManager manager, LocalString description = null, LocalString descriptionExtended = null) : this(type, new object[] { measurment }, manager, description, descriptionExtended)
        { }
        public ResultGraph(LocalString type, object[] results, IGraphManager manager, LocalString description = null, LocalString descriptionExtended = null) : base(description, descriptionExtended)
        {
            _Type = new LocalStringData(type);
            _Manager = manager;
            // A null results array becomes an empty one, so SetResults takes its zero-count branch
            // and clears the tables.
            _Values = results ?? (new object[] { });

            SetResults(_Values);
        }

        #endregion Constructors

        #region Methods

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            Type.UpdateLocalization();
        }

        #endregion Methods

        #region Properties

        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                // The event is raised only when SetPropertyValue's result is true.
                if (SetPropertyValue(nameof(IsActive), value, ref _IsActive))
                {
                    if (_IsActiveChanged != null)
                    {
                        _IsActiveChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        public object[] Values { get { return _Values; } }
        public LocalStringData Type { get { return _Type; } }
        public IGraphManager Manager { get { return _Manager; } }

        public event EventHandler IsActiveChanged
        {
            // Lock-free subscribe: it reads the current delegate, builds the combined one, and
            // swaps it in only if the field still holds what was read; otherwise it retries, so
            // concurrent add or remove calls do not overwrite each other.
            add { var initialHandler = _IsActiveChanged; EventHandler comparedHandler; do { comparedHandler = initialHandler; initialHandler = System.Threading.Interlocked.CompareExchange(ref _IsActiveChanged, (EventHandler)Delegate.Combine(comparedHandler, value), comparedHandler); } while (initialHandler != comparedHandler); }
            remove { var initialHandler = _IsActiveChanged; EventHandler comparedHandler; do { comparedHandler = initialHandler; initialHandler = System.Threading.Interlocked.CompareExchange(ref _IsActiveChanged, (EventHandler)Delegate.Remove(comparedHandler, value), comparedHandler); } while (initialHandler != comparedHandler); }
        }


        public Charts ChartsData { get { return _ChartsData; } }
        public PointsContainer[] PointResults { get { return pointResults; } }
        public PointsContainer[] PointDeviations { get { return pointDeviations; } }
        public System.Windows.Media.Brush ResultsBrush { get; private set; }

        public bool HasAlternateTable
        {
            // An alternate table exists only when manager.Parse returned a non-null one.
            get {  return _TableAlternate != null; }
        }
        public bool IsAlternateTable
        {
            get { return HasAlternateTable && _IsAlternateTable; }
            set {
                // With no alternate table the flag is stored without any change notification,
                // because Table cannot change in that case.
                if (HasAlternateTable)
                {
                    if (SetPropertyValue(nameof(IsAlternateTable), value, ref _IsAlternateTable))
                    {
                        // Table reads this flag, so bindings on Table are told to refresh as well.
                        OnPropertyChanged(nameof(Table));
                    }
                }
                else
                {
                    _IsAlternateTable = value;
                }
            }
        }
        public IList<GraphTableRecordGroup> Table
        {
            get
            {
                var useAlternate = IsAlternateTable;
                // IsAlternateTable is already false when there is no alternate table, so this
                // falls back to the primary table.
                return useAlternate.IsFalse() ? _Table : _TableAlternate;
            }
        }

        #endregion Properties


        public void UpdateGraph(double scaleX, double scaleY)
        {
            // Nothing is drawn when the primary table is missing or empty, which is how SetResults
            // leaves it after a conversion failure or when there are no values.
            if (_Table != null && _Table.Count > 0)
            {
                var manager = _Manager;
                if(manager != null)
                {
                    // The manager is captured in a local so that the lambda run by
                    // ChartsHelper.Update uses the same instance that was checked for null.
                    ChartsHelper.Update(ChartsData, () => manager.UpdateGraph(ChartsData, pointResults, pointDeviations, scaleX, scaleY));
                }
            }
        }
        /// <summary>
        /// Slots left null by a failed parse are skipped. When pointResults was never created,
        /// which happens when there were no values, only the brush is stored.
        /// </summary>
        public void SetMedia(System.Windows.Media.Brush brush)
        {
            // A null array counts as zero slots, so the loop is skipped.
            var count = pointResults?.Length ?? 0;
            for (var index = 0; index < count; index++)
            {
                var result = pointResults[index];
                if (result != null)
                {
                    pointResults[index].Brush = brush;
                }
            }
            ResultsBrush = brush;
        }

        private void ClearTables()
        {
            // An empty read-only list rather than null, so Table still returns a list after a
            // failure.
            _Table = new List<GraphTableRecordGroup>().AsReadOnly();
            _TableAlternate = null;
        }
        private void SetResults(object[] results)
        {
            // Reads _Values rather than the parameter; the constructor passes that same array.
            var count = _Values.Length;
            if (count.IsZero())
            {
                ClearTables();
                return;
            }
            // Example: values [container, "x"] where "x" does not parse: slot 0 gets the
            // container, then the state becomes ExtendError with "x", the tables are cleared and
            // slot 1 stays null.
            pointResults = new PointsContainer[count];
            for (var index = 0; index < count; index++)
            {
                var result = _Values[index];
                var container = result as PointsContainer;
                if (container == null)
                {
                    // A null value gives the plain Error state.
                    if (result == null)
                    {
                        SetState(ResultState.Error);
                    }
                    else
                    {
                        var text = result as string;
                        if (text != null)
                        {
                            // A string is parsed as points; on success it fills the slot and the
                            // loop goes on to the next value.
                            container = PointsContainerTypeConverter.FromString(text);
                            if (container != null)
                            {
                                pointResults[index] = container;
                                continue;
                            }
                            SetState(ResultState.ExtendError, text);
                        }
                        else
                        {
                            // Any other non-null object becomes ExtendError text: a LocalString is
                            // used as it is, anything else is converted to a string.
                            SetState(ResultState.ExtendError, (result as LocalString) ?? ConvertionHelper.ConvertToString(result));
                        }
                    }
                    // Any value that cannot be converted stops processing: later slots stay null
                    // and both tables are reset.
                    ClearTables();
                    return;
                }
                pointResults[index] = container;
            }

            var manager = _Manager;
            // Without a manager nothing can be parsed, so the result is Error and the tables are
            // not filled.
            if (manager == null)
            {
                SetState(ResultState.Error);
                return;
            }
            // Parse may replace pointResults through the ref parameter, and it supplies the
            // deviations and both tables.
            manager.Parse(ref pointResults, out pointDeviations, out _Table, out _TableAlternate);

            var tableRecordGroupsCount = _Table.Count;
            if (tableRecordGroupsCount == 0)
            {
                SetState(ResultState.Error);
                return;
            }
            var tableRecordsState = ResultState.OK;
            // The state is chosen as follows: any empty group gives Error and returns at once.
            // Otherwise the first invalid group sets NotOK, and IsValid is not read again.
            // Example: groups [valid, invalid, valid] give NotOK; [valid, empty] give Error.
            for (var recordGroupIndex = 0; recordGroupIndex < tableRecordGroupsCount; recordGroupIndex++)
            {
                var tableRecordGroup = _Table[recordGroupIndex];
                var tableRecordsCount = tableRecordGroup.Count;
                if (tableRecordsCount == 0)
                {
                    SetState(ResultState.Error);
                    return;
                }
                if (tableRecordsState == ResultState.OK)
                {
                    var valid = tableRecordGroup.IsValid;
                    tableRecordsState = valid ? ResultState.OK : ResultState.NotOK;
                }
            }

            SetState(tableRecordsState);
        }
    }
}
