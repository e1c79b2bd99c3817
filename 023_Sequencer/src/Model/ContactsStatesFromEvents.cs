/*
 * Turns device events into a chronological list of contact snapshots, each a time plus a bit
 * array, keeping a snapshot only where the contact state changes. Three loaders read a RetomEvents
 * collection. One copies the raw event bits for a given type code. The other two map physical
 * contacts of several working devices onto positions of enabled virtual inputs or outputs. A
 * fourth path reads ready-made states from an XML element or from a file's Events element. Every
 * loader reports failure as false and logs any exception it catches.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RetBase.Log;
using QuaneDor.Info;
using QuaneDor.Info.Base;

#endregion

namespace Sequencer.Model
{
	public class ContactsStatesFromEvents
	{
		#region Data
		/// <summary>
		/// Event type code used by LoadFromXElement, compared as text with each Event element's
		/// Type attribute.
		/// </summary>
		private int _type;
		/// <summary>
		/// Width of every snapshot bit array, set by each loader before it builds any state.
		/// </summary>
		private int _contsNum;
		private XDocument xDoc;
		#endregion


		#region Properties
		/// <summary>
		/// Each successful load clears this list and refills it, so it holds only the result of the
		/// last load.
		/// </summary>
		public List<ContactsStateFromEvent> ContStates { get; set; }
		#endregion


		/// <summary>
		/// Codes matched against an event's Type after casting to int: 0 selects input contacts, 1
		/// selects output contacts.
		/// </summary>
		private enum emContType
		{
			In = 0,
			Out = 1
		}


		public ContactsStatesFromEvents()
		{
			ContStates = new List<ContactsStateFromEvent>();
		}

		public bool IsExistData
		{
			get { return ContStates != null && ContStates.Count > 0; }
		}


		/// <summary>
		/// Сравнить два массива битов
		/// </summary>
		/// <returns>true - массивы совпадают, false - массивы различаются</returns>
		private bool IsEqualsBitArrays(BitArray arr1, BitArray arr2)
		{
			// Arrays of different lengths never count as equal, so a change of width is treated as
			// a change of state.
			if (arr1.Count != arr2.Count)
				return false;
			for (int i = 0; i < arr1.Count; i++)
			{
				if (arr1[i] != arr2[i])
					return false;
			}
			return true;
		}


		public bool LoadFromEvents(Info retom, RetomEvents evts, int type)
		{
			int masterIndex;

			try
			{
				masterIndex = retom.Master != null ? retom.WorkingRetoms.IndexOf(retom.Master) : 0;

				// Returns before ContStates is cleared, so an absent or empty event set leaves the
				// earlier snapshots in place.
				if (evts == null || evts.EventsList == null || evts.EventsList.Count < 1)
					return false;

				// LINQ OrderBy is a stable sort, so events with equal times keep their input order
				// and the later one wins when they are merged below.
				List<RetomEvent> events = evts.EventsList.Where(ev => ev.Type == type)
					.OrderBy(ev2 => ev2.Time)
					.ToList();
				if (events == null || events.Count < 1)
					return false;

				bool isIn = type == (int)emContType.In;
				_contsNum = isIn ? evts.InContsCount : evts.OutContsCount;
				if (ContStates != null) ContStates.Clear();

				// Starts with every bit false; the first accepted event is still recorded even if
				// it matches, because of the Count < 1 check.
				var curState = new BitArray(_contsNum);
				foreach (RetomEvent ev in events)
				{
					// Events naming a device outside WorkingRetoms are skipped and leave the state
					// unchanged.
					if (ev.RetomIndex >= retom.WorkingRetoms.Count)
						continue;
					Retom curRetom = retom.WorkingRetoms[ev.RetomIndex];
					int index = ev.RetomIndex;

					// Keeps the previous state and overwrites only the leading bits both arrays
					// share. For example, with width 8 and a 4-bit event, bits 4 to 7 carry over
					// from before.
					var arrBitsCurrent = new BitArray(curState);
					BitArray arr = isIn ? ev.InContactsBitArray : ev.OutContactsBitArray;
					for (int i = 0; i < arrBitsCurrent.Count && i < arr.Count; i++)
						arrBitsCurrent[i] = arr[i];
					// Adds a snapshot only on change. If its time is within 1e-8 of the last
					// snapshot, that snapshot's bits are replaced instead, so simultaneous events
					// collapse into one entry. Each snapshot keeps its own array, because
					// arrBitsCurrent is created anew for each event.
					if (ContStates.Count < 1 || !IsEqualsBitArrays(curState, arrBitsCurrent))
					{
						curState = new BitArray(arrBitsCurrent);
						if (ContStates.Count > 0 && Math.Abs(ev.Time - ContStates.Last().Time) < 0.00000001)
							ContStates.Last().Status = arrBitsCurrent;
						else
							ContStates.Add(new ContactsStateFromEvent(ev.Time, arrBitsCurrent));
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Logging.LogWriteException(ex);
				return false;
			}
		}

		
		public bool LoadInContactsFromEvents(Info retom, RetomEvents evts)
		{
			try
			{
				// The primary device is Master, or the first working device if there is no Master.
				var primaryRetom = retom.Master ?? retom.WorkingRetoms[0];
				int primaryRetomIdx = retom.WorkingRetoms.IndexOf(primaryRetom);

				if (evts == null || evts.EventsList == null || evts.EventsList.Count < 1)
					return false;
				List<RetomEvent> events = evts.EventsList.Where(ev => ev.Type == (int)emContType.In)
					.OrderBy(ev2 => ev2.Time)
					.ToList();
				if (events == null || events.Count < 1)
					return false;

				_contsNum = evts.InContsCount;
				// Snapshot bit positions are positions in this enabled list, not physical contact
				// numbers.
				List<DigitalInputInfo> vDigitalInputs = retom.VirtualDigitalInputs.Where(ch => ch.IsEnabled == true).ToList();

				if (ContStates != null) ContStates.Clear();
				var curState = new BitArray(_contsNum);

				foreach (RetomEvent ev in events)
				{
					if (ev.RetomIndex >= retom.WorkingRetoms.Count)
						continue;

					var arrBitsCurrent = new BitArray(curState);
					Retom curRetom = retom.WorkingRetoms[ev.RetomIndex];

					bool curIsPrim = curRetom == primaryRetom;

					// Picks the virtual inputs this event may drive. For the primary device, these
					// are inputs that contain it. For any other device, these are inputs that
					// contain it but not the primary, so inputs shared with the primary follow
					// only the primary's events. If the set is empty, the event is skipped
					// entirely.
					if (curIsPrim)
					{
						List<DigitalInputInfo> primContacts = vDigitalInputs.Where(ch => ch.IsContainsRetom(primaryRetom)).ToList();
						if (primContacts.Count < 1)
							continue;
					}
					else
					{
						var contactsCurr = vDigitalInputs.Where(ch => ch.IsContainsRetom(curRetom));
						List<DigitalInputInfo> contactsExclRetomPr = contactsCurr.Except(vDigitalInputs.Where(ch => ch.IsContainsRetom(primaryRetom))).ToList();
						if (contactsExclRetomPr.Count < 1)
							continue;
					}

					foreach (var vInCont in curIsPrim ? vDigitalInputs.Where(ch => ch.IsContainsRetom(primaryRetom)).ToList() : vDigitalInputs.Where(ch => ch.IsContainsRetom(curRetom)).Except(vDigitalInputs.Where(ch => ch.IsContainsRetom(primaryRetom))).ToList())
					{
						// Example: enabled V0 on the primary, V1 on the primary and device 1, and
						// V2 on device 1 with a child whose Index is 3. An event from device 1
						// sets bit 2 from physical bit 3. V1's bit stays as the last primary event
						// left it.
						int indexVContCurrent = vDigitalInputs.IndexOf(vInCont);
						var lChilds = vInCont.Childs;
						// Only the first child belonging to the current device is read.
						var lContactsCurrRetom = lChilds.Where(chd => chd.ParentRetom == curRetom).ToList();
						if (lContactsCurrRetom.Count >= 1)
						{
							int index = lContactsCurrRetom[0].Index;
							// The bit is copied only when the physical index is below both the
							// snapshot width and the length of the event's array.
							if (index < arrBitsCurrent.Count && index < ev.InContactsBitArray.Count)
								arrBitsCurrent.Set(indexVContCurrent, ev.InContactsBitArray.Get(index));
						}
					}
					if (ContStates.Count < 1 || !IsEqualsBitArrays(curState, arrBitsCurrent))
					{
						curState = new BitArray(arrBitsCurrent);
						if (ContStates.Count > 0 && Math.Abs(ev.Time - ContStates.Last().Time) < 0.00000001)
							ContStates.Last().Status = arrBitsCurrent;
						else
							ContStates.Add(new ContactsStateFromEvent(ev.Time, arrBitsCurrent));
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Logging.LogWriteException(ex);
				return false;
			}
		}

		/// <summary>
		/// Mirrors LoadInContactsFromEvents over enabled virtual outputs and OutContactsBitArray,
		/// with the same selection and merge rules.
		/// </summary>
		public bool LoadOutContactsFromEvents(Info retom, RetomEvents evts)
		{
			try
			{
				var primaryRetom = retom.Master ?? retom.WorkingRetoms[0];
				int primaryRetomIdx = retom.WorkingRetoms.IndexOf(primaryRetom);

				if (evts == null || evts.EventsList == null || evts.EventsList.Count < 1)
					return false;
				List<RetomEvent> events = evts.EventsList.Where(ev => ev.Type == (int)emContType.Out)
					.OrderBy(ev2 => ev2.Time)
					.ToList();
				if (events == null || events.Count < 1)
					return false;

				_contsNum = evts.OutContsCount;
				List<DigitalOutputInfo> vDigitalOutputs = retom.VirtualDigitalOutputs.Where(ch => ch.IsEnabled == true).ToList();

				if (ContStates != null) ContStates.Clear();
				var curState = new BitArray(_contsNum);

				foreach (RetomEvent ev in events)
				{
					if (ev.RetomIndex >= retom.WorkingRetoms.Count)
						continue;

					var arrBitsCurrent = new BitArray(curState);
					Retom curRetom = retom.WorkingRetoms[ev.RetomIndex];
					bool curIsPrim = curRetom == primaryRetom;

					if (curIsPrim)
					{
						List<DigitalOutputInfo> primContacts = vDigitalOutputs.Where(ch => ch.IsContainsRetom(primaryRetom)).ToList();
						if (primContacts.Count < 1)
							continue;
					}
					else
					{
						var contactsCurr = vDigitalOutputs.Where(ch => ch.IsContainsRetom(curRetom));
						List<DigitalOutputInfo> contactsExclRetomPr = contactsCurr.Except(vDigitalOutputs.Where(ch => ch.IsContainsRetom(primaryRetom))).ToList();
						if (contactsExclRetomPr.Count < 1)
							continue;
					}

					foreach (var vOutCont in curIsPrim ? vDigitalOutputs.Where(ch => ch.IsContainsRetom(primaryRetom)).ToList() : vDigitalOutputs.Where(ch => ch.IsContainsRetom(curRetom)).Except(vDigitalOutputs.Where(ch => ch.IsContainsRetom(primaryRetom))).ToList())
					{
						int indexVContCurrent = vDigitalOutputs.IndexOf(vOutCont);
						var lChilds = vOutCont.Childs;
						var lContactsCurrRetom = lChilds.Where(chd => chd.ParentRetom == curRetom).ToList();
						if (lContactsCurrRetom.Count >= 1)
						{
							int index = lContactsCurrRetom[0].Index;
							if (index < arrBitsCurrent.Count && index < ev.OutContactsBitArray.Count)
								arrBitsCurrent.Set(indexVContCurrent, ev.OutContactsBitArray.Get(index));
						}
					}
					if (ContStates.Count < 1 || !IsEqualsBitArrays(curState, arrBitsCurrent))
					{
						curState = new BitArray(arrBitsCurrent);
						if (ContStates.Count > 0 && Math.Abs(ev.Time - ContStates.Last().Time) < 0.00000001)
							ContStates.Last().Status = arrBitsCurrent;
						else
							ContStates.Add(new ContactsStateFromEvent(ev.Time, arrBitsCurrent));
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Logging.LogWriteException(ex);
				return false;
			}
		}

		public bool LoadFromXElement(XElement el, int type = 0)
		{
			int numBits;
			try
			{
				_type = type;
				XAttribute at = type == (int)emContType.In ? el.Attribute("InContactsCount") : el.Attribute("OutContactsCount");
				// A missing or non-numeric count gives 0, so the load fails before clearing and
				// the earlier states survive.
				_contsNum = at != null && Int32.TryParse(at.Value, out numBits) ? numBits : 0;
				if (_contsNum < 1)
					return false;


				// An Event element without a Type attribute throws here, before the clear. A
				// missing Time or Status attribute throws later, leaving a partly filled list.
				List<XElement> events = el.Elements("Event").Where(it => it.Attribute("Type").Value == _type.ToString()).ToList();
				if (events.Count() < 1)
					return false;

				if (ContStates != null) ContStates.Clear();
				// Elements are added in document order, with no sorting, change filtering or
				// merging of equal times.
				foreach (XElement itEvent in events)
					ContStates.Add(new ContactsStateFromEvent(itEvent.Attribute("Time").Value, itEvent.Attribute("Status").Value, _contsNum));

				return true;
			}
			catch (Exception ex)
			{
				Logging.LogWriteException(ex);
				return false;
			}
		}

		public bool LoadFromFile(string fileName, int type)
		{
			try
			{
				xDoc = XDocument.Load(fileName);
				// A missing Events element passes null, and LoadFromXElement's catch turns that
				// into false.
				XElement el = xDoc.Root.Element("Events");
				return LoadFromXElement(el, type);
			}
			catch (Exception ex)
			{
				Logging.LogWriteException(ex);
				return false;
			}
		}
	}
}
