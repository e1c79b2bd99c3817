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

		/// <summary>
		/// Raises the event when handlers exist, isBlock is false and an InfoEventArgs argument is
		/// not marked IsBlocked.
		/// </summary>
		public static void InvokeEx<T>(this EventHandler<T> parent, object sender, T arg, bool isBlock = false) where T : EventArgs
		{
			if (parent != null && !isBlock && !(arg is InfoEventArgs && (arg as InfoEventArgs).IsBlocked))
			{
				parent(sender, arg);
			}
		}
	}
}
