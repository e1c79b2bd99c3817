/*
 * Sends one command at a time to every device in an Info's WorkingRetoms list and reports when all
 * of them have finished. Each command method builds a Barrier with one participant per device and
 * gives each device's driver a callback that signals that barrier. A device whose driver call
 * returns false is removed from the barrier at once. When every remaining callback has signaled,
 * the barrier's post-phase action runs the caller's continuation once, or reports the per-device
 * errors it collected. The returned bool is the AND of all driver call results, and it is false
 * when the Info is null.
 */
namespace QuaneDor.Info.RetomCommands
{
    using RetBase;
    using RetBase.Log;
    using RetBase.Programms;
    using RetBase.Tools;
    using QuaneDor.Driver;
    using QuaneDor.Info.Base;
    using QuaneDor.Info.Osilloscope;
    using QuaneDor.Loging;
    using QuaneDor.Resources;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Xml.Linq;

    /// <summary>
    /// Класс, содержащий методы выдачи группы синхронных команд устройствам подчиненным мастер-устройству
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Static, so one resource object is shared by every Commands instance and every device
        /// callback. Most code paths reload it with GetResource(null) right before building a
        /// message.
        /// </summary>
        private static ILanguageResource _resources = null;

        private static RetomLogging _logging = RetomLogging.Log;

        /// <summary>
        /// The device set that every command acts on; it is given once by the constructor. When it
        /// is null, every command returns false without touching any driver.
        /// </summary>
        private Info _retomInfo = null;

        #region Constructors
        /// <summary>
        /// Создание нового экземпляра класса <see cref="Commands"/>
        /// с заданием объекта класса <see cref="Info"/> для работы с вызываемыми методами
        /// </summary>
        public Commands(Info retomInfo)
        {
            // A null Info is accepted here; each command then returns false at once instead of
            // failing.
            this._retomInfo = retomInfo;
        }
        #endregion

        #region Charger device commands
        /// <summary>
        /// Печать команды подключения всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool ConnectCommand()
        {
            // Passes no continuation and no error handler, so connection errors found in the
            // barrier phase take the throwing path of the post-phase action.
            return this.ConnectCommand(null, null);
        }

        /// <summary>
        /// Печать команды подключения всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool ConnectCommand(Action<Commands> postCommandAction, Action<InfoException> exeption = null)
        {
            // With no Info, the continuation still runs once, synchronously on the calling thread,
            // and false is returned before any barrier, logging or driver call.
            if (this._retomInfo == null)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
                return false;
            }

            // Device callbacks append errors to this list. It is read only in the post-phase
            // action, after every remaining participant has signaled.
            var _exeptions = new List<InfoException>();

            // Starts true and is ANDed with each driver result, so a single false Connect makes
            // the whole command return false. With an empty device list it stays true, and neither
            // the callbacks nor the continuation ever run.
            bool result = true;

