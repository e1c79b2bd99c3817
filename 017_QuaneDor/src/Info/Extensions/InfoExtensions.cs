/*
 * Detaches a device (a Retom) from the display model. The driver is disposed first if it is
 * disposable, then the device leaves WorkingRetoms, and then each of its channel lists is matched
 * against the top-level virtual channel lists of the same kind. The RemoveChanel overloads walk a
 * virtual channel's children from last to first, drop the children that match, and recurse into
 * the rest, so a channel nested at any depth is unlinked. The Info overload also removes virtual
 * DC channels left empty; the IInfo overload keeps them.
 */
using System;
using System.Collections.Generic;

namespace QuaneDor.Info.Extensions
{
	public static class InfoExtensions
	{
		/// <summary>
		/// Удаление ретома из отображения.
		/// </summary>
		/// <param name="parent">Сущность хранящая выводимые ретомы.</param>
		/// <param name="retom">Удаляемый ретом.</param>
		public static void RemoveWorkingRetom(this Info parent, Retom retom)
		{
			// уничтожаем драйвер (освобождаем порты).
			if (retom.IsDriver && retom.Driver is IDisposable)
			{
				(retom.Driver as IDisposable).Dispose();
			}
			// удаляем ретом из списка активных ретомов.
			parent.WorkingRetoms.Remove(retom);
			// выходные аналоговые каналы.
			foreach (AnalogOutputInfo parentChanel in retom.RetomAnalogOutputChanels)
			{
				// Every top-level virtual output channel is searched, because the device's channel
				// may be nested inside any of them.
				foreach (AnalogOutputInfo info in parent.VirtualAnalogOutputChanels)
				{
					info.RemoveChanel(parentChanel);
				}
			}
			// входные аналоговые каналы.
			foreach (AnalogInputInfo parentChanel in retom.RetomAnalogInputChanels)
			{
				foreach (AnalogInputInfo info in parent.VirtualAnalogInputChanels)
				{
					info.RemoveChanel(parentChanel);
				}
			}
			// цифровой вход.
			foreach (DigitalInputInfo parentChanel in retom.RetomDigitalInputs)
			{
				foreach (DigitalInputInfo info in parent.VirtualDigitalInputs)
				{
					info.RemoveChanel(parentChanel);
				}
			}
			// коммутатор.
			foreach (DigitalOutputInfo parentChanel in retom.RetomDigitalOutputs)
			{
				foreach (DigitalOutputInfo info in parent.VirtualDigitalOutputs)
				{
					info.RemoveChanel(parentChanel);
				}
			}
			// выход постоянного напряжения.
			foreach (AnalogOutputInfo parentChanel in retom.RetomAuxDCChanels)
			{
				// Counts down because RemoveAt shifts later entries left, so an upward index would
				// skip the entry that follows each removed one.
				for (int i = parent.VirtualAuxDCChanels.Count - 1; i >= 0; i--)
				{
					parent.VirtualAuxDCChanels[i].RemoveChanel(parentChanel);
					// лишние каналы.
					if (parent.VirtualAuxDCChanels[i] is VirtualAnalogOutputInfo && (parent.VirtualAuxDCChanels[i] as VirtualAnalogOutputInfo).Count == 0)
					{
						// A virtual DC channel left with no children is dropped. For example, a
						// virtual channel built only from this device's single DC output ends with
						// Count 0 and is removed, while one that also holds another device's
						// output stays.
						parent.VirtualAuxDCChanels.RemoveAt(i);
					}
				}
			}
		}
		/// <summary>
		/// Удаление ретома из отображения.
		/// </summary>
		/// <param name="parent">Сущность хранящая выводимые ретомы.</param>
		/// <param name="retom">Удаляемый ретом.</param>
		public static void RemoveWorkingRetom(this Base.IInfo parent, Retom retom)
		{
			// уничтожаем драйвер (освобождаем порты).
			if (retom.IsDriver && retom.Driver is IDisposable)
			{
				(retom.Driver as IDisposable).Dispose();
			}
			// удаляем ретом из списка активных ретомов.
			parent.WorkingRetoms.Remove(retom);
			// выходные аналоговые каналы.
			foreach (AnalogOutputInfo parentChanel in retom.RetomAnalogOutputChanels)
			{
				foreach (AnalogOutputInfo info in parent.VirtualAnalogOutputChanels)
				{
					info.RemoveChanel(parentChanel);
				}
			}
			// входные аналоговые каналы.
			foreach (AnalogInputInfo parentChanel in retom.RetomAnalogInputChanels)
			{
				foreach (AnalogInputInfo info in parent.VirtualAnalogInputChanels)
				{
					info.RemoveChanel(parentChanel);
				}
			}
			// цифровой вход.
			foreach (DigitalInputInfo parentChanel in retom.RetomDigitalInputs)
			{
				foreach (DigitalInputInfo info in parent.VirtualDigitalInputs)
				{
					info.RemoveChanel(parentChanel);
				}
			}
			// коммутатор.
			foreach (DigitalOutputInfo parentChanel in retom.RetomDigitalOutputs)
			{
				foreach (DigitalOutputInfo info in parent.VirtualDigitalOutputs)
				{
					info.RemoveChanel(parentChanel);
				}
			}
			// выход постоянного напряжения.
			foreach (AnalogOutputInfo parentChanel in retom.RetomAuxDCChanels)
			{
				// Unlike the Info overload, this walk keeps virtual DC channels that end up empty.
				foreach (AnalogOutputInfo info in parent.VirtualAuxDCChanels)
				{
					info.RemoveChanel(parentChanel);
				}
			}
		}
		/// <summary>
		/// Only virtual channels are searched; for a plain channel the type test fails, which is
		/// what ends the recursion at the leaves.
		/// </summary>
		public static void RemoveChanel(this AnalogOutputInfo parent, AnalogOutputInfo retomChanel)
		{
			if (parent is VirtualAnalogOutputInfo)
			{
				VirtualAnalogOutputInfo vParent = parent as VirtualAnalogOutputInfo;

				for (int i = vParent.Count - 1; i >= 0; i--)
				{
					// Example: the children are [A, B] and B is the device's channel. At i=1, B
					// matches and is removed. At i=0, A does not match, so the walk recurses into
					// A in case A is itself virtual and holds B deeper down.
					if (  vParent[i] == retomChanel)
					{
						vParent.RemoveAt(i);
					}
					else
					{
						vParent[i].RemoveChanel(retomChanel);
					}
					// лишние каналы.
					if (vParent.Count == 0 && vParent.Parent != null && vParent.Parent.Count == 1)
					{
						// This check runs on every pass of the loop, not only after it. As soon as
						// this virtual channel is empty and is its Parent's only child, it is
						// detached from that Parent.
						vParent.Parent.Remove(parent);
					}
				}
			}
		}
		public static void RemoveChanel(this Base.IAnalogInfo parent, Base.IAnalogInfo retomChanel)
		{
			if (parent is Base.IVirtualAnalogInfo)
			{
				Base.IVirtualAnalogInfo vParent = parent as Base.IVirtualAnalogInfo;

				for (int i = vParent.Count - 1; i >= 0; i--)
				{
				}
			}
		}
		/// <summary>
		/// Same walk for analog inputs, but a virtual input channel that ends up empty is neither
		/// removed nor detached.
		/// </summary>
		public static void RemoveChanel(this AnalogInputInfo parent, AnalogInputInfo retomChanel)
		{
			if (parent is VirtualAnalogInputInfo)
			{
				VirtualAnalogInputInfo vParent = parent as VirtualAnalogInputInfo;

				for (int i = vParent.Count - 1; i >= 0; i--)
				{
					if (vParent[i] == retomChanel)
					{
						vParent.RemoveAt(i);
					}
					else
					{
						vParent[i].RemoveChanel(retomChanel);
					}
				}
			}
		}
		public static void RemoveChanel(this DigitalInputInfo parent, DigitalInputInfo retomChanel)
		{
			if (parent is VirtualDigitalInputInfo)
			{
				VirtualDigitalInputInfo vParent = parent as VirtualDigitalInputInfo;

				// Digital input children are both read and removed through Childs.
				for (int i = vParent.Childs.Count - 1; i >= 0; i--)
				{
					if (vParent.Childs[i] == retomChanel)
					{
						vParent.Childs.RemoveAt(i);
					}
					else
					{
						vParent.Childs[i].RemoveChanel(retomChanel);
					}
				}
			}
		}
		public static void RemoveChanel(this DigitalOutputInfo parent, DigitalOutputInfo retomChanel)
		{
			if (parent is VirtualDigitalOutputInfo)
			{
				VirtualDigitalOutputInfo vParent = parent as VirtualDigitalOutputInfo;

				// Children are matched and recursed into through the indexer but removed through
				// Childs.RemoveAt; the order of the walk matches the other overloads.
				for (int i = vParent.Childs.Count - 1; i >= 0; i--)
				{
					if (vParent[i] == retomChanel)
					{
						vParent.Childs.RemoveAt(i);
					}
					else
					{
						vParent[i].RemoveChanel(retomChanel);
					}
				}
			}
		}
	}
}
