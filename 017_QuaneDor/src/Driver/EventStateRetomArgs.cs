/*
 * Event argument carrying one EmergencyStateRetom snapshot; the parameterless constructor leaves
 * State null.
 */
using System;

namespace QuaneDor.Driver {
	public class EventStateRetomArgs : EventArgs {
		private EmergencyStateRetom _state;
		public EmergencyStateRetom State { get { return _state; } }

		public EventStateRetomArgs() {}
		public EventStateRetomArgs(EmergencyStateRetom state) { _state = state; }
	}
}
