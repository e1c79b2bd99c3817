/*
 * Event data carrying one RetomPingReplay, set in the constructor and exposed read-only.
 */
using System;

namespace QuaneDor.Info.Find
{
	public class RetomEventHandlerArg : EventArgs
	{
		private RetomPingReplay _pingReplay;

		public RetomPingReplay PingReplay
		{
			get
			{
				return this._pingReplay;
			}
		}

		public RetomEventHandlerArg(RetomPingReplay pingReplay)
		{
			this._pingReplay = pingReplay;
		}
	}
}
