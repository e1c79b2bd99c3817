/*
 * Two concrete test managers. The leaf one derives a single valid, error or empty count from the
 * result units in its test container and stores its own evaluated flag. The composite one, used
 * for containers of testable containers, sums its children's counters and keeps their latest date.
 * It also forwards IsEvaluated to every child, combines the children's flags into one, and
 * refreshes its state when its collection changes.
 */
using System;
using System.Collections.Specialized;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    /// <summary>
    /// Менеджер тестов
    /// </summary>
    public class TestManagerObject : TestManagerBase
    {
        /// <summary>
        /// Дата последней комплексной проверки
        /// </summary>
        private DateTime? _DateStamp;
        /// <summary>
        /// Only ever assigned a plain true or false, so it is never null.
        /// </summary>
        private bool? _IsEvaluated = false;

        /// <summary>
        /// .ctor
        /// </summary>
        public TestManagerObject(NodeIdentifer nodeIdentifer, TestContainer context) : base(nodeIdentifer, context) { }
        #region DateStamp

        /// <summary>
        /// Дата последней комплексной проверки
        /// </summary>
        public DateTime? DateStamp
        {
            get { return _DateStamp; }
            set
            {
                // A changed stamp becomes the reported Date, so statistics are recomputed from
                // here upward.
                if (SetPropertyValue(() => DateStamp, value, ref _DateStamp))
                {
                    UpdateStatistic();
                }
            }
        } 
        #endregion

        #region TestManagerBase

        /// <inheritdoc />
        protected override void GetStatisticData(out double valid,
            out double error,
            out double empty,
            out DateTime? date)
        {
            bool? isValid = null;
            Context.ForEachHierarchicalContent(node =>
            {
                // Once a false result is seen, later nodes are skipped, so an error outweighs any
                // valid result; otherwise the last non-null IsValid wins. For example, true, null,
                // true gives true, and true, false, true gives false.
                if (isValid == null || isValid == true)
                {
                    var testUnit = node as IResultUnit;
                    if (UnitableHelper.HasUserAccess(testUnit))
                    {
                        var testOut = testUnit.ValueOut;
                        if (testOut != null)
                        {
                            var result = testOut.Data as Result;
                            if (result != null)
                            {
                                if (result.IsValid != null)
                                    isValid = result.IsValid;
                            }
                        }
                    }
                }
            }, false);

            // Exactly one of the three counters is 1, so a leaf always counts as one test.
            valid = isValid == true ? 1 : 0;
            error = isValid == false ? 1 : 0;
            empty = isValid == null ? 1 : 0;
            date = _DateStamp;
        }

        /// <inheritdoc />
        protected override void SetIsEvaluatedObject(bool? value)
        {
            // Null and false both store false.
            _IsEvaluated = value == true;
        }

        /// <inheritdoc />
        protected override bool? CheckIsEvaluatedObject()
        {
            // Enablement is checked again here, so a stored true reads as false while the manager
            // is outside the evaluation area.
            return IsEvaluateEnabled && _IsEvaluated == true;
        }

        /// <inheritdoc />
        protected override bool CheckIsEvaluatedEnabledChildrens()
        {
            // A leaf has no child managers to require, so only its own flag and its ancestors'
            // flags matter.
            return true;
        }
        /// <inheritdoc />
        protected override bool CheckIsEvaluatedEnabledChildrensExcludeScheme()
        {
            return true;
        }
        #endregion
    }
    /// <summary>
    /// Менеджер тестов для сборного контейнера
    /// </summary>
    public class TestableManagerObject : TestManagerBase
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public TestableManagerObject(NodeIdentifer nodeIdentifer, UniversalContainer context) : base(nodeIdentifer, context)
        {
            // A hierarchical manager keeps LocalStartCommand disabled.
            IsHierarchical = true;
            context.CollectionChanged += Context_CollectionChanged;
        }

        #region TestManagerBase

        /// <summary>
        /// Вычисление значений статистики для локального набора
        /// </summary>
        protected override void GetStatisticData(out double valid, 
            out double error, 
            out double empty,
            out DateTime? date)
        {
            var counterValid = 0.0;
            var counterError = 0.0;
            var counterEmpty = 0.0;
            DateTime? dateStamp = null;

            // Reading a child's counters or Date may trigger that child's own lazy computation.
            // For example, children with counts (1,0,0) and (0,1,0) give valid 1, error 1, empty
            // 0, and the latest non-null child date is kept.
            ForEachChildTestManager(Context, childManager =>
            {
                counterValid += childManager.CounterValid;
                counterError += childManager.CounterError;
                counterEmpty += childManager.CounterEmpty;
                if (childManager.Date != null)
                {
                    if (dateStamp == null) dateStamp = childManager.Date;
                    else if ((DateTime)dateStamp < childManager.Date) dateStamp = (DateTime)childManager.Date;
                }
            });

            valid = counterValid;
            error = counterError;
            empty = counterEmpty;
            date = dateStamp;
        }

        /// <summary>
        /// Метод для применения параметров
        /// </summary>
        protected override void SetIsEvaluatedObject(bool? value)
        {
            // Each child's IsEvaluated setter refreshes that child; their upward refreshes into
            // this manager are ignored while the base marks the value as being applied.
            ForEachChildTestManager(Context, x => x.IsEvaluated = value);
        }

        /// <summary>
        /// Метод для применения проверки параметров
        /// </summary>
        protected override bool? CheckIsEvaluatedObject()
        {
            // Children whose evaluation is disabled are ignored. All enabled children true gives
            // true and all false gives false; any mix, any null child, or no enabled children
            // gives null. For example, true, true gives true and true, false gives null.
            bool? r = null;
            for (int i = 0, count = Context.Count; i < count; i++)
            {
                var childTestable = Context[i] as ITestableContainer;

                if (childTestable != null)
                {
                    var testManager = childTestable.TestManager;
                    bool? childValue = null;
                    if (testManager.GetIsEvaluated(out childValue))
                    {
                        if (childValue == true)
                        {
                            if (r == null) r = true;
                            else if (r == false) return null;
                        }
                        else if (childValue == false)
                        {
                            if (r == null) r = false;
                            else if (r == true) return null;
                        }
                        else return null;
                    }
                }
            }

            return r;
        }

        /// <inheritdoc />
        protected override bool CheckIsEvaluatedEnabledChildrens()
        {
            // Enabled only if at least one child's own-and-children check passes, so without
            // testable children this is false.
            return AnyChildTestManager(Context, x => x.CheckIsEvaluatedEnabledRoot());
        }
        /// <inheritdoc />
        protected override bool CheckIsEvaluatedEnabledChildrensExcludeScheme()
        {
            return AnyChildTestManager(Context, x => x.CheckIsEvaluatedEnabledRootExcludeScheme());
        }
        #endregion

        #region Subroutines
        void Context_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnCollectionStateChange(e);
        }
        #endregion
    }
}
