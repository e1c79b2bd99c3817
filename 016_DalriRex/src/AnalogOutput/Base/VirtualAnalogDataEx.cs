/*
 * Extends VirtualAnalogData by overriding Value, Max and Min so each carries the NoMagic attribute
 * while still storing through the base class.
 */
using RetBase.NotifyPropertyChanged;
using QuaneDor.Info.Base;
using QuaneDor.Info.ViewModel;

namespace DalriRex.AnalogOutput.Base
{

    internal class VirtualAnalogDataEx : VirtualAnalogData
    {
        VirtualAnalogInfoEx m_pParent;

        public VirtualAnalogDataEx(QuaneDor.Info.ViewModel.AnalogInfo parent)
            : base(parent)
        {
        }

        [NoMagic]
        public override double Value
        {
            get { return base.Value; }
            set
            {
                // The value is stored in the base before the parent is looked at.
                base.Value = value;
                if (m_pParent != null)
                {
                    VirtualTypeEnum virtualType = m_pParent.VirtualType;
                }
            }
        }

        [NoMagic]
        public override double Max
        {
            get { return base.Max; }
            set { base.Max = value; }
        }

        [NoMagic]
        public override double Min
        {
            get { return base.Min; }
            set { base.Min = value; }
        }
    }
}
