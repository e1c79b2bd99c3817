/*
 * Time-based switch condition view-model that only supplies the model. It stores either a new
 * TimeSwitchCondition built with 1 or a given one in the base _mdl, so every inherited property
 * acts on it.
 */
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    public class TimeSwitchConditionVM : BaseSwitchConditionVM
    {
        public TimeSwitchConditionVM()
        {
            _mdl = new TimeSwitchCondition(1);
        }

        public TimeSwitchConditionVM(TimeSwitchCondition mdl)
        {
            _mdl = mdl;
        }

        public TimeSwitchCondition Mdl
        {
            // The as cast returns null if _mdl holds some other BaseSwitchCondition type.
            get { return _mdl as TimeSwitchCondition; }
            set
            {
                if (Mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }
        public TimeSwitchCondition GetMdl
        {
            get { return _mdl as TimeSwitchCondition; }
            
        }
        
    }
}
