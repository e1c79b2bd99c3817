/*
 * Serves both as the Windows service host and as a small command-line controller for the service
 * named "RetomFinder". Main scans the arguments for a control switch and dispatches to start,
 * stop, restart, install, uninstall or a help form. With no switch, it hands a RetomFinder
 * instance to the service control manager. When IsUserAdministrator returns false, start, stop and
 * restart relaunch this same executable with the matching switch under the "runas" verb and wait
 * for it, so the real work happens in the elevated copy. Install and uninstall delegate to
 * InstallUtil from the .NET 4 framework folder.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Reflection;
using System.Security.Principal;
using RetFinderService;

namespace RetFinderService {
  /// <summary>
  /// Главный класс 
  /// </summary>
  static class Program {
    static void Main() {
      // GetCommandLineArgs includes the executable path as its first element, so every check below
      // scans it too. Matching is case-insensitive through ToLower, so "-ST" or "--Start" also
      // select start.
      var _args = Environment.GetCommandLineArgs();

      // Switches are tested in a fixed order and only the first match runs: given both "--stop"
      // and "--start", start wins and stop is ignored.
      if (_args.Any(x => !string.IsNullOrEmpty(x) && (x.ToLower().Equals("--start") || x.ToLower().Equals("-st")))) {
        StartService();
        return;
      }

      if (_args.Any(x => !string.IsNullOrEmpty(x) && (x.ToLower().Equals("--stop") || x.ToLower().Equals("-sp")))) {
        StopService();
        return;
      }

      if (_args.Any(x => !string.IsNullOrEmpty(x) && (x.ToLower().Equals("--restart") || x.ToLower().Equals("-r")))) {
        RestartService();
        return;
      }

      if (_args.Any(x => !string.IsNullOrEmpty(x) && (x.ToLower().Equals("--install") || x.ToLower().Equals("-i")))) {
        InstallService();
        return;
      }

      if (_args.Any(x => !string.IsNullOrEmpty(x) && (x.ToLower().Equals("--uninstall") || x.ToLower().Equals("-u")))) {
        UninstallService();
        return;
      }

      if (_args.Any(x => !string.IsNullOrEmpty(x) && (x.ToLower().Equals("--help") || x.ToLower().Equals("-h")))) {
        var _frm = new FormHelp();
        _frm.ShowDialog();
        return;
      }

      // Reached only when no known switch is present, which is how the service control manager
      // launches the process; ServiceBase.Run blocks until the service stops.
      ServiceBase[] _servicesToRun;
      _servicesToRun = new ServiceBase[] { 
        new RetomFinder()
      };
      ServiceBase.Run(_servicesToRun);
    }
   
    /// <summary>
    /// Является ли текущий пользователь - администратором
    /// </summary>
    /// <returns></returns>
    internal static bool IsUserAdministrator() {
      // Any exception while reading the current identity yields false, which sends callers down
      // the elevation path instead of failing.
      bool _isAdmin;
      WindowsIdentity user = null;
      try {

        //get the currently logged in user
        user = WindowsIdentity.GetCurrent();
        WindowsPrincipal principal = new WindowsPrincipal(user);
        _isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
      } catch (UnauthorizedAccessException) {
        _isAdmin = false;
      } catch (Exception) {
        _isAdmin = false;
      } finally {
        if (user != null) {
          user.Dispose();
        }
      }
      return _isAdmin;
    }
 
    /// <summary>
    /// Запуск службы
    /// </summary>

    internal static void StartService() {

      // A non-admin caller does no service work itself: it starts an elevated copy with "--start",
      // blocks until that copy exits, and returns. Any exception from launching or waiting is
      // swallowed, so nothing reports whether the copy succeeded.
      if (!IsUserAdministrator()) {
        var _exeName = Assembly.GetEntryAssembly().Location;

        var _procInfo = new ProcessStartInfo(_exeName);
        _procInfo.Arguments = "--start";
        var _process = new Process();
        // This is the new flag which works for Vista and Windows 7
        if (Environment.OSVersion.Version.Major >= 6) {
          _procInfo.Verb = "runas";
        }

        try {
          var _exeProcess = Process.Start(_procInfo);
          _exeProcess.WaitForExit();
        } catch (Exception) {
        }
        return;
      }

      // The lookup compares the service name exactly, with case sensitivity.
      var _service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == "RetomFinder");

      if (_service == null) {
        throw new Exception(string.Format("Service {0} not installed.", "RetomFinder"));
      }

      // Only a Stopped service is started; any other state, such as StartPending or Paused, is
      // left unchanged. WaitForStatus throws a timeout exception if Running is not reached within
      // 5 seconds.
      if (_service.Status == ServiceControllerStatus.Stopped) {
        _service.Start();
        _service.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 5));
      }
    }

    /// <summary>
    /// Остановка службы
    /// </summary>

    internal static void StopService() {

      if (!IsUserAdministrator()) {
        var _exeName = Assembly.GetEntryAssembly().Location;

        var _procInfo = new ProcessStartInfo(_exeName);
        _procInfo.Arguments = "--stop";
        var _process = new Process();
        // This is the new flag which works for Vista and Windows 7
        if (Environment.OSVersion.Version.Major >= 6) {
          _procInfo.Verb = "runas";
        }

        try {
          var _exeProcess = Process.Start(_procInfo);
          _exeProcess.WaitForExit();
        } catch (Exception) {
        }
        return;
      }

      var _service = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == "RetomFinder");

      if (_service == null) {
        throw new Exception(string.Format("Service {0} not installed.", "RetomFinder"));
      }

      // Both Running and Paused services are stopped, while a pending state is left as is; the
      // same 5-second wait limit applies.
      if (_service.Status == ServiceControllerStatus.Running || _service.Status == ServiceControllerStatus.Paused) {
        _service.Stop();
        _service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 5));
      }
    }

    /// <summary>
    /// Перезапуск службы
    /// </summary>
    internal static void RestartService() {
      if (!IsUserAdministrator()) {
        var _exeName = Assembly.GetEntryAssembly().Location;

        var _procInfo = new ProcessStartInfo(_exeName);
        _procInfo.Arguments = "--restart";
        var _process = new Process();
        // This is the new flag which works for Vista and Windows 7
        if (Environment.OSVersion.Version.Major >= 6) {
          _procInfo.Verb = "runas";
        }

        try {
          var _exeProcess = Process.Start(_procInfo);
          _exeProcess.WaitForExit();
        } catch (Exception) {
        }
        return;
      }

      // The process is already elevated here, so both calls skip their relaunch branch. Stopping
      // first and waiting for Stopped lets StartService see the Stopped state it requires.
      StopService();
      StartService();
    }

    /// <summary>
    /// Установка
    /// </summary>

    internal static void InstallService() {
      var _exeName = Assembly.GetEntryAssembly().Location;

      // InstallUtil is taken from the fixed 32-bit .NET 4 folder. The entry assembly path is
      // quoted so a path with spaces stays one argument.
      var _procInfo = new ProcessStartInfo("c:\\Windows\\Microsoft.NET\\Framework\\v4.0.30319\\InstallUtil.exe");
      _procInfo.Arguments = string.Format("\"{0}\"", _exeName);
      var _process = new Process();
      // This is the new flag which works for Vista and Windows 7
      if (Environment.OSVersion.Version.Major >= 6) {
        // Unlike the control methods, install does not relaunch itself: InstallUtil is elevated
        // directly, and only when the user is not an administrator.
        if (!IsUserAdministrator()) {
          _procInfo.Verb = "runas";
        }
      }

      try {
        var _exeProcess = Process.Start(_procInfo);
        _exeProcess.WaitForExit();
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Деинсталляция
    /// </summary>
    internal static void UninstallService() {
      var _exeName = Assembly.GetEntryAssembly().Location;

      var _procInfo = new ProcessStartInfo("c:\\Windows\\Microsoft.NET\\Framework\\v4.0.30319\\InstallUtil.exe");
      // "/u" makes InstallUtil run the uninstall step for the same assembly.
      _procInfo.Arguments = string.Format("/u \"{0}\"", _exeName);
      var _process = new Process();
      // This is the new flag which works for Vista and Windows 7
      if (Environment.OSVersion.Version.Major >= 6) {
        if (!IsUserAdministrator()) {
          _procInfo.Verb = "runas";
        }
      }

      try {
        var _exeProcess = Process.Start(_procInfo);
        _exeProcess.WaitForExit();
      } catch (Exception) {
      }
    }
  }

}
