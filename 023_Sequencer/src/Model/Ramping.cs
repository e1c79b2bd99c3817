/*
 * Models a ramping sequence of four banks, in order PredBank, StartBank, StopBank and PostBank,
 * with indices 0 to 3, plus a StepsCount. Defaults come from SetDefaultValues, which every
 * constructor except the copy one calls and which loading also calls when the element is wrong or
 * parsing throws. Saving writes the base Ramping element with StepsCount and each non-null bank;
 * loading sorts Bank children by their Index attribute and feeds the first four into the existing
 * bank objects in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using QuaneDor.Info.Base;
using RetBase.Log;
using QuaneDor.Info;

namespace Sequencer.Model
{
    public class Ramping : BaseItem, ISerializable
    {
        public Ramping()
        {
            Retom = QuaneDor.Info.Info.GetInfo();
            SetDefaultValues(Retom);
        }

        public Ramping(Info retom)
        {
            Retom = retom;
            SetDefaultValues(retom);
        }

        /// <summary>
        /// Banks are rebuilt with Bank's copy constructor, so the copy owns separate bank objects;
        /// Retom is shared.
        /// </summary>
        public Ramping(Ramping val)
        {
            Retom = val.Retom;
            StepsCount = val.StepsCount;
            
            PredBank = new Bank(val.PredBank);
            StartBank = new Bank(val.StartBank);
            StopBank = new Bank(val.StopBank);
            PostBank = new Bank(val.PostBank);
        }

        public Info Retom { get; set; }
        public int StepsCount { get; set; }
        
        public Bank PredBank { get; set; }
        public Bank StartBank { get; set; }
        public Bank StopBank { get; set; }
        public Bank PostBank { get; set; }

        #region Overrides of object

        /// <summary>
        /// Compares StepsCount and the four banks using Bank's != operator; Retom is not part of
        /// equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            if (!(obj is Ramping)) return false;

            if (((Ramping)obj).StepsCount != StepsCount) return false;
            if (((Ramping)obj).PredBank != PredBank) return false;
            if (((Ramping)obj).StartBank != StartBank) return false;
            if (((Ramping)obj).StopBank != StopBank) return false;
            if (((Ramping)obj).PostBank != PostBank) return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Ramping val1, Ramping val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null) || ReferenceEquals(val1, val2)) return true;
            if (ReferenceEquals(val1, null)) return false;

            return val1.Equals(val2);
        }

        public static bool operator !=(Ramping val1, Ramping val2)
        {
            if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) return false;
            if (ReferenceEquals(val1, null)) return true;

            return !val1.Equals(val2);
        }
        #endregion

        /// <summary>
        /// Defaults: 9 steps and banks at indices 0 to 3, each with Name and Title set to its role;
        /// Pred, Start and Post get Time 0.3, while StopBank keeps the Time Bank gives it.
        /// </summary>
        private void SetDefaultValues(Info retom)
        {
            StepsCount = 9;

            PredBank = new Bank(0, retom, false);
            PredBank.Time = 0.3;
            PredBank.Name = PredBank.Title = "PredBank";

            StartBank = new Bank(1, retom, true);
            StartBank.Name = StartBank.Title = "StartBank";
            StartBank.Time = 0.3;

            StopBank = new Bank(2, retom, false);
            StopBank.Name = StopBank.Title = "StopBank";
            
            PostBank = new Bank(3, retom, true);
            PostBank.Name = PostBank.Title = "PostBank";
            PostBank.Time = 0.3;
        }

        /// <summary>
        /// A null or wrongly named element resets everything to defaults and returns false; an
        /// exception also resets to defaults after logging.
        /// </summary>
        public bool LoadFromXElement(XElement el, Info retom)
        {
            try
            {
                Retom = retom;

                if (el == null || el.Name != "Ramping")
                {
                    SetDefaultValues(Retom);
                    return false;
                }
                
                attr = el.Attribute("StepsCount");
                // A missing or invalid StepsCount becomes 5 here, unlike the default of 9.
                StepsCount = ((attr != null) && int.TryParse(attr.Value, out nVal)) ? nVal : 5;

                // Sorting reads every Bank's Index with int.Parse, so a missing attribute throws
                // and the catch restores defaults; e.g. banks with Index 3,0,2,1 are applied as
                // 0,1,2,3.
                var banks = (from el2 in el.Elements("Bank") orderby int.Parse(el2.Attribute("Index").Value) select el2).ToList();
                // With fewer than four banks the method returns false, but StepsCount has already
                // been replaced and the banks keep their previous values.
                if (banks.Count() < 4) return false;

                PredBank.LoadFromXElement(banks[0], retom);
                StartBank.LoadFromXElement(banks[1], retom);
                StopBank.LoadFromXElement(banks[2], retom);
                PostBank.LoadFromXElement(banks[3], retom);

                return true;
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                SetDefaultValues(Retom);
                return false;
            }
        }

        /// <summary>
        /// Banks whose element is null are skipped, so the saved element may hold fewer than four
        /// banks.
        /// </summary>
        public XElement GetXElement
        {
            get
            {
                try
                {
                    XElement xBank;

                    XElement xRoot = GetBaseXElement("Ramping");
                    if (xRoot == null) return null;

                    xRoot.Add(new XAttribute("StepsCount", StepsCount.ToString()));

                    if ((PredBank != null) && (xBank = PredBank.GetXElement) != null)
                        xRoot.Add(xBank);                    

                    if ((StartBank != null) && (xBank = StartBank.GetXElement) != null)
                        xRoot.Add(xBank);

                    if ((StopBank != null) && (xBank = StopBank.GetXElement) != null)
                        xRoot.Add(xBank);

                    if ((PostBank != null) && (xBank = PostBank.GetXElement) != null)
                        xRoot.Add(xBank);

                    return xRoot;
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public XElement GetRetomXElement
        {
            get
            {
                try
                {
                    return GetBaseXElementForRetom("Ramping");
                }
                catch (Exception ex)
                {
                    Logging.LogWriteException(ex);
                    return null;
                }
            }
        }

        public void SetDefaultAnalogValues()
        {
        }

        public void DeleteContacsConditions()
        {
        }

        /// <summary>
        /// Shifts a point later in time by _bankStartTime, leaving Y unchanged.
        /// </summary>
        private PointF AddTime(PointF pt)
        {
            return new PointF(pt.X + _bankStartTime, pt.Y);
        }

        /// <summary>
        /// Returns a new empty list whatever tStart and sampleRate are.
        /// </summary>
        public List<List<PointF>> GetAnalogSamples(double tStart=0, double sampleRate=10000)
        {
            try
            {
                return new List<List<PointF>>();
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        public List<List<PointF>> GetBinarySamples(double tStart=0)
        {
            try
            {
                return new List<List<PointF>>();
            }
            catch (Exception ex)
            {
                Logging.LogWriteException(ex);
                return null;
            }
        }

        private float _bankStartTime;
    }
}
