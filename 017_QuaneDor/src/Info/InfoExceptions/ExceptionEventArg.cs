/*
 * Event data built on EventArgsHandled that carries an exception fixed at construction, together
 * with a Result object that can be read and set.
 */
using RetBase.Threading;
using System;

namespace QuaneDor.Info.InfoExceptions
{
	public class ExceptionEventArg : EventArgsHandled
	{
		private Exception _exception;

		private object _result;

		public Exception Exception
		{
			get
			{
				return this._exception;
			}
		}

		public object Result
		{
			get
			{
				return this._result;
			}
			set
			{
				this._result = value;
			}
		}

		public ExceptionEventArg(Exception ex)
		{
			this._exception = ex;
		}
	}
}
