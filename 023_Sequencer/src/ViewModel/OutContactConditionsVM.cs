/*
 * Holds the editable list of output-relay switching conditions for one model and runs the dialogs
 * that change it. LoadFromModel wraps each model condition in an OutContactConditionVM, subscribes
 * to that view model's events and takes a snapshot copy of the model. Add and edit open a modal
 * OutContactsConditionWnd on a separate condition view model, and OnCloseConditionWnd puts that
 * view model into the list. GetMdl writes the list back into the model and renumbers the indexes,
 * and OnExit compares the result with the snapshot. LoadFromModel must run first, because most
 * members read the model or the list it sets.
 */
using System;
using Sequencer.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Microsoft.Win32;
using RetBase.Log;
using Sequencer.Helpers;
using Sequencer.Model;
using Sequencer.View;
using Sequencer.ViewModel;
using System.Windows;
using QuaneDor.Info;


namespace Sequencer.ViewModel
{
    /// <summary>
    /// Модель представления условий включения выходных (битовых) реле
    /// </summary>
    public class OutContactConditionsVM : BaseVM
    {
        //Логический кусок программы использует дополнительные элементы
        bool boAddNewCondition;
        /// <summary>
        /// These two fields, with boAddNewCondition, carry the dialog in progress from
        /// OnAddCondition or OnEditCondition to OnCloseConditionWnd: the condition view model being
        /// edited and its window; the flag chooses between appending and replacing when the dialog
        /// closes.
        /// </summary>
        OutContactConditionVM _outContCondVM;
        OutContactsConditionWnd _outContCondWnd;
        
        //Схеме тестирования требуется сохранение изменённых данных
        //  (при условии их внесения в ProcessParameters через View)
        // Для этого содержит копию модели
        OutContactConditions modelSave;
                
        //Команды на:
        //  редактирование выбранного условия
        //  добавление нового условия
        //  удаление выбранного условия
        //  принятие сделанных изменений (OK)
        //  не делать обратно сделанных изменений (Cancel)
		#region command

	    RelayCommand _editCondition;
        /// <summary>
        /// Each command field is filled by AssotiateCommands at the end of LoadFromModel, so these
        /// properties read null before the first load.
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
	    
        RelayCommand _addCondition;
        public RelayCommand AddCondition
        {
            get { return _addCondition; }
            set
            {
                if(_addCondition != value)
                {
                    _addCondition = value;
                    RaisePropertyChanged("AddCondition");
                }
            }
        }
	    
        RelayCommand _delCondition;
        public RelayCommand DelCondition
        {
            get { return _delCondition; }
            set
            {
                if (_delCondition != value)
                {
                    _delCondition = value;
                    RaisePropertyChanged("DelCondition");
                }
            }
        }
	    
        RelayCommand _oKCommand;
        public RelayCommand OKCommand
        {
            get { return _oKCommand; }
            set
            {
                if(_oKCommand != value)
                {
                    _oKCommand = value;
                    RaisePropertyChanged("OKCommand");
                }
            }
        }

        RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get { return _cancelCommand; }
            set
            {
                if (_cancelCommand != value)
                {
                    _cancelCommand = value;
                    RaisePropertyChanged("CancelCommand");
                }
            }
        }
	    #endregion // command

