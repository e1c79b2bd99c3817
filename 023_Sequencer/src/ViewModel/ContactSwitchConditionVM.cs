/*
 * Holds one contact-based bank switch condition for editing. It wraps a ContactSwitchCondition
 * model in two observable lists of InContactVM: AllInContacts holds the contacts offered for
 * choice, and SelectedInContacts holds those the condition uses. Every item built by
 * LoadContactsFromModel or LoadContactsFromRetom is subscribed to OnEnabledContact, so toggling a
 * contact refreshes IsEnabledOk. OnOKCommand copies the enabled contacts into the model and
 * rebuilds the selected list before closing the window and raising Changed. GetMdl writes the
 * selected contacts back into the model, relying on each item's position in AllInContacts matching
 * its Index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sequencer.Helpers;
using Sequencer.Model;
using QuaneDor.Info;
using RetBase.Log;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// Условие переключения банков по контактам
    /// </summary>
    public partial class ContactSwitchConditionVM : BaseSwitchConditionVM
    {
        private RelayCommand _oKCommand;

        private bool _isNeedShowNotice;

        private bool _isSelectedAllContacts;
        private ObservableCollection<InContactVM> _allInContacts;
        private ObservableCollection<InContactVM> _selectedInContacts;

        #region Properties

        /// <summary>
        /// Команда OK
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

        #endregion Properties

        #region CTors Methods
        /// <summary>
        /// Конструктор по умолчанию (для вновь создаваемого условия)
        /// </summary>
        public ContactSwitchConditionVM()
        {
            // _mdl is assigned first because Mdl, read on the following lines, casts that field.
            _mdl = DefaultMdl;
            _isSelectedAllContacts = false;
            _allInContacts = LoadContactsFromModel(DefaultInContacts);
            _selectedInContacts = LoadContactsFromModel(Mdl.SelectedInContacts);
            AssotiateCommands();
        }
        /// <summary>
        /// Конструктор из модели
        /// </summary>
        /// <param name="mdl"></param>
        public ContactSwitchConditionVM(ContactSwitchCondition mdl)
        {
            _mdl = mdl;
            // Builds the offered list from the model's own contacts merged with those Mdl.Retom
            // provides, so contacts already in the condition stay listed.
            _allInContacts = LoadContactsFromModel(UnionOfContacts);
            _selectedInContacts = LoadContactsFromModel(Mdl.SelectedInContacts);
            AssotiateCommands();
        }

        #endregion CTors Methods

        #region Properties
        public ContactSwitchCondition Mdl
        {
            // Returns null when _mdl holds a condition of another type, since the cast is done
            // with as.
            get { return _mdl as ContactSwitchCondition; }
            set
            {
                if (Mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }
        public ContactSwitchCondition GetMdl
        {
            get
            {
                // Rebuilds Mdl.AllInContacts on every read and returns the same model instance,
                // not a copy. A selected contact whose Index is outside AllInContacts is skipped.
                // For any other, the entry at position Index supplies the model object, and the
                // selected item's IsEnabled and Type overwrite its flags. Example: with 4 offered
                // contacts, Index 2 takes AllInContacts[2].GetMdl and Index 4 is dropped.
                Mdl.AllInContacts.Clear();
                if(SelectedInContacts!=null)
                foreach (var contact in SelectedInContacts)
                {
                    if (contact.Index < 0 || contact.Index >= AllInContacts.Count)
                        continue;
                    var mdl = AllInContacts[contact.Index].GetMdl;
                    mdl.IsEnabled = contact.IsEnabled;
                    mdl.Type = contact.Type;
                    Mdl.AllInContacts.Add(mdl);
                }

                return Mdl;
            }
        }
        /// <summary>
        /// Cвойства по умолчанию, используемые для создания условия для новой установки
        /// </summary>
        private ContactSwitchCondition DefaultMdl
        {
            get
            {
                // The constructor arguments and the contact flags are fixed defaults.
                ContactSwitchCondition mdl = new ContactSwitchCondition(true, 0, 1, 1);

                for (int i = 0; i < 4; i++)
                {
                    // Creates contacts 0 to 3. The second argument is i%2, giving 0,1,0,1, and the
                    // third argument is true only for the odd contacts 1 and 3.
                    mdl.AllInContacts.Add(new InContact(i, (i%2), (i%2 != 0)));
                }
                return mdl;
            }
        }

        /// <summary>
        /// Отображать уведомление об ошибке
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

        public bool IsEnabled
        {
            get { return _mdl.IsEnabled; }
            set
            {
                if (IsEnabled != value)
                {
                    _mdl.IsEnabled = value;
                    // The model is changed before IsEnabledHandler fires, so subscribers such as
                    // SwitchConditionsVM.OnIsEnabledChange read the new state when they refresh
                    // EnabledConditions.
                    OnIsEnabledHandler(null);
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Количество выбранных из условий входных контактов
        /// </summary>
        public int SelectedInContactsCount
        {
            // Counts enabled items in AllInContacts rather than in SelectedInContacts. IsEnabledOk
            // below stays false until at least one is enabled.
            get { return AllInContacts.Where(cont => cont.IsEnabled).Count(); }
        }

        public bool IsEnabledOk
        {
            get { return (SelectedInContactsCount > 0); }
        }

        /// <summary>
        /// Выбранный тип маски (замыкание ли размыкание контактов)
        /// </summary>
        public int ContactsMaskType
        {
            // Presents the model's Type as a zero-based value. Type 1 shows as 0 and Type 2 as 1,
            // and the setter adds 1 back before assigning Type.
            get { return (_mdl.Type - 1); }
            set
            {
                if (ContactsMaskType != value)
                {
                    // Восстановить индексацию и по ней вычислить Type сигнала
                    Type = value + 1;
                    RaisePropertyChanged("ContactsMaskType");
                }
            }
        }

        /// <summary>
        ///  Объединение контактов, выбранных из условий, и контактов, доступных из возможностей ретома (для отображения в окне условий)
        /// </summary>
        private List<InContact> UnionOfContacts
        {
            get
            {
                // Union yields the model's contacts first, so where IndexComparer treats two
                // contacts as equal the model's one is kept. Sorting by index then makes positions
                // match Index, which GetMdl depends on.
                var ls = Mdl.AllInContacts.Union(DefaultInContactsOfRetom(Mdl.Retom), new IndexComparer<InContact>()).ToList();
                ls.Sort(CompareByIndex);

                return ls;
            }
        }
        
        public bool IsSelectedAllContacts
        {
            get { return _isSelectedAllContacts;}
        }

        /// <summary>
        /// все контакты, доступные для выбора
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

        /// <summary>
        /// Выбранные контакты для условия
        /// </summary>
        public ObservableCollection<InContactVM> SelectedInContacts
        {
            get { return _selectedInContacts; }
            set
            {
                if (_selectedInContacts != value)
                {
                    _selectedInContacts = value;
                    RaisePropertyChanged("SelectedInContacts");
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///  Связать команды с обработчиками
        /// </summary>
        private void AssotiateCommands()
        {
            _oKCommand = new RelayCommand(OnOKCommand);
        }

        /// <summary>
        ///  Загрузить контакты, доступные из возможностей ретома
        /// </summary>
        public void LoadContactsFromRetom(Info retom)
        {
            // When the list already exists it is cleared and refilled in place rather than
            // replaced, so views bound to it see the change without a new collection. The first
            // branch assigns the field without raising PropertyChanged.
            if (_allInContacts == null)
            {
                _allInContacts = LoadContactsFromModel(DefaultInContactsOfRetom(retom));
                return;
            }
            _allInContacts.Clear();
            foreach (InContact cont in DefaultInContactsOfRetom(retom))
            {
                InContactVM vm = new InContactVM(cont);
                vm.EnabledEventHandler += OnEnabledContact;
                _allInContacts.Add(vm);
            }
        }

        private ObservableCollection<InContactVM> LoadContactsFromModel(List<InContact> contacts)
        {
            ObservableCollection<InContactVM> collection = new ObservableCollection<InContactVM>();
            foreach (InContact cont in contacts)
            {
                InContactVM vm = new InContactVM(cont);
                vm.EnabledEventHandler += OnEnabledContact;
                collection.Add(vm);
            }
            return collection;
        }

        private void ResetContacts()
        {
            // Each enabled offered contact is copied into the model as a new InContact. If none
            // are enabled, the model ends with no contacts.
            Mdl.AllInContacts.Clear();
            foreach (var cont  in AllInContacts.Where (cont => cont.IsEnabled))
            {
                Mdl.AllInContacts.Add(new InContact(cont.Mdl));
            }

            // Assigned through the setter so that bound views receive the new list.
            SelectedInContacts = LoadContactsFromModel(Mdl.AllInContacts);
        }

        public void ResetContactName(int index, string name)
        {
            try
            {
                bool boNeedRaised = false;
                // Renames every selected contact with the given index and passes the rename to the
                // model. SelectedInContactsString is raised only if a selected item matched.
                // Exceptions are logged and rethrown to the caller.
                foreach (InContactVM vc in SelectedInContacts.Where(ct => (ct.Index == index)))
                {
                    vc.Name = name;
                    boNeedRaised = true;
                }
                if (_mdl != null)
                    _mdl.ResetContactName(index, name);
                if (boNeedRaised)
                    RaisePropertyChanged("SelectedInContactsString");
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                throw;
            }
        }
        #endregion Methods
        #region Commands implementation
        public event EventHandler IsEnabledHandler;

        public void OnIsEnabledHandler(object parameter)
        {
            if (IsEnabledHandler != null)
                IsEnabledHandler(this, null);
        }

        /// <summary>
        /// Команда OK
        /// </summary>
        /// <param name="param"></param>
        private void OnOKCommand(object param)
        {
            // ResetContacts runs first so that the model and SelectedInContacts hold the chosen
            // contacts before the window closes and Changed is raised.
            ResetContacts();
            OnCloseWindow();
            OnChanged(this, null);
        }
        #endregion Commands implementation

        public void OnEnabledContact(object sender, EventArgs e)
        {
            // Raised by any offered contact whose enabled state changes. IsEnabledOk is recomputed
            // from SelectedInContactsCount.
            RaisePropertyChanged("IsEnabledOk");
            RaisePropertyChanged("SelectedInContactsString");
        }

    }
}
