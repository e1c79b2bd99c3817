/*
 * Holds one constant-current impedance setpoint (ZPerIConst) for every enabled virtual analog
 * output group of the device description and builds the analog channels from them. The list is
 * either built fresh from the groups or loaded from XML, where the i-th element is paired with the
 * i-th enabled group. Both paths then initialize the channels and calculate them. When stored data
 * is malformed, the list is rebuilt with default values.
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

	public class ZPerIConstValues : BaseZConstValues
	{
		#region Constructor

		/// <summary>
		/// Uses the description returned by Info.GetInfo().
		/// </summary>
		public ZPerIConstValues()
			: this(Info.GetInfo())
		{

		}

		/// <summary>
		/// Deep-copies each item as ZPerIConst and gathers their channels into one list sorted by
		/// channel Index.
		/// </summary>
		public ZPerIConstValues(ZPerIConstValues val) {
			OutputsDataType = (int)emBankType.ZPerIConst;
			Retom = val.Retom;
			ZList = new List<BaseZConst>();
			List<AnalogChannel> analogChannels = new List<AnalogChannel>();
			ZPerIConst zConst;
            foreach (BaseZConst z in val.ZList) {
                zConst = new ZPerIConst(z as ZPerIConst);
                ZList.Add(zConst);
                analogChannels.AddRange(zConst.Channels);
            }
			Channels = analogChannels.OrderBy(ch => ch.Index).ToList();
		}

		public ZPerIConstValues(Info retom) {
			// Exceptions during construction are logged and swallowed, leaving ZList as far as it
			// was built; with a null description no list is created.
			try {
				OutputsDataType = (int)emBankType.ZPerIConst;
                if (retom != null) {
					CreateZList(retom);
                }

			} catch (Exception e) {
				Logging.LogWriteException(e);
			}
        }
		#endregion Constructor

		/// <summary>
		/// Метод создания списка гармоник / групп переходов.
		/// </summary>
		/// <param name="retom"></param>
		public override void CreateZList(Info retom) {
			ZList = new List<BaseZConst>();
			// Disabled groups get no item, so list positions follow only the enabled groups.
			foreach (VirtualAnalogOutputInfo gr in retom.VirtualAnalogOutputGroups.Where(vGr => vGr.IsEnabled == true)) {
				ZList.Add(new ZPerIConst(retom, gr));
			}
			// Channels must be initialized before their values are calculated.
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
                // The list is emptied first, so each early false return leaves it empty unless
                // defaults were applied.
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
                List<XElement> els = el.Elements("ZPerIConst").ToList();
                // A count mismatch, such as two stored elements for three enabled groups, replaces
                // the list with defaults and reports failure.
                if (els == null || els.Count != groups.Count) {
                    SetDefaultValues(retom);
                    return false;
                }
                for (int i = 0; i < els.Count(); i++) {
                    // The element at position i is bound to the enabled group at the same
                    // position.
                    ZList.Add(new ZPerIConst(els[i], retom, groups[i]));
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
		/// Resets the existing items in place without recalculating channels. The overload taking
		/// the description also rebuilds the list and recalculates the channels.
		/// </summary>
		public override void SetDefaultValues() {
            foreach (BaseZConst z in ZList) {
				z._faultType = (int)emFaultType.ABC;
				z._iTest = 1.0;
				z._zTestAmp = 1.0;
				z._zTestAngle = 0.0;
			}
		}

		public override void SetDefaultValues(Info retom) {
			CreateZList(retom);
			foreach (BaseZConst z in ZList) {
				z._faultType = (int)emFaultType.ABC;
				z._iTest = 1.0;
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
			if (!(obj is ZPerIConstValues)) { return false; }			
			// Only the item lists are compared.
			return IsEqualsLists(((ZPerIConstValues)obj).ZList, ZList);
		}

		public static bool operator ==(ZPerIConstValues val1, ZPerIConstValues val2) {
			if ((ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) || (ReferenceEquals(val1, val2))) { return true; }
			if (ReferenceEquals(val1, null)) { return false; }
			return val1.Equals(val2);
		}

		public static bool operator !=(ZPerIConstValues val1, ZPerIConstValues val2) {
			if (ReferenceEquals(val1, null) && ReferenceEquals(val2, null)) { return false; }
			if (ReferenceEquals(val1, null)) { return true; }
			return !(val1.Equals(val2));
		}

		#endregion IEquatable
    }
}
