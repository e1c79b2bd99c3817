/*
 * The class edits one condition model that is held in _mdl and keeps two pairs of contact lists
 * for it: full lists of inputs and outputs the user can toggle, and selected lists that mirror
 * what the model stores. LoadFromModel fills the full lists from the model's contacts merged with
 * the defaults of its Retom, and fills the selected lists from the model alone. Every contact view
 * model is hooked to OnEnabledInContact or OnEnabledOutContact, so toggling a contact refreshes
 * IsEnabledOk and the summary strings. The OK command copies the enabled full-list contacts into
 * the model and rebuilds the selected lists, while GetMdl rebuilds the model lists from the
 * selected ones. The context menu commands and the IsEnabled and Type setters only raise events,
 * with this as sender and null arguments, for the owner to handle.
 */
using System;
using System.Collections.Generic;
using Sequencer.Model;
using Sequencer.Helpers;
using System.Collections.ObjectModel;
using QuaneDor.Info;
using System.Linq;
using System.Windows;
using RetBase.Log;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Вью Модель условия выполнения команды по внешенному входну
    /// </summary>
    public class OutContactConditionVM : BaseVM
    {
        /// <summary>
        /// Each of these five events is raised by one On... method below, always with this as
        /// sender and null EventArgs.
        /// </summary>
        public event EventHandler IsEnabledHandler;
        public event EventHandler EditEventHandler;
        public event EventHandler AddEventHandler;
        public event EventHandler DelEventHandler;
        public event EventHandler TypeChangedEventHandler;

        /// <summary>
        /// Filled by AssotiateCommands, which both the constructor and LoadFromModel call; it
        /// writes the field directly, so no OKCommand change notification is raised then.
        /// </summary>
        private RelayCommand _oKCommand;
        /// <summary>
        /// Кнопка "Ok"
        /// </summary>
        public RelayCommand OKCommand
        {
            get { return _oKCommand; }
            set
            {
                if (_oKCommand != value)
                {
                    _oKCommand = value;
                    RaisePropertyChanged("OKCommand");
                }
            }
        }
        /// <summary>
        /// Список пустых входов 
        /// </summary>
        private ObservableCollection<InContactVM> emptyInContacts = new ObservableCollection<InContactVM>(){new InContactVM(){Name = "---"}};

        /// <summary>
        /// Простой конструктор
        /// </summary>
        public OutContactConditionVM()
        {
            // The steps run in this order because _mdl must be set before its selected lists can
            // be read; the command is created last.
            _isBankCondition = true;
            //Инициализация модели
            _mdl = DefaultMdl;
            
            //Инициализация полей
            _allInContacts = LoadInContactsFromModel(DefaultInContacts);
            // The full lists come from DefaultInContacts and DefaultOutContacts, while the
            // selected lists come from the default model's own lists.
            _selectedInContacts = LoadInContactsFromModel(_mdl.SelectedInContacts);
            
            _allOutContacts = LoadOutContactsFromModel(DefaultOutContacts);
            _selectedOutContacts = LoadOutContactsFromModel(_mdl.SelectedOutContacts);

            AssotiateCommands();
        }

        /// <summary>
        /// Recomputed in the Type setter and in LoadFromModel; it is true only when
        /// Retom.WorkingRetoms holds more than one entry and Type is above 1.
        /// </summary>
        private bool _isNeedShowNotice;
        /// <summary>
        /// Нужно ли показывать предупреждение.
        ///  1 - показываем 0 - нет
        /// </summary>
        public bool IsNeedShowNotice
        {
            get { return _isNeedShowNotice; }
            set
            {
                if (_isNeedShowNotice != value)
                {
                    _isNeedShowNotice = value;
                    RaisePropertyChanged("IsNeedShowNotice");
                }
            }
        }

        /// <summary>
        /// Defaults to true in the constructor, and LoadFromModel sets it from its optional
        /// argument, which is also true by default.
        /// </summary>
        private bool _isBankCondition;
        /// <summary>
        /// Является ли условие банковским
        /// </summary>
        public bool IsBankCondition
        {
            get { return _isBankCondition; }
            set
            {
                if (_isBankCondition != value)
                {
                    _isBankCondition = value;
                    RaisePropertyChanged("IsBankCondition");
                    RaisePropertyChanged("IsBankCondition");
                }
            }
        }

        /// <summary>
        /// Контексное меню
        /// </summary>
        public ObservableCollection<object> ContexMenu
        {
            // Each read builds a new collection with new commands. The three items only raise the
            // edit, add and delete events, so the owner of this view model does the actual work.
            get
            {
                return new ObservableCollection<object>
                {
                    new MenuItem("Редактировать"){Command = new RelayCommand(OnEditCondition)}, 
                    new MenuItem("Добавить"){Command = new RelayCommand(OnAddCondition)}, 
                    new MenuItem("Удалить"){Command = new RelayCommand(OnDelCondition)}
                };
            }
        }

        /// <summary>
        /// Shared state: IsEnabled, Type and Delay read and write this object directly, and the
        /// summary strings read its Retom.
        /// </summary>
        private OutContactCondition _mdl;
        /// <summary>
        /// Модель
        /// </summary>
        public OutContactCondition Mdl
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

        /// <summary>
        /// Получение результирующей модели для подтверждения изменений
        /// </summary>
        public OutContactCondition GetMdl
        {
            get
            {
                try
                {
                    // Rebuilds the model lists from the selected items. Each item's settings are
                    // laid over the full contact with the same Index in AllInContacts; a selected
                    // contact missing from the full list is kept as it is.
                    _mdl.AllInContacts.Clear();
                    foreach (InContactVM selIn in _selectedInContacts)
                    {
                        // For example, if a selected item has Index 3 and AllInContacts holds an
                        // item with Index 3, the model is built from the full-list item, and then
                        // IsEnabled and Type are taken from the selected item.
                        var inCont = AllInContacts.FirstOrDefault(c => c.Index == selIn.Index) ?? selIn;
                        InContact newInCont = inCont.GetMdl;
                        newInCont.IsEnabled = selIn.IsEnabled;
                        newInCont.Type = selIn.Type;
                        _mdl.AllInContacts.Add(newInCont);
                    }
                    // The input list has already been rebuilt at this point, so a failure in the
                    // output loop leaves the inputs new and the outputs only partly filled.
                    _mdl.AllOutContacts.Clear();
                    // Same rebuild for outputs, also looked up by Index in AllOutContacts.
                    foreach (OutContactVM selOut in _selectedOutContacts)
                    {
                        var outCont = AllOutContacts.FirstOrDefault(c => c.Index == selOut.Index) ?? selOut;
                        OutContact newOutCont = outCont.GetMdl;
                        newOutCont.IsEnabled = selOut.IsEnabled;
                        newOutCont.InitState = selOut.InitState;
                        _mdl.AllOutContacts.Add(newOutCont);
                    }
                    // Returns the same _mdl instance; its lists are refilled in place rather than
                    // replaced.
                    return _mdl;
                }
                catch (Exception e)
                {
                    // After logging, Mdl is returned, and its lists may hold only the items that
                    // were added before the exception.
                    Logging.LogWriteException(e);
                }
                return Mdl;
            }
        }

        /// <summary>
        /// Базовая модель
        /// </summary>
        private OutContactCondition DefaultMdl
        {
            get
            {
                // Each read returns a new model with one input and one output contact, both built
                // with the arguments shown; the constructor uses it before any real model is
                // loaded.
                return new OutContactCondition(0, 2, true)
                {
                    AllInContacts = {new InContact(0, 0, true)},
                    AllOutContacts = {new OutContact(0, 0, true)}
                };
            }
        }

        /// <summary>
        /// Включено ли?
        /// </summary>
        public bool IsEnabled
        {
            // Reads and writes go straight to the model. The setter raises IsEnabledHandler before
            // the property change notification, so event handlers already see the new value.
            get { return _mdl.IsEnabled; }
            set
            {
                if (IsEnabled != value)
                {
                    _mdl.IsEnabled = value;
                    OnIsEnabledHandler(null);
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// Количество выбранных входих контактов
        /// </summary>
        public int SelectedInContacsCount
        {
            // Counts the enabled items in the full list, which is the list the user toggles, not
            // in the selected list.
            get { return AllInContacts.Where(cont => cont.IsEnabled).Count(); }
        }
        /// <summary>
        /// Количество выбранных выходных контактов
        /// </summary>
        public int SelectedOutContacsCount
        {
            get { return AllOutContacts.Where(cont => cont.IsEnabled).Count(); }
        }
        /// <summary>
        /// Разрешить когда входной контакт выбран и выбран выходной
        /// </summary>
        public bool IsEnabledOk
        {
            // Types 0 and 1 need only one enabled output. Higher types also need an enabled input.
            // For example, Type 2 with no enabled inputs and one enabled output gives false.
            get { return (_mdl.Type < 2 || SelectedInContacsCount > 0) && SelectedOutContacsCount > 0; }
        }

        /// <summary>
        /// Тип выполнения
        /// </summary>
        public int Type
        {
            get { return _mdl.Type; }
            set
            {
                // The SelectedInContacts getter and the input summary depend on Type, so they are
                // re-announced here. Crossing the value 2 swaps the view between the "---"
                // placeholder and the real list.
                if (Type != value)
                {
                    _mdl.Type = value;
                    RaisePropertyChanged("IsEnabledOk");
                    RaisePropertyChanged("SelectedInContacts");
                    RaisePropertyChanged("SelectedInContactsString");
                    IsNeedShowNotice = _mdl.Retom.WorkingRetoms.Count > 1 && Type > 1;
                    OnTypeChangedEventHandler(this);
                    RaisePropertyChanged("Type");
                }
            }
        }
        /// <summary>
        /// Задержка
        /// </summary>
        public double Delay
        {
            // A plain pass-through to the model, with no range check.
            get { return _mdl.Delay; }
            set
            {
                if (Delay != value)
                {
                    _mdl.Delay = value;
                    RaisePropertyChanged("Delay");
                }
            }
        }

        /// <summary>
        /// Список неповторяющихся входых сигналов
        /// </summary>
        private List<InContact> UnionOfInContacts
        {
            get
            {
                  // Union keeps the model's contacts first and adds only the Retom defaults that
                  // the comparer does not match. On a match, the model's entry wins. The result is
                  // then sorted with CompareByIndex.
                  var result = _mdl.AllInContacts.Union(DefaultInContactsOfRetom(_mdl.Retom)
                      , new IndexComparer<InContact>()).ToList();
                result.Sort(CompareByIndex);
                return result;
            }
        }

        /// <summary>
        ///Список неповторяющихся выходных сигналов
        /// </summary>
        private List<OutContact> UnionOfOutContacts
        {
            get
            {
                var result = _mdl.AllOutContacts.Union(DefaultOutContactsOfRetom(_mdl.Retom)
                    , new IndexComparer<OutContact>()).ToList();
                result.Sort(CompareByIndex);
                return result;
            }
        }

        /// <summary>
        /// The toggleable full list. ResetInContacts, GetMdl and SelectedInContacsCount all read
        /// it.
        /// </summary>
        private ObservableCollection<InContactVM> _allInContacts;
        /// <summary>
        /// Все входые контакты
        /// </summary>
        public ObservableCollection<InContactVM> AllInContacts
        {
            get { return _allInContacts; }
            set
            {
                if (_allInContacts != value)
                {
                    _allInContacts = value;
                    RaisePropertyChanged("AllInContacts");
                }
            }
        }

        private ObservableCollection<InContactVM> _selectedInContacts;
        /// <summary>
        /// Выбранные входные контакты
        /// </summary>
        public ObservableCollection<InContactVM> SelectedInContacts
        {
            get
            {
                // Below type 2 the placeholder list is returned. _selectedInContacts is kept, so
                // it comes back when Type rises again.
                if (_mdl.Type < 2)
                {
                    return emptyInContacts;
                }
                return _selectedInContacts;
            }
            set
            {
                if (_selectedInContacts != value)
                {
                    _selectedInContacts = value;
                    RaisePropertyChanged("SelectedInContacts");
                }
            }
        }
        /// <summary>
        /// Описание выбранных контактов входных контактов
        /// </summary>
        public string SelectedInContactsString
        {
            get
            {
                try
                {
                    // "---" is returned for types below 2, and also when the Retom has no virtual
                    // inputs.
                    if (_mdl.Type < 2)
                        return "---";
                    if (_mdl.Retom == null || _mdl.Retom.VirtualDigitalInputs == null || _mdl.Retom.VirtualDigitalInputs.Count < 1)
                        return "---";
                    string result = string.Empty;
                    // The names of the enabled selected inputs are joined with ";", and Index is
                    // used as a position in VirtualDigitalInputs. For example, with enabled
                    // indices 0 and 5 and three inputs, only the name of input 0 appears, because
                    // 5 is out of range.
                    var cont = SelectedInContacts.Where(ct => ct.IsEnabled).ToList();
                    int len = _mdl.Retom.VirtualDigitalInputs.Count;
                    for (int i = 0; i < cont.Count; ++i)
                    {
                        if (cont[i].Index < len)
                        {
                            if (!string.IsNullOrEmpty(result))
                            {
                                result += ";";
                            }
                            result += _mdl.Retom.VirtualDigitalInputs[cont[i].Index].Name;
                        }
                    }
                    
                    return result;
                }
                catch (Exception e)
                {
                    Logging.LogWriteException(e);
                }
                // "--" is returned only after a logged exception, which sets it apart from the
                // "---" placeholder.
                return "--";
            }
        }

        /// <summary>
        /// Описание выбранных выходных контактов
        /// </summary>
        public string SelectedOutContactsString
        {
            get
            {
                string result = string.Empty;
                // Unlike the input summary, this returns an empty string when there are no virtual
                // outputs, and it has no exception handling.
                if (_mdl.Retom == null || _mdl.Retom.VirtualDigitalOutputs == null || _mdl.Retom.VirtualDigitalOutputs.Count < 1)
                    return result;

                // The same join as the input summary: enabled selected outputs whose Index is
                // below the output count, separated by ";".
                var cont = SelectedOutContacts.Where(ct => ct.IsEnabled).ToList();
                int len = _mdl.Retom.VirtualDigitalOutputs.Count;
                for (int i = 0; i < cont.Count; ++i)
                {
                    if (cont[i].Index < len)
                    {
                        if (!string.IsNullOrEmpty(result))
                        {
                            result += ";";
                        }
                        result += _mdl.Retom.VirtualDigitalOutputs[cont[i].Index].Name;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The toggleable full list of outputs, read by ResetOutContacts, GetMdl and
        /// SelectedOutContacsCount.
        /// </summary>
        private ObservableCollection<OutContactVM> _allOutContacts;
        /// <summary>
        /// Все выходные контакты
        /// </summary>
        public ObservableCollection<OutContactVM> AllOutContacts
        {
            get { return _allOutContacts; }
            set
            {
                if (_allOutContacts != value)
                {
                    _allOutContacts = value;
                    RaisePropertyChanged("AllOutContacts");
                }
            }
        }

        /// <summary>
        /// The outputs stored in the model. The OK command replaces this list, and GetMdl reads it.
        /// </summary>
        private ObservableCollection<OutContactVM> _selectedOutContacts;
        /// <summary>
        /// Выбранные выходные контакты
        /// </summary>
        public ObservableCollection<OutContactVM> SelectedOutContacts
        {
            get { return _selectedOutContacts; }
            set
            {
                if (_selectedOutContacts != value)
                {
                    _selectedOutContacts = value;
                    RaisePropertyChanged("SelectedOutContacts");
                }
            }
        }

        /// <summary>
        /// Загрузка входных сигналов из модели ретома
        /// </summary>
        /// <param name="retom">Модель ретома с которым соотносится данное условие</param>
        public void LoadInContactsFromRetom(Info retom)
        {
            // The first call creates the list. Later calls clear and refill the same collection
            // instance, so bound views are updated through collection notifications, since no
            // AllInContacts property change is raised.
            if (_allInContacts == null)
            {
                _allInContacts = LoadInContactsFromModel(DefaultInContactsOfRetom(retom));
            }
            else
            {
                _allInContacts.Clear();
                foreach (var cont in DefaultInContactsOfRetom(retom))
                {
                    var vm = new InContactVM(cont);
                    vm.EnabledEventHandler += OnEnabledInContact;
                    _allInContacts.Add(vm);
                }
            }
        }

        /// <summary>
        /// Загрузка входных сигналов из модели
        /// </summary>
        /// <param name="contacts">Список моделей</param>
        /// <returns>Список вью моделей соответствующих входым сигналам</returns>
        private ObservableCollection<InContactVM> LoadInContactsFromModel(List<InContact> contacts)
        {
            //Map
            var result = new ObservableCollection<InContactVM>(contacts.Select(cnt => new InContactVM(cnt)));
            // Hooking each item makes a toggle refresh IsEnabledOk and the input summary.
            foreach (var invm in result)
            {
                invm.EnabledEventHandler += OnEnabledInContact;
            }
            return result;
        }

        /// <summary>
        /// Загрузка выходных сигналов из модели ретома
        /// </summary>
        /// <param name="retom">Модель ретома с которым соотносится данное условие</param>
        public void LoadOutContactsFromRetom(Info retom)
        {
            // Same pattern as LoadInContactsFromRetom: the first call creates the list, and later
            // calls refill the existing collection.
            if (_allOutContacts == null)
            {
                _allOutContacts = LoadOutContactsFromModel(DefaultOutContactsOfRetom(retom));
            }
            else
            {
                _allOutContacts.Clear();
                foreach (var cont in DefaultOutContactsOfRetom(retom))
                {
                    var vm = new OutContactVM(cont);
                    vm.EnabledEventHandler += OnEnabledOutContact;
                    _allOutContacts.Add(vm);
                }
            }
        }

        /// <summary>
        /// Загрузка выходных сигналов из модели
        /// </summary>
        /// <param name="contacts">Список моделей</param>
        /// <returns>Список вью моделей соответствующих выходным сигналам</returns>
        private ObservableCollection<OutContactVM> LoadOutContactsFromModel(List<OutContact> contacts)
        {
            //Map
            var result = new ObservableCollection<OutContactVM>(contacts.Select(cnt => new OutContactVM(cnt)));
            // Each output item is hooked to OnEnabledOutContact.
            foreach (var invm in result)
            {
                invm.EnabledEventHandler += OnEnabledOutContact;
            }
            return result;
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        /// <param name="mdl">Модель содержащая начальные значения условия</param>
        /// <param name="isBankCondition">Является ли условие банковским</param>
        public void LoadFromModel(OutContactCondition mdl, bool isBankCondition = true)
        {
            // _mdl is assigned first. Because of that, the Type assignment on the next line
            // compares the model's value with itself and raises nothing, so IsNeedShowNotice is
            // computed explicitly after it.
            _mdl = mdl;
            Type = _mdl.Type;
            IsNeedShowNotice = _mdl.Retom.WorkingRetoms.Count > 1 && Type > 1;
            IsBankCondition = isBankCondition;
            //Входы
            _allInContacts = LoadInContactsFromModel(UnionOfInContacts);
            RaisePropertyChanged("AllInContacts");
            _selectedInContacts = LoadInContactsFromModel(_mdl.AllInContacts);
            RaisePropertyChanged("SelectedInContacts");

            //Выходы
            _allOutContacts = LoadOutContactsFromModel(UnionOfOutContacts);
            RaisePropertyChanged("AllOutContacts");
            _selectedOutContacts = LoadOutContactsFromModel(_mdl.AllOutContacts);
            RaisePropertyChanged("SelectedOutContacts");
            RaisePropertyChanged("IsNeedShowNotice");
            // Recreates the OK command for the newly loaded model.
            AssotiateCommands(); 
        }
        /// <summary>
        /// Связывание комманд со вьюмоделью
        /// </summary>
        private void AssotiateCommands()
        {
            _oKCommand = new RelayCommand(OnOK);
        }

        /// <summary>
        /// Обработка команды перезаписи контактов выбранных по умолчанию
        /// </summary>
        /// <param name="param"></param>
        private void OnOK(object param)
        {
            // Writes the enabled full-list contacts into the model and rebuilds the selected
            // lists, then calls OnCloseWindow.
            ResetContacts();
            OnCloseWindow();
        }
       

        /// <summary>
        /// Обработка события изменения состояния входного контакта
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnEnabledInContact(object sender, EventArgs e)
        {
            // Toggling an input can change whether OK is allowed and what the input summary shows.
            RaisePropertyChanged("IsEnabledOk");
            RaisePropertyChanged("SelectedInContactsString");
        }

        /// <summary>
        /// Обработка события изменения состояния выходного контакта
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnEnabledOutContact(object sender, EventArgs e)
        {
            // Toggling an output can change whether OK is allowed and what the output summary
            // shows.
            RaisePropertyChanged("IsEnabledOk");
            RaisePropertyChanged("SelectedOutContactsString");
        }

        /// <summary>
        /// Событие изменения состояния условия Вкл/Выкл
        /// </summary>
        /// <param name="parameter">Не используется</param>
        public void OnIsEnabledHandler(object parameter)
        {
            // The parameter is ignored, and handlers receive null EventArgs.
            if (IsEnabledHandler != null)
            {
                IsEnabledHandler(this, null);
            }
        }

        /// <summary>
        /// Событие редактирования условия
        /// </summary>
        /// <param name="parameter">Не используется</param>
        public void OnEditCondition(object parameter)
        {
            // Raised by the "Редактировать" context menu item.
            if(EditEventHandler != null)
            {
                EditEventHandler(this, null);
            }
        }

        /// <summary>
        /// Событие добавления условия
        /// </summary>
        /// <param name="parameter">Не используется</param>
        public void OnAddCondition(object parameter)
        {
            // Raised by the "Добавить" context menu item.
            if (AddEventHandler != null)
            {
                AddEventHandler(this, null);
            }
        }

        /// <summary>
        /// Событие удаления условия
        /// </summary>
        /// <param name="parameter">Не используется</param>
        public void OnDelCondition(object parameter)
        {
            // Raised by the "Удалить" context menu item.
            if (DelEventHandler != null)
            {
                DelEventHandler(this, null);
            }
        }

        /// <summary>
        /// Событие изменение типа условия
        /// </summary>
        /// <param name="parameter"></param>
        public void OnTypeChangedEventHandler(object parameter)
        {
            // Called from the Type setter after the notice flag has been updated.
            if (TypeChangedEventHandler != null)
            {
                TypeChangedEventHandler(this, null);
            }
        }

        /// <summary>
        /// Сброс входных сигналов указанных для условия по умолчанию 
        /// в зависимости от выбранного ретома
        /// </summary>
        private void ResetInContacts()
        {
            // For example, if the full list holds indices 0 to 3 and only 1 and 3 are enabled, the
            // model ends with two contacts. Assigning through the setter then announces the new
            // selected list.
            _mdl.AllInContacts.Clear();
            foreach (var cont in AllInContacts.Where(cont=>cont.IsEnabled))
            {
                _mdl.AllInContacts.Add(new InContact(cont.GetMdl));
            }
            SelectedInContacts = LoadInContactsFromModel(_mdl.AllInContacts);
        }

        /// <summary>
        /// Сброс выходных сигналов указанных для условия по умолчанию 
        /// в зависимости от выбранного ретома
        /// </summary>
        private void ResetOutContacts()
        {
            // Mirrors ResetInContacts for outputs: only the enabled full-list outputs are written
            // to the model, and the selected list is rebuilt from it.
            _mdl.AllOutContacts.Clear();
            foreach (var cont in AllOutContacts.Where(cont => cont.IsEnabled))
            {
                _mdl.AllOutContacts.Add(new OutContact(cont.GetMdl));
            }
            SelectedOutContacts = LoadOutContactsFromModel(_mdl.AllOutContacts);
        }

        private void ResetContacts()
        {
          // The input and output lists are reset independently; neither step reads what the other
          // writes.
          ResetInContacts();
          ResetOutContacts();
        }
    }
}
