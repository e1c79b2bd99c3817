/*
 * Dockable WPF control whose template shows a list of analog channel items; its dependency
 * properties are the control's settings, most of them marked for XML serialization. Value edits
 * reported by the items view through ItemsView_ValueChaned are passed on twice: first to
 * ValueChangedEvent subscribers, then to ItemsValueChangedCommand. Two lazily built commands let
 * the template switch the source type and open the analog tab of the configuration dialog.
 * OnApplyTemplate wires a BindingProxy resource back to the control, and FindChild walks the
 * visual tree so that Loaded can pre-select the first text box.
 */
using DalriRex.AnalogOutput.Base;
using DalriRex.AnalogOutput.ViewModel;
using DalriRex.Base.AnalogChanel;
using DranoVan.DockingControl;
using DranoVan.RetomConfig.View;
using DranoVan.Windows;
using DranoVan.Windows.Base;
using DranoVan.Windows.Controls;
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Base;
using QuaneDor.Info.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace DalriRex.AnalogOutput
{
    /// <summary>
    /// Элемент управления <see cref="DalriRex.AnalogOutput.AnalogOutput"/>
    /// </summary>
    public class AnalogOutput : DockingControl
    {
        /// <summary>
        /// Событие изменения значения элемента
        /// </summary>
        public event EventHandler<ItemsView.ValueChangedEventArg> ValueChangedEvent;
        /// <summary>
        /// Список элементов <see cref="IBaseItem"/>
        /// </summary>
        public static readonly DependencyProperty ItemsProperty;
        /// <summary>
        /// Тип источника данных
        /// </summary>
        public static readonly DependencyProperty AnalogDataTypeProperty;
        /// <summary>
        /// Показывать столбец с частотой
        /// </summary>
        public static readonly DependencyProperty IsShowFreqProperty;
        /// <summary>
        /// Разрешает управление частотой
        /// </summary>
        public static readonly DependencyProperty IsEnabledFreqProperty;
        /// <summary>
        /// Группа для каналов
        /// </summary>
        public static readonly DependencyProperty SelectedGroupProperty;
        /// <summary>
        /// Список групп.
        /// </summary>
        public static readonly DependencyProperty GroupListProperty;
      
        /// <summary>
        /// Режим только для чтения
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty;
        /// <summary>
        /// Режим отображения
        /// </summary>
        public static readonly DependencyProperty ModeProperty;

        /// <summary>
        /// Комманда изменения данных
        /// </summary>
        public static readonly DependencyProperty ItemsValueChangedCommandProperty;

        /// <summary>
        /// Команда сброса
        /// </summary>
        public static readonly DependencyProperty ResetActionProperty;

        /// <summary>
        /// Режим продвинутого пользователя (отображается кнопка УСА)
        /// </summary>
        public static readonly DependencyProperty AdvancedModeProperty;

        /// <summary>
        /// Created on the first read of MenuSetShortCircuitCommand and reused afterwards, so every
        /// binding sees a single instance.
        /// </summary>
        private RelayCommand _menuSetShortCircuitCommand;
        /// <summary>
        /// Cached the same way by ADCSettingsCommand.
        /// </summary>
        private RelayCommand _aDCSettingsCommand;

        /// <summary>
        /// Список элементов <see cref="IBaseItem"/>
        /// </summary>
        [XmlSerializable]
        public IEnumerable<object> Items
        {
            // A new Items value goes through OnAnalogItemsPropertyChange, which moves the
            // collection subscription from the old collection to the new one.
            get { return (IEnumerable<object>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value);  }
        }
        /// <summary>
        /// Тип источника сигнала
        /// </summary>
        [Description("Тип данных")]
        [Category("Attributes")]
        [XmlSerializable]
        public SourceTypeEnum AnalogDataType
        {
            get { return (SourceTypeEnum)GetValue(AnalogDataTypeProperty); }
            set { SetValue(AnalogDataTypeProperty, value);  }
        }
        /// <summary>
        /// Показывать столбец с частотой
        /// </summary>
        [Category("Attributes")]
        [XmlSerializable]
        [Description("Показывать столбец с частотой")]public bool IsShowFreq
        {
            get { return (bool)GetValue(IsShowFreqProperty); }
            set { SetValue(IsShowFreqProperty, value);  }
        }
      
        /// <summary>
        /// Разрешает управление частотой
        /// </summary>
        [Category("Attributes")]
        [Description("Разрешает управление частотой")]
        [XmlSerializable]public bool IsEnabledFreq
        {
            get { return (bool)GetValue(IsEnabledFreqProperty); }
            set { SetValue(IsEnabledFreqProperty, value);  }
        }
        /// <summary>
        /// Группа для каналов
        /// </summary>
        [Description("Группировка")]
        [Category("Attributes")]
        public AnalogDataGroupItem SelectedGroup
        {
            get { return (AnalogDataGroupItem)GetValue(SelectedGroupProperty); }
            // Unlike GroupList, this is not marked for XML serialization. When GroupList is set
            // while this is null, the last group of the list is chosen for it.
            set { SetValue(SelectedGroupProperty, value); }
        }

        /// <summary>
        /// Список групп.
        /// </summary>
        [XmlSerializable]
        [Category("Attributes")]
        [Description("Список группировок")]
        public IList<AnalogDataGroupItem> GroupList
        {
            get { return (IList<AnalogDataGroupItem>)GetValue(GroupListProperty); }
            set { SetValue(GroupListProperty, value); }
        }
       
        /// <summary>
        /// Режим только для чтения
        /// </summary>
        [Description("Только чтение")]
        [Category("Attributes")]
        [XmlSerializable]
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
        /// <summary>
        /// Режим отображения
        /// </summary>
        [Category("Attributes")]
        [Description("Режим отображения")]
        [XmlSerializable]
        public AnalogModeEnum Mode
        {
            get { return (AnalogModeEnum)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// Комманда изменения данных
        /// </summary>
        [Description("Комманда изменения данныхе")]
        [Category("Attributes")]
        [XmlSerializable]
        public ICommand ItemsValueChangedCommand
        {
            // Receives the (sender, event data) tuple built in ItemsView_ValueChaned.
            get { return (ICommand)GetValue(ItemsValueChangedCommandProperty); }
            set { SetValue(ItemsValueChangedCommandProperty, value); }
        }

        /// <summary>
        /// Команда сброса
        /// </summary>
        [XmlSerializable]
        public IList<Action> ResetAction
        {
            get { return (IList<Action>)GetValue(ResetActionProperty); }
            set { SetValue(ResetActionProperty, value); }
        }

        /// <summary>
        /// Режим продвинутого пользователя (отображается кнопка УСА)
        /// </summary>
        [Description("Режим продвинутого пользователя")]
        [Category("Attributes")]
        [XmlSerializable]
        public bool? AdvancedMode
        {
            // Three states: null by default, or true or false once set.
            get { return (bool?)GetValue(AdvancedModeProperty); }
            set { SetValue(AdvancedModeProperty, value); }
        }

        /// <summary>
        /// Комманда установки короткого замыкания
        /// </summary>
        public ICommand MenuSetShortCircuitCommand
        {
            get
            {
                // CanExecute delegates to CanMenuSetShortCircuitCommand, so the command's enabled
                // state follows the current AnalogDataType.
                if (_menuSetShortCircuitCommand == null)
                    _menuSetShortCircuitCommand = new RelayCommand((param) => DoMenuSetShortCircuitCommand(param), (param) => CanMenuSetShortCircuitCommand(param));
                return _menuSetShortCircuitCommand;
            }
        }

        /// <summary>
        /// Opens the configuration dialog on its analog tab; ShowADCSettings decides which window
        /// owns it.
        /// </summary>
        public ICommand ADCSettingsCommand
        {
            get
            {
                // CanShowADCSettings returns true, so this command is enabled whenever it is
                // bound.
                if (_aDCSettingsCommand == null)
                    _aDCSettingsCommand = new RelayCommand((param) => ShowADCSettings(), (param) => CanShowADCSettings);
                return _aDCSettingsCommand;
            }
        }

        /// <summary>
        /// The handler is removed from the old collection before it is added to the new one, so the
        /// control never keeps a handler on a list it no longer shows. A value that does not
        /// implement INotifyCollectionChanged, such as a plain array, is simply not watched.
        /// </summary>
        private static void OnAnalogItemsPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnalogOutput analogOutput = d as AnalogOutput;
            if (analogOutput == null) return;
            if (e.OldValue is INotifyCollectionChanged)
                ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= analogOutput.AnalogOutput_CollectionChanged;
            if (e.NewValue is INotifyCollectionChanged)
                ((INotifyCollectionChanged)e.NewValue).CollectionChanged += analogOutput.AnalogOutput_CollectionChanged;
        }

        private void AnalogOutput_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private static void OnAnalogDataTypePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnalogOutput analogOutput = d as AnalogOutput;
        }

        private static void OnIsShowFreqPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnalogOutput analogOutput = d as AnalogOutput;
       }

        private static void OnGroupNamePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnalogOutput analogOutput = d as AnalogOutput;
      
        }

        private static void OnGroupNameListPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnalogOutput analogOutput = d as AnalogOutput;
            if (analogOutput == null) return;
            // A group is chosen only when none is selected, and then it is the last one in the
            // list. An existing selection is kept even if the new list lacks it. An empty list
            // leaves the selection empty.
            if (analogOutput.SelectedGroup == null && analogOutput.GroupList != null)
                analogOutput.SelectedGroup = analogOutput.GroupList.LastOrDefault();
        }
        
        private static void OnIsReadOnlyPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnalogOutput analogOutput = d as AnalogOutput;
            if (analogOutput == null) return;
        }

        private static void OnModePropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnalogOutput analogOutput = d as AnalogOutput;
            if (analogOutput == null) return;
        }
        
        /// <summary>
        /// Registers each dependency property with its default: no items, source type None,
        /// frequency column shown and editable, no group, not read-only, output mode, and no
        /// command, reset list or advanced flag.
        /// </summary>
        static AnalogOutput()
        {
            ItemsProperty = DependencyProperty.Register("Items", typeof(IEnumerable<object>), typeof(AnalogOutput), new PropertyMetadata(null, OnAnalogItemsPropertyChange));

            AnalogDataTypeProperty = DependencyProperty.Register("AnalogDataType", typeof(SourceTypeEnum), typeof(AnalogOutput), new PropertyMetadata(SourceTypeEnum.None, OnAnalogDataTypePropertyChange));

            IsShowFreqProperty = DependencyProperty.Register("IsShowFreq", typeof(bool), typeof(AnalogOutput), new PropertyMetadata(true, OnIsShowFreqPropertyChange));

            IsEnabledFreqProperty = DependencyProperty.Register("IsEnabledFreq", typeof(bool), typeof(AnalogOutput), new PropertyMetadata(true));

            SelectedGroupProperty = DependencyProperty.Register("SelectedGroup", typeof(AnalogDataGroupItem), typeof(AnalogOutput), new PropertyMetadata(null, OnGroupNamePropertyChange));

            // Of the two group properties, only GroupList's callback changes state: it may pick a
            // default SelectedGroup.
            GroupListProperty = DependencyProperty.Register("GroupList", typeof(IList<AnalogDataGroupItem>), typeof(AnalogOutput), new PropertyMetadata(null, OnGroupNameListPropertyChange));

            IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(AnalogOutput), new PropertyMetadata(false, OnIsReadOnlyPropertyChange));

            ModeProperty = DependencyProperty.Register("Mode", typeof(AnalogModeEnum), typeof(AnalogOutput), new PropertyMetadata(AnalogModeEnum.OutputMode, OnModePropertyChange));

            ItemsValueChangedCommandProperty = DependencyProperty.Register("ItemsValueChangedCommand", typeof(ICommand), typeof(AnalogOutput), new PropertyMetadata(null));

            ResetActionProperty = DependencyProperty.Register("ResetAction", typeof(IList<Action>), typeof(AnalogOutput), new PropertyMetadata(null));

            AdvancedModeProperty = DependencyProperty.Register("AdvancedMode", typeof(bool?), typeof(AnalogOutput), new PropertyMetadata(null));

            // Makes the control use the implicit style keyed by its own type, which supplies its
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AnalogOutput), new FrameworkPropertyMetadata(typeof(AnalogOutput)));
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public AnalogOutput()
        {
            // This runs on every Loaded, and WPF raises Loaded again whenever the control is
            // re-attached. Only in output mode with source type Current is the first TextBoxValid of the
            // template marked Selected.
            Loaded += (sender, e) => { 
                if (Mode == AnalogModeEnum.OutputMode && AnalogDataType == SourceTypeEnum.Current)
                {
                    // With a null name, FindChild returns the first TextBoxValid reached
                    // depth-first below the control.
                    var item = FindChild<TextBoxValid>(sender as FrameworkElement, null);
                    if (item != null)
                        item.Selected = true;
                }
            };
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// Finds the BindingProxy resource named PART_DataProxy through the normal resource lookup
        /// and points its Data at this control. A missing resource, or one of another type, is
        /// skipped. This happens before the base call each time a template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            var proxy = TryFindResource("PART_DataProxy") as BindingProxy;
            if (proxy != null)
                proxy.Data = this;

            base.OnApplyTemplate();
        }
        
        /// <summary>
        /// ValueChangedEvent subscribers are notified first, with this control as sender. The
        /// command then receives a Tuple of the original sender and the event data, and runs only
        /// when it is set and its CanExecute accepts that same tuple.
        /// </summary>
        public void ItemsView_ValueChaned(object sender,  ItemsView.ValueChangedEventArg e)
        {
            if (ValueChangedEvent != null) ValueChangedEvent(this, e);
            var data = Tuple.Create<object, ItemsView.ValueChangedEventArg>(sender, e);
            if (this.ItemsValueChangedCommand != null && this.ItemsValueChangedCommand.CanExecute(data))
            {
                this.ItemsValueChangedCommand.Execute(data);
            }
        }

        /// <summary>
        /// The parameter must be a boxed SourceTypeEnum. It becomes the new AnalogDataType, which
        /// in turn changes what CanMenuSetShortCircuitCommand reports.
        /// </summary>
        private void DoMenuSetShortCircuitCommand(object param)
        {
            SourceTypeEnum type = (SourceTypeEnum)param;
            AnalogDataType = type;
        }

        /// <summary>
        /// A null parameter disables the command; otherwise it is enabled only for a type other
        /// than the current one. For example, with AnalogDataType at Current, a menu entry passing
        /// Current is disabled while an entry with any other type is enabled.
        /// </summary>
        private bool CanMenuSetShortCircuitCommand(object param)
        {
            if (param == null) return false;
            SourceTypeEnum type = (SourceTypeEnum)param;
            return AnalogDataType != type;
        }

        /// <summary>
        /// Chooses the dialog owner: the application's main window, or, when there is none, the
        /// parent itself if it is a window, else the window containing the parent. The owner can
        /// still be null when neither exists. The dialog opens on the analog tab with false as its
        /// third argument.
        /// </summary>
        private void ShowADCSettings()
        {
            Window mainWindow = Application.Current.MainWindow;
            if (mainWindow == null && Parent != null)
            {
                if(Parent is Window)
                    mainWindow = Parent as Window;
                else
                    if (Parent != null) mainWindow = Window.GetWindow(Parent);
            }
            RetomConfigView.ShowRetomConfigDialog(mainWindow, RetomConfigTabContent.Analog, false);
        }

        /// <summary>
        /// Always true, so the settings command is never disabled.
        /// </summary>
        private bool CanShowADCSettings
        {
            get { return true;}
        }

        /// <summary>
        /// Depth-first search of the visual tree below parent for the first element of type T. With
        /// a null or empty name the first T reached is returned; with a name, only a T that is a
        /// FrameworkElement with that Name counts. Null is returned when parent is null or nothing
        /// matches.
        /// </summary>
        internal static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Confirm parent is valid. 
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                // The search descends only into children that are not T. A T whose name does not
                // match is passed over together with its whole subtree.
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // A T that is not a FrameworkElement has no Name to compare, so it never
                    // matches a named search.
                    var frameworkElement = child as System.Windows.FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }
    }
}
