/*
 * Gathers the XML element and attribute names used by the model loaders and savers,
 * Russian-language text constants, and numeric electrical defaults and limits. The numeric members
 * are static fields, not const. They are computed once at type initialization and can be
 * reassigned at run time.
 */
using System;

namespace QuaneDor.Sequencer.Core
{
  internal static class Constants
  {
    /* Config */
    public const string Root = "Root";
    /// <summary>
    /// Banks, Bank, Index, SelectedBankIndex, Analog, Outputs, Output, Faults and the channel
    /// attribute names below are the XML names used when configs are loaded and saved, so changing
    /// a value stops existing files from being read.
    /// </summary>
    public const string Banks = "Banks";
    public const string Bank = "Bank";
    public const string Enabled = "Enabled";
    public const string ContinueAngle = "ContinueAngle";
    public const string AnalogChannels = "AnalogChannels";
    public const string AnalogChannel = "AnalogChannel";
    public const string Index = "Index";
    public const string SelectedBankIndex = "SelectedBankIndex";
    public const string Type = "Type";
    public const string ChannelType = "ChannelType";
    public const string DataType = "DataType";
    public const string StepsCount = "StepsCount";
    public const string InitState = "InitState";
    public const string TOn = "TOn";
    public const string TOff = "TOff";
    public const string Vector = "Vector";
    public const string Phase = "Phase";
    public const string Name = "Name";
    public const string Title = "Title";
    public const string Time = "Time";
    public const string Amp = "Amp";
    public const string Angle = "Angle";
    public const string Freq = "Freq";
    public const string Count = "Count";
    public const string Condition = "Condition";
    public const string Conditions = "Conditions";
    public const string BankSwitchCondition = "BankSwitchCondition";
    public const string BankSwitchConditions = "BankSwitchConditions";
    public const string BankSwitchFromContacts = "BankSwitchFromContacts";
    public const string OutContactsCondition = "OutContactsCondition";
    public const string OutContactsConditions = "OutContactsConditions";
    public const string NextBankIndex = "NextBankIndex";
    public const string NextBankIndexType = "NextBankIndexType";
    public const string Delay = "Delay";
    public const string Analog = "Analog";
    public const string Contact = "Contact";
    public const string Contacts = "Contacts";
    public const string Input = "Input";
    public const string Inputs = "Inputs";
    public const string Output = "Output";
    public const string Outputs = "Outputs";
    public const string InContact = "InContact";
    public const string InContacts = "InContacts";
    public const string InContactsStates = "InContactsStates";
    public const string InContactsCount = "InContactsCount";
    public const string OutContact = "OutContact";
    public const string OutContacts = "OutContacts";
    public const string State = "State";
    public const string Status = "Status";
    public const string Independet = "Independet";
    public const string IndependetChanels = "IndependetChanels";
    public const string Faults = "Faults";
    public const string Fault = "Fault";
    public const string FaultIU = "FaultIU";
    public const string FaultI = "FaultI";
    public const string FaultU = "FaultU";
    public const string EqualsIUFaults = "EqualsIUFaults";
    public const string U = "U";
    public const string I = "I";
    /// <summary>
    /// Text codes for the fault kinds, spelled like the emFaultType members AN to ABC.
    /// </summary>
    public const string FaultAN = "AN";
    public const string FaultBN = "BN";
    public const string FaultCN = "CN";
    public const string FaultAB = "AB";
    public const string FaultBC = "BC";
    public const string FaultCA = "CA";
    public const string FaultABC = "ABC";
    public const string Independent = "Независимые значения";
    public const string Symmetrical = "Симметричные составляющие";
    public const string SC = "Короткое замыкание";
    public const string ZIconst = "Z, I=const";
    public const string ZUconst = "Z, U=const";
    /// <summary>
    /// Normally open and normally closed contact labels, then rise, fall, bank and contact texts,
    /// then texts for the transition, timing and on/off options.
    /// </summary>
    public const string NO = "НО";
    public const string NC = "НЗ";
    public const string Rise = "подъем";
    public const string Fall = "спад";
    public const string BankTitle = "Банк";
    public const string ContTitle = "Конт.";
    public const string TimeCondition = "Переход по истечении времени";
    public const string OrContactsMaskCondition = "Переход по `ИЛИ`";
    public const string AndContactsMaskCondition = "Переход по `И`";
    public const string FromStartProcess = "От начала процесса";
    public const string FromStartBank = "Начало банка";
    public const string FromOrInContacts = "Входные контакты `ИЛИ`";
    public const string FromAndInContacts = "Входные контакты `И`";
    public const string On = "Включение";
    public const string Off = "Выключение";
    /* Config */

    /*Constants*/
    public static double cst2PI = Math.PI * 2;
    /// <summary>
    /// Also used divided by 3, that is π/6, in AccountFault.
    /// </summary>
    public static double cstPIdiv2 = Math.PI / 2;
    public static double cst2div3PI = Math.PI * 2 / 3;
    public static double cst4div3PI = Math.PI * 4 / 3;
    public static double cstSqrt2 = Math.Sqrt(2);
    public static double cstSqrt3 = Math.Sqrt(3);
    /// <summary>
    /// Default channel values: current 1.0 and voltage cstUxx; AnalogChannel multiplies each by √2.
    /// </summary>
    public static double cstIxx = 1.0;
    /// <summary>
    /// Static initializers run in textual order, so cstSqrt3 must stay above this line. The value
    /// is 100/√3 ≈ 57.735.
    /// </summary>
    public static double cstUxx = 100.0 / cstSqrt3;
    public static double cstNominalFreq = 50.0;
    public static double cstUlnMax = 100.0; //В
    /// <summary>
    /// Equals 100·√3 ≈ 173.2. It is computed once from cstUlnMax, so reassigning cstUlnMax later
    /// does not update it.
    /// </summary>
    public static double cstUllMax = cstUlnMax * Math.Sqrt(3); //В
    public static double cstIMax = 20.0; //A
    /// <summary>
    /// Copies cstIxx at initialization, so it holds 1.0.
    /// </summary>
    public static double cstIincrement = cstIxx;
    public static double cstUincrement = 10.0;

    /// <summary>
    /// Counts: 64 and 32 for the two contact kinds, 100 for each condition list.
    /// </summary>
    public static int cstInContMaxNum = 64;
    public static int cstOuContMaxNum = 32;
    public static int cstBankSwitchConditionsMaxNum = 100;
    public static int cstOutContactsConditionsMaxNum = 100;
    /*Constants*/
  }
}
