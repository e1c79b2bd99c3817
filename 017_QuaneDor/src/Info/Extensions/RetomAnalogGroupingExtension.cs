/*
 * Keeps a per-device choice of how analog current and voltage outputs are grouped, lists the
 * groupings each device type offers, and reports changes through two static events. The list
 * getters build a fresh list from the device type alone. Each setter writes the choice onto the
 * Retom, records it in a shared static dictionary and then raises its event. The group getters
 * read that dictionary and fall back to a per-type default until a setter has run for that device.
 * All state is static, so every caller sees the same groupings.
 */
using System;
using System.Collections.Generic;
using QuaneDor.Info.Base;
using QuaneDor.Info.Enums;

namespace QuaneDor.Info.Extensions
{
	public static class RetomAnalogGroupingExtension
	{
		/// <summary>
		/// Holds both groupings of one device; because it is a struct, an entry read from the
		/// dictionary is a copy and must be written back after a change.
		/// </summary>
		private struct grouping_st
		{
			public DefaultVirtualOutputConfigEnum Current;
			public DefaultVirtualOutputConfigEnum Voltage;
		}
		
		/// <summary>
		/// Keyed by Retom with the dictionary's default equality; the two setters add and update
		/// entries and nothing here removes them, so a device keeps its last choice for the life of
		/// the process.
		/// </summary>
		private static Dictionary<Retom, grouping_st> _retomGroupingList = new Dictionary<Retom, grouping_st>();
		private static Info _retomInfo = Info.RetomInfo;

		/// <summary>
		/// Raised by SetDefaultCurrentGroup with the Retom as sender; it fires on every call, even
		/// when the new group equals the old one.
		/// </summary>
		public static event EventHandler<RetomAnalogGroupingEventArg> CurrentGroupChangedEvent;
		/// <summary>
		/// Voltage counterpart, raised only by SetDefaultVoltageGroup.
		/// </summary>
		public static event EventHandler<RetomAnalogGroupingEventArg> VoltageGroupChangedEvent;

		/// <summary>
		/// Получить список всевозможных токовых схем группы аналоговых выходов на данном устройстве
		/// </summary>
		/// <param name="parent">Retom object</param>
		public static IList<DefaultVirtualOutputConfigEnum> GetDefaultCurrentOutputsList(this Retom parent)
		{
			// The result depends only on the Retom type, and each call returns a new list, so a
			// caller may change it without affecting later calls; Castom comes first in every
			// list. Unlike the setters and group getters, a null parent is not checked here.
			switch (parent.Type)
			{
				case RetomTypeEnum.Retom51:
				case RetomTypeEnum.Retom52:
					return new List<DefaultVirtualOutputConfigEnum>
					           {
									DefaultVirtualOutputConfigEnum.Castom,
									DefaultVirtualOutputConfigEnum.Phase3,
					               DefaultVirtualOutputConfigEnum.Phase1_3x,
					           };
				case RetomTypeEnum.Retom54:
					return new List<DefaultVirtualOutputConfigEnum>
					           {
									DefaultVirtualOutputConfigEnum.Castom,
									DefaultVirtualOutputConfigEnum.Phase3,
					               DefaultVirtualOutputConfigEnum.Phase1_3x,
					           };
				case RetomTypeEnum.Retom71:
				case RetomTypeEnum.Retom61:
				case RetomTypeEnum.Retom62:
					return new List<DefaultVirtualOutputConfigEnum>
					           {
									DefaultVirtualOutputConfigEnum.Castom,
									DefaultVirtualOutputConfigEnum.Phase3,
					               DefaultVirtualOutputConfigEnum.Phase3_1n,
					               DefaultVirtualOutputConfigEnum.Phase3_Phase3,
					               DefaultVirtualOutputConfigEnum.Phase3_2x,
					               DefaultVirtualOutputConfigEnum.Phase1_6x
					           };
				case RetomTypeEnum.Retom61850:
					return new List<DefaultVirtualOutputConfigEnum>
					           {
									DefaultVirtualOutputConfigEnum.Castom,
									DefaultVirtualOutputConfigEnum.Phase3,
					               DefaultVirtualOutputConfigEnum.Phase3_1n,
					           };
				// Types not named above offer only Castom.
				default:
					return new List<DefaultVirtualOutputConfigEnum>
					           {
					                   DefaultVirtualOutputConfigEnum.Castom
					           };
			}
		}