            // One participant per working device. The post-phase action runs once, on the thread
            // whose SignalAndWait completes the phase, before the waiting callbacks are released.
            // If the action throws, Barrier wraps the exception in BarrierPostPhaseException and
            // rethrows it from every SignalAndWait of that phase.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (_exeptions.Count > 0)
                    {
                        // On any connection failure this Info drops the master role and releases
                        // its client, if it has one. This happens before the errors are reported
                        // or the continuation runs, so the continuation already sees IsMaster as
                        // false.
                        this._retomInfo.IsMaster = false;

                        if (this._retomInfo.Client != null)
                        {
                            this._retomInfo.Client.Release();
                        }

                        // Loaded here because the wrapper exceptions below take their message and
                        // title texts from it.
                        _resources = LanguageResource.GetResource(null);

                        // With an error handler, each per-device error is wrapped and passed to
                        // it. Without one, the caller's continuation runs, so it finds the devices
                        // not connected, and then the first error is thrown from the post-phase
                        // action, and Barrier passes it on to the SignalAndWait calls.
                        if (exeption != null)
                        {                            
                            // Each collected error becomes the inner exception of a new
                            // InfoException that carries the generic connect message. The handler
                            // is called once per device error, and on this path the continuation
                            // is not invoked.
                            foreach (var excep in _exeptions)
                            {
                                exeption(new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep));
                            }
                        }
                        else
                        {
                            if (postCommandAction != null)
                            {
                                postCommandAction(this);
                            }
                            foreach (var excep in _exeptions)
                            {
                                throw new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep);
                            }
                        }
                    }
                    else
                    {
                        // No device reported a failure, so the continuation runs exactly once, on
                        // the thread that completed the barrier phase.
                        if (postCommandAction != null)
                        {
                            postCommandAction(this);
                        }
                    }
                }
            );

            // This branch is taken when this Info is not yet master and its client is a connected
            // client. Access must then be granted before any device is touched. On success the
            // Info becomes master and pushes its serialized configuration through the client. On
            // refusal an InfoException goes straight to the caller, before any logging or Connect
            // call, and the continuation does not run.
            if (!this._retomInfo.IsMaster && this._retomInfo.Client != null && this._retomInfo.Client.IsClient && this._retomInfo.Client.IsConnected)
            {
                if (this._retomInfo.Client.CheckAccess())
                {
                    this._retomInfo.IsMaster = true;

                    this._retomInfo.Client.SetRetomConfig(this._retomInfo.XSerialize());
                }
                else
                {
                    _resources = LanguageResource.GetResource(null);

                    throw new InfoException(_resources.Exception_GetAccess, _resources.Exception_Title);
                }
            }
            else
            {
                // Taken when the Info is already master or has no connected client. Outside design
                // mode, the entry assembly's types are scanned for those assignable to
                // IApplicationPlugin.
                if (!DesignMode.IsInDesignMode)
                {
                    Assembly executingAssembly = Assembly.GetEntryAssembly();
                    var applicationPlugins = executingAssembly.GetTypes().Where(x => typeof(IApplicationPlugin).IsAssignableFrom(x));

                    if (applicationPlugins != null)
                    {
                        // InfoStatus is written only when exactly one such type exists and it
                        // carries exactly one ExportMetadata attribute named ProgrammUID. In every
                        // other case InfoStatus keeps its previous value.
                        if (applicationPlugins.Count() == 1)
                        {
                            Type applicationPlugin = applicationPlugins.First();

                            var applicationPluginMetadataAttributes =
                                applicationPlugin.GetCustomAttributes(true).Where(x => x is ExportMetadataAttribute).Select(x => x as ExportMetadataAttribute);

                            if (applicationPluginMetadataAttributes.Count() > 0)
                            {
                                var uids = applicationPluginMetadataAttributes.Where(x => x.Name.Equals("ProgrammUID"));

                                if (uids.Count() == 1)
                                {
                                    // The metadata value is unboxed straight to int, so a boxed
                                    // value of any other type throws InvalidCastException out of
                                    // ConnectCommand.
                                    int uid = (int)uids.First().Value;

                                    // Stored as a long after XOR with the constant. Applying the
                                    // same XOR again gives back the uid. For example, uid 1000 is
                                    // stored as 1000 ^ 999 = 15.
                                    this._retomInfo.InfoStatus = (uid ^ 999L);
                                }
                            }
                        }
                    }
                }
            }

            // Runs before the first driver call, so it happens even if every Connect then fails.
            CommandLoggingExtension.SetLogConnectCommand(this);

            // Connect is issued to each device in list order. Each pass of the loop has its own
            // retom variable, so every callback captures its own device.
            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                Action postConnectAction = null;

                IDriver driver = retom.Driver;
                // The address string is the IP address text for NET connections. For every other
                // connection type, COM included, it is the USB identifier. The device type and the
                // connection kind are narrowed to bytes for the driver structure.
                RetomDriver.sRetomAddress retomAddres = new RetomDriver.sRetomAddress()
                {
                    IPAddress = retom.Communication.ConnectionType == ConnectTypeEnum.NET ? retom.Communication.NET_IPAddress.ToString() : retom.Communication.USB_Identify,
                    TypeRetom = (byte)retom.Type,
                    TypeConnect = this.GetRetomTypeConnection(retom.Communication.ConnectionType),
                };

                // This callback is handed to the driver. It records an error if the device is not
                // connected; otherwise it fills in missing firmware data. In every case it then
                // signals the barrier.
                postConnectAction = () =>
                    {
                        if (!retom.IsConnected)
                        {
                            _resources = LanguageResource.GetResource(null);
                            _exeptions.Add(new InfoException(string.Format(_resources.Command_Connect_Error, LanguageResource.GetNameByType(_resources, retom.Type), LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)), _resources.Exception_Title));
                        }
                        else if (retom.FirmwareVersion == null || retom.RequiredVersion == null) 
                        {
                            _resources = LanguageResource.GetResource(null);
                            Logging.LogWriteLine(string.Format("Запрос версии внутреннего ПО {0} [{1}]", LanguageResource.GetNameByType(_resources, retom.Type), LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)), Logging.LogLevelEnum.Main);

                            // A null tuple leaves both versions unchanged. Item1 carries the
                            // firmware version text and Item2 the recommended version text.
                            var firmwareVersions = retom.Driver.GetRetomFirmwareVersion();
                            if (firmwareVersions != null) 
                            {
                                // An empty string clears the firmware version to null. Text that
                                // Version.TryParse rejects, such as "v2", keeps the previous value
                                // and writes no log line. For example, "2.1.3" parses to Version
                                // 2.1.3, which is stored and logged.
                                if (string.IsNullOrEmpty(firmwareVersions.Item1)) 
                                {
                                    retom.FirmwareVersion = null;
                                } 
                                else 
                                {
                                    Version firmwareVersion = null;
                                    if (Version.TryParse(firmwareVersions.Item1, out firmwareVersion)) 
                                    {
                                        retom.FirmwareVersion = firmwareVersion;
                                        Logging.LogWriteLine(string.Format("Версия внутреннего ПО {0} [{1}] : {2}", LanguageResource.GetNameByType(_resources, retom.Type), LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN), firmwareVersion.ToString()), Logging.LogLevelEnum.Main);
                                    }
                                }

                                // The recommended version follows the same rules. An empty value
                                // clears it, unparsable text keeps the old value, and a parsed
                                // value is stored and logged.
                                if (string.IsNullOrEmpty(firmwareVersions.Item2)) 
                                {
                                    retom.RequiredVersion = null;
                                } 
                                else 
                                {
                                    Version requiredVersion = null;
                                    if (Version.TryParse(firmwareVersions.Item2, out requiredVersion)) 
                                    {
                                        retom.RequiredVersion = requiredVersion;
                                        Logging.LogWriteLine(string.Format("Рекомендуемая версия внутреннего ПО {0} [{1}] : {2}", LanguageResource.GetNameByType(_resources, retom.Type), LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN), requiredVersion.ToString()), Logging.LogLevelEnum.Main);
                                    }
                                }
                            }
                        }

                        // SignalAndWait throws on a barrier with zero participants, so the wait is
                        // skipped once every device has been removed. Otherwise this call blocks
                        // until all remaining participants signal and the post-phase action has
                        // finished.
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            // Any exception from the wait ends in the empty catch and never
                            // reaches the driver that invoked this callback. This includes a
                            // BarrierPostPhaseException carrying an error thrown by the post-phase
                            // action.
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return removes this device's participant below, so the other devices do
                // not wait for it. If all of them have already signaled, that removal completes
                // the phase and runs the post-phase action.
                bool res = driver.Connect(retomAddres, postConnectAction);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // After any failed driver call the continuation also runs here, on the calling thread.
            // The post-phase action can run it as well, once the remaining devices finish.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // Reflects only the driver return values. Errors found in the callbacks reach the
            // handler or the post-phase throw, but they do not change this value.
            return result;
        }

        /// <summary>
        /// Печать команды отключения всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool DisconnectCommand()
        {
            // With neither a continuation nor a handler, disconnect errors follow the throwing
            // path of the post-phase action.
            return this.DisconnectCommand(null, null);
        }

        /// <summary>
        /// Печать команды отключения всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool DisconnectCommand(Action<Commands> postCommandAction, Action<InfoException> exeption = null)
        {
            // Same null guard as for connecting: the continuation runs once, then false is
            // returned.
            if (this._retomInfo == null)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
                return false;
            }

            var _exeptions = new List<InfoException>();

            bool result = true;

            // This post-phase action does not change the master role or the client. It reads the
            // static _resources without reloading it first, so its texts come from whatever the
            // last load by any Commands call set.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (_exeptions.Count > 0)
                    {
                        // With a handler, each error is wrapped and passed to it in turn. Without
                        // one, the continuation runs and then the first error is thrown.
                        if (exeption != null)
                        {
                            foreach (var excep in _exeptions)
                            {
                                exeption(new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep));
                            }
                        }
                        else
                        {
                            if (postCommandAction != null)
                            {
                                postCommandAction(this);
                            }
                            foreach (var excep in _exeptions)
                            {
                                throw new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep);
                            }
                        }
                    }
                    else
                    {
                        if (postCommandAction != null)
                        {
                            postCommandAction(this);
                        }
                    }
                }
            );

            // Called once before the disconnect loop, for this instance.
            CommandLoggingExtension.SetLogDisconnectCommand(this);

            // Disconnect is sent to each device in list order, and each callback captures its own
            // device.
            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                Action postConnectAction = null;

                IDriver driver = retom.Driver;

                // After the driver finishes, a device that still reports IsConnected is recorded
                // as a failed disconnect. The barrier is signaled either way.
                postConnectAction = () =>
                    {
                        if (retom.IsConnected)
                        {
                            _resources = LanguageResource.GetResource(null);
                            _exeptions.Add(new InfoException(string.Format(_resources.Command_Disconnect_Error, LanguageResource.GetNameByType(_resources, retom.Type), LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)), _resources.Exception_Title));
                        }

                        // The wait is skipped once no participants remain, because SignalAndWait
                        // throws on an empty barrier. Any exception from the wait stops in the
                        // empty catch.
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return takes this device out of the barrier, so the other callbacks are
                // released without it.
                bool res = driver.Disconnect(postConnectAction);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // Any false Disconnect result also triggers the continuation here, on the caller's
            // thread.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // The AND of the Disconnect results; a device still connected in its callback does not
            // lower it.
            return result;
        }

        /// <summary>
        /// Печать команды включения питания всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool PowerOnCommand()
        {
            // Power-on with no continuation and no error handler.
            return this.PowerOnCommand(null, null);
        }

        /// <summary>
        /// Печать команды включения питания всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool PowerOnCommand(Action<Commands> postCommandAction, Action<InfoException> exeption = null)
        {           
            // With no Info, the continuation runs once and false is returned before any device is
            // touched.
            if (this._retomInfo == null)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
                return false;
            }

            var _exeptions = new List<InfoException>();

            bool result = true;

            // Errors go to the handler one by one. Without a handler, the continuation runs and
            // then the first error is thrown. With no errors, only the continuation runs.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
            {
                if (_exeptions.Count > 0)
                {
                    if (exeption != null)
                    {
                        foreach (var excep in _exeptions)
                        {
                            exeption(new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep));
                        }
                    }
                    else
                    {
                        if (postCommandAction != null)
                        {
                            postCommandAction(this);
                        }
                        foreach (var excep in _exeptions)
                        {
                            throw new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep);
                        }
                    }
                }
                else
                {
                    if (postCommandAction != null)
                    {
                        postCommandAction(this);
                    }
                }
            }
            );

            // Called once before any PowerOn is sent.
            CommandLoggingExtension.SetLogPowerOnCommand(this);

            // Power-on is sent to each device in list order, and each callback is bound to its own
            // device.
            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                Action postConnectAction = null;

                IDriver driver = retom.Driver;

                // A device with IsPowerOn false after the driver finishes is recorded as an error.
                // The two settings calls below run whatever that check finds, and before this
                // device signals. So by the time the post-phase action runs, every device that
                // reached its callback has had them applied.
                postConnectAction = () =>
                    {
                        if (!retom.IsPowerOn)
                        {
                            _resources = LanguageResource.GetResource(null);
                            _exeptions.Add(new InfoException(string.Format(_resources.Command_PowerOn_Error, LanguageResource.GetNameByType(_resources, retom.Type), LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)), _resources.Exception_Title));
                        }

                        // Passes false as the first flag and the device's own IsAllowOverload as
                        // the second. It then applies the device's DiscreteInputDeBounceTime. Both
                        // calls use the driver overloads that take no callback.
                        retom.Driver.SetWorkWithoutFaults(false, retom.IsAllowOverload);
                        retom.Driver.SetContactBounceTime(retom.DiscreteInputDeBounceTime);

                        // Waits only while participants remain; exceptions from the wait stop in
                        // the empty catch.
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return removes this device's participant so the others are not held up.
                bool res = driver.PowerOn(postConnectAction);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // Any failed PowerOn also runs the continuation here, on the calling thread.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // True only when every PowerOn call returned true.
            return result;
        }

        /// <summary>
        /// Печать команды выключения питания всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool PowerOffCommand()
        {
            // Power-off with no continuation and no error handler.
            return this.PowerOffCommand(null, null);
        }

        /// <summary>
        /// Печать команды выключения питания всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool PowerOffCommand(Action<Commands> postCommandAction, Action<InfoException> exeption = null)
        {
            // A null Info runs the continuation once and returns false.
            if (this._retomInfo == null)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
                return false;
            }

            var _exeptions = new List<InfoException>();

            bool result = true;

            // One participant per device. The post-phase action reports the collected errors, or
            // runs the continuation when there are none.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (_exeptions.Count > 0)
                    {
                        if (exeption != null)
                        {
                            foreach (var excep in _exeptions)
                            {
                                exeption(new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep));
                            }
                        }
                        else
                        {
                            if (postCommandAction != null)
                            {
                                postCommandAction(this);
                            }
                            foreach (var excep in _exeptions)
                            {
                                throw new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep);
                            }
                        }
                    }
                    else
                    {
                        if (postCommandAction != null)
                        {
                            postCommandAction(this);
                        }
                    }
                }
            );

            // Called once before any PowerOff is sent.
            CommandLoggingExtension.SetLogPowerOffCommand(this);

            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                Action postConnectAction = null;

                IDriver driver = retom.Driver;

                // A device still reporting IsPowerOn after the driver finishes is recorded as a
                // failed power-off. The barrier is signaled whatever the outcome.
                postConnectAction = () =>
                    {
                        if (retom.IsPowerOn)
                        {
                            _resources = LanguageResource.GetResource(null);
                            _exeptions.Add(new InfoException(string.Format(_resources.Command_PowerOff_Error, LanguageResource.GetNameByType(_resources, retom.Type), LanguageResource.GetSerialNumberByType(_resources, retom.Type, retom.RetomSN)), _resources.Exception_Title));
                        }

                        // Skips the wait once the barrier has no participants left, so
                        // SignalAndWait cannot throw for that reason.
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return removes this device from the barrier.
                bool res = driver.PowerOff(postConnectAction);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // A failed PowerOff also triggers the continuation from the calling thread.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // The AND of all PowerOff return values.
            return result;
        }

        /// <summary>
        /// Печать команды принудительного перехода всех устройств из заданного объекта класса <see cref="Info"/>
        /// в режим не активного выхода
        /// </summary>
        /// <returns></returns>
        public bool StopProcessCommand()
        {
            // Stop command with no continuation and no error handler.
            return this.StopProcessCommand(null, null);
        }

        /// <summary>
        /// Печать команды принудительного перехода всех устройств из заданного объекта класса <see cref="Info"/>
        /// в режим не активного выхода
        /// </summary>
        /// <returns></returns>
        public bool StopProcessCommand(Action<Commands> postCommandAction, Action<InfoException> exeption = null)
        {
            // A null Info runs the continuation once and returns false without sending anything.
            if (this._retomInfo == null)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
                return false;
            }

            var _exeptions = new List<InfoException>();

            bool result = true;

            // The callbacks below never add to _exeptions, so in practice only the final branch is
            // reached, and it runs the continuation. The error branches differ from the other
            // commands in one respect: without a handler they throw without running the
            // continuation first.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
            {
                if (_exeptions.Count > 0)
                {
                    if (exeption != null)
                    {
                        foreach (var excep in _exeptions)
                        {
                            exeption(new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep));
                        }
                    }
                    else
                    {
                        foreach (var excep in _exeptions)
                        {
                            throw new InfoException(_resources.Exception_Connect, _resources.Exception_Title, excep);
                        }
                    }
                }
                else
                {
                    if (postCommandAction != null)
                    {
                        postCommandAction(this);
                    }
                }
            }
            );

            // Called once before StopProcess is sent to any device.
            CommandLoggingExtension.SetLogStopProcessCommand(this);

            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                Action postStopAction = null;

                IDriver driver = retom.Driver;

                // The callback only signals the barrier; no device state is checked after
                // stopping.
                postStopAction = () =>
                    {
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return removes this device's participant so the others can complete the
                // phase.
                bool res = driver.StopProcess(postStopAction);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // Any failed StopProcess call also runs the continuation here.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // True only when every StopProcess call returned true.
            return result;
        }

        /// <summary>
        /// Печать команды задания секвенсоров всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool SendBanksManualCommand()
        {
            // Sends the sequencer banks with no continuation.
            return this.SendBanksManualCommand(null);
        }

        /// <summary>
        /// Печать команды задания секвенсоров всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        public bool SendBanksManualCommand(Action<Commands> postCommandAction)
        {
            // Unlike the four commands above, a null Info returns false without running the
            // continuation. There is also no error handler here.
            if (this._retomInfo == null)
            {
                return false;
            }

            bool result = true;

            // The post-phase action only runs the continuation; nothing about the devices is
            // checked after the send.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (postCommandAction != null)
                    {
                        postCommandAction(this);
                    }
                }
            );

            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                // Each device gets its own document: a root element that wraps that device's
                // sequencer element, sent to the driver as XML text.
                XDocument xdoc = new XDocument();
                XElement xroot = new XElement("root");
                xdoc.Add(xroot);

                xroot.Add(retom.Sequencer.GetXElement);

                string strData = xdoc.ToString();

                IDriver driver = retom.Driver;

                Action postStopAction = null;

                postStopAction = () =>
                    {
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return removes this device's barrier participant below.
                bool res = driver.SendManualBanks(strData, postStopAction);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }

                // After the send, whatever its result, each digital output with Trigger None has
                // its local Value set to true when its InitState is NC and to false otherwise.
                // Outputs that have a trigger keep their value.
                foreach( var digitalOutput in retom.RetomDigitalOutputs)
                {
                    if (digitalOutput.Trigger == DigitalOutputTriggerEnum.None)
                    {
                        digitalOutput.Value = digitalOutput.InitState == DigitalOutputTypeEnum.NC;
                    }
                }
            }

            // Any failed send also runs the continuation on the calling thread.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // The AND of the SendManualBanks results.
            return result;
        }

        /// <summary>
        /// Печать команды задания настроек выборки АЦП всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        /// <param name="startOsc">
        /// Значение <paramref name="startOsc"/> равное true - требование ПУ постоянно
        /// прокручивать осциллограммы (запуск непрерывного осциллографирования).
        /// Значение <paramref name="startOsc"/> равное false - требование ПУ не прокручивать осциллограммы
        /// (остановка непрерывного осциллографирования).
        /// Значение <paramref name="startOsc"/> равное null - работа ПУ по предыдущему требованию, т.е. считается,
        /// что не было ни запроса остановки имеякщегося непрерывного осциллографирования, ни запроса на запуск непрерывного
        /// осциллографирования, только запрос установок АЦП
        /// </param>
        public bool SendADCSettingsCommand(bool? startOsc)
        {
            // Passes no config, so the Info's OscillConfig is used, and passes no continuation.
            return this.SendADCSettingsCommand(startOsc, null, null);
        }        

        /// <summary>
        /// Печать команды задания настроек выборки АЦП всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        /// <param name="startOsc">
        /// Значение <paramref name="startOsc"/> равное true - требование ПУ постоянно
        /// прокручивать осциллограммы (запуск непрерывного осциллографирования).
        /// Значение <paramref name="startOsc"/> равное false - требование ПУ не прокручивать осциллограммы
        /// (остановка непрерывного осциллографирования).
        /// Значение <paramref name="startOsc"/> равное null - работа ПУ по предыдущему требованию, т.е. считается,
        /// что не было ни запроса остановки имеякщегося непрерывного осциллографирования, ни запроса на запуск непрерывного
        /// осциллографирования, только запрос установок АЦП
        /// </param>
        public bool SendADCSettingsCommand(bool? startOsc, OsilloscopeConfig config)
        {
            // A null config falls back to the Info's OscillConfig; no continuation is passed.
            return this.SendADCSettingsCommand(startOsc, config, null);
        }       

        /// <summary>
        /// Печать команды задания настроек выборки АЦП всех устройств из заданного объекта класса <see cref="Info"/>
        /// </summary>
        /// <param name="startOsc">
        /// Значение <paramref name="startOsc"/> равное true - требование ПУ постоянно
        /// прокручивать осциллограммы (запуск непрерывного осциллографирования).
        /// Значение <paramref name="startOsc"/> равное false - требование ПУ не прокручивать осциллограммы
        /// (остановка непрерывного осциллографирования).
        /// Значение <paramref name="startOsc"/> равное null - работа ПУ по предыдущему требованию, т.е. считается,
        /// что не было ни запроса остановки имеякщегося непрерывного осциллографирования, ни запроса на запуск непрерывного
        /// осциллографирования, только запрос установок АЦП
        /// </param>
        public bool SendADCSettingsCommand(bool? startOsc, OsilloscopeConfig config, Action<Commands> postCommandAction)
        {
            // A null Info returns false without running the continuation.
            if (this._retomInfo == null)
            {
                return false;
            }

            bool result = true;

            // The post-phase action only runs the continuation once every remaining device has
            // signaled.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (postCommandAction != null)
                    {
                        postCommandAction(this);
                    }
                }
            );

            // Every device goes through the folder pruning and file naming below, including one
            // that is later skipped for having no analog channels.
            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                // The settings for each device name a file in adc_folder under the system temp
                // path. The folder is created on first use.
                string directory = Path.Combine(Path.GetTempPath(), "adc_folder");

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                DirectoryInfo dirInfo = new DirectoryInfo(directory);

                var myfiles = dirInfo.GetFileSystemInfos();
                // Ordered oldest first by creation time. GetFileSystemInfos returns both files and
                // subfolders.
                var files = myfiles.OrderBy(f => f.CreationTime).ToList();

                // Trims the folder to five entries by deleting the oldest, before the new name is
                // chosen. For example, with 7 entries the two oldest are deleted and 5 remain;
                // with 5 or fewer nothing is deleted. The trim runs again for each device.
                while (files.Count > 5)
                {
                    var file = files.First();
                    File.Delete(file.FullName);
                    files.Remove(file);
                }

                // A fresh GUID per device gives each one a distinct name without an extension. The
                // file is only named here, not created.
                string fullFileName = Path.Combine(directory, "retadc_" + Guid.NewGuid().ToString());

                // Only devices with analog input channels get ADC settings; the else branch drops
                // the others from the barrier.
                if (retom.RetomAnalogInputChanels != null && retom.RetomAnalogInputChanels.Count > 0)
                {
                    AnalogInputInfo analogInputTriggering = null;
                    DigitalInputInfo digitalInputTriggering = null;

                    // A null config is replaced by the Info's OscillConfig on the first device
                    // that reaches this point. Because the parameter itself is reassigned, later
                    // devices use that same object.
                    if (config == null)
                    {
                        config = this._retomInfo.OscillConfig;
                    }

                    // Finds this device's triggering analog input: the first selected entry that
                    // belongs to it. A virtual input counts only when exactly one of its members
                    // belongs to this device, and that member is taken. With zero or several
                    // matching members the search moves on to the next entry.
                    foreach (var inp in config.SelectedAnalogInputList)
                    {
                        if (inp is VirtualAnalogInputInfo)
                        {
                            var virtInput = inp as VirtualAnalogInputInfo;
                            var inputs = virtInput.Where(p => p.ParentRetom.GUID == retom.GUID);
                            if (inputs.Count() == 1)
                            {
                                analogInputTriggering = inputs.First() as AnalogInputInfo;
                                break;
                            }
                        }
                        else if (inp.ParentRetom.GUID == retom.GUID)
                        {
                            analogInputTriggering = inp;
                            break;
                        }
                    }

                    // The same search over the selected digital inputs finds this device's
                    // triggering digital input.
                    foreach (var inp in config.SelectedDigitalInputList)
                    {
                        if (inp is VirtualDigitalInputInfo)
                        {
                            var virtInput = inp as VirtualDigitalInputInfo;
                            var inputs = virtInput.Where(p => p.ParentRetom.GUID == retom.GUID);
                            if (inputs.Count() == 1)
                            {
                                digitalInputTriggering = inputs.First();
                                break;
                            }
                        }
                        else if (inp.ParentRetom.GUID == retom.GUID)
                        {
                            digitalInputTriggering = inp;
                            break;
                        }
                    }

                    // Builds a list of the device's discrete input names, each followed by a
                    // semicolon, with any semicolon inside a name removed. An input that belongs
                    // to a virtual input takes the name of the first such virtual input. For
                    // example, inputs K1 and K2, with K2 inside a virtual input named "Trip;A",
                    // give "K1;TripA;".
                    string digitalNames = "";
                    foreach (var input in retom.RetomDigitalInputs)
                    {
                        var vInput = this._retomInfo.VirtualDigitalInputs.Where(x => x.Contains(input));
                        digitalNames += (vInput.Count() > 0 ? vInput.First().Name.Replace(";", "") : input.Name.Replace(";", "")) + ";";
                    }

                    string aNames = "";
                    string sNames = "";

                    // ADC1 and ADC2 take analog channels 0 and 1. A channel's name comes from the
                    // virtual analog channel that contains it, but only when exactly one does;
                    // otherwise the name stays empty.
                    var aInput = this._retomInfo.VirtualAnalogInputChanels.Where(x => x.Contains(retom.RetomAnalogInputChanels[0]));
                    if (aInput.Count() == 1)
                    {
                        aNames = aInput.First().Name;
                    }

                    var sInput = this._retomInfo.VirtualAnalogInputChanels.Where(x => x.Contains(retom.RetomAnalogInputChanels[1]));
                    if (sInput.Count() == 1)
                    {
                        sNames = sInput.First().Name;
                    }

                    // IsOscillEnabled passes the nullable startOsc through unchanged. Each ADC
                    // range is the 1-based position of the selected range in its list, so a
                    // selected range missing from the list gives IndexOf −1 and thus 0. Trigger
                    // indexes fall back to 0 when no input was found. PointsByPeriod is
                    // SamplingFreq / 50 rounded; for example, 10000 gives 200. A result above 255
                    // makes Convert.ToByte throw OverflowException.
                    OscilloscopeSettingsStructure settings = new OscilloscopeSettingsStructure()
                    {
                        IsOscillEnabled = startOsc,
                        IsEnableADC1 = retom.RetomAnalogInputChanels[0].IsEnabled == true,
                        IsEnableADC2 = retom.RetomAnalogInputChanels[1].IsEnabled == true,
                        RangeOfADC1 = Convert.ToByte(retom.RetomAnalogInputChanels[0].RangeList.IndexOf(retom.RetomAnalogInputChanels[0].SelectedRange) + 1),
                        RangeOfADC2 = Convert.ToByte(retom.RetomAnalogInputChanels[1].RangeList.IndexOf(retom.RetomAnalogInputChanels[1].SelectedRange) + 1),
                        FullComtradeFileName = fullFileName,
                        LatchTime = config.LatchTime,
                        IsLoadDiskreteInputsBuffer = config.LoadDigitalInputs,
                        UpdateTime = config.UpdateTime,
                        NameADC1 = aNames,
                        NameADC2 = sNames,
                        IndexOfTriggeringAnalogInput = Convert.ToByte(analogInputTriggering != null ? analogInputTriggering.Index : 0),
                        ValueOfTriggeringAnalogInput = config.AnalogInputTriggeringValue,
                        IndexOfTriggeringDigitalInput = Convert.ToByte(digitalInputTriggering != null ? digitalInputTriggering.Index : 0),
                        TypeOfTriggeringDigitalInput = Convert.ToByte(config.DigitalInputTriggeringLevel),
                        PointsByPeriod = Convert.ToByte(Math.Round(config.SamplingFreq / 50.0)),
                        NameDiscreteInputs = digitalNames
                    };

                    // Single mode without a trigger selects RegularMode. Any other mode without a
                    // trigger selects HighSpeedMode when UpdateTime and LatchTime differ by more
                    // than GlobalConstants.epsilon, and UniMode otherwise. For example, UpdateTime
                    // 0.5 and LatchTime 0.1 give HighSpeedMode. LevelTrigger and
                    // BinaryInputTrigger select their own modes. Any other Triggering value leaves
                    // Mode at its default.
                    if (config.Mode == OscilloscopeModeEnum.Single && config.Triggering == OscilloscopeTriggeringEnum.NoTrigger)
                    {
                        settings.Mode = (byte)RetomOscilloscopeModeEnum.RegularMode;
                    }
                    else if (config.Triggering == OscilloscopeTriggeringEnum.NoTrigger)
                    {
                        if (Math.Abs(config.UpdateTime - config.LatchTime) > GlobalConstants.epsilon)
                        {
                            settings.Mode = (byte)RetomOscilloscopeModeEnum.HighSpeedMode;
                        }
                        else
                        {
                            settings.Mode = (byte)RetomOscilloscopeModeEnum.UniMode;
                        }
                    }
                    else if (config.Triggering == OscilloscopeTriggeringEnum.LevelTrigger)
                    {
                        settings.Mode = (byte)RetomOscilloscopeModeEnum.LevelMode;
                    }
                    else if (config.Triggering == OscilloscopeTriggeringEnum.BinaryInputTrigger)
                    {
                        settings.Mode = (byte)RetomOscilloscopeModeEnum.BinaryInputMode;
                    }

                    IDriver driver = retom.Driver;
                    Action postCommmand = null;

                    // The callback only signals the barrier. The wait is skipped when no
                    // participants remain, and exceptions from it stop in the empty catch.
                    postCommmand = () =>
                        {
                            if (_commandBarrier.ParticipantCount > 0)
                            {
                                try
                                {
                                    _commandBarrier.SignalAndWait();
                                }
                                catch
                                {
                                }
                            }
                        };

                    // A false return removes this device's participant so the others do not wait
                    // for it.
                    bool res = driver.SetADCSettings(settings, postCommmand);
                    result &= res;

                    if (!res)
                    {
                        _commandBarrier.RemoveParticipant();
                    }
                }
                else
                {
                    // This device never receives a callback, so its participant is removed here.
                    // That keeps the remaining devices from waiting on it.
                    _commandBarrier.RemoveParticipant();
                    continue;
                }
            }

            // Any failed SetADCSettings also triggers the continuation here; devices skipped for
            // having no channels do not affect the result.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // True when every device that was sent settings accepted the call. This includes the
            // case where no device had analog channels.
            return result;
        }

        /// <summary>
        /// Печать команды задания установок вспомогательного выхода постоянного тока
        /// (Служебная команда, которую формирует приложение)
        /// </summary>
        public bool SendAuxDCSettingsCommand()
        {
            // Sends the aux DC settings with no continuation.
            return this.SendAuxDCSettingsCommand(null);
        }

        /// <summary>
        /// Печать команды задания установок вспомогательного выхода постоянного тока
        /// (Служебная команда, которую формирует приложение)
        /// </summary>
        public bool SendAuxDCSettingsCommand(Action<Commands> postCommandAction)
        {
            // A null Info returns false without running the continuation.
            if (this._retomInfo == null)
            {
                return false;
            }

            bool result = true;

            // The post-phase action runs the continuation once all remaining devices have
            // signaled.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (postCommandAction != null)
                    {
                        postCommandAction(this);
                    }
                }
            );

            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                IDriver driver = retom.Driver;
                // Only the first aux DC channel is used. A device with no such channel is sent
                // "disabled" with magnitude 0.0. Otherwise the flag is the channel's IsEnabled
                // compared with true, and the magnitude is read through Magnitude.Value.
                bool isAuxDcEnable = retom.RetomAuxDCChanels.Count > 0 ? (retom.RetomAuxDCChanels[0].IsEnabled == true) : false;
                double auxDcMagnitude = retom.RetomAuxDCChanels.Count > 0 ? retom.RetomAuxDCChanels[0].Magnitude.Value : 0.0;

                Action postCommmand = null;

                postCommmand = () =>
                    {
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return removes this device's participant below.
                bool res = driver.SetAuxDCSettings(isAuxDcEnable, auxDcMagnitude, postCommmand);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // Any failed call also runs the continuation on the calling thread.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // The AND of the SetAuxDCSettings results.
            return result;
        }

        /// <summary>
        /// Печать команды задания установок режима питания синхронных измерений
        /// </summary>
        public bool SetPowerSynchronization()
        {
            // Sends the power synchronization setting with no continuation.
            return this.SetPowerSynchronization(null);
        }

        /// <summary>
        /// Печать команды задания установок режима питания синхронных измерений
        /// </summary>
        public bool SetPowerSynchronization(Action<Commands> postCommandAction)
        {
            // A null Info returns false without running the continuation.
            if (this._retomInfo == null)
            {
                return false;
            }

            bool result = true;

            // One participant per device; the post-phase action only runs the continuation.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (postCommandAction != null)
                    {
                        postCommandAction(this);
                    }
                }
            );

            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                IDriver driver = retom.Driver;
                // Each device is sent its own IsPowerSynchronization flag, read before the driver
                // call.
                bool powerSynch = retom.IsPowerSynchronization;
                                
                Action postCommmand = null;

                // Signals the barrier when the driver finishes; the wait is skipped once no
                // participants remain.
                postCommmand = () =>
                    {
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return drops this device from the barrier.
                bool res = driver.SetPowerSynchronization(powerSynch, postCommmand);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // A failed call also runs the continuation here.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // True only when every SetPowerSynchronization call returned true.
            return result;
        }

        /// <summary>
        /// Печать команды задания установок реакции на дефект устройства (без отключения)
        /// </summary>
        public bool SetWorkWithoutFaults()
        {
            // Sends the fault reaction settings with no continuation.
            return this.SetWorkWithoutFaults(null);
        }

        /// <summary>
        /// Печать команды задания установок реакции на дефект устройства (без отключения)
        /// </summary>
        public bool SetWorkWithoutFaults(Action<Commands> postCommandAction)
        {
            // A null Info returns false without running the continuation.
            if (this._retomInfo == null)
            {
                return false;
            }

            bool result = true;

            // The post-phase action only runs the continuation after all remaining devices signal.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (postCommandAction != null)
                    {
                        postCommandAction(this);
                    }
                }
            );

            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                IDriver driver = retom.Driver;
                // Unlike the power-on callback, which sends false, this sends the device's own
                // IsWorkWithoutFaults flag together with its IsAllowOverload.
                bool workWithoutFaults = retom.IsWorkWithoutFaults;
                bool allowOverload = retom.IsAllowOverload;

                Action postCommmand = null;

                // Signals the barrier after the driver finishes; exceptions from the wait stop in
                // the empty catch.
                postCommmand = () =>
                    {
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return removes this device's participant below.
                bool res = driver.SetWorkWithoutFaults(workWithoutFaults, allowOverload, postCommmand);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // A failed call also triggers the continuation here.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // The AND of the SetWorkWithoutFaults results.
            return result;
        }

        /// <summary>
        /// Печать команды задания установок синхронизации инициализации записи осциллограмм от множества устройств
        /// </summary>
        public bool SetMasterSlaveSync()
        {
            // Sends the master/slave sync role of every device with no continuation.
            return this.SetMasterSlaveSync(null);
        }

        /// <summary>
        /// Печать команды задания установок синхронизации инициализации записи осциллограмм от множества устройств
        /// </summary>
        public bool SetMasterSlaveSync(Action<Commands> postCommandAction)
        {
            // A null Info returns false without running the continuation.
            if (this._retomInfo == null)
            {
                return false;
            }

            bool result = true;

            // The post-phase action only runs the continuation once every remaining device has
            // signaled.
            Barrier _commandBarrier = new Barrier(this._retomInfo.WorkingRetoms.Count, b =>
                {
                    if (postCommandAction != null)
                    {
                        postCommandAction(this);
                    }
                }
            );

            foreach (var retom in this._retomInfo.WorkingRetoms)
            {
                // Code 0 is sent to every device when master-slave sync is disabled. When it is
                // enabled, each device is Slave except the one whose GUID matches the Info's
                // Master, which is Master; with no Master set, all devices are Slave. For example,
                // devices A, B and C with B as master send Slave, Master, Slave.
                byte syncMasSlave = 0;                

                if (this._retomInfo.IsEnabledMasterSlaveSync)
                {
                    syncMasSlave = (byte)MasterSlaveTypeEnum.Slave;
                    if (this._retomInfo.Master != null && retom.GUID == this._retomInfo.Master.GUID)
                    {
                        syncMasSlave = (byte)MasterSlaveTypeEnum.Master;
                    }
                }

                IDriver driver = retom.Driver;
                Action postCommmand = null;

                // Signals the barrier when the driver finishes; the wait is skipped on an empty
                // barrier.
                postCommmand = () =>
                    {
                        if (_commandBarrier.ParticipantCount > 0)
                        {
                            try
                            {
                                _commandBarrier.SignalAndWait();
                            }
                            catch
                            {
                            }
                        }
                    };

                // A false return removes this device's participant below.
                bool res = driver.SetSyncMasterSlave(syncMasSlave, postCommmand);
                result &= res;

                if (!res)
                {
                    _commandBarrier.RemoveParticipant();
                }
            }

            // Any failed call also runs the continuation on the calling thread.
            if (!result)
            {
                if (postCommandAction != null)
                {
                    postCommandAction(this);
                }
            }

            // True only when every SetSyncMasterSlave call returned true.
            return result;
        }
        #endregion

        #region Protected&internal methods
        /// <summary>
        /// Translates the configured connection kind into the driver's byte code for the address
        /// structure used by ConnectCommand.
        /// </summary>
        internal byte GetRetomTypeConnection(ConnectTypeEnum connection)
        {
            switch (connection)
            {
                case ConnectTypeEnum.COMPort:
                    return (byte)RetomDriver.ConnectTypeEnum.COM;

                case ConnectTypeEnum.USB:
                    return (byte)RetomDriver.ConnectTypeEnum.USB;

                case ConnectTypeEnum.NET:
                    return (byte)RetomDriver.ConnectTypeEnum.NET;

                // Any value other than COMPort, USB or NET falls back to the NET code.
                default:
                    return (byte)RetomDriver.ConnectTypeEnum.NET;
            }
        }
        #endregion
    }
}
