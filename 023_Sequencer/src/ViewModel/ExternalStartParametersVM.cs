/*
 * View-model for external start parameters. It copies IsEnabled and Delay from the model into its
 * own fields and wraps the model's start contact in an InContactVM. The IsEnabled and Delay
 * setters write both the field and the model. The contact view-model holds its own InContact built
 * from the model's, which GetMdl writes back into the model whenever it is read.
 */
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    public class ExternalStartParametersVM : BaseVM
    {
        #region Поля
        ExternalStartParameters _mdl;
        
        bool _isEnabled;
        InContactVM _startContact;
        double _delay;
        #endregion

        #region Конструкторы
        public ExternalStartParametersVM()
        {
            _mdl = new ExternalStartParameters();
            LoadFromModel(_mdl);
        }

        public ExternalStartParametersVM(ExternalStartParameters mdl)
        {
            _mdl = mdl;
            LoadFromModel(_mdl);
        }

        #endregion

        #region Свойства
        public ExternalStartParameters Mdl
        {
            get { return _mdl; }
            set
            {
                // LoadFromModel sets fields without notifying, so after a new model is loaded each
                // property is announced here.
                if (_mdl != value)
                {
                    _mdl = value;
                    LoadFromModel(_mdl);
                    RaisePropertyChanged("Mdl");
                    RaisePropertyChanged("IsEnabled");
                    RaisePropertyChanged("StartContact");
                    RaisePropertyChanged("Delay");
                }
            }
        }

        public ExternalStartParameters GetMdl
        {
            get
            {
                // StartContact works on a separate InContact object, so reading GetMdl stores it
                // back into the model first. Mdl returns the model without this step.
                _mdl.StartContact = StartContact.GetMdl;
                return _mdl;
            }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    _mdl.IsEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                }
            }
        }

        public InContactVM StartContact
        {
            get { return _startContact; }
            set
            {
                if (_startContact != value)
                {
                    _startContact = value;
                    RaisePropertyChanged("StartContact");
                }
            }
        }

        public double Delay
        {
            get { return _delay; }
            set
            {
                if (_delay != value)
                {
                    _delay = value;
                    _mdl.Delay = value;
                    RaisePropertyChanged("Delay");
                }
            }
        }

        /// <summary>
        /// The fields are set directly, so no change notifications are raised.
        /// </summary>
        public void LoadFromModel(ExternalStartParameters mdl)
        {
            _mdl = mdl;
            _isEnabled = _mdl.IsEnabled;
            // Makes a new contact view-model on every load. Bindings see it only if the caller
            // raises StartContact, as the Mdl setter does.
            _startContact = new InContactVM(_mdl.StartContact);
            _delay = _mdl.Delay;
        }
        #endregion
        
    }
}
