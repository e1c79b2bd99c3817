/*
 * View-model for one input contact. It holds an InContact and reads and writes every property
 * straight through to it. Index is zero-based and Num shows the same stored value one-based, so
 * both edit one field. Changes to IsEnabled and Type also raise EnabledEventHandler and
 * TypeEventHandler before the binding notification. GetMdl hands the held model back to owners.
 */
using System;
using Sequencer.Helpers;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    public class InContactVM : BaseVM
    {
        #region Поля
        public event EventHandler EnabledEventHandler;
        public event EventHandler TypeEventHandler;

        InContact _mdl;
        #endregion

        #region Конструкторы
        public InContactVM()
        {
            _mdl = new InContact();
        }

        public InContactVM(InContact cont)
        {
            // Builds a new InContact from the given one through its constructor. Later edits go to
            // this object, which owners read back through GetMdl.
            _mdl = new InContact(cont);
        }

        #endregion

        #region Свойства
        public InContact Mdl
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
        public InContact GetMdl
        {
            get { return _mdl; }
        }
        /// <summary>
        /// Включен
        /// </summary>
        public bool IsEnabled
        {
            get { return _mdl.IsEnabled; }
            set
            {
                if (IsEnabled != value)
                {
                    // Subscribers to EnabledEventHandler run after the model is updated and before
                    // bindings hear of the change.
                    _mdl.IsEnabled = value;
                    OnEnabledEventHandler(this);
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// С 0
        /// </summary>
        public int Index
        {
            get
            {
                return _mdl.Index;
            }
            set
            {
                if (Index != value)
                {
                    // Index and Num share _mdl.Index, and each setter announces only its own
                    // property name.
                    _mdl.Index = value;
                    RaisePropertyChanged("Index");
                }
            }
        }
        /// <summary>
        /// С 1
        /// </summary>
        public int Num
        {
            get
            {
                // Num is Index plus one: a stored Index of 0 shows as Num 1, and setting Num to 3
                // stores Index 2.
                return (_mdl.Index + 1);
            }
            set
            {
                if (Num != value)
                {
                    _mdl.Index = value - 1;
                    RaisePropertyChanged("Num");
                }
            }
        }
        public string Name
        {
            get
            {
                return _mdl.Name;
            }
            set
            {
                if (Name != value)
                {
                    _mdl.Name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// 0 - 1
        /// </summary>
        public int Type
        {
            get
            {
                return _mdl.Type;
            }
            set
            {
                if (Type != value)
                {
                    _mdl.Type = value;
                    // Subscribers to TypeEventHandler run after the model is updated and before
                    // bindings hear of the change.
                    OnTypeEventHandler(this);
                    RaisePropertyChanged("Type");
                }
            }
        }
        #endregion

        #region Обработчики событий
            #region Обработчики изменения состояния канала
        public void OnEnabledEventHandler(object parameter)
        {
            var handler = EnabledEventHandler;
            // Sender is always this instance and args are null. The parameter is ignored.
            if (handler != null) EnabledEventHandler(this, null);
        }

        public void OnTypeEventHandler(object parameter)
        {
            var handler = TypeEventHandler;
            if (handler != null) TypeEventHandler(this, null);
        }

            #endregion
        #endregion

        #region Методы
        public override string ToString()
        {
            // A contact at index 2 that is enabled with type 1 gives Indx=2,Enabled=True,Type=1.
            var msg = String.Format("Indx={0},Enabled={1},Type={2}", Index, IsEnabled, Type);

            return msg;
        }
        #endregion
    }
}
