/*
 * Declares the private delegate signatures nested in the OSC_Form user control. They cover file
 * and contact loading callbacks, visibility and scroll-value changes, panel refreshes and stream
 * visualization. The same partial part also holds the public enum of oscillography program kinds.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using DiagramsOscilograms;
using DiagramsOscilograms.WPF_INTERFACE;
using DiagramsOscilograms.PacketAnaliz;

using static ComtradeLib.Comtrade;
using VectorControl;



namespace DiagramsOscilograms
{
    public partial class OSC_Form : UserControl, System.ComponentModel.INotifyPropertyChanged
    {

        #region Собственные типы данных
        #region Делегаты
        /// <summary>
        /// MethodDelegateCont and MethodDelegateFile have the same signature (file name in, bool
        /// out), but they are distinct delegate types, so an instance of one cannot be assigned to
        /// the other.
        /// </summary>
        private delegate bool MethodDelegateCont(string filename);
        private delegate bool MethodDelegateFile(string filename);
        private delegate void MethodDelegate(int i);
        private delegate void ChangeBool(bool visible, object ob);
        /// <summary>
        /// Takes the control being scrolled, the new value and two flags named RangeVal and MaxMin.
        /// </summary>
        private delegate void ChangeScrollValue(object ob, int val, bool RangeVal, bool MaxMin);
        private delegate void MethodeDelegateVizualPotok(List<GraphicsInterface.InterfacePotok> List, List<Potok.StructurePotok> ListP, DbPanel panel, List<GraphicsInterface.Param> ListGP, GlobalData gd, GraphicsInterface GI);
        private delegate void FillDelegate(string filename);
        private delegate void RefreshPanel();
        private delegate void MethodDelegateSContact(string FileName, byte[] ByteMas);
        private delegate void MethodDelegateXContact(XElement events);
        /// <summary>
        /// Takes a file name, the GlobalData holder, a local flag and the raw file bytes.
        /// </summary>
        private delegate void MethodDelegateFileComplete(string FileName,GlobalData gd,bool local, byte[] ByteMas);
        private delegate void MethodDelegateRefresh();

        #endregion

        ///<summary>
        ///Типы программ осциллографии
        ///</summary>
        public enum TypeProg{ osc, graphik};
        #endregion

    }
}
