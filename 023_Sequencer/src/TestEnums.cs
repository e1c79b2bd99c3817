/*
 * Declares the enumerations shared by the sequencer for bank types, switch and contact conditions,
 * fault kinds, phases and device event codes. Most rely on default numbering from zero, so the
 * order of members fixes each stored value.
 */
namespace Sequencer
{
    public enum emAnalogChannelSourceType { Current, Voltage };
    public enum emAssessmentConditionType { Programm, User }
    /// <summary>
    /// NotExist is -1, so the following members take 0, 1 and 2.
    /// </summary>
    public enum emAssessmentResultType { NotExist = -1, Failed, Success, SuccessUser }
    public enum emBankIndexType { Absolute, Relative }
    public enum emBankSwitchContidionType { Time, OrContactsMask, AndContactsMask, ForwardFront, BackFront, User }
    /// <summary>
    /// Positions match the numeric Bank.Type codes: Harmonics is 3, Comtrade 4 and RLModel 10.
    /// </summary>
    public enum emBankType { Independent, Fault, Ramping, Harmonics, Comtrade, ZIConst, ZUConst, ZPerIConst, ZPerUConst, SymComp, RLModel }

    public enum emFaultType { AN, BN, CN, AB, BC, CA, ABC, ABN, BCN, CAN }
    public enum emGroundingFactorType { Kl, ReRlXeXl, Z0Z1 }
    public enum emInContMaskType : int { OR, AND}
    public enum emInContType : int {NO, NC}

    public enum emOutContConditionType { FromStartProcess, FromStartBank, FromOrInContacts, FromAndInContacts, Comtrade };
    public enum emOutContInitState { Off, On }
    public enum emPhase {A, B, C, N } //для индексов однофазных сигналов, токов,напряжений
    public enum emRLModelFaultType : byte
    {
        ThreePhaseKZ,
        TwoPhaseKZ,
        OnePhaseKZ,
        TwoPhaseKZToGround,
        ThreePhaseLightKZ,
        TwoPhaseLightKZ,
        OnePhaseLightKZ,
        TwoPhaseLightKZToGround,
        Swing,
        AsichronMov,
        BreakPhase,
        LoadSwiching
    }
    public enum emRetomAnalogChannelType { Independent, Harmonics, Samples, Ramping, Fault }
    /// <summary>
    /// Codes are explicit, so StopProcess is 15 and BankSwitch 16.
    /// </summary>
    public enum emRetomEvents
    {
        InContacts = 0,
        OutContacts = 1,
        StopProcess = 0xF,
        BankSwitch = 0x10
    }
    public enum emTimeAssessmentConditionType { Empty, Bank, InContact }
}
