/*
 * Wraps one OutContact model for binding: the properties read and write the wrapped model, and
 * changing IsEnabled also notifies listeners through EnabledEventHandler.
 */
using System;
using Sequencer.Model;

namespace Sequencer.ViewModel
{
	/// <summary>
	/// Контакт
	/// </summary>
	public class OutContactVM : BaseVM
	{
		OutContact _mdl;
		public OutContactVM()
		{
            _mdl = new OutContact();
		}
		public OutContactVM(OutContact cont)
		{
			// The copying constructors build a new OutContact from the source, so this view model
			// never holds the given instance; the parameterless one starts from a new default
			// contact.
			_mdl = new OutContact(cont);
		}
		public OutContactVM(OutContactVM val)
		{
			_mdl = new OutContact(val.Mdl);
		}
		public OutContact Mdl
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
        public OutContact GetMdl
        {
            get
            {
                // Returns the wrapped instance itself, so changes made to it show up in this view
                // model.
                return _mdl;
            }
        }
        /// <summary>
        /// Состояние
        /// </summary>
        public bool IsEnabled
        {
            get { return _mdl.IsEnabled; }
            set
            {
                if (IsEnabled != value)
                {
                    _mdl.IsEnabled = value;
                    // EnabledEventHandler is raised before the PropertyChanged notice, with this
                    // contact as sender and null event arguments; the method's parameter is not
                    // passed on.
                    OnEnabledEventHandler(this);
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// Индекс контакта
        /// </summary>
		public int Index
		{
			get { return _mdl.Index; }
			set
			{
				if (Index != value)
				{
					_mdl.Index = value;
					RaisePropertyChanged("Index");
				}
			}
		}
        /// <summary>
        /// Название
        /// </summary>
        public string Name
        {
            get { return _mdl.Name; }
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
        /// Требуемое состояние при срабатывании условий
        /// </summary>
        public int InitState
        {
            get { return _mdl.InitState; }
            set
            {
                if (InitState != value)
                {
                    _mdl.InitState = value;
                    RaisePropertyChanged("InitState");
                }
            }
        }
        /// <summary>
        /// Обработчик выбора состояния контакта
        /// </summary>
        public event EventHandler EnabledEventHandler;
        public void OnEnabledEventHandler(object parameter)
        {
            EventHandler handler = EnabledEventHandler;
            if (handler != null)
                handler(this, null);
        }
	}
}
