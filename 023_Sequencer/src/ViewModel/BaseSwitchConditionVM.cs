/*
 * Abstract base view-model for switch conditions. It keeps the bank-name list and the bank-index
 * selection flag in its own fields. Type, IsEnabled, NextBankIndex, Delay and the contacts string
 * read and write straight through to the model in _mdl. Derived classes must assign _mdl in their
 * constructors before any of those properties is read. Changing IsEnabled also raises
 * IsEnabledHandler, and changing NextBankIndex also calls OnChanged, so listeners outside the
 * bindings learn of those two edits.
 */
using System;
using System.Collections.ObjectModel;
using Sequencer.Helpers;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    public abstract class BaseSwitchConditionVM : BaseVM
    {
        #region Поля
        public event EventHandler IsEnabledHandler;

        /// <summary>
        /// Model shared with derived classes. Each derived constructor sets it, and the
        /// pass-through properties below use it without a null check.
        /// </summary>
        protected BaseSwitchCondition _mdl;

        ObservableCollection<String> _bankNames;
        bool _isEnableBankIndexes;
        #endregion
        
        #region Свойства
        public ObservableCollection<String> BankNames
        {
            get { return _bankNames; }
            set
            {
                // Compares references, so assigning the same collection instance raises no
                // notification even if its contents changed.
                if (_bankNames != value)
                {
                    _bankNames = value;
                    RaisePropertyChanged("BankNames");
                }
            }
        }

        public bool IsEnabledSelectSwitchBankIndex
        {
            get { return _isEnableBankIndexes; }
            set
            {
                if (_isEnableBankIndexes != value)
                {
                    _isEnableBankIndexes = value;
                    RaisePropertyChanged("IsEnabledSelectSwitchBankIndex");
                }
            }
        }

        public int Type 
        { 
            get 
            {
                return _mdl.Type; 
            }
            set
            {
                // The comparison goes through the getter, so the model's current value decides
                // whether anything is written or announced.
                if (Type != value)
                {
                    _mdl.Type = value;
                    RaisePropertyChanged("Type");
                    RaisePropertyChanged("Type");
                }
            }
        }
        public bool IsEnabled 
        { 
            get 
            {
                return _mdl.IsEnabled; 
            }
            set
            {
                if (IsEnabled != value)
                {
                    _mdl.IsEnabled = value;
                    // Subscribers to IsEnabledHandler run before the binding notification, and the
                    // model already holds the new value when they do.
                    OnIsEnabledHandler(null);
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Выбранные входные контакты в строковом представлении
        /// </summary>
        public String SelectedInContactsString
        {
            get 
            {
                return _mdl.SelectedInContactsString;
            }
        }

        public int NextBankIndex
        {
            get
            {
                return _mdl.NextBankIndex;
            }
            set
            {
                if (NextBankIndex != value)
                {
                    _mdl.NextBankIndex = value;
                    // NextBankIndex is the only property here that also reports through OnChanged,
                    // so owners listening to Changed see bank-index edits but not Type or Delay
                    // edits.
                    OnChanged(this,null);
                    RaisePropertyChanged("NextBankIndex");
                }
            }
        }

        public double Delay
        {
            get
            {
                return _mdl.Delay;
            }
            set
            {
                if (Delay != value)
                {
                    _mdl.Delay = value;
                    RaisePropertyChanged("Delay");
                }
            }
        }
        #endregion

        #region Обработчики событий
        /// <summary>
        /// Raises IsEnabledHandler with this view-model as sender and null event args. The
        /// parameter is not used.
        /// </summary>
        public void OnIsEnabledHandler(object parameter)
        {
            var handler = IsEnabledHandler;
            if (handler != null) IsEnabledHandler(this, null);
        }
        #endregion

    }
}
