/*
 * Keeps one constant-voltage impedance setpoint (ZPerUConst) for every enabled virtual analog
 * output group and derives the analog channels from them. The items come either directly from the
 * enabled groups or from ZPerUConst XML elements matched to those groups by position. Each path
 * ends by initializing the channels and then calculating them. When stored data does not fit the
 * groups or loading throws, the list is rebuilt with defaults.
 */
namespace Sequencer.Model
{
    using RetBase;
    using RetBase.Log;
    using QuaneDor.Info;
    using QuaneDor.Info.Base;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

	public class ZPerUConstValues : BaseZConstValues
	{
		#region Constructors

		/// <summary>
		/// Starts from the description returned by Info.GetInfo().
		/// </summary>
		public ZPerUConstValues()
			: this(Info.GetInfo()) { }

		/// <summary>
		/// Each item is copied as ZPerUConst, and the channels of all copies are merged into one
		/// list ordered by Index.
		/// </summary>
		public ZPerUConstValues(ZPerUConstValues val) {
			OutputsDataType = (int)emBankType.ZPerUConst;
			Retom = val.Retom;
			ZList = new List<BaseZConst>();
			List<AnalogChannel> analogChannels = new List<AnalogChannel>();
			ZPerUConst zConst;
            foreach (BaseZConst z in val.ZList) {
                zConst = new ZPerUConst(z as ZPerUConst);
                ZList.Add(zConst);
                analogChannels.AddRange(zConst.Channels);
            }
			Channels = analogChannels.OrderBy(ch => ch.Index).ToList();
		}

		public ZPerUConstValues(Info retom) {
			// A null description leaves the list unset; any exception is logged and not rethrown.
			try {
				OutputsDataType = (int)emBankType.ZPerUConst;
                if (retom != null) {
					CreateZList(retom);
                }

			} catch (Exception e) {
				Logging.LogWriteException(e);
			}
        }
		#endregion Constructors

		/// <summary>
		/// Метод создания списка гармоник / групп переходов.
		/// </summary>
		/// <param name="retom"></param>
		public override void CreateZList(Info retom) {
			ZList = new List<BaseZConst>();
			// Only enabled groups receive an item, in their listed order.
			foreach (VirtualAnalogOutputInfo gr in retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true)) {
				ZList.Add(new ZPerUConst(retom, gr));
			}
			// Initialization comes first because the calculation works on the channels it creates.
			InitializeAnalogChannels();
			CalcAnalogChannels();
		}

		/// <summary>
		/// Чтение из XElement списка гармоник / групп переходов.
		/// </summary>
		/// <param name="el">XElement</param>
		/// <param name="retom"></param>
		/// <returns></returns>
		protected override bool LoadZList(XElement el, Info retom) {
            try {
                if (ZList == null) {
                    ZList = new List<BaseZConst>();
                }
                // Clearing first means a failed load never keeps items from before.
                if (ZList.Count > 0) {
                    ZList.Clear();
                }
                if (el == null || retom == null || retom.VirtualAnalogOutputGroups == null) {
                    return false;
                }
                List<VirtualAnalogOutputInfo> groups = retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true).ToList();
                if (groups.Count < 1) {
                    return false;
                }
                List<XElement> els = el.Elements("ZPerUConst").ToList();
                // Four enabled groups with three stored elements, for example, cause defaults to
                // be applied and false to be returned.
                if (els == null || els.Count != groups.Count) {
                    SetDefaultValues(retom);
                    return false;
                }
                for (int i = 0; i < els.Count(); i++) {
                    // Pairs each element with the group at the same position.
                    ZList.Add(new ZPerUConst(els[i], retom, groups[i]));
                }
                InitializeAnalogChannels();
                CalcAnalogChannels();
                return true;
            } catch (Exception e) {
                Logging.LogWriteException(e);
                SetDefaultValues(retom);                
                return false;
            }
        }
		#region Повторяющиеся методы

		/// <summary>
		/// Changes only the fields of the current items; channel values stay as they were until
		/// recalculated.
		/// </summary>
		public override void SetDefaultValues() {
            foreach (BaseZConst z in ZList) {
				z._faultType = (int)emFaultType.ABC;
				z._uTest = 1.0;
				z._zTestAmp = 1.0;
				z._zTestAngle = 0.0;
			}
		}

		/// <summary>
		/// Rebuilds the list from the description, then resets the fields and recalculates the
		/// channels so they reflect the new values.
		/// </summary>
		public override void SetDefaultValues(Info retom) {
			CreateZList(retom);
			foreach (BaseZConst z in ZList) {
				z._faultType = (int)emFaultType.ABC;
				z._uTest = 1.0;
				z._zTestAmp = 1.0;
				z._zTestAngle = 0.0;
            }
			CalcAnalogChannels();
		}

		#endregion Повторяющиеся методы
		#region IEquatable

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override bool Equals(object obj) {
			if (obj == null) { return false; }
			if (!(obj is ZPerUConstValues)) { return false; }			
			// Equality rests only on the item lists.
			return IsEqualsLists(((ZPerUConstValues)obj).ZList, ZList);
		}

		public static bool operator ==(ZPerUConstValues val1, ZPerUConstValues val2) {
			if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || (ReferenceEquals(val1, val2))) { return true; }
			if (ReferenceEquals(val1, null)) { return false; }
			return val1.Equals(val2);
		}

		public static bool operator !=(ZPerUConstValues val1, ZPerUConstValues val2) {
			if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) { return false; }
			if (ReferenceEquals(val1, null)) { return true; }
			return !(val1.Equals(val2));
		}

		#endregion IEquatable
    }
}
