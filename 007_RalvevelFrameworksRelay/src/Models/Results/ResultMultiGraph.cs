/*
 * Groups named graph results that share one type label and one graph manager, and draws them
 * together as one chart. The constructor stores the type and manager and passes the measurement
 * dictionary to SetItems. It then gives each item a brush by its position. ConvertItem is the
 * base-class hook that makes every entry a ResultGraph bound to this object's type and manager. It
 * also subscribes to each item's activity change, so toggling an item raises StructureChanged.
 * UpdateGraph gathers the points of active items and one deviation set, then hands them to the
 * manager.
 */
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Globalization;
using Ralvevel.Frameworks.Relay.Models.Graphs;
using DalriRex.GraphView;
using System;
using System.Collections.Generic;

namespace Ralvevel.Frameworks.Relay.Models.Results
{
    [System.ComponentModel.TypeConverter(typeof(ResultMultiGraphTypeConverter))]
    public class ResultMultiGraph : ResultMulti<ResultGraph>, IResultGraph
    {
        /// <summary>
        /// Leaves _Type and _Manager null, which is why UpdateLocalization checks _Type before
        /// using it.
        /// </summary>
        public ResultMultiGraph()
            : base(null, null)
        { }
        public ResultMultiGraph(LocalString type, IDictionary<string, object> measurments, IGraphManager manager, Func<string, LocalString> keyDescriptionConverter = null, Func<string, LocalString> keyDescriptionExtendedConverter = null)
            : base(keyDescriptionConverter, keyDescriptionExtendedConverter)
        {
            // ConvertItem reads _Type and _Manager, so both are assigned before SetItems.
            _Type = new LocalStringData(type);
            _Manager = manager;
            SetItems(measurments);
            GenerateItemsMedia();
        }

        protected override ResultGraph ConvertItem(object item)
        {
            // A ResultGraph is reused only when its type text and manager already match. Any other
            // item is wrapped as values: an object[] is used as is, and a single object becomes a
            // one-element array.
            var result = item as ResultGraph;
            if (result != null)
            {
                if (result.Type.LocalValue != _Type.LocalValue || result.Manager != _Manager)
                    result = new ResultGraph(_Type.LocalValue, result.Values, _Manager, result.Description.LocalValue, result.DescriptionExtended.LocalValue);
            }
            else
                result = new ResultGraph(_Type.LocalValue, item is object[] ? (object[])item : new[] { item }, _Manager);
            // HasAlternateTable only ever changes from false to true, as soon as any converted
            // item has an alternate table.
            if (!HasAlternateTable && result.HasAlternateTable)
                HasAlternateTable = true;
            result.IsActiveChanged += Item_IsActiveChanged;
            return result;
        }
        private void GenerateItemsMedia()
        {
            // The brush follows enumeration order of Items.Values: the first item gets
            // GraphMedia.GetBrush(0), the second GetBrush(1), and so on.
            Int32 index = 0;
            foreach (var item in Items.Values)
                item.SetMedia(GraphMedia.GetBrush(index++));
        }
        #region IResultGraph

        private readonly LocalStringData _Type;
        private readonly IGraphManager _Manager;

        private bool _IsAlternateTable;
        private readonly Charts _ChartsData = new Charts();

        public LocalStringData Type
        { get { return _Type; } }
        public IGraphManager Manager
        { get { return _Manager; } }
        public bool HasAlternateTable
        { get; private set; }
        /// <summary>
        /// While no item has an alternate table, the setter just stores the value and the getter
        /// returns false. Once HasAlternateTable is true, a change reported by SetPropertyValue is
        /// pushed to every item.
        /// </summary>
        public bool IsAlternateTable
        {
            get
            {
                if (!HasAlternateTable)
                    return false;
                return _IsAlternateTable;
            }
            set
            {
                if (!HasAlternateTable)
                    _IsAlternateTable = value;
                else if (SetPropertyValue("IsAlternateTable", value, ref _IsAlternateTable))
                    foreach (var item in Items.Values)
                        item.IsAlternateTable = value;
            }
        }
        public Charts ChartsData
        { get { return _ChartsData; } }

        public void UpdateGraph(Double scaleX, Double scaleY)
        {
            ChartsHelper.Update(_ChartsData, () =>
                {
                    _ChartsData.Clear();
                    if (Items.Count > 0)
                    {
                        PointsContainer[] deviations = null;
                        var results = new List<PointsContainer>();
                        foreach (var item in Items.Values)
                        {
                            var points = item.PointResults;
                            Int32 length = points == null ? 0 : points.Length;
                            if (length != 0)
                            {
                                if (item.IsActive)
                                    for (Int32 i = 0; i < length; i++)
                                        results.Add(points[i]);
                                // Deviations come from the first item with non-empty points, even
                                // if that item is inactive. Points, however, are taken only from
                                // active items.
                                if (deviations == null)
                                    deviations = item.PointDeviations;
                            }
                        }
                        // If no item has points, the chart stays cleared and the manager is not
                        // called.
                        if (deviations != null)
                            ChartsHelper.Update(ChartsData, () => _Manager.UpdateGraph(ChartsData, results.ToArray(), deviations, scaleX, scaleY));
                    }
                });
        }
        #endregion

        public override void UpdateLocalization()
        {
            base.UpdateLocalization();
            if (_Type != null)
                Type.UpdateLocalization();
        }

        private void Item_IsActiveChanged(object sender, EventArgs e)
        {
            OnStructureChanged();
        }
    }
}
