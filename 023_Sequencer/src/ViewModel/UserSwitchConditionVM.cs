/*
 * Switch condition view-model for a step the user confirms. It adds an instruction title and text
 * stored on the UserSwitchCondition model. EditCommand opens a UserConditionWnd modally over a
 * second view-model that wraps the same model object. That view-model's OKCommand runs this
 * instance's OnOKCommand, which closes the window and re-announces the instruction properties
 * here. Because both view-models share one model, edits typed in the window reach the model
 * immediately.
 */
using System;
using System.Windows;
using Sequencer.Helpers;
using Sequencer.Model;
using Sequencer.View;
namespace Sequencer.ViewModel
{
    public class UserSwitchConditionVM : BaseSwitchConditionVM
    {
        RelayCommand _editCommand;
        RelayCommand _oKCommand;
        /// <summary>
        /// Second view-model over the same model, bound to the edit window. It is kept so that
        /// OnOKCommand can read the edited values.
        /// </summary>
        UserSwitchConditionVM _editCondition;
        UserConditionWnd _condWnd;
        #region Команды
        /// <summary>
        /// Редактировать условие
        /// </summary>
        public RelayCommand EditCommand
        {
            get
            {
                return _editCommand;
            }
            set
            {
                if (_editCommand != value)
                {
                    _editCommand = value;
                    RaisePropertyChanged("EditCommand");
                }
            }
        }
       
        /// <summary>
        /// OK изменения условия
        /// </summary>
        public RelayCommand OKCommand
        {
            get
            {
                return _oKCommand;
            }
            set
            {
                if (_oKCommand != value)
                {
                    _oKCommand = value;
                    RaisePropertyChanged("OKCommand");
                }
            }
        }
        #endregion
        public UserSwitchConditionVM()
        {
            // The model is assigned first, because InstructionTitle and InstructionText read
            // through Mdl and need a UserSwitchCondition in _mdl.
            _mdl = new UserSwitchCondition(true,1,1);
            // The chained assignment sets InstructionText first and then InstructionTitle, both to
            // empty strings. Each setter notifies only if the model held a different value.
            InstructionTitle = InstructionText = string.Empty;
            AssotiateCommands();
        }
        
        public UserSwitchConditionVM(UserSwitchCondition mdl)
        {
            _mdl = mdl;
            AssotiateCommands();
        }
        
        public UserSwitchCondition Mdl
        {
            get { return _mdl as UserSwitchCondition; }
            set
            {
                if (Mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        public UserSwitchCondition GetMdl
        {
            get { return _mdl as UserSwitchCondition; }
        }
        /// <summary>
        /// Заголовок ожидаемого условия
        /// </summary>
        public string InstructionTitle
        {
            get
            {
                // Requires _mdl to be a UserSwitchCondition, since Mdl is an as cast and is
                // dereferenced here without a check.
                return Mdl.InstructionTitle;
            }
            set
            {
                if (InstructionTitle != value)
                {
                    Mdl.InstructionTitle = value;
                    RaisePropertyChanged("InstructionTitle");
                }
            }
        }
        /// <summary>
        /// Текст (содержание) ожидаемого условия
        /// </summary>
        public string InstructionText
        {
            get
            {
                return Mdl.InstructionText;
            }
            set
            {
                if (InstructionText != value)
                {
                    Mdl.InstructionText = value;
                    RaisePropertyChanged("InstructionText");
                }
            }
        }
       
        void AssotiateCommands()
        {
            // Also creates an OKCommand for this instance. OnEditCommand gives the editing
            // view-model its own OKCommand bound to this instance's handler.
            _oKCommand = new RelayCommand(OnOKCommand);
            _editCommand = new RelayCommand(OnEditCommand);
        }

        void OnEditCommand(object param)
        {
            // Wraps GetMdl itself rather than a new model, so edits in the window change this
            // condition's model at once.
            _editCondition = new UserSwitchConditionVM(GetMdl);
            // Replaces the edit view-model's own OKCommand, so pressing OK runs OnOKCommand on
            // this instance, which holds _condWnd and _editCondition.
            _editCondition.OKCommand = new RelayCommand(OnOKCommand);
            _condWnd = new UserConditionWnd {DataContext = _editCondition};
            
            if (param != null)
            {
               // param is expected to be the owner Window. Any other object leaves Owner set to
               // null through the as cast.
               _condWnd.Owner = param as Window;
            }
            // ShowDialog blocks until the window closes, for example when OnOKCommand calls Close.
            _condWnd.ShowDialog();
        }
        void OnTestCommand(object param)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MessageBox.Show(InstructionText, InstructionTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }));
        }

        /// <summary>
        /// Copies the edited values back through the properties so this instance raises change
        /// notifications. Because the model is shared, the values are already the same, and the
        /// equality checks may skip the notifications, so they are also raised directly.
        /// </summary>
        void OnOKCommand(object param)
        {
            // The window is closed first, so it goes away even when there is no edit view-model to
            // copy from.
            if (_condWnd != null)
            {
                _condWnd.Close();
            }
            if (_editCondition == null)
            {
                return;
            }
            InstructionTitle = _editCondition.InstructionTitle;
            InstructionText = _editCondition.InstructionText;
            RaisePropertyChanged("InstructionTitle");
            RaisePropertyChanged("InstructionText");
        }
    }
}