	    /// <summary>
	    /// Конструктор
	    /// </summary>
	    /// <param name="isBankConditions">Битовая ли функция включения?</param>
		public OutContactConditionsVM(bool isBankConditions = true)
		{
            // Defaults to bank (bit) conditions; the flag is passed to every condition view model
            // loaded or created here and sets the Type a new condition starts with.
            _isBankConditions = isBankConditions;
		}
        //-----------------------------------------------------------------------------------------------------------
        bool _isBankConditions;
        /// <summary>
        /// Битовая ли функция включения?
        /// </summary>
        public bool IsBankConditions
        {
            get { return _isBankConditions; }
            set
            {
                if (_isBankConditions != value)
                {
                    _isBankConditions = value;
                    RaisePropertyChanged("IsBankConditions");
                }
            }
        }
        //-----------------------------------------------------------------------------------------------------------
        private bool IsChangeData
        {
            get
            {
                // Compares the load-time snapshot with the result of GetMdl using the type's !=
                // operator, so reading this also rebuilds the model's condition list from the view
                // models.
                return modelSave != GetMdl;
            }
        }
		OutContactConditions _mdl;
        /// <summary>
        /// Модель условий включения выходных (битовых) реле
        /// </summary>
		public OutContactConditions Mdl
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
        /// Возвращает Модель
        /// </summary>
        public OutContactConditions GetMdl
        {
            get
            {
                // Rebuilds the model's condition list from the view models in their current order
                // and renumbers Index from 0. Deleting the middle one of three conditions leaves
                // the other two with indexes 0 and 1. The getter changes _mdl and returns that
                // same object.
                OutContactCondition mdlSave;
                int index = 0;
                _mdl.Conditions.Clear();
                foreach (OutContactConditionVM cond in Conditions)
                {
                    mdlSave = cond.GetMdl;
                    mdlSave.Index = index++;
                    _mdl.Conditions.Add(mdlSave);
                }

                return Mdl;
            }
        }
        //---------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Развёрнуты ли условия включения
        /// </summary>
        public bool IsExpanded
        {
            // Reads and writes the model directly, so _mdl must be set by LoadFromModel before the
            // view binds to it.
            get { return _mdl.IsExpanded; }
            set
            {
                if (IsExpanded != value)
                {
                    _mdl.IsExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }
        /// <summary>
        /// Включена ли работа под условиями включения
        /// </summary>
        public bool IsEnabled
        {
            get { return _mdl.IsEnabled; }
            set
            {
                if (IsEnabled != value)
                {
                    _mdl.IsEnabled = value;
                    // IsEnabledConditions depends on IsEnabled, so the view is told to re-read it
                    // as well.
                    RaisePropertyChanged("IsEnabledConditions");
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// Включены ли какие-либо условия
        /// </summary>
        public bool IsEnabledConditions
        {
            get
            {
                // True only when conditions are switched on and at least one condition is itself
                // enabled; the count comes from a list rebuilt on this read.
                return IsEnabled && EnabledConditions.Count > 0;
            }
        }
		ObservableCollection<OutContactConditionVM> _conditions;
        /// <summary>
        /// Все условия включения (включенные и выключенные)
        /// </summary>
        public ObservableCollection<OutContactConditionVM> Conditions
		{
			get { return _conditions; }
			set
			{
                if (_conditions != value)
                {
                    _conditions = value;
                    RaisePropertyChanged("IsEnabledAddCondition");
                    RaisePropertyChanged("Conditions");
                }
			}
		}
        /// <summary>
        /// Только доступные для изменения условия
        /// </summary>
        public ObservableCollection<OutContactConditionVM> EnabledConditions
        {
            get
            {
                // Returns a new filtered collection on every read rather than a live view, so the
                // view sees changes only when EnabledConditions is raised, as OnIsEnabledChange,
                // OnDelCondition and OnCloseConditionWnd do.
                return new ObservableCollection<OutContactConditionVM>(
                    _conditions.Where(cnd => cnd.IsEnabled));
            }
        }
        /// <summary>
        /// Доступно ли добавление нового условия
        /// </summary>
        public bool IsEnabledAddCondition
        {
            get 
            {
                // Adding is allowed while the list is shorter than
                // Constants.cstOutContactsConditionsMaxNum; ConditionsCollectionChanged re-raises
                // this after each add, remove or replace.
                return _conditions.Count < Constants.cstOutContactsConditionsMaxNum;
            }
        }

        /// <summary>
        /// Выбрано ли хоть одно условие
        /// </summary>
        public bool IsSelectCondition
        {
            get
            {
                return _selectedCondition != null;
            }
        }
        /// <summary>
        /// Индекс выбранного условия
        /// </summary>
        int _selectedIndex;
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }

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
        /// Выбранное читателем условие
        /// </summary>
        OutContactConditionVM _selectedCondition;
        public OutContactConditionVM SelectedCondition
        {
            get { return _selectedCondition; }
            set
            {
                if (_selectedCondition != value)
                {
                    // A null value leaves the current selection in place but still raises
                    // SelectedCondition, so a list that cleared its selection is told to show the
                    // kept item again.
                    if(value != null)
                    {
                        if (_selectedCondition == value)
                            return;
                        _selectedCondition = value;
                        // Keeps _selectedIndex in step with the item; IndexOf gives -1 for an item
                        // that is not in the list.
                        _selectedIndex = _conditions.IndexOf(_selectedCondition);
                        RaisePropertyChanged("SelectedCondition");
                        RaisePropertyChanged("IsSelectCondition");
                    }
                    RaisePropertyChanged("SelectedCondition");
                }
            }
        }
        //---------------------------------------------------------------------------------------------------------
        private void ConditionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Attached in LoadFromModel to the collection it builds, so the add button state and
            // the enabled summary follow each change to that list.
            RaisePropertyChanged("IsEnabledAddCondition");
            RaisePropertyChanged("IsEnabledConditions");
        }
        /// <summary>
        /// Инициализация из модели
        /// </summary>
        /// <param name="mdl">Модель</param>
        public void LoadFromModel(OutContactConditions mdl)
		{
			// Stores the given model object itself, so edits made through this view model go
			// straight into the caller's model.
			_mdl = mdl;
            
			List<OutContactConditionVM> conditions = new List<OutContactConditionVM>();
            OutContactConditionVM condVM;
			foreach (OutContactCondition cond in _mdl.Conditions)
			{
                condVM = new OutContactConditionVM();
                if (condVM != null)
                {
                    // Each condition receives the parent model's Retom before its view model
                    // loads, so all conditions draw their contacts from the same device
                    // information.
                    cond.Retom = mdl.Retom;
                    condVM.LoadFromModel(cond, IsBankConditions);

                    // These subscriptions let each row reach the list. Enable changes refresh the
                    // summaries, edit, add and delete go to this class's handlers, and a type
                    // change redraws the list.
                    condVM.IsEnabledHandler += OnIsEnabledChange;
                    condVM.EditEventHandler += OnEditCondition;
                    condVM.AddEventHandler += OnAddCondition;
                    condVM.DelEventHandler += OnDelCondition;
                    condVM.TypeChangedEventHandler += OnTypeChanged;
                    
                    conditions.Add(condVM);                    
                }
			}
            // A fresh collection replaces any earlier one, so a reload drops the old view models;
            // the change handler is attached to this new collection.
            _conditions = new ObservableCollection<OutContactConditionVM>(conditions);
            _conditions.CollectionChanged += ConditionsCollectionChanged;
            
			RaisePropertyChanged("Conditions");
            // With a non-empty list the first condition is selected through the setter, which also
            // sets _selectedIndex to 0 and notifies the view; an empty list leaves the selection
            // fields as they were.
            if (_conditions.Count > 0)
                SelectedCondition = _conditions[0];

            // сохранения
            modelSave = new OutContactConditions(mdl);
            
            //Привязка команд
            AssotiateCommands();
		}
        /// <summary>
        /// Привязка команд
        /// </summary>
        void AssotiateCommands()
        {
            // The commands are written to the backing fields, so no PropertyChanged is raised for
            // them; the handlers are the object-parameter overloads below.
            _editCondition = new RelayCommand(OnEditCondition);
            _addCondition = new RelayCommand(OnAddCondition);
            _delCondition = new RelayCommand(OnDelCondition);
            _oKCommand = new RelayCommand(OnOK);
            _cancelCommand = new RelayCommand(OnCancel);
		}
        //------------------------------------------------------------------------------------------------------------------
        public void ResetBinaryInputNamesFromRetom(VirtualDigitalInputInfo vCh)
        {
            try
            {
                if (_conditions == null || _conditions.Count < 1)
                    return;

                foreach (OutContactConditionVM cond in _conditions)
                {
                    if (cond.SelectedInContacsCount >= 1)
                    {
                        // The renamed input is found by position: a contact matches when its Index
                        // equals vCh's position in the Retom's VirtualDigitalInputs list, and only
                        // the first match in each condition is renamed. SelectedInContactsString
                        // is then raised so the condition's summary text shows the new name.
                        foreach (InContactVM inCh in cond.SelectedInContacts)
                            if (inCh.Index == _mdl.Retom.VirtualDigitalInputs.IndexOf(vCh))
                            {
                                inCh.Name = vCh.Name;
                                break;
                            }
                        cond.RaisePropertyChanged("SelectedInContactsString");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged here rather than passed to the caller.
                Logging.LogWriteException(ex);
            }
        }
        // -------------
        public void ResetBinaryOutputNamesFromRetom(VirtualDigitalOutputInfo vCh)
        {
            try
            {
                if (_conditions == null || _conditions.Count < 1)
                    return;

                foreach (OutContactConditionVM cond in _conditions)
                {
                    // Matches output contacts the same way, by vCh's position in
                    // VirtualDigitalOutputs, then refreshes SelectedOutContactsString.
                    foreach (OutContactVM outCh in cond.SelectedOutContacts)
                        if (outCh.Index == _mdl.Retom.VirtualDigitalOutputs.IndexOf(vCh))
                        {
                            outCh.Name = vCh.Name;
                            break;
                        }
                    cond.RaisePropertyChanged("SelectedOutContactsString");
                }
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }
        //-----------------------------------------------------------------------------------------------------------
        void OnEditCondition(object param)
        {
            // False makes OnCloseConditionWnd replace the item at _selectedIndex instead of
            // appending. A new view model is loaded from the selected condition's model and shown
            // modally, so SelectedCondition must be non-null here. The list item is swapped only
            // when the dialog raises its close event.
            boAddNewCondition = false;
            _outContCondVM = new OutContactConditionVM();
            if(_outContCondVM != null)
            {
                _outContCondVM.LoadFromModel(SelectedCondition.GetMdl, IsBankConditions);

                _outContCondVM.IsEnabledHandler += OnIsEnabledChange;
                _outContCondVM.EditEventHandler += OnEditCondition;
                _outContCondVM.AddEventHandler += OnAddCondition;
                _outContCondVM.DelEventHandler += OnDelCondition;
                _outContCondVM.CloseWindowEventHandler += OnCloseConditionWnd;
                
                _outContCondWnd = new OutContactsConditionWnd { DataContext = _outContCondVM };
            }
            
            // param becomes the owner only when it is a Window; ShowDialog blocks until the dialog
            // closes.
            if (param != null) _outContCondWnd.Owner = param as Window;
            _outContCondWnd.ShowDialog();
        }
        //-----------------------------------------------------------------------------------------------------------
        void OnAddCondition(object param)
        {
            try
            {
                // The window's DataContext must be a SeqVM or a RampingVM, because the device
                // information (Info) for the new condition's contact lists comes from its model.
                // Otherwise the method returns without opening anything.
                Window wnd = param as Window;
                if (wnd == null || wnd.DataContext == null)
                    return;

                SeqVM _seqVM = wnd.DataContext as SeqVM;
                RampingVM _rampVM = wnd.DataContext as RampingVM;
                if (_seqVM == null && _rampVM == null)
                    return;

                Info m = (_seqVM != null) ? _seqVM.Mdl.Retom : _rampVM.Mdl.Retom;
                if (m == null)
                    return;

                // True makes OnCloseConditionWnd append the dialog's view model to the list.
                boAddNewCondition = true;
                _outContCondVM = new OutContactConditionVM();
                _outContCondVM.LoadInContactsFromRetom(m);
                _outContCondVM.LoadOutContactsFromRetom(m);
                _outContCondVM.IsBankCondition = IsBankConditions;
                // A new condition starts as Type 1 for bank conditions and 0 otherwise; the notice
                // flag needs more than one working Retom and a Type above 1.
                _outContCondVM.Type = IsBankConditions ? 1 : 0;
                _outContCondVM.IsNeedShowNotice = m.WorkingRetoms.Count > 1 && _outContCondVM.Type > 1;

                _outContCondVM.IsEnabledHandler += OnIsEnabledChange;
                _outContCondVM.EditEventHandler += OnEditCondition;
                _outContCondVM.AddEventHandler += OnAddCondition;
                _outContCondVM.DelEventHandler += OnDelCondition;
                _outContCondVM.CloseWindowEventHandler += OnCloseConditionWnd;

                _outContCondWnd = new OutContactsConditionWnd { DataContext = _outContCondVM };

                if (param != null) _outContCondWnd.Owner = param as Window;
                _outContCondWnd.ShowDialog();
            }
            catch (Exception ex)
            {
                // Errors while preparing or showing the dialog are logged rather than passed on.
                Logging.LogWriteException(ex);
            }
		}
        //-----------------------------------------------------------------------------------------------------------
        void OnDelCondition(object param)
        {
            // Removes the selected item and selects the item that took its place, or the new last
            // item when the last one was removed. With three items, deleting index 0 selects the
            // former second item, now at index 0. Deleting index 2 selects index 1. Deleting the
            // only item gives -1 and a null selection.
            int i = SelectedIndex;
            _conditions.Remove(_selectedCondition);
            _selectedIndex = (i < _conditions.Count) ? i : i - 1;
            if (_selectedIndex != -1)
                _selectedCondition = _conditions[_selectedIndex];
            else _selectedCondition = null;

            // The fields were set directly, so each dependent property is raised here; the removal
            // itself has already triggered ConditionsCollectionChanged.
            RaisePropertyChanged("Conditions");
            RaisePropertyChanged("EnabledConditions");
            RaisePropertyChanged("SelectedCondition");
            RaisePropertyChanged("IsSelectCondition");
        }
        //-----------------------------------------------------------------------------------------------------------
        void OnTypeChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("Conditions");
        }
        //-----------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Изменение состояния условий
        /// </summary>
        public void OnIsEnabledChange(object sender, EventArgs e)
        {
            // Raised by a condition when its IsEnabled changes; both summaries are computed from
            // each item's IsEnabled.
            RaisePropertyChanged("IsEnabledConditions");
            RaisePropertyChanged("EnabledConditions");
        }
        //-----------------------------------------------------------------------------------------------------------
        public void OnEditCondition(object sender, EventArgs e)
        {
            // The sender becomes the selection, and _selectedIndex follows it when the sender is
            // in the list, so replacing on close targets that item.
            _selectedCondition = (OutContactConditionVM) sender;
            int senderIndex = _conditions.IndexOf(_selectedCondition);
            if (senderIndex >= 0)
                _selectedIndex = senderIndex;
            OnEditCondition(null);
        }
        //-----------------------------------------------------------------------------------------------------------
        public void OnAddCondition(object sender, EventArgs e)
        {
            try
            {
                // Forwards to the command handler with no window parameter and logs any exception.
                OnAddCondition(null);
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
		}
        //-----------------------------------------------------------------------------------------------------------
        public void OnDelCondition(object sender, EventArgs e)
        {
            // A sender found in the list becomes the selection, so that row is deleted; any other
            // sender leaves the current selection to be deleted.
            OutContactConditionVM senderCond = sender as OutContactConditionVM;
            int senderIndex = (senderCond != null) ? _conditions.IndexOf(senderCond) : -1;
            if (senderIndex >= 0)
            {
                _selectedCondition = senderCond;
                _selectedIndex = senderIndex;
            }
            OnDelCondition(null);
        }
        //-----------------------------------------------------------------------------------------------------------
        void OnOK(object param)
        {
            // The snapshot becomes the current model before OnExit compares the two.
            modelSave = GetMdl;
            OnExit(null);
        }
        //-----------------------------------------------------------------------------------------------------------
        void OnCancel(object param)
        {
            OnExit(null);
        }
        //-----------------------------------------------------------------------------------------------------------
        public void OnExit(object param)
        {
            // Cancel keeps the window open when called from a closing event. No restores the
            // snapshot's IsEnabled and conditions into the live model and reloads, which rebuilds
            // the view models, the snapshot and the commands. Yes keeps the edits.
            if (IsChangeData)
            {
                MessageBoxResult result = MessageBox.Show((Window)Parent, "Сохранить изменения в архив?", "",
                                                          MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.Cancel)
                {
                    if (param is CancelEventArgs)
                        (param as CancelEventArgs).Cancel = true; // Cancel window closing
                    return;
                }

                if (result == MessageBoxResult.No)
                {
                    _mdl.IsEnabled = modelSave.IsEnabled;
                    _mdl.Conditions.Clear();
                    foreach (OutContactCondition cond in modelSave.Conditions)
                        _mdl.Conditions.Add(cond);
                    LoadFromModel(_mdl);
                }
            }

            // A null param means the call came from OK or Cancel, so the window is closed here;
            // with CancelEventArgs the window is already closing.
            if (param == null)
                OnCloseWindow();
        }
        //-----------------------------------------------------------------------------------------------------------
        public void OnCloseConditionWnd(object sender, EventArgs e)
        {
            try
            {
                // Closing the dialog ends the ShowDialog call in OnAddCondition or
                // OnEditCondition.
                if (_outContCondWnd != null) 
                    _outContCondWnd.Close();

                if (_outContCondWnd == null)
                    return;

                // The dialog's view model becomes the list item. For an add it is appended and
                // selected as the last item, and for an edit it replaces the row at
                // _selectedIndex, so an edit relies on that index still pointing at the row that
                // was opened.
                _selectedCondition = _outContCondVM;
                if (boAddNewCondition)
                {
                    _conditions.Add(_selectedCondition);
                    _selectedIndex = _conditions.Count - 1;
                }
                else
                    _conditions[_selectedIndex] = _selectedCondition;

                RaisePropertyChanged("Conditions");
                RaisePropertyChanged("EnabledConditions");
                RaisePropertyChanged("SelectedCondition");
                RaisePropertyChanged("IsSelectCondition");
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
            }
        }
    }
    //---------------------------------------------------------------------------------------------------------------
}
