/*
 * Writes an application start line, then logs changes to the working device list and the status
 * signals that the devices raise. StartLog must run first, since it attaches both handlers to the
 * given Info; calling it twice would attach each handler twice, and every line would then be
 * written twice. Each handler looks up the language resource again before formatting, and messages
 * name the device by its type name and its type-specific serial number.
 */
using System;
using QuaneDor.Driver;
using QuaneDor.Loging;
using QuaneDor.Resources;

namespace QuaneDor.Info.Extensions
{
	/// <summary>
	/// Ведение журнала работы приборов.
	/// </summary>
	internal static class InfoLoggingExtensions
	{
		/// <summary>
		/// One shared logger that every handler writes through.
		/// </summary>
		private static readonly Loging.RetomLogging _logging = Loging.RetomLogging.Log;
		/// <summary>
		/// Ресурсы языка.
		/// </summary>
		private static ILanguageResource _resources = null;
		/// <summary>
		/// Старт ведения журнала приложения.
		/// </summary>
		/// <param name="parent">Сущность приложения.</param>
		public static void StartLog(this QuaneDor.Info.Info parent)
		{
			_resources = QuaneDor.Resources.LanguageResource.GetResource();
			// Application and device-list lines pass 99 as the second argument, while connection,
			// power and run status lines pass 4.
			_logging.WriteLine(_resources.Logging_StartApplication, 99);

			// From here on, every add, remove or reset of the working device list is logged,
			// and so is every status event of the working devices' drivers.
			parent.WorkingRetoms.CollectionChanged += WorkingRetoms_CollectionChanged;
			parent.RetomEvent += Driver_RetomEvent;
		}

		private static void WorkingRetoms_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			_resources = QuaneDor.Resources.LanguageResource.GetResource();

			switch (e.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					// One Add event may carry several devices, and each one gets its own line in
					// the form "added-text name [ serial ]".
					foreach (Retom retom in e.NewItems)
					{
						_logging.WriteLine(string.Format("{0} {1} [ {2} ]", _resources.Logging_AddDevice, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 99);
					}
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					foreach (Retom retom in e.OldItems)
					{
						_logging.WriteLine(string.Format("{0} {1} [ {2} ]", _resources.Logging_RemoveDevice, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 99);
					}
					break;
				// Reset carries no item lists, so one generic line is written; Move and Replace
				// match no case and write nothing.
				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
					_logging.WriteLine(_resources.Logging_ResetDevice, 99);
					break;
			}
		}

		private static void Driver_RetomEvent(object sender, Driver.RetomEventArgs e)
		{
			// The sender is the device whose driver raised the event; without one there is no
			// device to name, so nothing is logged.
			Retom retom = sender as Retom;

			if (retom == null)
			{
				return;
			}

			_resources = QuaneDor.Resources.LanguageResource.GetResource();

			// Signal is a set of flags tested one by one, so a single event can write several
			// lines. For example, Connected together with PowerOn logs the connected line and then
			// the power-on line.
			if ((e.Signal & RetomStatusEnum.Connected) == RetomStatusEnum.Connected)
			{
				_logging.WriteLine(string.Format(_resources.Logging_Device_Connected, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 4);
			}
			if ((e.Signal & RetomStatusEnum.Disconnected) == RetomStatusEnum.Disconnected)
			{
				_logging.WriteLine(string.Format(_resources.Logging_Device_Disconnected, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 4);
			}
			if ((e.Signal & RetomStatusEnum.PowerOn) == RetomStatusEnum.PowerOn)
			{
				_logging.WriteLine(string.Format(_resources.Logging_Device_PowerOn, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 4);
			}
			if ((e.Signal & RetomStatusEnum.PowerOff) == RetomStatusEnum.PowerOff)
			{
				_logging.WriteLine(string.Format(_resources.Logging_Device_PowerOff, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 4);
			}
			if ((e.Signal & RetomStatusEnum.Started) == RetomStatusEnum.Started)
			{
				_logging.WriteLine(string.Format(_resources.Logging_Device_Started, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 4);
			}
			if ((e.Signal & RetomStatusEnum.Stoped) == RetomStatusEnum.Stoped)
			{
				// A bool true in Value logs the stopped message; anything else (the driver sends
				// the stop time) logs run-complete.
				if (e.Value is bool && (bool)e.Value)
				{
					_logging.WriteLine(string.Format(_resources.Logging_Device_Stoped, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 4);
				}
				else
				{
					_logging.WriteLine(string.Format(_resources.Logging_Device_RunComplate, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 4);
				}
			}
			// Demo mode lines pass 99, the same as list changes, not the 4 used for the status
			// lines above.
			if ((e.Signal & RetomStatusEnum.DemoModeOn) == RetomStatusEnum.DemoModeOn)
			{
				_logging.WriteLine(string.Format(_resources.Logging_Driver_IsDemoModeOn, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 99);
			}
			if ((e.Signal & RetomStatusEnum.DemoModeOff) == RetomStatusEnum.DemoModeOff)
			{
				_logging.WriteLine(string.Format(_resources.Logging_Driver_IsDemoModeOff, _resources.GetNameByType(retom.Type), _resources.GetSerialNumberByType(retom.Type, retom.RetomSN)), 99);
			}
		}
	}
}
