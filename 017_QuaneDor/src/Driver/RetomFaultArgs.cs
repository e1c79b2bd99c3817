/*
 * Event data for a fault: an optional message fixed at construction, power and connection states,
 * and analog channel lists grouped by fault kind.
 */
using System;
using QuaneDor.Info.Base;
using System.Collections.Generic;
using QuaneDor.Info;

namespace QuaneDor.Driver
{
  using System;

  public class RetomFaultArgs : EventArgs
  {

      public RetomFaultArgs()
      { 
      }

      /// <summary>
      /// Only this constructor sets Message; the parameterless one leaves it null.
      /// </summary>
      public RetomFaultArgs(string sQuery)
      { 
          Message = sQuery; 
      }

      public string Message { get; private set; }
      public power_st Power { get; set; }
      public connect_st Connect { get; set; }

      //Введенные каналы
      public IList<IAnalogInfo> OverloadChanels { get; set; }
      /// <summary>
      /// Each channel list stays null until the raiser assigns it.
      /// </summary>
      public IList<IAnalogInfo> OverheartChanels { get; set; }
      public IList<IAnalogInfo> ExternVoltageChanels { get; set; }
      public IList<IAnalogInfo> UpowerChanels { get; set; }
  }
}