		/// <summary>
		/// Получить список всевозможных токовых схем группы напрежений на данном устройстве
		/// </summary>
		/// <param name="parent">Retom object</param>
		public static IList<DefaultVirtualOutputConfigEnum> GetDefaultVoltageOutputsList(this Retom parent)
		{
			// Same scheme as the current list, but the sets differ per type: Retom54 adds
			// Phase3_1n, and Retom61 and Retom62 include Phase1_3x.
			switch (parent.Type)
			{
				case RetomTypeEnum.Retom51:
				case RetomTypeEnum.Retom52:
					return new List<DefaultVirtualOutputConfigEnum>
					           {								
									DefaultVirtualOutputConfigEnum.Castom,
									DefaultVirtualOutputConfigEnum.Phase3,
									DefaultVirtualOutputConfigEnum.Phase1_2x,
					               DefaultVirtualOutputConfigEnum.PhaseC_AB,
					               DefaultVirtualOutputConfigEnum.PhaseC_DC,
					           };
				case RetomTypeEnum.Retom54:
					return new List<DefaultVirtualOutputConfigEnum>
					           {								
                                   DefaultVirtualOutputConfigEnum.Castom,
                                   DefaultVirtualOutputConfigEnum.Phase3,
					               DefaultVirtualOutputConfigEnum.Phase3_1n,
					               DefaultVirtualOutputConfigEnum.Phase1_2x,
					               DefaultVirtualOutputConfigEnum.PhaseC_AB,
					               DefaultVirtualOutputConfigEnum.PhaseC_DC,
					           };
				case RetomTypeEnum.Retom71:
					return new List<DefaultVirtualOutputConfigEnum>
					           {								
									DefaultVirtualOutputConfigEnum.Castom,
									DefaultVirtualOutputConfigEnum.Phase3,
					               DefaultVirtualOutputConfigEnum.Phase3_1n,
					               DefaultVirtualOutputConfigEnum.Phase3_Phase3,
					               DefaultVirtualOutputConfigEnum.Phase3_2x,
					               DefaultVirtualOutputConfigEnum.PhaseC_AB,
					               DefaultVirtualOutputConfigEnum.PhaseC_DC
					           };
				case RetomTypeEnum.Retom61:
				case RetomTypeEnum.Retom62:
					return new List<DefaultVirtualOutputConfigEnum>
					           {					
									DefaultVirtualOutputConfigEnum.Castom,
									DefaultVirtualOutputConfigEnum.Phase3,
					               DefaultVirtualOutputConfigEnum.Phase3_1n,
					               DefaultVirtualOutputConfigEnum.Phase3_Phase3,
					               DefaultVirtualOutputConfigEnum.PhaseC_AB,
					               DefaultVirtualOutputConfigEnum.Phase1_3x,
					               DefaultVirtualOutputConfigEnum.PhaseC_DC
					           };
				case RetomTypeEnum.Retom61850:
					return new List<DefaultVirtualOutputConfigEnum>
					           {					
									DefaultVirtualOutputConfigEnum.Castom,
									DefaultVirtualOutputConfigEnum.Phase3,
					               DefaultVirtualOutputConfigEnum.Phase3_1n
					           };
				default:
					return new List<DefaultVirtualOutputConfigEnum>
					           {
					                   DefaultVirtualOutputConfigEnum.Castom
					           };
			}
		}

		/// <summary>
		/// Установить текущий способ группировки токовых выходов
		/// </summary>
		/// <param name="parent">Retom object</param>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="_retomInfoModel">The _retom information model.</param>
		public static void SetDefaultCurrentGroup(this Retom parent, DefaultVirtualOutputConfigEnum groupId, IInfo _retomInfoModel = null)
		{
			// A null device is ignored: nothing is stored and no event is raised.
			if (parent == null)
				return;
			if (_retomInfoModel == null && _retomInfo != null)
				_retomInfoModel = _retomInfo.Model;
			else
				if (_retomInfoModel == null)
					_retomInfoModel = Info.GetInfo();
			// The old value comes from the Retom's own property, not from the dictionary, so the
			// event reports what the device held before this call.
			var oldGroup = parent.CurrentOutputsGrouping;
			// groupId is stored as given, without checking it against
			// GetDefaultCurrentOutputsList.
			parent.CurrentOutputsGrouping = groupId;						
			if (!_retomGroupingList.ContainsKey(parent))
			{
				// First record for this device: the voltage part comes from
				// GetDefaultVoltageGroup, which still finds no entry at this point and so returns
				// the type default. Example: the first call for a Retom54 with Phase1_3x stores
				// Current = Phase1_3x, Voltage = Phase3_1n.
				_retomGroupingList.Add(parent, new grouping_st{Current = groupId,Voltage = GetDefaultVoltageGroup(parent)});
			}
			else
			{
				// Copy, change and store back, because the indexer returns a copy of the struct
				// and its field cannot be assigned in place.
				var tmp = _retomGroupingList[parent];
				tmp.Current = groupId;
				_retomGroupingList[parent] = tmp;
			}
			// Raised after both the Retom and the dictionary are updated, so a handler calling
			// GetDefaultCurrentGroup already sees the new value.
			if (CurrentGroupChangedEvent != null)
			{
				CurrentGroupChangedEvent(parent, new RetomAnalogGroupingEventArg(parent, oldGroup, groupId));
			}
		}

