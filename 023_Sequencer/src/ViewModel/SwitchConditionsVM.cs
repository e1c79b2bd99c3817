/*
 * Holds the full set of bank switch conditions: a time condition, a user (external input)
 * condition and a list of contact conditions, each wrapped in its own view model. LoadFromModel
 * builds them from a SwitchConditions model, wires their events and creates the commands, so it
 * must run before the view uses the commands or GetMdl. Contact conditions are edited in a modal
 * ContactSwitchConditionWnd. The add and edit commands prepare a ContactSwitchConditionVM, and
 * OnCloseContactConditionWnd puts it into the list. It either appends the view model or replaces
 * the entry at _selectedIndex, depending on _boAddNewCondition. EnabledConditions derives the
 * active conditions, and child view models signal changes to it through OnIsEnabledChange and
 * OnUserConditionEnabledChanged. GetMdl writes everything back, numbering the conditions with
 * consecutive Index values.
 */
using System;
using Sequencer.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Sequencer.Helpers;
using Sequencer.Model;
using Sequencer.View;
using QuaneDor;
using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Условия переключения банков
    /// </summary>
    public class SwitchConditionsVM : BaseVM
    {
        #region Fields
        #region Поля вычисляемых свойств
        /// <summary>
        /// Set by the add and edit commands and read when the dialog closes, to choose between
        /// appending and replacing.
        /// </summary>
        private bool _boAddNewCondition;
        /// <summary>
        /// The dialog view model and window of the edit in progress. Each add or edit command
        /// overwrites them.
        /// </summary>
        private ContactSwitchConditionVM _contSwitchCondVM;
        private ContactSwitchConditionWnd _contSwitchWnd;

        private RelayCommand _editCondition;
        private RelayCommand _editContactCondition;
        private RelayCommand _addContactCondition;
        private RelayCommand _delContactCondition;
        #endregion Поля вычисляемых свойств

        private SwitchConditions _mdl;

        private bool _isExpanded;
        private bool _isEnabledSwitchFromContacts;
        private TimeSwitchConditionVM _timeSwitchCondition;
        private UserSwitchConditionVM _userSwitchCondition;
        private ObservableCollection<ContactSwitchConditionVM> _contactSwitchConditions;

        /// <summary>
        /// Position of the selected contact condition in _contactSwitchConditions. It is also the
        /// slot an edit replaces when its dialog closes.
        /// </summary>
        private int _selectedIndex;
        private BaseSwitchConditionVM _selectedCondition;
        private ContactSwitchConditionVM _selectedContactSwitchCondition;
        #endregion Fields

        #region Commands
        /// <summary>
        /// Редактировать условие
        /// </summary>
        public RelayCommand EditCondition
        {
            get { return _editCondition; }
            set
            {
                if (_editCondition != value)
                {
                    _editCondition = value;
                    RaisePropertyChanged("EditCondition");
                }
            }
        }
        /// <summary>
        /// Редактировать условие из контактов
        /// </summary>
        public RelayCommand EditContactCondition
        {
            get { return _editContactCondition; }
            set
            {
                if (_editContactCondition != value)
                {
                    _editContactCondition = value;
                    RaisePropertyChanged("EditContactCondition");
                }
            }
        }
        /// <summary>
        /// Добавить условие из контактов
        /// </summary>
        public RelayCommand AddContactCondition
        {
            get { return _addContactCondition; }
            set
            {
                if (_addContactCondition != value)
                {
                    _addContactCondition = value;
                    RaisePropertyChanged("AddContactCondition");
                }
            }
        }
        /// <summary>
        /// Удалить условие
        /// </summary>
        public RelayCommand DelContactCondition
        {
            get { return _delContactCondition; }
            set
            {
                if (_delContactCondition != value)
                {
                    _delContactCondition = value;
                    RaisePropertyChanged("DelContactCondition");
                }
            }
        }

        #endregion Commands

        #region CTor
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public SwitchConditionsVM()
        {
        }
        #endregion CTor

        #region Properties

        public SwitchConditions Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        public SwitchConditions GetMdl
        {
            get
            {
                // Numbers the time condition, then the user condition, then each contact
                // condition. Example: with both time and user conditions and two contact
                // conditions, the indices are 0, 1, 2 and 3. Without a time condition, the user
                // condition gets 0.
                int i = 0;

                if (_timeSwitchCondition != null)
                {
                    _timeSwitchCondition.Mdl.Index = i++;
                }
                if (_userSwitchCondition != null)
                {
                    _userSwitchCondition.Mdl.Index = i++;
                }
                // ContactConditions is cleared and refilled from each view model, so deleted
                // conditions disappear from the model.
                _mdl.ContactConditions.Clear();
                foreach (var contactSwitchConditionVM in ContactSwitchConditions)
                {
                    var cs = contactSwitchConditionVM.GetMdl;
                    cs.Index = i++;
                    _mdl.ContactConditions.Add(cs);
                }

                return _mdl;
            }
        }

        /// <summary>
        /// Развернут узел "Условия переключения"
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    // Mirrored into the model so the expansion state is stored with it. Mdl must
                    // already be set.
                    Mdl.IsExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }
        /// <summary>
        /// Контактной условие доступны
        /// </summary>
        public bool IsEnabledSwitchFromContacts
        {
            get { return _isEnabledSwitchFromContacts; }
            set
            {
                if (_isEnabledSwitchFromContacts != value)
                {
                    _isEnabledSwitchFromContacts = value;
                    Mdl.IsEnabledSwitchFromContacts = value;

                    // IsEnabledConditions and EnabledConditions both read this flag, so they are
                    // notified as well.
                    RaisePropertyChanged("IsEnabledConditions");
                    RaisePropertyChanged("EnabledConditions");
                    RaisePropertyChanged("IsEnabledSwitchFromContacts");
                }
            }
        }
        /// <summary>
        /// доступно оържать хоть одно из условий переключения
        /// </summary>
        public bool IsEnabledConditions
        {
            // True only when contact switching is on and at least one contact condition exists.
            get { return IsEnabledSwitchFromContacts && (_contactSwitchConditions.Count != 0); }
        }
        /// <summary>
        /// Переключение по времени
        /// </summary>
        public TimeSwitchConditionVM TimeSwitchCondition
        {
            get { return _timeSwitchCondition; }
            set
            {
                if (_timeSwitchCondition != value)
                {
                    _timeSwitchCondition = value;
                    RaisePropertyChanged("TimeSwitchCondition");
                    RaisePropertyChanged("TimeSwitchCondition");
                }
            }
        }
        /// <summary>
        /// Переключение по внешнему вводу
        /// </summary>
        public UserSwitchConditionVM UserSwitchCondition
        {
            get { return _userSwitchCondition; }
            set
            {
                if (_userSwitchCondition != value)
                {
                    _userSwitchCondition = value;
                    RaisePropertyChanged("UserSwitchCondition");
                    RaisePropertyChanged("UserSwitchCondition");
                }
            }
        }
        /// <summary>
        /// Переключение по контактам
        /// </summary>
        public ObservableCollection<ContactSwitchConditionVM> ContactSwitchConditions
        {
            get { return _contactSwitchConditions; }
            set
            {
                if (_contactSwitchConditions != value)
                {
                    _contactSwitchConditions = value;
                    RaisePropertyChanged("IsEnabledAddCondition");
                    RaisePropertyChanged("ContactSwitchConditions");
                }
            }
        }
        /// <summary>
        /// Перечень включенных условий
        /// </summary>
        public ObservableCollection<BaseSwitchConditionVM> EnabledConditions
        {
            get
            {
                List<BaseSwitchConditionVM> lst = new List<BaseSwitchConditionVM>();
                // Builds a new collection on each read. An enabled user condition excludes all
                // others, so the result is just that condition.
                if (_userSwitchCondition.IsEnabled)
                {
                    return new ObservableCollection<BaseSwitchConditionVM>() { _userSwitchCondition };
                }

                // Otherwise the time condition is always listed first. Contact conditions follow
                // only when switching from contacts is on, and only those with IsEnabled. Example:
                // with 3 contact conditions of which 2 are enabled, the result holds 3 items.
                lst.Add(_timeSwitchCondition);
                if (!IsEnabledSwitchFromContacts)
                {
                    return new ObservableCollection<BaseSwitchConditionVM>(lst);
                }

                var enabCont = _contactSwitchConditions.Where(cd => cd.IsEnabled);
                foreach (var cont in enabCont)
                {
                    lst.Add(cont);
                }
                return new ObservableCollection<BaseSwitchConditionVM>(lst);
            }
        }
        /// <summary>
        /// Имеются ли контакты, которых можно добавлять к перечню условий
        /// </summary>
        public bool IsEnabledAddCondition
        {
            get
            {
                // False once the list reaches Constants.cstBankSwitchConditionsMaxNum, which
                // disables adding.
                return _contactSwitchConditions.Count < Constants.cstBankSwitchConditionsMaxNum;
            }
        }
        /// <summary>
        /// Выбрано условие для переключения
        /// </summary>
        public bool IsSelectCondition
        {
            get { return _selectedContactSwitchCondition != null; }
        }

        /// <summary>
        /// Индекс выбранного условия
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged("SelectedIndex");
                }
            }
        }
        /// <summary>
        /// Текущее выбранное из списка
        /// </summary>
        public BaseSwitchConditionVM SelectedCondition
        {
            get { return _selectedCondition; }
            set
            {
                if (_selectedCondition != value)
                {
                    // A null value leaves the previous selection in place, though the change
                    // notification is still raised.
                    if (value != null && _selectedCondition != value)
                        _selectedCondition = value;
                    RaisePropertyChanged("SelectedCondition");
                }
            }
        }
        /// <summary>
        /// Текущее выбранное из списка
        /// </summary>
        public ContactSwitchConditionVM SelectedContactSwitchCondition
        {
            get { return _selectedContactSwitchCondition; }
            set
            {
                if (_selectedContactSwitchCondition != value)
                {
                    if (value != null && _selectedContactSwitchCondition != value)
                    {
                        _selectedContactSwitchCondition = value;
                        // Keeps _selectedIndex in step with the selection without raising
                        // SelectedIndex. IndexOf gives -1 for an item not in the list.
                        _selectedIndex = _contactSwitchConditions.IndexOf(_selectedContactSwitchCondition);
                        RaisePropertyChanged("IsSelectCondition");
                    }
                    RaisePropertyChanged("SelectedContactSwitchCondition");
                }
            }
        }

        #endregion  Properties

        #region Methods
        private void ConditionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Attached to the list's CollectionChanged, so adds, removes and replacements refresh
            // the add button state and IsEnabledConditions.
            RaisePropertyChanged("IsEnabledAddCondition");
            RaisePropertyChanged("IsEnabledConditions");
        }


        /// <summary>
        /// Загрузить данные из модели
        /// </summary>
        public void LoadFromModel(SwitchConditions mdl)
        {
            _mdl = mdl;

            if (mdl.TimeSwitchCondition != null)
            {
                _timeSwitchCondition = new TimeSwitchConditionVM(mdl.TimeSwitchCondition);
            }

            if (mdl.UserSwitchCondition != null)
            {
                // When the model has no user condition, a disabled one is created so that
                // EnabledConditions can always read _userSwitchCondition.IsEnabled.
                _userSwitchCondition = new UserSwitchConditionVM(mdl.UserSwitchCondition);
            }
            else
            {
                _userSwitchCondition = new UserSwitchConditionVM { IsEnabled = false };
            }
            if (_userSwitchCondition != null)
            {
                // Type is overwritten with 5 whatever the model held.
                _userSwitchCondition.Type = 5;
                _userSwitchCondition.IsEnabledHandler += OnUserConditionEnabledChanged;
            }

            List<ContactSwitchConditionVM> lst = new List<ContactSwitchConditionVM>();
            foreach (var cont in mdl.ContactConditions)
            {
                // The parent's Retom is copied into each contact model before its view model is
                // built, because that constructor reads Mdl.Retom through UnionOfContacts.
                cont.Retom = mdl.Retom;
                ContactSwitchConditionVM vm = new ContactSwitchConditionVM(cont);
                vm.Changed += OnChanged;
                vm.IsEnabledHandler += OnIsEnabledChange;
                lst.Add(vm);
            }
            _contactSwitchConditions = new ObservableCollection<ContactSwitchConditionVM>(lst);
            // The handler is attached after the collection is filled, so the initial items raise
            // no CollectionChanged.
            _contactSwitchConditions.CollectionChanged += ConditionsCollectionChanged;

            if (_contactSwitchConditions.Count > 0)
                SelectedContactSwitchCondition = _contactSwitchConditions[0];

            // The setters act only when the value differs from the current field. When they act,
            // they write the value back into the model and raise notifications.
            IsEnabledSwitchFromContacts = mdl.IsEnabledSwitchFromContacts;
            IsExpanded = mdl.IsExpanded;
            AssotiateCommands();
        }

        /// <summary>
        /// Связать команды с обработчиками
        /// </summary>
        private void AssotiateCommands()
        {
            _editCondition = new RelayCommand(OnEditCondition);
            _editContactCondition = new RelayCommand(OnEditContactCondition);
            _addContactCondition = new RelayCommand(OnAddContactCondition);
            _delContactCondition = new RelayCommand(OnDelContactCondition);
        }

        public void ResetBinaryChannelNamesFromRetom(VirtualDigitalInputInfo vCh)
        {
            try
            {
                // The index passed on is the position of vCh in Mdl.Retom.VirtualDigitalInputs. It
                // is -1 when vCh is absent, which then matches no selected contact in the view
                // models.
                if (_contactSwitchConditions == null || _contactSwitchConditions.Count < 1)
                    return;
                foreach (ContactSwitchConditionVM vm in _contactSwitchConditions)
                {
                    // Conditions with no enabled offered contact are skipped.
                    if (vm.SelectedInContactsCount < 1)
                        continue;
                    vm.ResetContactName(Mdl.Retom.VirtualDigitalInputs.IndexOf(vCh), vCh.Name);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so one failure stops renaming in the
                // remaining conditions.
                Logging.LogWriteException(ex);
            }
        }

        #endregion  Methods

        #region Command implementation

        private void OnEditCondition(object param)
        {
            // Acts only when the selection's exact type is ContactSwitchConditionVM and param is a
            // Window whose DataContext is a SeqVM.
            if (_selectedCondition == null)
                return;
            if (_selectedCondition.GetType() != typeof(ContactSwitchConditionVM))
                return;
            var parentWnd = param as Window;
            if (parentWnd == null || parentWnd.DataContext == null)
                return;
            SeqVM sqvm = parentWnd.DataContext as SeqVM;
            if (sqvm == null)
                return;

            _boAddNewCondition = false;
            _selectedIndex = _contactSwitchConditions.IndexOf((ContactSwitchConditionVM)_selectedCondition);
            // The dialog's view model is built over the selected condition's model. GetMdl returns
            // that same instance after rewriting its contacts, so the dialog works on the shared
            // model object.
            _contSwitchCondVM = new ContactSwitchConditionVM(((ContactSwitchConditionVM)_selectedCondition).GetMdl);
            // The notice is shown when more than one working Retom exists. A bank index can be
            // chosen only in advanced sequence mode.
            _contSwitchCondVM.IsNeedShowNotice = _mdl.Retom.WorkingRetoms.Count > 1;
            _contSwitchCondVM.BankNames = sqvm.Banks.BankNames;
            _contSwitchCondVM.IsEnabledSelectSwitchBankIndex = sqvm.IsAdvancedSeqMode;
            
            _contSwitchCondVM.Changed += OnChanged;
            _contSwitchCondVM.IsEnabledHandler += OnIsEnabledChange;
            // OnCloseContactConditionWnd is what puts the edited view model back into the list.
            _contSwitchCondVM.CloseWindowEventHandler += OnCloseContactConditionWnd;

            _contSwitchWnd = new ContactSwitchConditionWnd { DataContext = _contSwitchCondVM };
            if(param!=null)
                _contSwitchWnd.Owner = param as Window;

            // ShowDialog blocks until the window is closed.
            _contSwitchWnd.ShowDialog();
        }

        private void OnEditContactCondition(object param)
        {
            if (_selectedContactSwitchCondition == null)
                return;

            var parentWnd = param as Window;
            if (parentWnd == null || parentWnd.DataContext == null)
                return;
            SeqVM sqvm = parentWnd.DataContext as SeqVM;
            // Accepts either a SeqVM or a RampingVM as the owner's DataContext. With a RampingVM,
            // bank names come from it and choosing the bank index is disabled.
            RampingVM rmpvm = parentWnd.DataContext as RampingVM;
            if (sqvm == null && rmpvm == null)
                return;

            _boAddNewCondition = false;
            // The replacement slot is the current _selectedIndex, which the
            // SelectedContactSwitchCondition setter keeps in step.
            _contSwitchCondVM = new ContactSwitchConditionVM(_selectedContactSwitchCondition.GetMdl);
            _contSwitchCondVM.IsNeedShowNotice = _mdl.Retom.WorkingRetoms.Count > 1;
            _contSwitchCondVM.BankNames = sqvm != null ? sqvm.Banks.BankNames : rmpvm.BankNames;
            _contSwitchCondVM.IsEnabledSelectSwitchBankIndex = sqvm != null ? sqvm.IsAdvancedSeqMode : false;
            
            _contSwitchCondVM.Changed += OnChanged;
            _contSwitchCondVM.IsEnabledHandler += OnIsEnabledChange;
            _contSwitchCondVM.CloseWindowEventHandler += OnCloseContactConditionWnd;

            _contSwitchWnd = new ContactSwitchConditionWnd { DataContext = _contSwitchCondVM };
            if (param != null)
                _contSwitchWnd.Owner = param as Window;
            _contSwitchWnd.ShowDialog();

        }

        private void OnAddContactCondition(object param)
        {
            try
            {
                var parentWnd = param as Window;
                if (parentWnd == null || parentWnd.DataContext == null)
                    return;
                SeqVM sqvm = parentWnd.DataContext as SeqVM;
                RampingVM rmpvm = parentWnd.DataContext as RampingVM;
                if (sqvm == null && rmpvm == null)
                    return;

                _boAddNewCondition = true;

                _contSwitchWnd = new ContactSwitchConditionWnd();
                // Relies on the new window creating a ContactSwitchConditionVM as its DataContext.
                // If it does not, the as-cast yields null, and the exception from the next call is
                // logged by the catch.
                _contSwitchCondVM = _contSwitchWnd.DataContext as ContactSwitchConditionVM;
                // Fills the offered contacts with the defaults that _mdl.Retom provides.
                _contSwitchCondVM.LoadContactsFromRetom(_mdl.Retom);
                _contSwitchCondVM.BankNames = sqvm != null ? sqvm.Banks.BankNames : rmpvm.BankNames;
                // Example: with bank 2 selected in the SeqVM the next bank is 3. A RampingVM
                // always gets 1.
                _contSwitchCondVM.NextBankIndex = sqvm != null ? sqvm.Banks.SelectedIndex+1 : 1;
                _contSwitchCondVM.IsEnabledSelectSwitchBankIndex = sqvm != null ? sqvm.IsAdvancedSeqMode : false;

                _contSwitchCondVM.IsNeedShowNotice = _mdl.Retom.WorkingRetoms.Count > 1;
                
                _contSwitchCondVM.Changed += OnChanged;
                _contSwitchCondVM.IsEnabledHandler += OnIsEnabledChange;
                _contSwitchCondVM.CloseWindowEventHandler += OnCloseContactConditionWnd;
                if (param != null)
                    _contSwitchWnd.Owner = param as Window;
                _contSwitchWnd.ShowDialog();
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        private void OnDelContactCondition(object param)
        {
            // Removing the item raises CollectionChanged, and the selection moves to the item now
            // at the same position, or to the previous one when the last item was removed.
            // Example: deleting index 2 of 3 selects index 1. Deleting the only item gives -1 and
            // clears the selection.
            int i = SelectedIndex;
            _contactSwitchConditions.Remove(_selectedContactSwitchCondition);
            _selectedIndex = (i < _contactSwitchConditions.Count) ? i : i - 1;
            if (_selectedIndex != -1)
                _selectedContactSwitchCondition = _contactSwitchConditions[_selectedIndex];
            else
                _selectedContactSwitchCondition = null;
            RaisePropertyChanged("ContactSwitchConditions");
            RaisePropertyChanged("EnabledConditions");
            RaisePropertyChanged("SelectedCondition");
            RaisePropertyChanged("IsSelectCondition");
        }

        /// <summary>
        /// Subscribed to each contact condition's IsEnabledHandler, so enabling or disabling one
        /// refreshes EnabledConditions.
        /// </summary>
        public void OnIsEnabledChange(object sender, EventArgs e)
        {
            RaisePropertyChanged("EnabledConditions");
        }

        /// <summary>
        /// Закрытие окна условий переключений из контактов
        /// </summary>
        public void OnCloseContactConditionWnd(object sender, EventArgs e)
        {
            try
            {
                // The window is closed first, then the dialog's view model becomes the selection.
                if (_contSwitchWnd != null)
                    _contSwitchWnd.Close();

                if (_contSwitchCondVM == null)
                    return;
                _selectedContactSwitchCondition = _contSwitchCondVM;

                // Adding appends the view model and selects the last position. Editing replaces
                // the entry at _selectedIndex, which raises a Replace CollectionChanged.
                // Exceptions are logged and not rethrown.
                if (_boAddNewCondition)
                {
                    _contactSwitchConditions.Add(_selectedContactSwitchCondition);
                    _selectedIndex = _contactSwitchConditions.Count - 1;
                }
                else
                {
                    _contactSwitchConditions[_selectedIndex] = _selectedContactSwitchCondition;
                }
                RaisePropertyChanged("ContactSwitchConditions");
                RaisePropertyChanged("EnabledConditions");
                RaisePropertyChanged("SelectedCondition");
                RaisePropertyChanged("IsSelectCondition");
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }

        public event EventHandler UserConditionEnabledChanged;

        public void OnUserConditionEnabledChanged(object sender, EventArgs e)
        {
            // EnabledConditions is refreshed before UserConditionEnabledChanged is relayed to this
            // view model's subscribers.
            RaisePropertyChanged("EnabledConditions");
            if(UserConditionEnabledChanged!=null)
                UserConditionEnabledChanged(this, null);
        }

        #endregion Command implementation
    }
}
