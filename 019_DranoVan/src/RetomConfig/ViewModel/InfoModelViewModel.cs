using QuaneDor.Info.Base;
using DranoVan.Windows.Base;

namespace DranoVan.RetomConfig.ViewModel
{
    /// <summary>
    /// Base of the configuration dialog's page view models: the device configuration the page
    /// edits (the dialog's copy, not the live one).
    /// </summary>
    public class InfoModelViewModel : ViewModelBase
    {
        protected IInfo _retominfomodel;

        public virtual IInfo InfoModel
        {
            get { return _retominfomodel; }
            set
            {
                if (_retominfomodel != value)
                {
                    _retominfomodel = value;
                    RaisePropertyChanged("InfoModel");
                }
            }
        }
    }
}
