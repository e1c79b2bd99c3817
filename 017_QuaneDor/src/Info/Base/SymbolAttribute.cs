/*
 * Attribute that attaches a string, exposed read-only as strSymbol, to whatever element it marks.
 */
using System;

namespace QuaneDor.Info.Base
{
    /// <summary>
    /// Описание переменной для xml
    /// </summary>
    public class SymbolAttribute : Attribute
    {
        internal SymbolAttribute(string value)
        {
            this.strSymbol = value;
        }

        public string strSymbol { get; private set; }
    }
}
