/*
 * Wraps a TimeAssessmentCondition and turns it into display text according to its Type: 0 gives an
 * empty condition, 1 a bank, and any other value a contact input with its transition direction.
 * Name gives the short label, and ToString gives a longer key=value form built on it. The default
 * constructor creates a model, so both can be read at once.
 */
using Sequencer.Model;

namespace Sequencer.ViewModel
{
    public class TimeAssessmentConditionVM
    {
        public TimeAssessmentCondition _mdl;

        public TimeAssessmentCondition Mdl
        {
            get { return _mdl; }
            set { _mdl = value; }
        }

        public string Name
        {
            get
            {
                if (_mdl.Type == 0) 
                    return "---";
                if (_mdl.Type == 1)
                {
                    // Indexes are shown one-based, so BankIndex 0 gives "Банк1".
                    return "Банк" + (_mdl.BankIndex + 1);
                }
                else    
                {
                    // Contact.Index 2 with Contact.Type 0 gives "Вх.3 0→1". Any nonzero contact
                    // type is shown as the 1→0 direction.
                    return "Вх." + (_mdl.Contact.Index + 1) + ((_mdl.Contact.Type == 0) ? " 0→1" : " 1→0");
                }
            }
        }

        public TimeAssessmentConditionVM()
        {
            _mdl = new TimeAssessmentCondition();
        }

        public TimeAssessmentConditionVM(TimeAssessmentCondition mdl)
        {
            _mdl = mdl;
        }

        public override string ToString()
        {
            if (_mdl.Type == 0)
            {
                return "Empty";
            }
            else if (_mdl.Type == 1)
            {
                return string.Format("Name={0},Type=Bank,BankIndex={1}", Name, _mdl.BankIndex);
            }
            else 
            {
                return string.Format("Name={0},Type=Contact,ContactNum={1},ContactType={2}", Name, _mdl.Contact.Index, _mdl.Contact.Type);
            }
        }

        /// <summary>
        /// Equals compares the wrapped model by value, so the hash comes from the model's Type,
        /// which equal models share; equal instances have the same hash code in hashed collections.
        /// </summary>
        public override int GetHashCode()
        {
            return _mdl == null ? 0 : _mdl.Type;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            var condition = obj as TimeAssessmentConditionVM;
            if (condition == null) return false;
            return (condition._mdl == _mdl);
        }
    }
}
