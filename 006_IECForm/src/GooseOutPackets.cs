/*
 * Turns the enabled GOOSE output control blocks of an XML configuration into one byte array.
 * GetDataArray selects the control blocks and hands each to GetDataSetPacket, which pushes that
 * block's fields onto a shared Stack<byte>. GetDataArray then pushes a header on top.
 * Stack.ToArray returns the last pushed byte first, so every field is pushed in reverse: the
 * header leads the array and each tag byte comes before its value.
 */
namespace IECForm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using System.Windows.Forms;

    public class GooseOutPackets : BasePacket
    {
		#region Constructors

        public GooseOutPackets(XDocument XDoc, string MAC, bool isEmbeddedPlatform = false)
            : base(MAC, isEmbeddedPlatform)
        {
            // GetDataArray later reads the GOOSEOut element under this root.
            rootXElement = XDoc.Root;
        }

		#endregion
		
		#region Private Methods

        /// <summary>
        /// Builds a per-contact type table. The 1-based ContNum of each FCDA indexes the array, and
        /// its ContType is stored there. An FCDA lacking either attribute is skipped. A parse
        /// failure or an index outside 1..MaxOutContNum returns false.
        /// </summary>
        private bool GetContMask(XElement dataSet, out bool dp, out byte[] arrData)
        {
            arrData = new byte[Constants.MaxOutContNum];
            dp = false;
            try
            {
                IEnumerable<XElement> fdcaArray = dataSet.XPathSelectElements("FCDA");
                foreach (XElement fdca in fdcaArray)
                {
					if (fdca.Attribute("ContNum") == null)
					{ continue; }
                    string strContNum = fdca.Attribute("ContNum").Value;
					if (fdca.Attribute("ContType") == null)
					{ continue; }
                    string strContType = fdca.Attribute("ContType").Value;
                    // For example, ContNum="3" and ContType="2" set arrData[2] to 2, and dp
                    // becomes true.
                    arrData[byte.Parse(strContNum) - 1] = byte.Parse(strContType);
                    if (strContType == "2") dp = true;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Pushes one control block's fields onto stk, last field first. On an exception it shows a
        /// localized error and returns false with dp false, and bytes already pushed stay on stk.
        /// </summary>
        private bool GetDataSetPacket(XElement gooseCB, out bool dp, ref Stack<byte> stk)
        {
            try
            {
		        dp = false;
                GooseOut goose = new GooseOut(gooseCB);
                // If contacts are not selected, nothing is pushed but true is still returned, so
                // the caller counts this block too.
                if (goose.m_boSelectContacts)
                {
                    string strPath = goose.m_strIEDname + goose.m_strLDevice + "/LLN0$";
                    dp |= goose.m_boDP;
                    PushToStack.Push(goose.m_usMulti, ref stk, true);
                    stk.Push(Protocol.GoPromulti);
                    PushToStack.Push(goose.m_usMaxTime, ref stk, true);
                    stk.Push(Protocol.GoPromaxtime);
                    PushToStack.Push(goose.m_usMinTime, ref stk, true);
                    stk.Push(Protocol.GoPromintime);
                    stk.Push((byte)goose.m_iUTCPos);
                    stk.Push(Protocol.GoProUTCtime);
                    if (goose.m_iQualityPos > 0)
                    {
                        // The quality value is shifted left by three bits, so 5 becomes 40. It is
                        // only written when a quality position exists.
                        PushToStack.Push((ushort)(goose.m_usQuality << 3), ref stk, true);
                        stk.Push(Protocol.GoProQtime); 
                    }
                    stk.Push((byte)goose.m_iQualityPos);
                    stk.Push(Protocol.GoPrOqual);
                    // The status value position is stored one higher than it is held, so 0 becomes
                    // 1.
                    stk.Push((byte)(goose.m_iStValPos + 1));
                    stk.Push(Protocol.GoPrOstval);
                    // The contact types are reversed here so that they come out in their original
                    // order.
                    foreach (byte b in goose.m_arrContType.Reverse()) stk.Push(b);
                    stk.Push(Protocol.GoPrOcont);
                    stk.Push((byte)goose.m_iEnableStructures);
                    stk.Push(Protocol.GoPrOnd);
                    stk.Push((byte)goose.m_iNdsCom);
                    stk.Push(Protocol.GoPrnds);
                    PushToStack.Push(goose.m_uiConfRev, ref stk);
                    stk.Push(Protocol.GoPrConfRev);
                    stk.Push((byte)goose.m_iTest);
                    stk.Push(Protocol.GoProt);
                    PushToStack.Push(goose.m_strGooseId, ref stk, true);
                    stk.Push(Protocol.GoPrAppId);
                    PushToStack.Push(strPath + goose.m_strDatSetName, ref stk, true);
                    stk.Push(Protocol.GoPrDataSet);
                    PushToStack.Push(strPath + "GO$" + goose.m_strCBName, ref stk, true);
                    stk.Push(Protocol.GoPrCtrlRef);
                    PushToStack.Push(goose.m_usAppId, ref stk, true);
                    PushToStack.Push(GetVLan(goose.m_byVLanPriority, goose.m_usVLanId), ref stk);
                    stk.Push(GetActiveIntefaceNum(goose.m_byPortNum));
                    PushToStack.Push(goose.m_strMacAdress, ref stk, true);
                    stk.Push(Protocol.GoPro);
                }
                return true;
            }
            catch
            {
				dp = false;
                MessageBox.Show(SelectCurrentLanguage.Instance.Lp["m_GetDataSetPacketErr"], SelectCurrentLanguage.Instance.Lp["m_Caution"], MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
		
		#endregion
		
	    #region Public Methods

        public bool GetDataArray(out byte[] arrData)
        {
			arrData = null;
            try
            {
                byte dataSetNum = 0;
                bool dp = false;
                Stack<byte> stk = new Stack<byte>();
                // Takes only enabled GSEControl elements whose DataSet has at least one FCDA. They
                // are reversed because the stack flips them again, so the blocks appear in
                // document order.
                IEnumerable<XElement> gseControlArr =
                    rootXElement.Element("GOOSEOut").XPathSelectElements("*/GSEControl[@Enable='true']").
                    Where(el => el.XPathSelectElement("DataSet/FCDA") != null).Reverse();
                foreach (XElement gseControl in gseControlArr)
                {
					bool boDP;
                    if (GetDataSetPacket(gseControl, out boDP, ref stk))
                    {
                        dp |= boDP;
                        dataSetNum++;
                    }
                    else
                        return false;
                }
                // The block count is written as two bytes with the high byte first once the array
                // is read.
                stk.Push(dataSetNum);
                stk.Push((byte)(dataSetNum >> 8));
                stk.Push(Convert.ToByte(dp));
                stk.Push(Convert.ToByte(IOFromRetom));
                PushToStack.PushMAC(compMAC, ref stk);
                // The length is taken before it and the leading constant are pushed, so it counts
                // the bytes from the MAC to the end.
                PushToStack.Push((ushort)stk.Count(), ref stk, false);
                PushToStack.Push(2592, ref stk, false);
				// The array starts with the last pushed value.
				arrData = stk.ToArray();
				return true;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Ошибка получения пакета для передачи GOOSE!", "Внимание!",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

		#endregion
    }
}
