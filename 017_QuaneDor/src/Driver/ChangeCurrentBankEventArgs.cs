/*
 * Event data holding one integer index, set only by the constructor.
 */
using System;

namespace QuaneDor.Driver
{
	public class ChangeCurrentBankEventArgs : EventArgs
	{
		public ChangeCurrentBankEventArgs(int index)
		{
			Index = index;
		}

		public int Index {
			get;
			private set;
		}
	}
}
