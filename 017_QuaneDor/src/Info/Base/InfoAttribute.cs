using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Описание перечисления для xml
    /// </summary>
    public class InfoAttribute : Attribute
    {
        /// <summary>
        /// The XML description for the marked enum is set from the given text.
        /// </summary>
        internal InfoAttribute(string value)
        {
            this.strInfo = value;
        }

        public string strInfo { get; private set; }
    }
}
