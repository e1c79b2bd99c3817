/*
 * An exception that prefixes its message with the HRESULT as eight uppercase hex digits in
 * parentheses and sets HResult to that code.
 */
using System;

namespace QuaneDor.Info.InfoExceptions
{
  public class AuxDCException : Exception
  {
    public static int AuxDCException_AuxDC_Is_Run = unchecked((int)0x80402DBF);

    private const int SecondLevelHResult = unchecked((int)0x80402DBF);
    public AuxDCException(string message, Exception innerException)
      : base(String.Format("(HRESULT:0x{1:X8}) {0}", message, SecondLevelHResult), innerException)
    {
      this.HResult = AuxDCException_AuxDC_Is_Run;
    }
  }
}
