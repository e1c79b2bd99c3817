/*
 * Tracks, for one container in a tree, whether its tests take part in evaluation, together with
 * their valid, error and empty counts and their latest date. Enablement combines several checks:
 * the container's own IsEnabled flag, user access and the scheme flag (cached until a related
 * event clears the cache), the own flag of every testable ancestor, and a check of the children
 * that each subclass supplies. Changes go through OnStateChange down to child managers, up to the
 * parent, or both ways, and stop wherever nothing changed. Counters and the date are computed
 * lazily from subclass data, and UpdateStatistic refreshes them from this level up through the
 * testable parents. Commands mark nested tests as evaluated or start a local run at the topmost
 * testable ancestor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Containers.Abstract;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Properties;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Results;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    /// <summary>
    /// базовый класс для управления тестами
    /// </summary>
    public abstract class TestManagerBase : NodeProperty
    {
        #region Fields

        private readonly static NodeIdentifer Identifer_IsEnabled = new NodeIdentifer("IsEnabled");
        private readonly static LocalString Localization_TestManager = BaseLocalization.Tests.Manager();
        private readonly static LocalString Localization_IsEnabled = BaseLocalization.Common.Enabled();

        /// <summary>
        /// Контекст создателя менеджера
        /// </summary>
        protected UniversalContainer Context;
        /// <summary>
        /// NaN marks a counter that has not been computed yet, so the first read triggers
        /// UpdateStatisticCurrent. Because NaN compares unequal to any number, that first
        /// computation always raises a change notification for the counter.
        /// </summary>
        private double _CounterValid = double.NaN;
        private double _CounterError = double.NaN;
        private double _CounterEmpty = double.NaN;
        /// <summary>
        /// A separate flag is needed because a null Date is a valid computed result, so the date
        /// itself cannot mark the not-yet-computed state.
        /// </summary>
        private bool _HasDate;
        private DateTime? _Date;
        private bool _IsDisabledByScheme;

        /// <summary>
        /// Last values reported for IsEvaluated and IsEvaluateEnabled; OnCurrentStateChanged
        /// compares new results against them to decide whether anything changed.
        /// </summary>
        private bool? previousIsEvaluated = false;
        private bool previousIsEvaluatedEnabled;
        /// <summary>
        /// Cached own enablement with and without the scheme flag, where null means stale.
        /// OnSelfStateChange clears both caches so the next check recomputes them together.
        /// </summary>
        private bool? isEvaluatedEnabledBySelf;
        private bool? isEvaluatedEnabledBySelfExcludeScheme;
        /// <summary>
        /// Last reported root enablement ignoring the scheme. Because it starts as null, the first
        /// OnCurrentStateChanged always counts it as changed and recomputes the statistics.
        /// </summary>
        private bool? _isEvaluatedEnabledRootExcludeScheme;
        /// <summary>
        /// Признак выполнения установки оценки
        /// </summary>
        protected bool isEvaluatedCalculated;

        #endregion
        #region ctor

        /// <summary>
        /// .ctor
        /// </summary>
        public TestManagerBase(NodeIdentifer nodeIdentifer, UniversalContainer context) : base(nodeIdentifer, Localization_TestManager, null, true)
        {
            Context = context;
            Context.Mode.IsConstructorChanged += Mode_IsConstructorChanged;
            // Init dereferences IsEnabled, so InitProperties must already have created it by the
            // time this body runs.
            Init();
        } 
        #endregion
        #region public properties

        /// <summary>
        /// Признак того, что контекст содержит иерархию менеджеров
        /// </summary>
        public bool IsHierarchical { get; protected set; }

        /// <summary>
        /// Признак отключения оценки сценарием
        /// </summary>
        public bool IsDisabledByScheme
        {
            get { return _IsDisabledByScheme; }
            set
            {
                // Only a real change clears the cached own enablement and refreshes the state in
                // both directions.
                if (SetPropertyValue(() => IsDisabledByScheme, value, ref _IsDisabledByScheme))
                {
                    OnSelfStateChange();
                }
            }
        }

        #region CounterValid

        /// <summary>
        /// Количество успешно проверенных тестов в контексте
        /// </summary>
        public double CounterValid { get { return GetCounterValue(ref _CounterValid); } }
        #endregion
        #region CounterError

        /// <summary>
        /// Количество с ошибками проверенных тестов в контексте
        /// </summary>
        public double CounterError { get { return GetCounterValue(ref _CounterError); } }
        #endregion
        #region CounterEmpty

        /// <summary>
        /// Количество не проверенных тестов в контексте
        /// </summary>
        public double CounterEmpty { get { return GetCounterValue(ref _CounterEmpty); } }
        #endregion
        #region Date

        /// <summary>
        /// Метка даты
        /// </summary>
        public DateTime? Date { get { return GetDateValue(ref _Date); } }
        #endregion
        #region IsEvaluated

        /// <summary>
        /// Признак оценки
        /// </summary>
        public bool? IsEvaluated
        {
            // A manager outside the evaluation area always reports false; otherwise the subclass
            // decides. The full enablement chain is recomputed on every read.
            get { return CheckIsEvaluated(IsEvaluateEnabled); }
            set
            {
                // The value is pushed to the subclass first, then a refresh runs with no
                // direction, so both child and parent managers are updated if anything changed.
                SetIsEvaluated(value);
                OnStateChange();
            }
        }
        #endregion
        #region IsEvaluateEnabled

        /// <summary>
        /// Признак включения объекта в область вычислений
        /// </summary>
        public bool IsEvaluateEnabled { get { return CheckIsEvaluatedEnabled(); } }
        #endregion
        #region IsEnabled
        /// <summary>
        /// Локальный признак доступности менеджера
        /// </summary>
        public BooleanProperty IsEnabled { get; private set; }
        #endregion

        #endregion
        #region events
        /// <summary>
        /// Событие изменения статистики
        /// </summary>
        public event EventHandler CountersChanged;

        /// <summary>
        /// Событие изменения даты
        /// </summary>
        public event EventHandler DateChanged; 
        #endregion
        #region methods
        /// <inheritdoc />
        protected override void InitProperties()
        {
            base.InitProperties();

            IsEnabled = new BooleanProperty(Identifer_IsEnabled, Localization_IsEnabled);
            AddProperty(IsEnabled);
        }

        /// <summary>
        /// Перебор дочерних менеджеров и выполнение действия
        /// </summary>
        /// <param name="items"></param>
        /// <param name="action"></param>
        protected static void ForEachChildTestManager(IList items, Action<TestManagerBase> action)
        {
            // Items that are not testable containers are skipped, and the action receives each
            // container's manager rather than the container itself.
            var count = items.Count;
            for (var i = 0; i < count; i++)
            {
                var childContainer = items[i] as ITestableContainer;
                if (childContainer != null)
                {
                    action(childContainer.TestManager);
                }
            }
        }
        /// <summary>
        /// Поиск дочерних менеджеров удовлетворяющих условие
        /// </summary>
        /// <param name="items"></param>
        protected static bool AnyChildTestManager(IList items)
        {
            var count = items.Count;
            for (var i = 0; i < count; i++)
            {
                // No condition is applied here: the result is true as soon as any item is a
                // testable container, and false for an empty list.
                if (items[i] is ITestableContainer) return true;
            }
            return false;
        }
        /// <summary>
        /// Поиск дочерних менеджеров удовлетворяющих условие
        /// </summary>
        /// <param name="context"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        protected static bool AnyChildTestManager(Node context, Predicate<TestManagerBase> predicate)
        {
            var count = context.Count;
            for (var i = 0; i < count; i++)
            {
                var childContainer = context[i] as ITestableContainer;
                // Stops at the first match; with no testable children the result is false.
                if (childContainer != null && predicate(childContainer.TestManager)) return true;
            }
            return false;
        }

        private void SetIsEvaluated(bool? value)
        {
            // The flag stays true while the subclass applies the value, so OnStateChange ignores
            // upward refreshes that child managers trigger in that window; the IsEvaluated setter
            // refreshes this manager afterwards instead.
            isEvaluatedCalculated = true;
            SetIsEvaluatedObject(value);
            isEvaluatedCalculated = false;
        }

        private bool? CheckIsEvaluated(bool isEvaluateEnabled)
        {
            return isEvaluateEnabled ? CheckIsEvaluatedObject() : false;
        }
        /// <summary>
        /// Проверка доступности оценки родительских объектов
        /// </summary>
        /// <returns></returns>
        public bool CheckIsEvaluatedEnabled()
        {
            // Enabled only if the own flag of every testable ancestor is on and this manager's own
            // check and children check both pass.
            return CheckIsEvaluatedEnabledParent() && CheckIsEvaluatedEnabledRoot();
        }
        /// <summary>
        /// Проверка доступности оценки с учетом локального и дочерних признаков
        /// </summary>
        /// <returns></returns>
        public bool CheckIsEvaluatedEnabledRoot()
        {
            return CheckIsEvaluatedEnabledSelf() && 
                CheckIsEvaluatedEnabledChildrens();
        }
        /// <summary>
        /// Проверка доступности оценки с учетом локального и дочерних признаков без сценария
        /// </summary>
        /// <returns></returns>
        public bool CheckIsEvaluatedEnabledRootExcludeScheme()
        {
            return CheckIsEvaluatedEnabledSelfExcludeScheme() && 
                CheckIsEvaluatedEnabledChildrensExcludeScheme();
        }
        private bool CheckIsEvaluatedEnabledSelf()
        {
            if (!isEvaluatedEnabledBySelf.HasValue)
            {
                // Own enablement needs user access to the context and the output of the local
                // IsEnabled property. The scheme flag forces false only in the scheme-aware cache,
                // so with IsDisabledByScheme set and both access and IsEnabled true, the two
                // caches hold false and true.
                var isEvaluatedEnabled = UnitableHelper.HasUserAccess(Context) && IsEnabled.ValueOut.Data;
                isEvaluatedEnabledBySelfExcludeScheme = isEvaluatedEnabled;
                isEvaluatedEnabledBySelf = IsDisabledByScheme ? false : isEvaluatedEnabled;
            }
            return isEvaluatedEnabledBySelf.Value;
        }
        private bool CheckIsEvaluatedEnabledSelfExcludeScheme()
        {
            // Called for its side effect of filling both caches, so the value read on the next
            // line is never null.
            CheckIsEvaluatedEnabledSelf();
            return isEvaluatedEnabledBySelfExcludeScheme.Value;
        }
        private bool CheckIsEvaluatedEnabledParent()
        {
            var parent = Context.Parent;
            // Stops at the first ancestor that is not a testable container. Each ancestor
            // contributes only its own flag, not its children check.
            while (parent != null && parent is ITestableContainer)
            {
                var parentManager = (parent as ITestableContainer).TestManager;
                var isEnabled = parentManager.CheckIsEvaluatedEnabledSelf();
                if (isEnabled == false) return false;
                parent = parent.Parent;
            }
            return true;
        }

        /// <summary>
        /// Проверка доступности оценки с учетом дочерних признаков
        /// </summary>
        /// <returns></returns>
        protected abstract bool CheckIsEvaluatedEnabledChildrens();
        /// <summary>
        /// Проверка доступности оценки с учетом дочерних признаков без сценария
        /// </summary>
        /// <returns></returns>
        protected abstract bool CheckIsEvaluatedEnabledChildrensExcludeScheme();

        private double GetCounterValue(ref double counter)
        {
            // The counter is passed by reference to the field, so the value written by
            // UpdateStatisticCurrent is seen here directly.
            if (double.IsNaN(counter)) UpdateStatisticCurrent();
            // Negative, NaN and positive-infinity results are stored and returned as 0.
            if (counter < 0 || double.IsNaN(counter) || double.IsPositiveInfinity(counter)) counter = 0;
            return counter;
        }
        private DateTime? GetDateValue(ref DateTime? date)
        {
            // Uses _HasDate rather than a null check to decide whether to compute, since null is a
            // valid result.
            if (!_HasDate) UpdateStatisticCurrent();
            return date;
        }

        /// <summary>
        /// Получение массива оцениваемых тестов
        /// </summary>
        /// <returns></returns>
        public ITestContainer[] GetTests()
        {
            // Enumerates nested test containers through the subtree and keeps only those whose own
            // manager reports IsEvaluated exactly true.
            return GetTestContainers()
                .Where(x => x.TestManager.IsEvaluated == true)
                .ToArray();
        }
        /// <summary>
        /// Обновление статистики для текущего уровня. Ветвь от низу вверх
        /// </summary>
        public void UpdateStatistic()
        {
            // Refreshes this level first and then each testable parent in turn, since a parent's
            // figures can be built from its children's counters. The walk stops at the first
            // parent that is not testable.
            UpdateStatisticCurrent();
            if (Context.Parent is ITestableContainer)
                (Context.Parent as ITestableContainer).TestManager.UpdateStatistic();
        }
        private void UpdateStatisticCurrent()
        {
            var isChanged = false;

            double valid = 0,
                   error = 0,
                   empty = 0;
            DateTime? date = null;
            // Set before computing, so the date counts as computed even when it stays null.
            _HasDate = true;

            // When the subtree is not enabled (ignoring the scheme), all counters become 0 and the
            // date null. The scheme flag alone does not hide the statistics.
            if (CheckIsEvaluatedEnabledRootExcludeScheme())
            {
                GetStatisticData(out valid, out error, out empty, out date);
            }

            // Each counter raises its own property change only when it differs, and
            // CountersChanged fires once at the end if any of them did. A date change raises
            // DateChanged on its own and does not count toward CountersChanged.
            if (_CounterValid != valid)
            {
                _CounterValid = valid;
                OnPropertyChanged(() => CounterValid);
                isChanged = true;
            }
            if (_CounterError != error)
            {
                _CounterError = error;
                OnPropertyChanged(() => CounterError);
                isChanged = true;
            }
            if (_CounterEmpty != empty)
            {
                _CounterEmpty = empty;
                OnPropertyChanged(() => CounterEmpty);
                isChanged = true;
            }
            if (_Date != date)
            {
                _Date = date;
                OnPropertyChanged(() => Date);
                if (DateChanged != null) DateChanged(this, EventArgs.Empty);
            }

            if (isChanged && CountersChanged != null) CountersChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Получение статистической информации
        /// </summary>
        /// <param name="valid"></param>
        /// <param name="error"></param>
        /// <param name="empty"></param>
        /// <param name="date"></param>
        protected abstract void GetStatisticData(out double valid,
            out double error,
            out double empty,
            out DateTime? date);

        /// <summary>
        /// Метод для применения параметров
        /// </summary>
        public bool GetIsEvaluated(out bool? isEvaluated)
        {
            bool isEvaluatedEnabledRootExcludeScheme;
            // With no direction and no caller data, the private overload runs the full enablement
            // check. It returns the enablement, and isEvaluated receives the resulting flag.
            return GetIsEvaluated(null, null, out isEvaluated, out isEvaluatedEnabledRootExcludeScheme);
        }
        private bool GetIsEvaluated(
            bool? upsideRefresh,
            TestManagerData parentData, 
            out bool? isEvaluated,
            out bool isEvaluatedEnabledRootExcludeScheme)
        {
            bool isEvaluateEnabled;
            // A missing direction or missing caller data falls back to the full check, which walks
            // all ancestors.
            if (upsideRefresh == null || parentData == null)
            {
                isEvaluateEnabled = CheckIsEvaluatedEnabled();
            }
            else if (upsideRefresh == false)
            {
                // Downward refresh: the caller's IsEnabled stands in for walking the ancestors and
                // is combined with this manager's own check and children check.
                isEvaluateEnabled = parentData.IsEnabled && CheckIsEvaluatedEnabledRoot();
            }
            else
            {
                // Upward refresh: ancestors and the own flag are still checked. When the data
                // passed in is enabled, the children check is skipped because that data already
                // counts as an enabled child.
                isEvaluateEnabled = CheckIsEvaluatedEnabledParent() && CheckIsEvaluatedEnabledSelf() && 
                    (parentData.IsEnabled || CheckIsEvaluatedEnabledChildrens());
            }
            isEvaluated = CheckIsEvaluated(isEvaluateEnabled);
            isEvaluatedEnabledRootExcludeScheme = CheckIsEvaluatedEnabledRootExcludeScheme();
            return isEvaluateEnabled;
        }

        /// <summary>
        /// Метод для применения параметров
        /// </summary>
        protected abstract void SetIsEvaluatedObject(bool? value);

        /// <summary>
        /// Метод для применения проверки параметров
        /// </summary>
        protected abstract bool? CheckIsEvaluatedObject();

        /// <summary>
        /// Получение списка тестов в контексте
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ITestContainer> GetTestContainers()
        {
            return NodeHelper.EnumerateChildNodes(Context, true)
                .OfType<ITestContainer>();
        }

        private void Init()
        {
            Context.IsActiveChanged += Context_IsActiveChanged;
            Context.IsActiveDisabled.ValueOutChanged += IsActiveDisabled_ValueOutChanged;
            Context.IsEditable.ValueOutChanged += ContextIsEditable_ValueOutChanged;
            IsEnabled.ValueOutChanged += IsEnabled_ValueOutChanged;
        }

        private void OnSelfStateChange()
        {
            // Both caches must be cleared together, because CheckIsEvaluatedEnabledSelf fills them
            // in one step only when the first is null, and the scheme-free variant reads the
            // second without a null check.
            isEvaluatedEnabledBySelf = null;
            isEvaluatedEnabledBySelfExcludeScheme = null;
            OnStateChange();
        }
        /// <summary>
        /// Обработка обновления состояния контекста
        /// </summary>
        protected void OnCollectionStateChange(NotifyCollectionChangedEventArgs args)
        {
            // Only additions or removals that involve testable containers matter; other collection
            // changes are ignored.
            if ((args.NewItems != null && AnyChildTestManager(args.NewItems)) ||
                (args.OldItems != null && AnyChildTestManager(args.OldItems)))
            {
                var targetData = OnStateChange();
                // When OnStateChange returns data, it has already pushed that data to all current
                // children, new ones included. Otherwise the new children are refreshed here with
                // no data, which makes each of them run the full check.
                if (targetData == null && args.NewItems != null)
                {
                    OnDownsideStateChange(args.NewItems, targetData);
                }
                if (args.OldItems != null)
                {
                    // Removed children are refreshed with no data, so each runs the full check
                    // from its current position.
                    OnDownsideStateChange(args.OldItems, null);
                }
                // Statistics are refreshed from here upward because the set of child counters
                // changed.
                UpdateStatistic();
            }
        }
        private TestManagerData OnStateChange(bool? upsideRefresh = null, TestManagerData targetData = null)
        {
            TestManagerData childTargetData = null;
            // Skipped only for upward refreshes that arrive while this manager is applying its own
            // IsEvaluated value.
            if (!isEvaluatedCalculated || upsideRefresh != true)
            {
                childTargetData = OnCurrentStateChanged(upsideRefresh, targetData);
                // Null means nothing changed here, so propagation stops at this manager.
                if (childTargetData != null)
                {
                    // With no direction the change spreads both ways; false goes only down and
                    // true only up, so a refresh never turns back toward where it came from.
                    if (upsideRefresh != true)
                        OnDownsideStateChange(Context, childTargetData);
                    if (upsideRefresh != false)
                        OnUpsideStateChange(Context, childTargetData);
                }
            }
            return childTargetData;
        }
        private static void OnDownsideStateChange(IList collection, TestManagerData targetData)
        {
            ForEachChildTestManager(collection, x =>
            {
                x.OnStateChange(false, targetData);
            });
        }
        private static void OnUpsideStateChange(ITestableContainer context, TestManagerData targetData)
        {
            var parent = context.Parent as ITestableContainer;
            if (parent != null)
            {
                parent.TestManager.OnStateChange(true, targetData);
            }
        }
        private TestManagerData OnCurrentStateChanged(bool? upsideRefresh = null, TestManagerData targetData = null)
        {
            bool? isEvaluated = null;
            bool isEvaluatedEnabledRootExcludeScheme = false;
            var isEvaluateEnabled = GetIsEvaluated(upsideRefresh, targetData, out isEvaluated, out isEvaluatedEnabledRootExcludeScheme);
            // SetPropertyValue stores the new enablement in previousIsEvaluatedEnabled and returns
            // whether it changed.
            var isChanged = SetPropertyValue(() => IsEvaluateEnabled, isEvaluateEnabled, ref previousIsEvaluatedEnabled);
            if (_isEvaluatedEnabledRootExcludeScheme != isEvaluatedEnabledRootExcludeScheme)
            {
                _isEvaluatedEnabledRootExcludeScheme = isEvaluatedEnabledRootExcludeScheme;
                isChanged = true;
            }
            // Statistics depend on the scheme-free root enablement, so they are refreshed whenever
            // either enablement value changed.
            if (isChanged) UpdateStatistic();
            // SetPropertyValue is placed before the OR, so IsEvaluated is stored and compared even
            // when an earlier value already changed.
            isChanged = SetPropertyValue(() => IsEvaluated, isEvaluated, ref previousIsEvaluated) || isChanged;
            if (!isChanged) return null;
            // The returned data carries this manager's new enablement and flag to the managers
            // reached next.
            return new TestManagerData(isEvaluateEnabled, isEvaluated);
        }

        /// <summary>
        /// Событие вычислений локального хода сценария
        /// </summary>
        protected void OnLocalStart(Node sender)
        {
            // The sender is the node where the run was started, not the manager that raises the
            // event.
            if (LocalStart != null) LocalStart(sender, EventArgs.Empty);
        }
        /// <summary>
        /// Событие вычислений локального хода сценария
        /// </summary>
        public event EventHandler LocalStart;
        void IsEnabled_ValueOutChanged(object sender, ValueOutArgs e)
        {
            OnSelfStateChange();
        }
        void ContextIsEditable_ValueOutChanged(object sender, ValueOutArgs e)
        {
            OnSelfStateChange();
        }
        void Context_IsActiveChanged(object sender, EventArgs e)
        {
            OnSelfStateChange();
        }
        void IsActiveDisabled_ValueOutChanged(object sender, ValueOutArgs e)
        {
            OnSelfStateChange();
        }
        void Mode_IsConstructorChanged(object sender, EventArgs e)
        {
            // Resetting the counters to NaN and clearing _HasDate marks every value as not
            // computed. The UpdateStatistic that follows therefore raises a notification for each
            // counter and passes fresh figures up to the parents.
            _CounterValid = double.NaN;
            _CounterError = double.NaN;
            _CounterEmpty = double.NaN;
            _Date = null;
            _HasDate = false;
            UpdateStatistic();
        }
        #endregion
        #region commands
        #region SetEmptyCommand
        /// <summary>
        /// Установить признак неопределенности для внутренних тестов
        /// </summary>
        public ICommand SetEmptyCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                _SetEmptyCommand = _SetEmptyCommand ??
                    new RelayCommand(param => SetEmptyCommandEval(param));
                return _SetEmptyCommand;
            }
        }

        private void SetEmptyCommandEval(object obj)
        {
            GetTestContainers()
                .ForEach(x =>
                {
                    // Only nested tests whose IsValid has no value are marked evaluated; each
                    // assignment triggers that test manager's own refresh.
                    if (!x.IsValid().HasValue) x.TestManager.IsEvaluated = true;
                });
        } 
        #endregion
        #region SetErrorCommand
        /// <summary>
        /// Установить ошибочное состояние для внутренних некорректных тестов
        /// </summary>
        public ICommand SetErrorCommand
        {
            get
            {
                _SetErrorCommand = _SetErrorCommand ??
                    new RelayCommand(param => SetErrorCommandEval(param));
                return _SetErrorCommand;
            }
        }

        private void SetErrorCommandEval(object obj)
        {
            GetTestContainers()
                .ForEach(x =>
                {
                    var isValid = x.IsValid();
                    // Only tests whose IsValid is exactly false are marked.
                    if (isValid == false) x.TestManager.IsEvaluated = true;
                });
        }

        #endregion
        #region LocalStartCommand
        /// <summary>
        /// Локальный старт сценария вычислений
        /// Запуск цикла вычислений в точке завершения
        /// </summary>
        public ICommand LocalStartCommand
        {
            get
            {
                _LocalStartCommand = _LocalStartCommand ?? new RelayCommand(param => LocalStartCommandEval(param),
                    param => LocalStartCommandEvalEnabled());
                return _LocalStartCommand;
            }
        }
        private void LocalStartCommandEval(object obj)
        {
            // Climbs while the parent is a testable container and ends at the topmost one in that
            // unbroken chain. If that node is not testable, nothing is raised.
            Node root = Context;
            while (root != null)
            {
                var parent = root.Parent;
                if (parent == null || !(parent is ITestableContainer)) break;
                root = parent;
            }
            if (root is ITestableContainer) (root as ITestableContainer).TestManager.OnLocalStart(Context);
        }
        private bool LocalStartCommandEvalEnabled()
        {
            // Hierarchical managers never enable this command.
            return !IsHierarchical;
        }
        #endregion
        #region fields

        private ICommand _SetEmptyCommand;

        private ICommand _SetErrorCommand;

        private ICommand _LocalStartCommand;
        #endregion

        #endregion
    }
}
