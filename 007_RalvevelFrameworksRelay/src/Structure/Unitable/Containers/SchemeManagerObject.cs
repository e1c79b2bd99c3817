using System;
using System.ComponentModel;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Models.Schemes;
using Ralvevel.Frameworks.Relay.Structure.Nodable;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Markup;
using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic;
using System.Windows.Input;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Containers
{
    /// <summary>
    /// Представляет менеджер схем, принадлежащих одному контейнеру.
    /// </summary>
    public class SchemeManagerObject : NotificationBaseObject
    {
        bool _IsSelected = true;
        SchemeUnit _Scheme;
        ITestableContainer Context;
        SchemeManagerObject _Parent;
        private readonly bool _IsTestContainer;
        IScheme _Data;
        IScheme _DataActive;
        IScheme _DataSelected;
        bool _AutoSelect;
        Func<string, string, bool> _SelectConfirmFunction;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SchemeManagerObject"/> с указанным контекстом.
        /// </summary>
        /// <param name="context">Контекст менеджера объектов схемы.</param>
        public SchemeManagerObject(ITestableContainer context)
        {
            Context = context;
            _IsTestContainer = context is ITestContainer;

            (Context as Node).HierarchicalPositionChanged += Context_HierarchicalPositionChanged;
            Context.Mode.IsConstructorChanged += Mode_IsConstructorChanged;
            if (_IsTestContainer)
            {
                // Only test containers react to activation and editability, because those values
                // feed automatic selection and scheme-based disabling.
                Context.IsActiveChanged += Context_IsActiveChanged;
                Context.IsEditable.ValueOutChanged += IsEditable_ValueOutChanged;
            }

            // Requires the context's Scheme to exist at construction, otherwise it throws; it also
            // fills Data, which triggers the first Update.
            SetSchemeLink();
        }

        #region Свойства

        /// <summary>
        /// Получает значение свойства, возвращающее отношение схем контейнера через таблицу его конфигурации к сохраняемой таблице схем главного родительского контейнера.
        /// </summary>
        public bool IsSelected => _IsSelected;

        /// <summary>
        /// Получает или задает данные схемы, доступные конкретному контейнеру и не содержащей таблиц дочерних контейнеров.
        /// </summary>
        public IScheme Data
        {
            get => _Data;
            private set
            {
                // Empty schemes become null, so a container with an empty scheme takes the active
                // scheme from its parent.
                if (SetPropertyValue(nameof(Data), CoerceData(value), ref _Data))
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Представляет данные схемы, доступные конкретному контейнеру и не содержащей таблиц дочерних контейнеров, которые включены в выбор активности таблиц в слоук-акорде конфигурации активных контейнеров выше по иерархии, 
        /// и либо в отсутствии операции выбора, либо в результате предыдущих операций, возвращающих результат операции выбора - свойства 
        /// <see cref="DataSelected"/> и <see cref="IsSelected"/> от null к таблице соответствующего контейнера.
        /// </summary>
        public IScheme DataActive => _DataActive;

        /// <summary>
        /// Представляет данные схемы, доступные конкретному контейнеру и не содержащей таблиц дочерних контейнеров,
        /// а также выбранной по слоук-акорду конфигурации активных контейнеров выше по иерархии.
        /// </summary>
        public IScheme DataSelected => _DataSelected;

        /// <summary>
        /// Получает или задет значение, определяющее, что схемы текущего контейнера менеджера должны быть изменены в пользу схем дочерних контейнеров.
        /// </summary>
        public bool AutoSelect
        {
            get => _AutoSelect;
            set
            {
                SetAutoSelect(value);
                if (_AutoSelect)
                {
                    // Auto-selection always runs from the root, so the whole tree is re-evaluated
                    // together.
                    GetRootParent().TryAutoSelect();
                }
            }
        }

        /// <summary>
        /// Получает или задает функцию для подтверждения выбора данных схемы текущим контейнером.
        /// </summary>
        /// <remarks>Если данное свойство не равно null и метод выбора был вызван для <see cref="SchemeManagerObject"/> выше текущего, то текущая схема не будет установлена до тех пор, пока не будет получен результат true от функции.</remarks>
        public Func<string, string, bool> SelectConfirmFunction
        {
            get => _SelectConfirmFunction;
            set => SetProperty(nameof(SelectConfirmFunction), value, ref _SelectConfirmFunction);
        }

        #endregion

        #region События

        /// <summary>
        /// Происходит при получении схемой, доступной текущему контейнеру, нового значения при пересмотре возможностей схем, выбранных в ходе предыдущих операций автовыбора.
        /// </summary>
        public event ObjectChangedEventHandler AutoSelectionEvaluated;

        #endregion

        /// <summary>
        /// Реализует инициализацию ссылки на устройство сохранения и проводки схем.
        /// </summary>
        private void SetSchemeLink()
        {
            if (_Scheme == null)
            {
                if (Context.Scheme == null)
                {
                    // A testable container without a scheme unit cannot have a manager.
                    throw new InvalidOperationException();
                }

                _Scheme = Context.Scheme;
                _Scheme.ValueOutChanged += Scheme_ValueOutChanged;
                Data = _Scheme.ValueOut.Data;
            }
        }

        /// <summary>
        /// Возвращает ближайший родительский менеджер схем.
        /// </summary>
        /// <returns>Возвращаемый менеджер.</returns>
        private SchemeManagerObject GetParent()
        {
            for (Node parent = Context.Parent; parent != null; parent = parent.Parent)
            {
                ITestableContainer container = parent as ITestableContainer;
                if (container != null)
                {
                    return container.SchemeManager;
                }
            }
            return null;
        }

        /// <summary>
        /// Возвращает главный родительский менеджер схем.
        /// </summary>
        /// <returns>Возвращаемый менеджер.</returns>
        private SchemeManagerObject GetRootParent()
        {
            if (_Parent != null)
            {
                return _Parent.GetRootParent();
            }
            return this;
        }

        /// <summary>
        /// Объектизирует новое значение для свойства <see cref="Data"/>.
        /// </summary>
        /// <param name="data">Объектизируемое значение.</param>
        /// <returns>Объектизированное значение.</returns>
        private IScheme CoerceData(IScheme data) => data?.IsEmpty == false ? data : null;

        /// <summary>
        /// Получает данные схемы <see cref="SchemeManagerObject.DataActive"/>, действительные для текущего контейнера.
        /// </summary>
        private IScheme GetDataActive() => _Data ?? _Parent?.GetDataActive();

        /// <summary>
        /// Обновляет свойства схемы текущего объекта.
        /// </summary>
        private void Update()
        {
            SetDataActive(true);
            // The root selects its own active scheme; every other manager follows the parent's
            // selection.
            SetDataSelected(_Parent == null ? _DataActive : _Parent._DataSelected);
            SetAutoSelect(_Parent == null ? _AutoSelect : _Parent._AutoSelect);

            if (_AutoSelect)
            {
                GetRootParent().TryAutoSelect();
            }
        }

        /// <summary>
        /// Устанавливает активные схемы текущего контейнера.
        /// </summary>
        /// <param name="init">Требуется ли повтороно установить схемы.</param>
        /// <param name="dataActive">Схемы, которые требуется установить в активные.</param>
        private void SetDataActive(bool init = true, IScheme dataActive = null)
        {
            if (init)
            {
                dataActive = GetDataActive();
            }
            else if (_Data != null)
            {
                // Propagation from a parent stops at a container that has its own scheme; that
                // container and its subtree keep theirs.
                return;
            }

            SetProperty(nameof(DataActive), dataActive, ref _DataActive);

            if (!_IsTestContainer)
            {
                // Test containers are leaves for propagation; only non-test containers push values
                // down to their nearest children.
                foreach (ITestableContainer child in UnitableHelper.EnumerateClosestContainers<ITestableContainer>(Context, false, false))
                {
                    child.SchemeManager.SetDataActive(false, dataActive);
                }
            }
        }

        /// <summary>
        /// Устанавливыает выбранные схемы текущего контейнера.
        /// </summary>
        /// <param name="dataSelected">Схемы, которые требуется установить.</param>
        private void SetDataSelected(IScheme dataSelected)
        {
            SetProperty(nameof(DataSelected), dataSelected, ref _DataSelected);
            // IsSelected is true when the tree-wide selection matches this container's active
            // scheme; a test container gets disabled when they differ.
            SetProperty(nameof(IsSelected), Equals(_DataActive, dataSelected), ref _IsSelected);

            if (_IsTestContainer)
            {
                Context.TestManager.IsDisabledByScheme = !_IsSelected;
            }
            else
            {
                foreach (ITestableContainer child in UnitableHelper.EnumerateClosestContainers<ITestableContainer>(Context, false, false))
                {
                    child.SchemeManager.SetDataSelected(dataSelected);
                }
            }
        }

        public ICommand SelectCommand => _SelectCommand ?? (_SelectCommand = new RelayCommand(param => Select(param != null)));

        /// <summary>
        /// Устанавливает для доступных данных схем значения по умолчанию.
        /// </summary>
        /// <param name="confirm">Требуется ли дополнительное подтверждение операции устанволения схемы.</param>
        public void Select(bool confirm)
        {
            var manager = GetRootParent();
            // With confirm set, the root's confirmation function receives the selected and active
            // descriptions, with a default label standing in for null; if it is absent, the
            // selection goes through.
            if (!confirm || manager != null && (manager._SelectConfirmFunction == null || manager._SelectConfirmFunction(_DataSelected == null ? BaseLocalization.Scheme.Standart().GetValue(null, false) : _DataSelected.Description, DataActive == null ? BaseLocalization.Scheme.Standart().GetValue(null, false) : _DataActive.Description)))
            {
                // The whole tree is set to the active scheme of this manager, not of the root.
                manager.SetDataSelected(_DataActive);
            }
        }

        /// <summary>
        /// Устанавливает данные схем для текущего контейнера менеджера по Id-идентификатору.
        /// </summary>
        /// <param name="id">Id-идентификатор устанавливаемых схем.</param>
        public void SelectById(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // If no container in the subtree has the id, the selection falls back to this
                // container's own scheme data.
                IScheme data = _Scheme.ValueOut.Data;

                foreach (var container in UnitableHelper.EnumerateContainers<ITestableContainer>(Context, false))
                {
                    var value = container.Scheme.ValueOut.Data;
                    if (value != null && value.Id == id)
                    {
                        data = value;
                        break;
                    }
                }

                GetRootParent().SetDataSelected(data);
            }
        }

        private void SetAutoSelect(bool value)
        {
            // Only an actual change is pushed down, which stops repeated walks through the tree.
            if (SetPropertyValue(nameof(AutoSelect), value, ref _AutoSelect))
            {
                foreach (var item in UnitableHelper.EnumerateClosestContainers<ITestableContainer>(Context, false, false))
                {
                    item.SchemeManager.SetAutoSelect(value);
                }
            }
        }

        private void TryAutoSelect()
        {
            IScheme schemeOld = _DataSelected;

            SetDataSelected(GetAutoSelect(_DataSelected));

            if (AutoSelectionEvaluated != null && !Equals(schemeOld, _DataSelected))
            {
                AutoSelectionEvaluated(this, new ObjectChangedArgs(schemeOld == null ? BaseLocalization.Scheme.Standart().GetValue(null, false) : schemeOld.Description, _DataSelected == null ? BaseLocalization.Scheme.Standart().GetValue(null, false) : _DataSelected.Description));
            }
        }

        private IScheme GetAutoSelect(IScheme scheme)
        {
            // allShareScheme is false before any child is seen, true once all qualifying children so far
            // share one scheme, and null once they disagree.
            bool? allShareScheme = false;
            IScheme schemeCurrent = scheme;

            foreach (ITestContainer container in UnitableHelper.EnumerateClosestContainers<ITestContainer>(Context, false, false))
            {
                // Only active test containers with a non-null editable value take part.
                if (container.IsActive && container.IsEditable.ValueOut.Data != null)
                {
                    IScheme schemeChild = container.SchemeManager._DataActive;
                    if (Equals(schemeChild, scheme))
                    {
                        // The current selection is kept as soon as any qualifying child already
                        // uses it.
                        return scheme;
                    }
                    else if (allShareScheme != null)
                    {
                        if (allShareScheme == true)
                        {
                            if (!Equals(schemeChild, schemeCurrent))
                            {
                                allShareScheme = null;
                            }
                        }
                        else
                        {
                            allShareScheme = true;
                            schemeCurrent = schemeChild;
                        }
                    }
                }
            }
            // Returns the shared child scheme if all agree, the input if they differ, or the
            // input when there are no qualifying children.
            return allShareScheme == null ? scheme : schemeCurrent;
        }

        private void Scheme_ValueOutChanged(object sender, ValueOutArgs e)
        {
            Data = e.ValueOut.Data as IScheme;
        }

        private void Context_HierarchicalPositionChanged(object sender, NodeHierarchicalPositionChangedArgs e)
        {
            SchemeManagerObject parent = GetParent();
            if (_Parent != parent)
            {
                // The old tree is re-evaluated before the move, since it loses this container's
                // vote.
                if (_Parent != null && _Parent.AutoSelect)
                {
                    _Parent.GetRootParent().TryAutoSelect();
                }

                _Parent = parent;
                Update();
            }
        }

        private void Mode_IsConstructorChanged(object sender, EventArgs e)
        {
            Update();
        }

        private void Context_IsActiveChanged(object sender, EventArgs e)
        {
            Update();
        }

        private void IsEditable_ValueOutChanged(object sender, ValueOutArgs e)
        {
            Update();
        }

        private ICommand _SelectCommand;
    }
}
