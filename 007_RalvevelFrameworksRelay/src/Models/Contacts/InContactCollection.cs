/*
 * Collection of input contacts that can add a new contact through a command and can write itself
 * as one semicolon-separated line for XML output. A new contact gets the lowest number no existing
 * contact uses. Clone makes a deep copy by cloning each contact into a fresh collection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;
using Ralvevel.Frameworks.Relay.ComponentModel;

namespace Ralvevel.Frameworks.Relay.Models.Contacts
{
    [TypeConverter(typeof(InContactCollectionTypeConverter))]
    public class InContactCollection : NotifyCollectionStructure<InContact>, ICloneable
    {
        public InContactCollection()
            : base(0)
        {

        }

        protected override void AddNewCommandEval(object param)
        {
            // The new contact keeps the default type, normally-open state and timings; only its
            // number is chosen.
            Add(new InContact() { Number = GetFirstEmptyNumber() });
        }

        protected override bool AddNewCommandEvalEnabled()
        {
            return true;
        }



        private int GetFirstEmptyNumber()
        {
            // Counts up from 1 until no contact has the number. With contacts 1, 2 and 4 the
            // result is 3, and with an empty collection it is 1.
            int number = 1;

            while (Exist(x => x.Number == number))
            {
                number++;
            }

            return number;
        }

        public string ToXmlLine()
        {
            // Each contact becomes five comma-separated fields: the number minus one, the type as
            // an integer, 0 for normally open or 1 otherwise, TRun, and TLength. When TLength is
            // zero or negative, 30000 is written instead. Contacts are joined by semicolons, so
            // contact 3 starts its entry with 2.
            string l = String.Join(";", this.Select(x => String.Concat(
                ConvertionHelper.ConvertToString(x.Number - 1), ",",
                ConvertionHelper.ConvertTo<int>(x.Type), ",",
                x.NormalOpen ? 0 : 1, ",",
                ConvertionHelper.ConvertToString(x.TRun), ",",
                ConvertionHelper.ConvertToString(x.TLength > 0 ? x.TLength : 30000))));

            // A non-empty line gets a trailing semicolon, and an empty collection yields an empty
            // string.
            return !String.IsNullOrEmpty(l) ? l + ";" : "";
        }

        #region ICloneable Members

        public object Clone()
        {
            var coll = new InContactCollection();

            foreach (var inContact in this)
            {
                coll.Add(inContact.Clone() as InContact);
            }
            

            return coll;
        }

        #endregion
    }
}
