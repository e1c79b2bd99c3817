/*
 * Carries the details of an info change event: the kind of change, the object raising it, the
 * values before and after, an optional property name and an IsBlocked flag. Handlers can read or
 * set every property except PropertyName, which is fixed once the object is constructed.
 */
using System;

namespace QuaneDor.Info.Base
{
  public class InfoEventArgs : EventArgs
  {
    //#################### Constructors ####################
        #region Constructors

    public InfoEventArgs()
    {
    }

    public InfoEventArgs(InfoChangeEventEnum infoChangeType, object sender, object oldData, object newData)
      : this(infoChangeType, sender, oldData, newData, null, false)
    {
    }

    public InfoEventArgs(InfoChangeEventEnum infoChangeType, object sender, object oldData, object newData, bool isBlocked)
      : this(infoChangeType, sender, oldData, newData, null, isBlocked)
    {

    }

    /// <summary>
    /// The two shorter overloads chain here with a null property name. The parameterless
    /// constructor leaves every property at its default.
    /// </summary>
    public InfoEventArgs(InfoChangeEventEnum infoChangeType, object sender, object oldData, object newData, string propertyName, bool isBlocked = false)
    {
      InfoChangeType = infoChangeType;
      Sender = sender;
      OldData = oldData;
      NewData = newData;
      PropertyName = propertyName;
      IsBlocked = isBlocked;
    }

    #endregion

    //#################### Properties ####################
    #region Proprties

    public InfoChangeEventEnum InfoChangeType { get; set; }
    public object Sender { get; set; }

    public object OldData { get; set; }
    public object NewData { get; set; }

    public String PropertyName { get; private set; }
    public bool IsBlocked { get; set; }

    #endregion
  }
}
