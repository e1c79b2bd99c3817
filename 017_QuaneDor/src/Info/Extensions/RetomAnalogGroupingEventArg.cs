/*
 * Carries one grouping change for a Retom: the device and its group before and after, set once
 * through an internal constructor and read-only to event handlers.
 */
using System;
using QuaneDor.Info.Enums;

namespace QuaneDor.Info.Extensions
{
	public class RetomAnalogGroupingEventArg : EventArgs
	{
		public Retom Retom { get; private set; } 
		public DefaultVirtualOutputConfigEnum OldGroup { get; private set; }
		public DefaultVirtualOutputConfigEnum NewGroup { get; private set; }

		internal RetomAnalogGroupingEventArg(Retom retom, DefaultVirtualOutputConfigEnum oldGroup, DefaultVirtualOutputConfigEnum newGroup)
		{
			Retom = retom;
			OldGroup = oldGroup;
			NewGroup = newGroup;
		}
	}
}
