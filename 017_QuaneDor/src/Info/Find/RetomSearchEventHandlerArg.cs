/*
 * Event data pairing a Retom with the RetomPingReplay received for it; both are fixed by the
 * constructor and exposed read-only.
 */
using System;

namespace QuaneDor.Info.Find
{
	public class RetomSearchEventHandlerArg : EventArgs
	{
		private Retom _retomReplay;

		private RetomPingReplay _pingReplay;

		public Retom RetomReplay
		{
			get
			{
				return this._retomReplay;
			}
		}

		public RetomPingReplay PingReplay
		{
			get
			{
				return this._pingReplay;
			}
		}

		public RetomSearchEventHandlerArg(Retom retomReplay, RetomPingReplay pingReplay)
		{
			this._retomReplay = retomReplay;
			this._pingReplay = pingReplay;
		}
	}
}
