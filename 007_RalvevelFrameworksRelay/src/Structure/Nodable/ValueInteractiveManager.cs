using System.Windows.Input;

using Ralvevel.Frameworks.Relay.ComponentModel;


namespace Ralvevel.Frameworks.Relay.Structure.Nodable
{
    /// <summary>
    /// Holds UI state for the formula editor of one value cell; closing the editor on an empty
    /// formula sets the cell back to Data.
    /// </summary>
    public class ValueInteractiveManager : NotificationBaseObject, IClosable
    {
       
        private IValue _Context;        
        

        private ICommand _FormulaEditorCommand;        

        
        private bool _IsFormulaEditorOpen;                
        private bool _IsFormulaEditorForcedOpen;                

        public ValueInteractiveManager(IValue context)
        {
            _Context = context;
        }

        public ICommand FormulaEditorCommand
        {
            get
            {
                _FormulaEditorCommand = _FormulaEditorCommand ?? new RelayCommand((param) => FormulaEditorCommandEval(param));
                return _FormulaEditorCommand;
            }
        }

        /// <summary>
        /// A non-null parameter always forces the editor open. Without one, the editor opens only
        /// when the cell is already on Formula with no formula text.
        /// </summary>
        protected virtual void FormulaEditorCommandEval(object param)
        {
            if (param != null)
            {
                IsFormulaEditorForcedOpen = true;
            }
            else if (_Context.Source == SourceEnum.Formula && string.IsNullOrEmpty(_Context.Formula))
            {
                IsFormulaEditorOpen = true;
            }
        }

        
        public bool IsFormulaEditorOpen
        {
            get { return _IsFormulaEditorOpen; }
            set 
            {
                // The reset happens only on a real change to closed; a formula that was entered
                // keeps the cell on Formula, and a closed manager has no cell to reset.
                if (SetPropertyValue("IsFormulaEditorOpen", value, ref _IsFormulaEditorOpen) && !IsFormulaEditorOpen && !Closed && string.IsNullOrEmpty(_Context.Formula))
                {
                    _Context.Source = SourceEnum.Data;
                }
            }
        }

        public bool IsFormulaEditorForcedOpen
        {
            get { return _IsFormulaEditorForcedOpen; }
            set
            {
                // Only closing the forced editor resets Source; clearing the forced flag while the
                // normal editor is open leaves Source unchanged.
                if (SetPropertyValue("IsFormulaEditorForcedOpen", value, ref _IsFormulaEditorForcedOpen) && !IsFormulaEditorForcedOpen && !IsFormulaEditorOpen && !Closed && string.IsNullOrEmpty(_Context.Formula))
                {
                    _Context.Source = SourceEnum.Data;
                }
            }
        }

        public bool Closed
        {
            get;
            private set;
        }

        public void Close()
        {
            // After this, setting either flag no longer resets the Source of the released cell.
            if (!Closed)
            {
                _Context = null;
                Closed = true;
            }
        }
    }
}
