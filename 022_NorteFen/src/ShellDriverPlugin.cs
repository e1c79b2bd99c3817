/*
 * Works out, once at construction, whether the ZRetEx COM driver is registered and whether its
 * version matches the ZRetEx.exe that sits beside this assembly. The result is exposed to the
 * shell as a severity plus localized message and tooltip text. The constructor only stores a
 * status key and two version strings. The text properties look that key up on every read, so they
 * follow the culture and resources current at read time. StatusMessage is shared with the driver
 * check window's view model, so both show the same text for a status.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel.Composition;

using RetBase.Programms;
using DranoVan.Windows;
using System.IO;

namespace NorteFen
{
    /// <summary>
    /// Severity shown for the driver check. The constructor sets Error when the driver can't be
    /// created or the exe is missing, Varning for any version difference, and OK only when the
    /// versions match exactly.
    /// </summary>
    public enum ShellDriverStatusEnum
    {
        OK,
        Varning,
        Error
    }

    /// <summary>
    /// Adds driver status to the shell plugin contract: a raw status key resolved into display text
    /// and tooltip text, plus its severity.
    /// </summary>
    public interface IAppDriverPlugin: IApplicationPlugin
    {
        /// <summary>
        /// статус драйвера
        /// </summary>
        string DriverStatusString { get; }
        string DriverStatusToolTipString { get; }
        /// <summary>
        /// статус драйвера
        /// </summary>
        ShellDriverStatusEnum DriverStatus { get; }

        
    }
    /// <summary>
    /// класс плагина к shel
    /// </summary>
    public class ShellDriverPlugin : ShellPlugin, IAppDriverPlugin
    {

        /// <summary>
        /// Set only by the constructor; it stays at its default (OK) until then.
        /// </summary>
        ShellDriverStatusEnum _driverStatus;
        /// <summary>
        /// Status key such as "Driver_OK". It is both the lookup suffix for dictionary entries and
        /// the fallback text when no entry is found.
        /// </summary>
        string _driverStatusString = string.Empty;

        /// <summary>
        /// Version reported by the COM driver. It stays empty when the driver couldn't be created
        /// or the exe is missing.
        /// </summary>
        string _zretexVersion = string.Empty;
        /// <summary>
        /// ProductVersion of the ZRetEx.exe found next to this assembly.
        /// </summary>
        string _fileVersion = string.Empty;
        /// <summary>
        /// статус драйвера
        /// </summary>
        public string DriverStatusString
        {
            get
            {
                // Resolved on every read against the plugin's culture and application assembly;
                // the result is not cached.
                return StatusMessage(_driverStatusString, _zretexVersion, _fileVersion, _culture, this.ApplicationAssembly);
            }
            private set
            {
                _driverStatusString = value;
            }

        }

        /// <summary>
        /// Text of a status key ("Message_" + key) in the program's dictionary for the culture, with
        /// the versions filled in; the driver check window shows it as the shell tile does.
        /// </summary>
        internal static string StatusMessage(string status, string version, string fileVersion, System.Globalization.CultureInfo cultureInfo, Assembly applicationAssembly)
        {
            // A culture name such as "ru-RU", used twice in the dictionary path below.
            string culture = cultureInfo.ToString();

            string applicationName = applicationAssembly.GetName().Name;
            string result = string.Empty;
            ResourceDictionary r = new ResourceDictionary();
            try
            {
                // With assembly "NorteFen" and culture "ru-RU" this gives
                // "NorteFen;component/Resources/ru-RU/LocalizationDictionary.ru-RU.xaml". A
                // missing dictionary throws here, and the exception is only logged.
                r.Source = new Uri(applicationName + ";component/Resources/" + culture + "/LocalizationDictionary." + culture + ".xaml", UriKind.Relative);

                // A missing key gives null rather than an exception.
                result = r["Message_" + status] as string;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Falls back to the raw key, so a missing dictionary or entry still shows text such as
            // "Driver_Is_Old".
            if (string.IsNullOrEmpty(result))
            {
                result = status;
            }
            // The placeholders are replaced whether the text came from the dictionary or from the
            // fallback key.
            result = result.Replace("%VERSION%", version);
            result = result.Replace("%FILE_VERSION%", fileVersion);
            return result;
        }
        /// <summary>
        /// Same lookup as StatusMessage, but under the "ToolTip_" prefix and always with the
        /// plugin's own culture and assembly.
        /// </summary>
        public string DriverStatusToolTipString
        {
            get
            {
                string applicationName = this.ApplicationAssembly.GetName().Name;
                string result = string.Empty;
                ResourceDictionary r = new ResourceDictionary();
                try
                {
                    r.Source = new Uri(
                        applicationName
                        + ";component/Resources/"
                        + _culture.ToString()
                        + "/LocalizationDictionary."
                        + _culture.ToString()
                        + ".xaml"
                        , UriKind.Relative);

                    result = r["ToolTip_" + _driverStatusString] as string;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                if (string.IsNullOrEmpty(result))
                {
                    result = _driverStatusString;
                }
                result = result.Replace("%VERSION%", _zretexVersion);
                result = result.Replace("%FILE_VERSION%", _fileVersion);
                return result;
            }

        }
        /// <summary>
        /// статус драйвера чека
        /// </summary>
        public ShellDriverStatusEnum DriverStatus
        {
            get { return _driverStatus; }
        }


        /// <summary>
        /// конструктор
        /// </summary>
        public ShellDriverPlugin()
        {
            // COM driver instance. Every path that gets past its creation calls DestroyRetomDriver
            // before returning.
            ZRetEx.CZRetExDoc f = null;

            try
            {
                Type ff = Type.GetTypeFromCLSID(new Guid("FB9495A5-A63A-4F4A-AA83-30C27CC41866"));
                // Creation fails when the COM server isn't registered, which is reported as the
                // driver not being installed; there is no instance to release in that case.
                f = new ZRetEx.CZRetExDoc();

            }
            catch (Exception)
            {
                _driverStatusString = "Driver_Not_Install";
                _driverStatus = ShellDriverStatusEnum.Error;
                return;
            }
            // Turns the assembly's CodeBase URI into a folder path by dropping the file scheme
            // prefix; the exe is expected in that same folder.
            string currentFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase.Replace("file:///", ""));
            string fileServer = currentFolder + "\\ZRetEx.exe";

            if (!File.Exists(fileServer))
            {
                _driverStatusString = "Driver_Err_File_Not_Exist";
                _driverStatus = ShellDriverStatusEnum.Error;
                f.DestroyRetomDriver();
                f = null;
                return;
            }
            // The driver's version goes straight into the field that the status texts use for
            // %VERSION%.
            f.GetVersion(out _zretexVersion);
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fileServer);
            _fileVersion = fileVersionInfo.ProductVersion;
            if (!fileVersionInfo.ProductVersion.Equals(_zretexVersion))
            {
                {
                    // The driver version's parts, in the order major, minor, build, private, are
                    // compared against the matching parts of the file's version.
                    string[] vs = _zretexVersion.Split('.');
                    int i;
                    for (int v = 0; v < vs.Length; v++)
                    {
                        // Non-numeric parts are skipped, and parts past the fourth match no case.
                        if (int.TryParse(vs[v], out i))
                        {
                            switch (v)
                            {
                                case 0:
                                    {
                                        if (i < fileVersionInfo.ProductMajorPart)
                                        {
                                            _driverStatusString = "Driver_Is_Old";
                                            _driverStatus = ShellDriverStatusEnum.Varning;
                                            f.DestroyRetomDriver();
                                            f = null;
                                            return;
                                        }
                                    }
                                    break;
                                case 1:
                                    {
                                        if (i < fileVersionInfo.ProductMinorPart)
                                        {
                                            _driverStatusString = "Driver_Is_Old";
                                            _driverStatus = ShellDriverStatusEnum.Varning;
                                            f.DestroyRetomDriver();
                                            f = null;
                                            return;
                                        }
                                    }
                                    break;
                                case 2:
                                    {
                                        if (i < fileVersionInfo.ProductBuildPart)
                                        {
                                            _driverStatusString = "Driver_Is_Old";
                                            _driverStatus = ShellDriverStatusEnum.Varning;
                                            f.DestroyRetomDriver();
                                            f = null;
                                            return;
                                        }
                                    }
                                    break;
                                case 3:
                                    {
                                        if (i < fileVersionInfo.ProductPrivatePart)
                                        {
                                            _driverStatusString = "Driver_Is_Old";
                                            _driverStatus = ShellDriverStatusEnum.Varning;
                                            f.DestroyRetomDriver();
                                            f = null;
                                            return;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                _driverStatusString = "Driver_Version_Is_Not_Equal";
                _driverStatus = ShellDriverStatusEnum.Varning;
                f.DestroyRetomDriver();
                f = null;
                return;
            }

            // Only exact string equality of the two versions reaches OK.
            _driverStatusString = "Driver_OK";
            _driverStatus = ShellDriverStatusEnum.OK;
            f.DestroyRetomDriver();
            f = null;
        }
    }
}
