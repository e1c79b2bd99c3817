/*
 * Rebuilds a Retom's default virtual channel layout inside an info model, for digital outputs,
 * digital inputs, analog outputs and analog inputs. The Reset methods share one order of steps.
 * First they pick a model: the argument, else the shared static _retomInfo. Next,
 * DeleteRetomChanels detaches the Retom's physical channels from the virtual entries that
 * currently hold them, and DeleteZerro prunes any containers left empty. Last, the physical
 * channels are wrapped in fresh virtual entries, grouped by phase or by channel type, and added to
 * the model's lists. The digital paths hand the grouping to SetIputs and SetOutputs, while the
 * analog paths do it inline with one switch case per layout enum value.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

using RetBase.NotifyPropertyChanged;
using RetBase.Tools.Extensions;
using QuaneDor.Info.Base;
using QuaneDor.Info.Enums;
using QuaneDor.Info.ViewModel;
using System.Collections.Generic;
using QuaneDor.Resources;
using QuaneDor.Info.Extensions;

namespace QuaneDor.Info.Extensions
{
	public static class InfoDefaultExtensions
	{
		/// <summary>
		/// Shared fallback model, read from Info.RetomInfo once when the class is initialized. Each
		/// Reset method uses it when the caller passes no model. If it is null too, the digital and
		/// analog input methods return without changes, while the analog output builder calls
		/// Info.GetInfo() instead.
		/// </summary>
		private static Info _retomInfo = Info.RetomInfo;
		/// <summary>
		/// удаляет не привязанные
		/// </summary>
		/// <param name="sender"></param>
		public static void DeleteZerro(this AnalogInfo sender)
		{
			// Walks up the tree. A node with no children is removed from its Parent, and the same
			// check then runs on that Parent. So removing the last leaf of a chain also removes
			// every ancestor it leaves empty, stopping at the first node that still has children
			// or has no Parent. Example: a group whose only child is an empty phase entry loses
			// that entry, and then the group itself is removed from its own Parent. A null input,
			// or a node that still has children, leaves the tree untouched.
			if (sender == null)
				return;

			if (sender.Count == 0)
			{
				var parent = sender.Parent;
				if (parent == null) return;
				parent.Remove(sender);
				DeleteZerro(parent);
			}
		}

		/// <summary>
		/// удаляет не привязанные
		/// </summary>
		/// <param name="sender"></param>
		public static void DeleteZerro(this DigitalInputInfo sender)
		{
			// Same upward pruning for digital input nodes. The recursive call on parent resolves
			// to whichever DeleteZerro overload matches the static type of Parent.
			if (sender == null)
				return;

			if (sender.Count == 0)
			{
				var parent = sender.Parent;
				if (parent == null) return;
				parent.Remove(sender);
				DeleteZerro(parent);
			}
		}

		/// <summary>
		/// удаляет не привязанные
		/// </summary>
		/// <param name="sender"></param>
		public static void DeleteZerro(this DigitalOutputInfo sender)
		{
			// Same upward pruning for digital output nodes.
			if (sender == null)
				return;

			if (sender.Count == 0)
			{
				var parent = sender.Parent;
				if (parent == null) return;
				parent.Remove(sender);
				DeleteZerro(parent);
			}
		}

		/// <summary>
		/// parent is the model's list of virtual outputs, and retomChanels holds the physical
		/// channels to release. Only channels currently attached to a container are touched. Each
		/// is removed from that container, and with deleteZero a container emptied this way that
		/// has its own Parent is pruned upward by DeleteZerro. A null parent list skips everything,
		/// but retomChanels must be non-null because Where is called on it. The result is true on
		/// every path, so it carries no success information.
		/// </summary>
		public static bool DeleteRetomChanels(this IList<DigitalOutputInfo> parent, IList<DigitalOutputInfo> retomChanels, bool deleteZero = true)
		{
			if (parent == null)
				return true;

			foreach (var chanel in retomChanels.Where(x => x.Parent != null))
			{
				var dig = chanel.Parent;
				if (dig != null)
				{
					dig.Remove(chanel);
					if (deleteZero && dig.Count == 0 && dig.Parent != null)
					{
						DeleteZerro(dig);
					}
				}
			}
			// Second pass: every top-level entry of parent with no children is removed from the
			// model list, whether it was emptied just now or was already empty. Without
			// deleteZero, emptied containers stay where they are.
			if (deleteZero)
			{
				// The matches are copied with ToList first, because removing items from parent
				// while the Where over it is still being enumerated would invalidate the
				// enumerator.
				var result = parent.Where(x => x.Count == 0).ToList();
				foreach (var p in result)
				{
					parent.Remove(p);
				}
			}
			return true;
		}

		/// <summary>
		/// Digital input twin of the output overload, with the same two passes and the same
		/// always-true result.
		/// </summary>
		public static bool DeleteRetomChanels(this IList<DigitalInputInfo> parent, IList<DigitalInputInfo> retomChanels, bool deleteZero = true)
		{
			if (parent == null)
				return true;

			foreach (var chanel in retomChanels.Where(x => x.Parent != null))
			{
				var dig = chanel.Parent;
				if (dig != null)
				{
					dig.Remove(chanel);
					if (deleteZero && dig.Count == 0 && dig.Parent != null)
					{
						DeleteZerro(dig);
					}
				}
			}
			if (deleteZero)
			{
				var result = parent.Where(x => x.Count == 0).ToList();
				foreach (var p in result)
				{
					parent.Remove(p);
				}
			}
			return true;
		}

		/// <summary>
		/// Analog output variant with a source filter. A channel is released only when its
		/// SourceType shares a bit with sourceType, so the default Current | Voltage releases both
		/// kinds. Passing Current alone leaves attached any channel whose SourceType has no bit in
		/// common with Current. The final sweep still ignores sourceType and removes every empty
		/// top-level entry.
		/// </summary>
		public static bool DeleteRetomChanels(this IList<AnalogOutputInfo> parent, IList<AnalogOutputInfo> retomChanels, SourceTypeEnum sourceType = SourceTypeEnum.Current | SourceTypeEnum.Voltage, bool deleteZero = true)
		{
			if (parent == null)
				return true;

			foreach (var chanel in retomChanels.Where(x => (x.SourceType & sourceType) > 0 && x.Parent != null))
			{
				var dig = chanel.Parent;
				if (dig != null)
				{
					dig.Remove(chanel);
					if (deleteZero && dig.Count == 0 && dig.Parent != null)
					{
						DeleteZerro(dig);
					}
				}
			}
			if (deleteZero)
			{
				// This sweep runs on the whole list, so a call made for one source type can also
				// drop empty entries of the other type.
				var result = parent.Where(x => x.Count == 0).ToList();
				foreach (var p in result)
				{
					parent.Remove(p);
				}
			}
			return true;
		}

		/// <summary>
		/// Analog input twin with no source filter: every attached channel in retomChanels is
		/// released.
		/// </summary>
		public static bool DeleteRetomChanels(this IList<AnalogInputInfo> parent, IList<AnalogInputInfo> retomChanels, bool deleteZero = true)
		{
			if (parent == null)
				return true;

			foreach (var chanel in retomChanels.Where(x => x.Parent != null))
			{
				var dig = chanel.Parent;
				if (dig != null)
				{
					dig.Remove(chanel);
					if (deleteZero && dig.Count == 0 && dig.Parent != null)
					{
						DeleteZerro(dig);
					}
				}
			}
			if (deleteZero)
			{
				var result = parent.Where(x => x.Count == 0).ToList();
				foreach (var p in result)
				{
					parent.Remove(p);
				}
			}
			return true;
		}

		/// <summary>
		/// создаем дефолтные группы из выбранных цифровых выходов
		/// количество выбранных групп не фиксированно и создается в зависимости от требования обработки
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="retominfoModel"></param>
		public static void ResetVirtualDigitalOutputsToDefault(this Retom parent, IInfo retominfoModel = null)
		{
			// A null model falls back to the shared _retomInfo. If both are null, or parent is
			// null, nothing changes.
			if (retominfoModel == null && _retomInfo != null)
				retominfoModel = _retomInfo;

			if (parent == null || retominfoModel == null) return;

			// The order matters here. Physical outputs must be released from their old virtual
			// outputs before SetOutputs runs, because SetOutputs adds each channel to a new entry
			// without detaching it from a previous one. The SetOutputs calls that follow append
			// groups to the model in a fixed order by channel type: Relay, Fast, Ret6432,
			// Ret61850, Retom61850, then Virtual.
			DeleteRetomChanels(retominfoModel.VirtualDigitalOutputs, parent.RetomDigitalOutputs);

			//получаем ссылку на ресурсы
			LanguageResource.GetResource();

			//создаем пятки
			parent.SetOutputs(retominfoModel, DigitalIOTypeEnum.Relay);


			//создаем 24х32 дискреты
			parent.SetOutputs(retominfoModel, DigitalIOTypeEnum.Fast);

			//6432
			parent.SetOutputs(retominfoModel, DigitalIOTypeEnum.Ret6432);

			//Ret61850
			parent.SetOutputs(retominfoModel, DigitalIOTypeEnum.Ret61850);

			//Retom61850
			parent.SetOutputs(retominfoModel, DigitalIOTypeEnum.Retom61850);

			//виртуальные выходы
			parent.SetOutputs(retominfoModel, DigitalIOTypeEnum.Virtual);
		}

		/// <summary>
		/// создаем дефолтные группы из выбранных цифровых входов
		/// количество выбранных групп не фиксированно и создается в зависимости от требования обработки
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="retominfoModel"></param>
		public static void ResetVirtualDigitalInputsToDefault(this Retom parent, IInfo retominfoModel = null)
		{
			// A null model falls back to _retomInfo. With no model or no parent the method returns
			// before touching anything.
			if (retominfoModel == null && _retomInfo != null)
				retominfoModel = _retomInfo;

			if (parent == null || retominfoModel == null) return;

			// SetIputs also detaches each channel itself, so this release mainly lets
			// DeleteRetomChanels prune the virtual inputs left empty. Relay and Fast are later
			// passed as one flag set and scanned in a single pass. Even so, SetIputs opens a new
			// group whenever ChanelType changes between consecutive matching channels.
			DeleteRetomChanels(retominfoModel.VirtualDigitalInputs, parent.RetomDigitalInputs);

			//получаем ссылку на ресурсы
			LanguageResource.GetResource();

			//создаем пятки
			parent.SetIputs(retominfoModel, DigitalIOTypeEnum.Relay | DigitalIOTypeEnum.Fast);

			//6432
			parent.SetIputs(retominfoModel, DigitalIOTypeEnum.Ret6432);

			//Ret61850
			parent.SetIputs(retominfoModel, DigitalIOTypeEnum.Ret61850);

			//Retom61850
			parent.SetIputs(retominfoModel, DigitalIOTypeEnum.Retom61850);

			//виртуальные входы
			parent.SetIputs(retominfoModel, DigitalIOTypeEnum.Virtual);
		}

		/// <summary>
		/// создает аналоговые каналы с дефолтным набором групп по типу источника
		/// </summary>
		/// <param name="parent"></param>
		public static void ResetVirtualAnalogOutputsToDefault(this Retom parent, IInfo retomInfoModel = null,bool CastomAsDefault = false)
		{
			// Reads the Retom's default current and voltage layouts and forwards them, together
			// with the model and the CastomAsDefault flag, to the overload that builds the
			// channels.
			var currentGroupID = parent.GetDefaultCurrentGroup();
			var voltageGroupID = parent.GetDefaultVoltageGroup();
			parent.ResetVirtualAnalogOutputsToDefault(currentGroupID, voltageGroupID, retomInfoModel, CastomAsDefault);
		}

		/// <summary>
		/// создает аналоговые каналы с дефолтным набором групп по типу источника
		/// </summary>
		/// <param name="parent">Ретом</param>
		/// <param name="currentGroupID">тип группировки тока</param>
		/// <param name="voltageGroupID">тип группировки напряжения</param>
		public static void ResetVirtualAnalogOutputsToDefault(this Retom parent, DefaultVirtualOutputConfigEnum currentGroupID, DefaultVirtualOutputConfigEnum voltageGroupID, IInfo retomInfoModel = null,bool CastomAsDefault = false)
		{
			// Model selection here has a third fallback, Info.GetInfo(), after the argument and
			// _retomInfo; the other Reset methods do not have it.
			if (parent == null) return;
			if (retomInfoModel == null && _retomInfo != null)
				retomInfoModel = _retomInfo;
			else if (retomInfoModel == null)
				retomInfoModel = Info.GetInfo();

			// vgroups holds the top-level group nodes in set order. The voltage pass reuses these
			// nodes, so the first voltage set lands in the same group as the first current set.
			// The second voltage set lands in the second current group when the current pass
			// created one.
			var vgroups = new List<VirtualAnalogOutputInfo>();

			//если ТОКОВАЯ группа выбрана дефолтная
			if (CastomAsDefault && currentGroupID == DefaultVirtualOutputConfigEnum.NotSet)
			{
				// With CastomAsDefault, an unset current layout is replaced by the first one the
				// Retom supports, in the priority Phase3_Phase3, then Phase3_1n, then Phase3.
				// Example: a list holding Phase3 and Phase3_1n yields Phase3_1n. If none of the
				// three is listed, the layout stays NotSet.
				if (parent.GetDefaultCurrentOutputsList().Contains(DefaultVirtualOutputConfigEnum.Phase3_Phase3))
				{
					currentGroupID = DefaultVirtualOutputConfigEnum.Phase3_Phase3;
				}
				else if (parent.GetDefaultCurrentOutputsList().Contains(DefaultVirtualOutputConfigEnum.Phase3_1n))
				{
					currentGroupID = DefaultVirtualOutputConfigEnum.Phase3_1n;
				}
				else if (parent.GetDefaultCurrentOutputsList().Contains(DefaultVirtualOutputConfigEnum.Phase3))
				{
					currentGroupID = DefaultVirtualOutputConfigEnum.Phase3;
				}
			}
			//если группа НАПРЯЖЕНИЯ выбрана дефолтная
			if (CastomAsDefault && voltageGroupID == DefaultVirtualOutputConfigEnum.NotSet)
			{
				// Same priority choice for an unset voltage layout, read from the Retom's voltage
				// list.
				if (parent.GetDefaultVoltageOutputsList().Contains(DefaultVirtualOutputConfigEnum.Phase3_Phase3))
				{
					voltageGroupID = DefaultVirtualOutputConfigEnum.Phase3_Phase3;
				}
				else if (parent.GetDefaultVoltageOutputsList().Contains(DefaultVirtualOutputConfigEnum.Phase3_1n))
				{
					voltageGroupID = DefaultVirtualOutputConfigEnum.Phase3_1n;
				}
				else if (parent.GetDefaultVoltageOutputsList().Contains(DefaultVirtualOutputConfigEnum.Phase3))
				{
					voltageGroupID = DefaultVirtualOutputConfigEnum.Phase3;
				}
			}
			//если обе группы не выбраны, т.е. выбрана позиция "не устанавливать виртуальные аналоговые выходы"
			if (currentGroupID == DefaultVirtualOutputConfigEnum.NotSet && voltageGroupID == DefaultVirtualOutputConfigEnum.NotSet)
				return;



			// Only the source types that will be rebuilt are released. A layout set for current
			// but NotSet for voltage leaves the model's existing voltage virtual outputs in place.
			if (currentGroupID != DefaultVirtualOutputConfigEnum.NotSet)
				DeleteRetomChanels(retomInfoModel.VirtualAnalogOutputChanels, parent.RetomAnalogOutputChanels, SourceTypeEnum.Current);


			if (voltageGroupID != DefaultVirtualOutputConfigEnum.NotSet)
				DeleteRetomChanels(retomInfoModel.VirtualAnalogOutputChanels, parent.RetomAnalogOutputChanels, SourceTypeEnum.Voltage);


			//получаем ссылку на ресурсы
			var resourcesManager = LanguageResource.GetResource();

			//создаем вирт. группу как группу
			var vgroup = new VirtualAnalogOutputInfo { RetomInfo = retomInfoModel };
			// The group node is only a container. Phase entries are added both to it and, through
			// groupslist, to the model's list, but the group node itself is never added to the
			// model here.
			vgroup.VirtualType = VirtualTypeEnum.Group;
			vgroup.Union = AnalogDataUnionEnum.None;
			vgroups.Add(vgroup);

			//дефолтные значения для тока
			var curA = false;
			var curB = false;
			var curC = false;
			var curN = false;
			var curDC = false;

			// groupCount is the 1-based number of the set being filled, capped at 2 by the closing
			// checks. groupslist collects entries not yet added to the model. index is the current
			// channel's position in the full output list and drives a look-ahead.
			var groupCount = 1;
			var groupslist = new List<VirtualAnalogOutputInfo>();
			var index = -1;
			switch (currentGroupID)
			{
				// Phase3 gives one entry each to the first current channels whose default type is
				// A, B or C, named from the localized resources. N and second-set types get no
				// entry. A repeat of A, B or C returns from the whole method at once. The entries
				// built so far then stay only in vgroup and groupslist, the model never receives
				// them, and no voltage channel is processed.
				case DefaultVirtualOutputConfigEnum.Phase3:
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						if (chanel.SourceType == SourceTypeEnum.Current)
						{
							VirtualAnalogOutputInfo virb = null;

							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
									if (curA) return;
									curA = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseA,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.B:
									if (curB) return;
									curB = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseB,
										ChanelType = AnalogChanelIDEnum.B,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseB,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.C:
									if (curC) return;
									curC = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseC,
										ChanelType = AnalogChanelIDEnum.C,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseC,
										RetomInfo = retomInfoModel
									};
									break;
							}

							if (virb != null)
							{
								// The channel is tied to the first oscillator of its own Retom
								// when that list exists and is non-empty. Otherwise its oscillator
								// is left unchanged.
								if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
									chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

								// The physical channel becomes the only child of its virtual entry
								// and is enabled. The entry then joins the group and the pending
								// list, with magnitude and phase starting at 0 and frequency at
								// 50. The voltage cases below set only the frequency.
								virb.Add(chanel);
								chanel.IsEnabled = true;

								vgroup.Add(virb);

								groupslist.Add(virb);

								virb.Magnitude.Value = 0;
								virb.Phase.Value = 0;
								virb.Freq.Value = 50;
							}
						}
					}
					break;
				// Phase3_1n adds a neutral entry to the Phase3 rules. A channel of default type N
				// or A2 becomes the N entry, labelled with the neutral resource name and
				// VirtualType Pahse0. A repeated phase still ends the method.
				case DefaultVirtualOutputConfigEnum.Phase3_1n:
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						if (chanel.SourceType == SourceTypeEnum.Current)
						{
							VirtualAnalogOutputInfo virb = null;

							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
									if (curA) return;
									curA = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseA,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.B:
									if (curB) return;
									curB = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseB,
										ChanelType = AnalogChanelIDEnum.B,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseB,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.C:
									if (curC) return;
									curC = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseC,
										ChanelType = AnalogChanelIDEnum.C,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseC,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.N:
								case AnalogChanelIDEnum.A2:

									if (curN) return;
									curN = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseN,
										ChanelType = AnalogChanelIDEnum.N,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.Pahse0,
										RetomInfo = retomInfoModel
									};
									break;
							}

							if (virb != null)
							{
								if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
									chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

								virb.Add(chanel);
								chanel.IsEnabled = true;

								vgroup.Add(virb);

								groupslist.Add(virb);

								virb.Magnitude.Value = 0;
								virb.Phase.Value = 0;
								virb.Freq.Value = 50;
							}
						}
					}
					break;
				case DefaultVirtualOutputConfigEnum.Phase3_Phase3:
					//высчитываем группы потому что должно быть закольцовывание
					index = -1;
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						index++;
						if (chanel.SourceType == SourceTypeEnum.Current)
						{
							VirtualAnalogOutputInfo virb = null;

							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
								case AnalogChanelIDEnum.A2:
									if (curA) return;
									curA = true;

									virb = new VirtualAnalogOutputInfo(retomInfoModel)
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.B:
								case AnalogChanelIDEnum.B2:
									if (curB) return;
									curB = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.B,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseB,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.C:
								case AnalogChanelIDEnum.C2:
									if (curC) return;
									curC = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.C,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseC,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.N:
								case AnalogChanelIDEnum.N2:
									if (curN) return;
									curN = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.N,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.Pahse0,
										RetomInfo = retomInfoModel
									};
									break;
							}

							if (virb != null)
							{
								if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null)
								{
									// Each set takes the oscillator at index groupCount - 1, so
									// set 1 uses oscillator 0 and set 2 uses oscillator 1. If the
									// list is too short, it falls back to oscillator 0. An empty
									// list leaves the oscillator unassigned.
									if (chanel.ParentRetom.SystemOscillatorList.Count > groupCount - 1)
										chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[groupCount - 1];
									else if (chanel.ParentRetom.SystemOscillatorList.Count > 0)
										chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];
								}

								virb.Add(chanel);
								chanel.IsEnabled = true;

								vgroup.Add(virb);

								groupslist.Add(virb);

								virb.Magnitude.Value = 0;
								virb.Phase.Value = 0;
								virb.Freq.Value = 50;
							}
							// A set closes once A, B and C are all taken and the next channel in
							// the full list is missing or is not N/N2, whatever its source type. A
							// following N keeps the set open so the neutral can join it. Closing
							// flushes the pending entries to the model, clears the flags and opens
							// the next group. Example: IA, IB, IC, IN, IA2, IB2, IC2. After IC the
							// next channel is IN, so the set stays open. After IN comes IA2, so
							// set 1 closes. Nothing follows IC2, so set 2 closes as well.
							if (curA)
							{
								if (curB)
								{
									if (curC)
									{
										if (index + 1 >= parent.RetomAnalogOutputChanels.Count
											|| parent.RetomAnalogOutputChanels[index + 1].ChanelTypeDefault != AnalogChanelIDEnum.N && parent.RetomAnalogOutputChanels[index + 1].ChanelTypeDefault != AnalogChanelIDEnum.N2)
										{
											curA = false; curB = false; curC = false; curN = false;
											retomInfoModel.VirtualAnalogOutputChanels.AddRange(groupslist);
											groupslist.Clear();

											// When the second set closes, break leaves the
											// foreach, so any later channels get no entries.
											if (groupCount >= 2) break;
											groupCount++;


											//создаем вирт. группу как группу
											vgroup = new VirtualAnalogOutputInfo
											{
												VirtualType = VirtualTypeEnum.Group,
												Union = AnalogDataUnionEnum.None,
												RetomInfo = retomInfoModel
											};
											vgroups.Add(vgroup);
										}
									}
								}
							}
						}
					}
					break;
				// Phase3_2x merges each first-set phase with its second-set twin: A and A2 share
				// one entry, and so do B/B2 and C/C2. N is ignored. The first channel of a phase
				// creates the entry, and later ones fetch it from the group with Single, which
				// throws unless exactly one entry matches. The Count > 2 test caps an entry at
				// three channels. Counts 0, 1 and 2 admit a channel, and at count 3 the next one
				// is skipped with continue, before any oscillator or enable step.
				case DefaultVirtualOutputConfigEnum.Phase3_2x:
					//здесь нет закольцовывания и могут изменяться значения ранее высчитанных константных значений т.к. группируется без учета поряда
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						if (chanel.SourceType == SourceTypeEnum.Current)
						{
							VirtualAnalogOutputInfo virb = null;

							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
								case AnalogChanelIDEnum.A2:
									if (curA)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Current && p.ChanelType == AnalogChanelIDEnum.A);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Current_PhaseA,
											ChanelType = AnalogChanelIDEnum.A,
											SourceType = SourceTypeEnum.Current,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseA,
											RetomInfo = retomInfoModel
										};
									}
									curA = true;
									break;
								case AnalogChanelIDEnum.B:
								case AnalogChanelIDEnum.B2:
									if (curB)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Current && p.ChanelType == AnalogChanelIDEnum.B);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Current_PhaseB,
											ChanelType = AnalogChanelIDEnum.B,
											SourceType = SourceTypeEnum.Current,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseB,
											RetomInfo = retomInfoModel
										};
									}
									curB = true;
									break;
								case AnalogChanelIDEnum.C:
								case AnalogChanelIDEnum.C2:
									if (curC)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Current && p.ChanelType == AnalogChanelIDEnum.C);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Current_PhaseC,
											ChanelType = AnalogChanelIDEnum.C,
											SourceType = SourceTypeEnum.Current,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseC,
											RetomInfo = retomInfoModel
										};
									}
									curC = true;
									break;
							}

							if (virb != null)
							{
								if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
									chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

								virb.Add(chanel);
								chanel.IsEnabled = true;

								// Count < 2 holds only right after a new entry receives its first
								// channel. So each entry joins the group and the pending list
								// once, however many channels it gathers.
								if (virb.Count < 2)
								{
									vgroup.Add(virb);
									groupslist.Add(virb);
								}

								virb.Magnitude.Value = 0;
								virb.Phase.Value = 0;
								virb.Freq.Value = 50;
							}
						}
					}
					break;
				// Phase1_3x folds every A, B and C current channel into one phase-A entry, which
				// is queued as soon as it is created. The Count > 3 test caps it at four channels.
				// Second-set types are ignored.
				case DefaultVirtualOutputConfigEnum.Phase1_3x:
					foreach (var chanel in parent.RetomAnalogOutputChanels.Where(x => x.SourceType == SourceTypeEnum.Current))
					{
						VirtualAnalogOutputInfo virb = null;

						switch (chanel.ChanelTypeDefault)
						{
							case AnalogChanelIDEnum.A:
							case AnalogChanelIDEnum.B:
							case AnalogChanelIDEnum.C:
								if (curA)
								{
									virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Current
										&& p.ChanelTypeDefault == AnalogChanelIDEnum.A);
									if (virb == null || virb.Count > 3) continue;
								}
								else
								{
									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseA,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
									groupslist.Add(virb);
								}
								curA = true;
								break;
						}

						if (virb != null)
						{

							if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
								chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

							virb.Add(chanel);
							chanel.IsEnabled = true;

							// The new entry joins the group once, on its first channel; it was
							// already queued when it was created.
							if (virb.Count < 2)
								vgroup.Add(virb);

							virb.Magnitude.Value = 0;
							virb.Phase.Value = 0;
							virb.Freq.Value = 50;
						}
					}
					break;
				// Phase1_6x also folds A2, B2 and C2 into that single entry. Count > 6 lets it
				// collect up to seven channels before the rest are skipped.
				case DefaultVirtualOutputConfigEnum.Phase1_6x:
					foreach (var chanel in parent.RetomAnalogOutputChanels.Where(x => x.SourceType == SourceTypeEnum.Current))
					{
						VirtualAnalogOutputInfo virb = null;

						switch (chanel.ChanelTypeDefault)
						{
							case AnalogChanelIDEnum.A:
							case AnalogChanelIDEnum.B:
							case AnalogChanelIDEnum.C:

							case AnalogChanelIDEnum.A2:
							case AnalogChanelIDEnum.B2:
							case AnalogChanelIDEnum.C2:
								if (curA)
								{
									virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Current
										&& p.ChanelTypeDefault == AnalogChanelIDEnum.A);

									if (virb == null || virb.Count > 6) continue;
								}
								else
								{
									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Current_PhaseA,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Current,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
									groupslist.Add(virb);
								}
								curA = true;
								break;
						}

						if (virb != null)
						{
							if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
								chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

							virb.Add(chanel);
							chanel.IsEnabled = true;

							if (virb.Count < 2)
								vgroup.Add(virb);

							virb.Magnitude.Value = 0;
							virb.Phase.Value = 0;
							virb.Freq.Value = 50;
						}
					}
					break;
			}

			// Flushes entries still pending after the current pass. Sets closed in Phase3_Phase3
			// were already flushed and cleared, so nothing is added twice.
			if (groupslist.Count > 0) retomInfoModel.VirtualAnalogOutputChanels.AddRange(groupslist);

			//дефолтные значения для напряжения
			curA = false;
			curB = false;
			curC = false;
			curN = false;
			curDC = false;

			groupCount = 1;
			// vgroups always holds the group created above, so the first voltage set goes into
			// vgroups[0], the same group as the first current set.
			if (vgroups.Count < groupCount)
			{
				vgroup = new VirtualAnalogOutputInfo()
				{
					VirtualType = VirtualTypeEnum.Group,
					Union = AnalogDataUnionEnum.None,
					RetomInfo = retomInfoModel
				};
				vgroups.Add(vgroup);
			}
			else
			{
				vgroup = vgroups[groupCount - 1];
			}

			// Clearing the pending list means it holds only voltage entries, which the final test
			// at the end of the method relies on.
			groupslist.Clear();
			switch (voltageGroupID)
			{
				// Phase3 for voltage follows the current rules, including ending the method on a
				// repeated phase, but sets only the frequency on new entries.
				case DefaultVirtualOutputConfigEnum.Phase3:
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						if (chanel.SourceType == SourceTypeEnum.Voltage)
						{
							VirtualAnalogOutputInfo virb = null;
							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
									if (curA) return;
									curA = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Voltage_PhaseA,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.B:
									if (curB) return;
									curB = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Voltage_PhaseB,
										ChanelType = AnalogChanelIDEnum.B,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseB,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.C:
									if (curC) return;
									curC = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Voltage_PhaseC,
										ChanelType = AnalogChanelIDEnum.C,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseC,
										RetomInfo = retomInfoModel
									};
									break;
							}

							if (virb != null)
							{
								if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
									chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

								virb.Add(chanel);
								chanel.IsEnabled = true;

								vgroup.Add(virb);

								groupslist.Add(virb);

								virb.Freq.Value = 50;
							}
						}
					}
					break;
				// Phase3_1n for voltage filters voltage channels up front; N and A2 again form the
				// neutral entry.
				case DefaultVirtualOutputConfigEnum.Phase3_1n:
					foreach (var chanel in parent.RetomAnalogOutputChanels.Where(x => x.SourceType == SourceTypeEnum.Voltage))
					{
						VirtualAnalogOutputInfo virb = null;

						switch (chanel.ChanelTypeDefault)
						{
							case AnalogChanelIDEnum.A:
								if (curA) return;
								curA = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = resourcesManager.AnalogChanel_Voltage_PhaseA,
									ChanelType = AnalogChanelIDEnum.A,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.PahseA,
									RetomInfo = retomInfoModel
								};
								break;
							case AnalogChanelIDEnum.B:
								if (curB) return;
								curB = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = resourcesManager.AnalogChanel_Voltage_PhaseB,
									ChanelType = AnalogChanelIDEnum.B,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.PahseB,
									RetomInfo = retomInfoModel
								};
								break;
							case AnalogChanelIDEnum.C:
								if (curC) return;
								curC = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = resourcesManager.AnalogChanel_Voltage_PhaseC,
									ChanelType = AnalogChanelIDEnum.C,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.PahseC,
									RetomInfo = retomInfoModel
								};
								break;
							case AnalogChanelIDEnum.N:
							case AnalogChanelIDEnum.A2:
								if (curN) return;
								curN = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = resourcesManager.AnalogChanel_Voltage_PhaseN,
									ChanelType = AnalogChanelIDEnum.N,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.Pahse0,
									RetomInfo = retomInfoModel
								};
								break;
						}

						if (virb != null)
						{
							if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
								chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

							virb.Add(chanel);
							chanel.IsEnabled = true;

							vgroup.Add(virb);

							groupslist.Add(virb);

							virb.Freq.Value = 50;
						}
					}
					break;
				// Phase3_Phase3 for voltage closes sets the same way as the current case. After
				// the first set it reuses vgroups[1] when the current pass created it, so
				// second-set voltages share the second current group. Otherwise a new group is
				// made and listed.
				case DefaultVirtualOutputConfigEnum.Phase3_Phase3:
					//высчитываем группы потому что должно быть закольцовывание
					index = -1;
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						index++;
						if (chanel.SourceType == SourceTypeEnum.Voltage)
						{
							VirtualAnalogOutputInfo virb = null;

							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
								case AnalogChanelIDEnum.A2:
									if (curA) return;
									curA = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.B:
								case AnalogChanelIDEnum.B2:
									if (curB) return;
									curB = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.B,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseB,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.C:
								case AnalogChanelIDEnum.C2:
									if (curC) return;
									curC = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.C,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseC,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.N:
								case AnalogChanelIDEnum.N2:
									if (curN) return;
									curN = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.N,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.Pahse0,
										RetomInfo = retomInfoModel
									};
									break;
							}

							if (virb != null)
							{
								if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null)
								{
									if (chanel.ParentRetom.SystemOscillatorList.Count > groupCount - 1)
										chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[groupCount - 1];
									else if (chanel.ParentRetom.SystemOscillatorList.Count > 0)
										chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];
								}


								virb.Add(chanel);
								chanel.IsEnabled = true;

								vgroup.Add(virb);

								groupslist.Add(virb);

								virb.Freq.Value = 50;
							}
							if (curA)
							{
								if (curB)
								{
									if (curC)
									{
										if (index + 1 >= parent.RetomAnalogOutputChanels.Count
											|| parent.RetomAnalogOutputChanels[index + 1].ChanelTypeDefault != AnalogChanelIDEnum.N && parent.RetomAnalogOutputChanels[index + 1].ChanelTypeDefault != AnalogChanelIDEnum.N2)
										{
											curA = false; curB = false; curC = false; curN = false;
											retomInfoModel.VirtualAnalogOutputChanels.AddRange(groupslist);
											groupslist.Clear();

											// As in the current case, this break leaves the
											// foreach after the second set closes.
											if (groupCount >= 2) break;
											groupCount++;


											//создаем вирт. группу как группу
											if (vgroups.Count < groupCount)
											{
												vgroup = new VirtualAnalogOutputInfo()
												{
													VirtualType = VirtualTypeEnum.Group,
													Union = AnalogDataUnionEnum.None
												};
												vgroups.Add(vgroup);
											}
											else
											{
												vgroup = vgroups[groupCount - 1];
											}
										}
									}
								}
							}
						}
					}
					break;
				// Phase3_2x for voltage merges A/A2, B/B2 and C/C2 into three entries of up to
				// three channels each. Earlier entries are found with Single on ChanelTypeDefault.
				case DefaultVirtualOutputConfigEnum.Phase3_2x:
					//здесь нет закольцовывания и могут изменяться значения ранее высчитанных константных значений т.к. группируется без учета поряда
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						if (chanel.SourceType == SourceTypeEnum.Voltage)
						{
							VirtualAnalogOutputInfo virb = null;

							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
								case AnalogChanelIDEnum.A2:
									if (curA)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage && p.ChanelTypeDefault == AnalogChanelIDEnum.A);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Voltage_PhaseA,
											ChanelType = AnalogChanelIDEnum.A,
											SourceType = SourceTypeEnum.Voltage,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseA,
											RetomInfo = retomInfoModel
										};
									}
									curA = true;
									break;
								case AnalogChanelIDEnum.B:
								case AnalogChanelIDEnum.B2:
									if (curB)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage && p.ChanelTypeDefault == AnalogChanelIDEnum.B);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Voltage_PhaseB,
											ChanelType = AnalogChanelIDEnum.B,
											SourceType = SourceTypeEnum.Voltage,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseB,
											RetomInfo = retomInfoModel
										};
									}
									curB = true;
									break;
								case AnalogChanelIDEnum.C:
								case AnalogChanelIDEnum.C2:
									if (curC)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage && p.ChanelTypeDefault == AnalogChanelIDEnum.C);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Voltage_PhaseC,
											ChanelType = AnalogChanelIDEnum.C,
											SourceType = SourceTypeEnum.Voltage,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseC,
											RetomInfo = retomInfoModel
										};
									}
									curC = true;
									break;
							}

							if (virb != null)
							{
								if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
									chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

								virb.Add(chanel);
								chanel.IsEnabled = true;

								if (virb.Count < 2)
								{
									vgroup.Add(virb);
									groupslist.Add(virb);
								}

								virb.Freq.Value = 50;
							}
						}
					}
					break;
				// Phase1_2x folds voltage channels of default type A and B into one phase-A entry
				// of up to three channels. C, N and second-set types are ignored.
				case DefaultVirtualOutputConfigEnum.Phase1_2x:
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						if (chanel.SourceType == SourceTypeEnum.Voltage)
						{
							VirtualAnalogOutputInfo virb = null;

							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
								case AnalogChanelIDEnum.B:
									if (curA)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage && p.ChanelTypeDefault == AnalogChanelIDEnum.A);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Voltage_PhaseA,
											ChanelType = AnalogChanelIDEnum.A,
											SourceType = SourceTypeEnum.Voltage,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseA,
											RetomInfo = retomInfoModel
										};
									}
									curA = true;
									break;
							}

							if (virb != null)
							{
								if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
									chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

								virb.Add(chanel);
								chanel.IsEnabled = true;

								if (virb.Count < 2)
								{
									vgroup.Add(virb);
									groupslist.Add(virb);
								}

								virb.Freq.Value = 50;
							}
						}
					}
					break;
				// Phase1_3x for voltage folds A, B and A2 into one phase-A entry. Count > 3 caps
				// it at four channels.
				case DefaultVirtualOutputConfigEnum.Phase1_3x:
					foreach (var chanel in parent.RetomAnalogOutputChanels.Where(x => x.SourceType == SourceTypeEnum.Voltage))
					{
						VirtualAnalogOutputInfo virb = null;

						switch (chanel.ChanelTypeDefault)
						{
							case AnalogChanelIDEnum.A:
							case AnalogChanelIDEnum.B:
							case AnalogChanelIDEnum.A2:
								if (curA)
								{
									virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage && p.ChanelTypeDefault == AnalogChanelIDEnum.A);
									if (virb == null || virb.Count > 3) continue;
								}
								else
								{
									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Voltage_PhaseA,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
								}
								curA = true;
								break;
						}

						if (virb != null)
						{

							if (chanel.ParentRetom != null && chanel.ParentRetom.SystemOscillatorList != null && chanel.ParentRetom.SystemOscillatorList.Count > 0)
								chanel.SystemOscillator = chanel.ParentRetom.SystemOscillatorList[0];

							virb.Add(chanel);
							chanel.IsEnabled = true;

							if (virb.Count < 2)
							{
								vgroup.Add(virb);
								groupslist.Add(virb);
							}

							virb.Freq.Value = 50;
						}
					}
					break;
				// PhaseC_DC joins the A and B voltage channels into one DC entry named from
				// PhaseDC_Uab and keeps C as its own entry. A2, B2, C2 and N2 form an ordinary
				// second set. A repeated C is skipped with continue, while a repeated A2, B2, C2
				// or N2 ends the method. This case assigns no oscillator, and curDC is not cleared
				// when a set closes.
				case DefaultVirtualOutputConfigEnum.PhaseC_DC:
					//высчитываем группы потому что должно быть закольцовывание
					index = -1;
					foreach (var chanel in parent.RetomAnalogOutputChanels)
					{
						index++;
						if (chanel.SourceType == SourceTypeEnum.Voltage)
						{
							VirtualAnalogOutputInfo virb = null;

							switch (chanel.ChanelTypeDefault)
							{
								case AnalogChanelIDEnum.A:
									if (curDC)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage
											&& p.ChanelTypeDefault == AnalogChanelIDEnum.DC);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Voltage_PhaseDC_Uab,
											ChanelType = AnalogChanelIDEnum.DC,
											SourceType = SourceTypeEnum.Voltage,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseA,
											RetomInfo = retomInfoModel
										};
									}
									curA = true;
									curDC = true;
									break;
								case AnalogChanelIDEnum.B:
									if (curDC)
									{
										virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage && p.ChanelType == AnalogChanelIDEnum.DC);
										if (virb == null || virb.Count > 2) continue;
									}
									else
									{
										virb = new VirtualAnalogOutputInfo
										{
											Name = resourcesManager.AnalogChanel_Voltage_PhaseDC_Uab,
											ChanelType = AnalogChanelIDEnum.DC,
											SourceType = SourceTypeEnum.Voltage,
											Union = AnalogDataUnionEnum.Summ,
											VirtualType = VirtualTypeEnum.PahseB,
											RetomInfo = retomInfoModel
										};
									}
									curB = true;
									curDC = true;
									break;
								case AnalogChanelIDEnum.C:
									if (curC) continue;
									curC = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Voltage_PhaseC,
										ChanelType = AnalogChanelIDEnum.C,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseC,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.A2:
									if (curA) return;
									curA = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.B2:
									if (curB) return;
									curB = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.B,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseB,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.C2:
									if (curC) return;
									curC = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.C,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseC,
										RetomInfo = retomInfoModel
									};
									break;
								case AnalogChanelIDEnum.N2:
									if (curN) return;
									curN = true;

									virb = new VirtualAnalogOutputInfo
									{
										Name = chanel.Name,
										ChanelType = AnalogChanelIDEnum.N,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.Pahse0,
										RetomInfo = retomInfoModel
									};
									break;
							}

							if (virb != null)
							{
								virb.Add(chanel);
								chanel.IsEnabled = true;

								if (virb.Count < 2)
								{
									vgroup.Add(virb);
									groupslist.Add(virb);
								}

								virb.Freq.Value = 50;
							}
							// Same closing rule as Phase3_Phase3. Example: UA, UB, UC, UA2, UB2,
							// UC2. UA and UB fill the DC entry. After UC, set 1 closes because UA2
							// follows. The remaining three get separate entries, and set 2 closes
							// at the end.
							if (curA)
							{
								if (curB)
								{
									if (curC)
									{
										if (index + 1 >= parent.RetomAnalogOutputChanels.Count
										|| parent.RetomAnalogOutputChanels[index + 1].ChanelTypeDefault != AnalogChanelIDEnum.N && parent.RetomAnalogOutputChanels[index + 1].ChanelTypeDefault != AnalogChanelIDEnum.N2)
										{
											curA = false; curB = false; curC = false; curN = false;
											retomInfoModel.VirtualAnalogOutputChanels.AddRange(groupslist);
											groupslist.Clear();

											if (groupCount >= 2) break;
											groupCount++;


											//создаем вирт. группу как группу
											if (vgroups.Count < groupCount)
											{
												vgroup = new VirtualAnalogOutputInfo()
												{
													VirtualType = VirtualTypeEnum.Group,
													Union = AnalogDataUnionEnum.None
												};
												vgroups.Add(vgroup);
											}
											else
											{
												vgroup = vgroups[groupCount - 1];
											}
										}
									}
								}
							}
						}
					}
					break;
				// PhaseC_AB works like PhaseC_DC, except that the joined A/B entry has ChanelType
				// A and the Uab_Uc resource name, and the loop walks only voltage channels.
				case DefaultVirtualOutputConfigEnum.PhaseC_AB:
					index = -1;
					foreach (var chanel in parent.RetomAnalogOutputChanels.Where(x => x.SourceType == SourceTypeEnum.Voltage))
					{
						index++;
						VirtualAnalogOutputInfo virb = null;

						switch (chanel.ChanelTypeDefault)
						{
							case AnalogChanelIDEnum.A:
								if (curDC)
								{
									virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage
										&& p.ChanelTypeDefault == AnalogChanelIDEnum.A);
									if (virb == null || virb.Count > 2) continue;
								}
								else
								{
									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Voltage_Phase_Uab_Uc,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseA,
										RetomInfo = retomInfoModel
									};
								}
								curA = true;
								curDC = true;
								break;
							case AnalogChanelIDEnum.B:
								if (curDC)
								{
									virb = (VirtualAnalogOutputInfo)vgroup.Single(p => p.SourceType == SourceTypeEnum.Voltage && p.ChanelType == AnalogChanelIDEnum.A);
									if (virb == null || virb.Count > 2) continue;
								}
								else
								{
									virb = new VirtualAnalogOutputInfo
									{
										Name = resourcesManager.AnalogChanel_Voltage_Phase_Uab_Uc,
										ChanelType = AnalogChanelIDEnum.A,
										SourceType = SourceTypeEnum.Voltage,
										Union = AnalogDataUnionEnum.Summ,
										VirtualType = VirtualTypeEnum.PahseB,
										RetomInfo = retomInfoModel
									};
								}
								curB = true;
								curDC = true;
								break;
							case AnalogChanelIDEnum.C:
								if (curC) continue;
								curC = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = resourcesManager.AnalogChanel_Voltage_PhaseC,
									ChanelType = AnalogChanelIDEnum.C,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.PahseC,
									RetomInfo = retomInfoModel
								};
								break;
							case AnalogChanelIDEnum.A2:
								if (curA) return;
								curA = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = chanel.Name,
									ChanelType = AnalogChanelIDEnum.A,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.PahseA,
									RetomInfo = retomInfoModel
								};
								break;
							case AnalogChanelIDEnum.B2:
								if (curB) return;
								curB = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = chanel.Name,
									ChanelType = AnalogChanelIDEnum.B,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.PahseB,
									RetomInfo = retomInfoModel
								};
								break;
							case AnalogChanelIDEnum.C2:
								if (curC) return;
								curC = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = chanel.Name,
									ChanelType = AnalogChanelIDEnum.C,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.PahseC,
									RetomInfo = retomInfoModel
								};
								break;
							case AnalogChanelIDEnum.N2:
								if (curN) return;
								curN = true;

								virb = new VirtualAnalogOutputInfo
								{
									Name = chanel.Name,
									ChanelType = AnalogChanelIDEnum.N,
									SourceType = SourceTypeEnum.Voltage,
									Union = AnalogDataUnionEnum.Summ,
									VirtualType = VirtualTypeEnum.Pahse0,
									RetomInfo = retomInfoModel
								};
								break;
						}

						if (virb != null)
						{
							virb.Add(chanel);
							chanel.IsEnabled = true;

							if (virb.Count < 2)
							{
								vgroup.Add(virb);
								groupslist.Add(virb);
							}

							virb.Freq.Value = 50;
						}
						if (curA)
						{
							// In the first set, A and B alone are enough to close it, so a C
							// channel reached after the close starts the second set. Later sets
							// need A, B and C.
							if ((curB && groupCount == 1) || (curB && curC))
							{
								if (index + 1 >= parent.RetomAnalogOutputChanels.Count
									|| parent.RetomAnalogOutputChanels[index + 1].ChanelTypeDefault != AnalogChanelIDEnum.N && parent.RetomAnalogOutputChanels[index + 1].ChanelTypeDefault != AnalogChanelIDEnum.N2)
								{
									curA = false; curB = false; curC = false; curN = false;
									retomInfoModel.VirtualAnalogOutputChanels.AddRange(groupslist);
									groupslist.Clear();

									if (groupCount >= 2) break;
									groupCount++;


									//создаем вирт. группу как группу
									if (vgroups.Count < groupCount)
									{
										vgroup = new VirtualAnalogOutputInfo()
										{
											VirtualType = VirtualTypeEnum.Group,
											Union = AnalogDataUnionEnum.None
										};
										vgroups.Add(vgroup);
									}
									else
									{
										vgroup = vgroups[groupCount - 1];
									}
								}
							}
						}
					}
					break;
			}

			// The remaining voltage entries are added only when the model list implements
			// IAddRemoveRange. They are taken from the last group node's voltage children rather
			// than from groupslist. In a single-group layout those children are every voltage
			// entry built in this pass.
			if (groupslist.Count > 0 && retomInfoModel.VirtualAnalogOutputChanels is IAddRemoveRange)
				((IAddRemoveRange)retomInfoModel.VirtualAnalogOutputChanels).AddRange(vgroup.Where(vchanel => vchanel.SourceType == SourceTypeEnum.Voltage));
		}

		/// <summary>
		/// создаем каналы по умолчанию
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="retomInfoModel"></param>
		public static void ResetVirtualAnalogInputsToDefault(this Retom parent, IInfo retomInfoModel = null)
		{
			// For analog inputs the model fallback stops at _retomInfo. With no model or no
			// parent, nothing changes.
			if (retomInfoModel == null && _retomInfo != null)
				retomInfoModel = _retomInfo;

			if (parent == null || retomInfoModel == null) return;

			// Old virtual inputs are released, and emptied entries pruned, before new ones are
			// built.
			DeleteRetomChanels(retomInfoModel.VirtualAnalogInputChanels, parent.RetomAnalogInputChanels);

			//получаем ссылку на ресурсы
			LanguageResource.GetResource();

			//создаем виртуальные каналы, группируя реальные по фазам тока и напряжения (не более двух групп)
			var rootGroup = new VirtualAnalogInputInfo
			{
				VirtualType = VirtualTypeEnum.None,
				Union = AnalogDataUnionEnum.None,
				RetomInfo = retomInfoModel
			};

			// rootGroup collects at most two group nodes and is never added to the model; only the
			// per-channel entries are. Current and voltage phases are flagged separately, so IA
			// and UA can share a group.
			bool curA = false, curB = false, curC = false, curN = false;
			bool volA = false, volB = false, volC = false, volN = false;
			VirtualAnalogInputInfo vgroup = null;

			//повтор фазы начинает новую группу
			Action resetGroup = () =>
			{
				// The lambda clears the captured locals, so the switch that called it then sets
				// only the flag of the channel that triggered the reset.
				curA = false; curB = false; curC = false; curN = false;
				volA = false; volB = false; volC = false; volN = false;
				vgroup = null;
			};

			// Only a repeated phase of the same source type starts a new group, and channel types
			// outside A to N2 change no flag. Example: IA, IB, IC, UA, UB, UC, IA2, IB2. IA
			// through UC fill group 1. IA2 repeats current A, so group 2 opens and takes IA2 and
			// IB2.
			foreach (var chanel in parent.RetomAnalogInputChanels)
			{
				if (chanel.SourceType == SourceTypeEnum.Current)
				{
					switch (chanel.ChanelTypeDefault)
					{
						case AnalogChanelIDEnum.A:
						case AnalogChanelIDEnum.A2:
							if (curA) resetGroup();
							curA = true;
							break;
						case AnalogChanelIDEnum.B:
						case AnalogChanelIDEnum.B2:
							if (curB) resetGroup();
							curB = true;
							break;
						case AnalogChanelIDEnum.C:
						case AnalogChanelIDEnum.C2:
							if (curC) resetGroup();
							curC = true;
							break;
						case AnalogChanelIDEnum.N:
						case AnalogChanelIDEnum.N2:
							if (curN) resetGroup();
							curN = true;
							break;
					}
				}
				else if (chanel.SourceType == SourceTypeEnum.Voltage)
				{
					switch (chanel.ChanelTypeDefault)
					{
						case AnalogChanelIDEnum.A:
						case AnalogChanelIDEnum.A2:
							if (volA) resetGroup();
							volA = true;
							break;
						case AnalogChanelIDEnum.B:
						case AnalogChanelIDEnum.B2:
							if (volB) resetGroup();
							volB = true;
							break;
						case AnalogChanelIDEnum.C:
						case AnalogChanelIDEnum.C2:
							if (volC) resetGroup();
							volC = true;
							break;
						case AnalogChanelIDEnum.N:
						case AnalogChanelIDEnum.N2:
							if (volN) resetGroup();
							volN = true;
							break;
					}
				}

				if (vgroup == null)
				{
					// Once two groups exist, any channel that needs a third is skipped before an
					// entry is made, so it stays out of the virtual inputs.
					if (rootGroup.Count >= 2) continue;

					//создаем вирт. группу как группу
					vgroup = new VirtualAnalogInputInfo
					{
						VirtualType = VirtualTypeEnum.Group,
						Union = AnalogDataUnionEnum.None,
						RetomInfo = retomInfoModel
					};
					rootGroup.Add(vgroup);
				}

				// Each physical channel gets its own summing entry carrying its name and source
				// type.
				var virb = new VirtualAnalogInputInfo
				{
					Name = chanel.Name,
					SourceType = chanel.SourceType,
					ChanelType = chanel.ChanelTypeDefault,
					Union = AnalogDataUnionEnum.Summ,
					RetomInfo = retomInfoModel
				};

				// Second-set types fold onto A, B, C and N with the matching VirtualType. Any
				// other type keeps ChanelTypeDefault and the default VirtualType.
				switch (virb.ChanelType)
				{
					case AnalogChanelIDEnum.A:
					case AnalogChanelIDEnum.A2:
						virb.ChanelType = AnalogChanelIDEnum.A;
						virb.VirtualType = VirtualTypeEnum.PahseA;
						break;
					case AnalogChanelIDEnum.B:
					case AnalogChanelIDEnum.B2:
						virb.ChanelType = AnalogChanelIDEnum.B;
						virb.VirtualType = VirtualTypeEnum.PahseB;
						break;
					case AnalogChanelIDEnum.C:
					case AnalogChanelIDEnum.C2:
						virb.ChanelType = AnalogChanelIDEnum.C;
						virb.VirtualType = VirtualTypeEnum.PahseC;
						break;
					case AnalogChanelIDEnum.N:
					case AnalogChanelIDEnum.N2:
						virb.ChanelType = AnalogChanelIDEnum.N;
						virb.VirtualType = VirtualTypeEnum.Pahse0;
						break;
				}

				// The channel is detached from any current parent before being added, so it ends
				// up inside the new entry.
				if (chanel.Parent != null)
					chanel.Parent.Remove(chanel);

				virb.Add(chanel);
				((AnalogData)virb.Freq).Value = 50;

				if (vgroup != null)
					vgroup.Add(virb);

				// Every entry is added to the model's flat list and also sits inside its group
				// node.
				retomInfoModel.VirtualAnalogInputChanels.Add(virb);
			}
		}
		#region [ХепЕлперЗонаВобщемТутТакоеТворитсяЧтоиРеодрокодер]
		/// <summary>
		/// создаем цифровые входы
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="retomInfoModel"></param>
		/// <param name="type"></param>
		static void SetIputs(this Retom parent, IInfo retomInfoModel, DigitalIOTypeEnum type)
		{
			var resourcesManager = LanguageResource.GetResource();

			VirtualDigitalInputInfo virbd = null;
			// Channels are taken in list order when their ChanelType shares a bit with type.
			// Consecutive channels of the same ChanelType share one container. A change of type
			// adds the finished container's contents to the model with AddRange and starts a new
			// container. Example: Relay, Relay, Fast, Relay gives three containers holding two,
			// one and one entries, because grouping follows adjacency.
			foreach (var chanel in parent.RetomDigitalInputs.Where(p => (p.ChanelType & type) > 0))
			{
				if (virbd == null || virbd.ChanelType != chanel.ChanelType)
				{
					if (virbd != null) retomInfoModel.VirtualDigitalInputs.AddRange(virbd);
					virbd = new VirtualDigitalInputInfo(retomInfoModel, chanel.ChanelType)
					{
						RetomInfo = retomInfoModel
					};
				}

				// Each physical channel is wrapped in its own AND-union entry.
				var virb = new VirtualDigitalInputInfo(retomInfoModel, chanel.ChanelType, DigitalIOUnionEnum.AND)
				{
					Name = chanel.Name,
					RetomInfo = retomInfoModel
				};

				// Detaching first keeps the channel from staying in an older virtual input.
				if (chanel.Parent != null)
					chanel.Parent.Remove(chanel);

				virb.Add(chanel);
				chanel.IsEnabled = true;
				virbd.Add(virb);
			}

			// Flushes the last container. If no channel matched type, nothing is added.
			if (virbd != null) retomInfoModel.VirtualDigitalInputs.AddRange(virbd);
		}

		/// <summary>
		/// создаем цифровые выходы
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="retomInfoModel"></param>
		/// <param name="type"></param>
		static void SetOutputs(this Retom parent, IInfo retomInfoModel, DigitalIOTypeEnum type)
		{
			var resourcesManager = LanguageResource.GetResource();

			VirtualDigitalOutputInfo virbd = null;
			// Same adjacency grouping as SetIputs, applied to digital outputs.
			foreach (var chanel in parent.RetomDigitalOutputs.Where(p => (p.ChanelType & type) > 0))
			{
				if (virbd == null || virbd.ChanelType != chanel.ChanelType)
				{
					if (virbd != null) retomInfoModel.VirtualDigitalOutputs.AddRange(virbd);
					virbd = new VirtualDigitalOutputInfo
					{
						ChanelType = chanel.ChanelType,
						RetomInfo = retomInfoModel
					};
				}

				var virb = new VirtualDigitalOutputInfo(retomInfoModel)
				{
					Name = chanel.Name,
					Union = DigitalIOUnionEnum.AND,
					RetomInfo = retomInfoModel
				};

				// Unlike SetIputs, the channel is not detached from an existing parent here.
				// ResetVirtualDigitalOutputsToDefault runs DeleteRetomChanels before calling this.
				virb.Add(chanel);
				chanel.IsEnabled = true;
				virbd.Add(virb);
			}

			// Flushes the last container; with no matching channels the model list is left as it
			// was.
			if (virbd != null) retomInfoModel.VirtualDigitalOutputs.AddRange(virbd);
		}

		#endregion
	}
}
