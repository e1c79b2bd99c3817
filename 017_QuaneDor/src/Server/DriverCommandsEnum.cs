/*
 * Driver command codes with explicit values 0 to 39. Many operations come as a pair: the command
 * itself, then a PostAction or Action code one higher. Examples are Connect 3 with
 * ConnectPostAction 4 and PowerOn 7 with PowerOnAction 8. The explicit numbers keep each code
 * fixed if members are reordered.
 */
namespace QuaneDor.Server
{
    public enum DriverCommandsEnum
    {
        /// <summary>
        /// NOP is 0, which is also the value default(DriverCommandsEnum) yields.
        /// </summary>
        NOP = 0,

        GetLowLevelInit = 1,
        GetLowLevelInitPostAction = 2,

        Connect = 3,
        ConnectPostAction = 4,

        Disconnect = 5,
        DicsonnectPostAction = 6,

        PowerOn = 7,
        PowerOnAction = 8,

        PowerOff = 9,
        PowerOffAction = 10,

        SendManualBanks = 11,
        SendManualBanksAction = 12,

        SendTestObject = 13,
        SendTestObjectAction = 14,

        SendSequencerBanks = 15,
        SendSequencerBanksAction = 16,

        StopProcess = 17,
        StopProcessAction = 18,

        SetADCSettings = 19,
        SetADCSettingsPostAction = 20,

        SetAuxDCSettings = 21,
        SetAuxDCSettingsPostAction = 22,

        /// <summary>
        /// The follow-up code 25 comes after SetInContactSynchronization, not directly after its
        /// command at 23.
        /// </summary>
        SetPowerSynchronization = 23,
        SetInContactSynchronization = 24,
        SetPowerSynchronizationPostAction = 25,

        OutRetomStringCommand = 26, 
        GetRetomNumber        = 27,

        ListOfOldSpecialDlls        = 28,
        RunSpecialOldDll            = 29,

        /// <summary>
        /// A Set/Reset pair, not a command followed by its follow-up code.
        /// </summary>
        SetAllowCurrentsOverload = 30,
        ResetAllowCurrentsOverload =31,

        SetSyncMasterSlave = 32,

        OutRetomSequenceBanksOnlyProgram = 33,
        OutRetomSequenceBanksStartProgram = 34,

        SetWorkWithoutFaults = 35,

        GetRetomFirmwareVersion = 36,
        UpdateRetomFirmware = 37,

        SetContactBounceTime = 38,
        SetModeTriangle = 39
    }
}
