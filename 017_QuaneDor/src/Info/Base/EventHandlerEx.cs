using System;

namespace QuaneDor.Info.Base
{
	internal static class EventHandlerEx
	{
		/// <summary>
		/// Raises the event only when handlers exist and isBlock is false; a blocked event is
		/// dropped, not queued.
		/// </summary>
		public static void InvokeEx(this EventHandler<InfoEventArgs> parent, object sender, InfoEventArgs arg, bool isBlock)
		{
			if (parent != null && !isBlock)
			{
				parent(sender, arg);
			}
		}
	}
}
