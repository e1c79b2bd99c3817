/*
 * View-model cell pairing a value with the column and row bindings it belongs to. Each property
 * raises a change notification under its own name, but only when it is given a different object.
 */
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.Base
{
    public class MappedValue : ViewModelBase
    {
        #region Fields        
        private object value;
        #endregion
        #region Properties
        private object columnBinding;
        public object ColumnBinding
        {
            get { return columnBinding; }
            set
            {
                // On object operands == compares references, so a freshly boxed number equal to
                // the old one still counts as a change and notifies.
                if (columnBinding == value)
                    return;
                columnBinding = value;
                RaisePropertyChanged("ColumnBinding");
            }
        }

        private object rowBinding;
        public object RowBinding
        {
            get { return rowBinding; }
            set
            {
                if (rowBinding == value)
                    return;
                rowBinding = value;
                RaisePropertyChanged("RowBinding");
            }
        }

        public object Value
        {
            get { return value; }
            set
            {
                if (this.value == value)
                    return;
                this.value = value;
                RaisePropertyChanged("Value");
            }
        }
        #endregion
    }
}
