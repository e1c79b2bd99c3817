/*
 * Converts a time-ordered series of contact status snapshots into one point list per contact. Each
 * point is a (time, 0 or 1) pair, added only when that contact's state changes. Input comes from
 * device events, an "Events" XML element or a file holding one, and every path ends in
 * LoadFromContactsStates. The contact count comes from the first snapshot, and the lists are
 * rebuilt on each load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

using RetBase.Log;

namespace Sequencer.Model
{
    public class ContactsStatesToPoints
    {
        private enum emContType { In, Out };

        private int _contsNum;

        public List<List<PointF>> ContStates { get; set; }

        public ContactsStatesToPoints() { }

        public bool IsExistData { get { return ContStates != null && ContStates.Count > 0; } }

        public bool LoadFromContactsStates(ContactsStatesFromEvents contStates)
        {
            try
            {
                if (contStates == null || contStates.ContStates.Count < 1)
                    return false;

                // Every later snapshot must have this many bits; a different length makes Xor
                // throw, which is caught and returns false.
                _contsNum = contStates.ContStates[0].Status.Count;

                InitializeContsArray();

                double lastTime = 0;
                BitArray currStatus = new BitArray(_contsNum), lastStatus = new BitArray(currStatus);
                BitArray changes = new BitArray(_contsNum);
                changes.SetAll(true);
                // Every contact starts with a point at time 0 in state 0.
                AddPoints(0, lastStatus, changes);

                foreach (ContactsStateFromEvent status in contStates.ContStates)
                {
                    lastTime = status.Time;
                    currStatus = status.Status;
                    // Xor changes lastStatus in place, so lastStatus is then replaced by a fresh
                    // copy instead of aliasing the snapshot's own BitArray, which the next Xor
                    // would overwrite.
                    changes = lastStatus.Xor(currStatus);
                    AddPoints(lastTime, currStatus, changes);
                    lastStatus = new BitArray(currStatus);
                }
                // Closes every list with a point at the last snapshot time. Example, two contacts,
                // snapshots t=1 {1,0} and t=2 {1,1}: contact 0 gets (0,0),(1,1),(2,1); contact 1
                // gets (0,0),(2,1),(2,1).
                changes.SetAll(true);
                AddPoints(lastTime, currStatus, changes);

                return true;
            }
            catch(Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }

        /// <summary>
        /// type 0 loads input contacts and 1 loads output contacts; any other value skips both
        /// loaders and goes straight to conversion.
        /// </summary>
        public bool LoadFromEvents(QuaneDor.Info.Info retom, RetomEvents evts, int type)
        {
            try
            {
                ContactsStatesFromEvents contStates = new ContactsStatesFromEvents();
                if (contStates == null)
                    return false;

                if (type == (int)emContType.In && !(contStates.LoadInContactsFromEvents(retom, evts)))
                    return false;

                if (type == (int)emContType.Out && !(contStates.LoadOutContactsFromEvents(retom, evts)))
                    return false;

                return LoadFromContactsStates(contStates);
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }

        public bool LoadFromXElement(XElement el, int type = 0)
        {
            try
            {
                ContactsStatesFromEvents contStates = new ContactsStatesFromEvents();
                if (!contStates.LoadFromXElement(el, type))
                    return false;

                return LoadFromContactsStates(contStates);
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }

        /// <summary>
        /// Reads the "Events" child of the document root; a missing child passes null on. Load or
        /// parse errors are logged and give false.
        /// </summary>
        public bool LoadFromFile(string fileName, int type)
        {
            try
            {
                XDocument doc = XDocument.Load(fileName);
                XElement el = doc.Root.Element("Events");
                return LoadFromXElement(el, type);
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }

        private bool InitializeContsArray()
        {
            try
            {
                ContStates = new List<List<PointF>>(_contsNum);
                for (int i = 0; i < _contsNum; i++)
                    ContStates.Add(new List<PointF>());
                return true;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }

        /// <summary>
        /// Adds a point only where btChanged is set; arrays of different length add nothing and
        /// return false.
        /// </summary>
        private bool AddPoints(double time, BitArray btArr, BitArray btChanged)
        {
            try
            {
                if (btArr.Count != btChanged.Count)
                    return false;

                for (int i = 0; i < btChanged.Count; i++)
                { 
                    if (btChanged[i])
                        ContStates[i].Add(new PointF((float)time, btArr[i] ? 1 : 0));
                }
                return true;
            }
            catch (Exception e)
            {
                Logging.LogWriteException(e);
                return false;
            }
        }
    }
}