        /// <summary>
        /// Установить текущий способ группировки напряжений
        /// </summary>
        /// <param name="parent">Retom object</param>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="_retomInfoModel">The _retom information model.</param>
        public static void SetDefaultVoltageGroup(this Retom parent, DefaultVirtualOutputConfigEnum groupId, IInfo _retomInfoModel = null)
        {
			if (parent == null)
				return;
			if (_retomInfoModel == null && _retomInfo != null)
				_retomInfoModel = _retomInfo.Model;
			else
				if (_retomInfoModel == null)
					_retomInfoModel = Info.GetInfo();
			// Mirrors SetDefaultCurrentGroup with the roles swapped; the old value again comes
			// from the Retom property.
			var oldGroup = parent.VoltageOutputsGrouping;
			parent.VoltageOutputsGrouping = groupId;			
			if (!_retomGroupingList.ContainsKey(parent))
			{
				// First record: the current part gets the type default. For example, a Retom71
				// then stores Current = Phase3_Phase3 alongside the chosen voltage group.
				_retomGroupingList.Add(parent, new grouping_st { Current = GetDefaultCurrentGroup(parent) , Voltage = groupId });
			}
			else
			{
				var tmp = _retomGroupingList[parent];
				tmp.Voltage = groupId;
				_retomGroupingList[parent] = tmp;
			}
			if (VoltageGroupChangedEvent != null)
			{
				VoltageGroupChangedEvent(parent, new RetomAnalogGroupingEventArg(parent, oldGroup, groupId));
			}
        }

		/// <summary>
		/// Получить текущий способ группировки токовых выходов
		/// </summary>
		/// <param name="parent">Retom object</param>
		public static DefaultVirtualOutputConfigEnum GetDefaultCurrentGroup(this Retom parent)
		{
			// A null device reads as Castom.
			if (parent == null)
				return DefaultVirtualOutputConfigEnum.Castom;
			grouping_st grouping;
			// Once either setter has run for this device, the stored value wins. Before that the
			// type default applies, and nothing is written to the dictionary.
			if(!_retomGroupingList.TryGetValue(parent, out grouping))
			{
				switch (parent.Type)
				{
					case RetomTypeEnum.Retom51:
					case RetomTypeEnum.Retom52:
					case RetomTypeEnum.Retom54:
						return DefaultVirtualOutputConfigEnum.Phase3;
					case RetomTypeEnum.Retom71:
					case RetomTypeEnum.Retom61:
					case RetomTypeEnum.Retom62:
					// Retom61850 too, although its current list does not contain it: only
					// Phase3_Phase3 builds virtual outputs over its repeated output sets.
					case RetomTypeEnum.Retom61850:
						return DefaultVirtualOutputConfigEnum.Phase3_Phase3;
					default:
						// Other types offer only Castom.
						return DefaultVirtualOutputConfigEnum.Castom;
				}
			}
			else
			{
				// This may be a value set explicitly, or the default filled in when the voltage
				// group was set first.
				return grouping.Current;
			}
		}

		/// <summary>
		/// Получить текущий способ группировки напряжений
		/// </summary>
		/// <param name="parent">Retom object</param>
		public static DefaultVirtualOutputConfigEnum GetDefaultVoltageGroup(this Retom parent)
		{
			if (parent == null)
				return DefaultVirtualOutputConfigEnum.Castom;
			grouping_st grouping;
			// The Retom's VoltageOutputsGrouping property is not read, so a value assigned to that
			// property directly is not seen here.
			if (!_retomGroupingList.TryGetValue(parent, out grouping))
			{
				switch (parent.Type)
				{
					case RetomTypeEnum.Retom51:
					case RetomTypeEnum.Retom52:
						return DefaultVirtualOutputConfigEnum.Phase3;
					case RetomTypeEnum.Retom54:
						// Retom54 is the only type whose voltage default differs from its current
						// default.
						return DefaultVirtualOutputConfigEnum.Phase3_1n;
					case RetomTypeEnum.Retom71:
					case RetomTypeEnum.Retom61:
					case RetomTypeEnum.Retom62:
					case RetomTypeEnum.Retom61850:
						return DefaultVirtualOutputConfigEnum.Phase3_Phase3;
					default:
						// Other types offer only Castom.
						return DefaultVirtualOutputConfigEnum.Castom;
				}
			}
			else
			{
				return grouping.Voltage;
			}
		}
       }
}
