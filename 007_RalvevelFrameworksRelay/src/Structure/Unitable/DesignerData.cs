/*
 * Keeps a designer node's on-screen rectangle and top-most flag with change notifications, and
 * saves or loads the rectangle as the Rect attribute of a Designer element. All four coordinates
 * start as NaN, which marks an unset area. An unset area is left out of the XML, and a missing or
 * unreadable Rect in repair mode resets all four to NaN. ZIndex is derived from Left, Top and
 * IsTopMost, so the setters of those three also raise a ZIndex change.
 */
using System.Xml.Linq;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Xml;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable
{
    public class DesignerData : NotificationBaseObject, IXSerializable
    {
        private IDesignerNode Context;

        public DesignerData(IDesignerNode context)
        {
            this.Context = context;
        }

        #region Position

        private bool _IsTopMost;
        private double _Left = double.NaN;
        private double _Top = double.NaN;
        private double _Width = double.NaN;
        private double _Height = double.NaN;

        public double Left
        {
            get { return _Left; }
            set
            {
                if (SetPropertyValue("Left", value, ref _Left))
                    OnPropertyChanged("ZIndex");
            }
        }

        public double Top
        {
            get { return _Top; }
            set
            {
                if (SetPropertyValue("Top", value, ref _Top))
                    OnPropertyChanged("ZIndex");
            }
        }

        public double Width
        {
            get { return _Width; }
            set { SetProperty("Width", value, ref _Width); }
        }

        public double Height
        {
            get { return _Height; }
            set { SetProperty("Height", value, ref _Height); }
        }

        /// <summary>
        /// Top-most wins; otherwise the value is Left plus Top, with a NaN sum mapped to 0.
        /// Example: Left 10 and Top 5 give 15, and Left NaN gives 0.
        /// </summary>
        public double ZIndex => IsTopMost ? int.MaxValue : double.IsNaN(_Left + _Top) ? 0 : _Left + _Top;

        public bool IsTopMost
        {
            get { return _IsTopMost; }
            set
            {
                if (SetPropertyValue("IsTopMost", value, ref _IsTopMost))
                    OnPropertyChanged("ZIndex");
            }
        }

        /// <summary>
        /// True only when all four values are NaN; GetXml then omits the Rect attribute.
        /// </summary>
        private bool IsDefaultArea() => double.IsNaN(_Left)
            && double.IsNaN(_Top)
            && double.IsNaN(_Width)
            && double.IsNaN(_Height);

        #endregion

        #region IXSerializable implementation

        public void SetXml(XElement element, XSerializableMode mode)
        {
            var data = element.GetAttributeDataOrDefault("Rect", string.Empty);
            if (!string.IsNullOrEmpty(data))
            {
                var args = data.Split(';');
                // Rect must hold exactly four semicolon-separated numbers. Parsing writes straight
                // into the backing fields, so loading raises no change notifications. A failure
                // part-way has already overwritten the earlier fields: outside repair mode the
                // throw leaves them that way, and repair mode falls through to the NaN reset.
                if (args.Length != 4
                    || !args[0].TryConvert(out _Left)
                    || !args[1].TryConvert(out _Top)
                    || !args[2].TryConvert(out _Width)
                    || !args[3].TryConvert(out _Height))
                {
                    if (!XSerializableHelper.IsRepairMode)
                        throw new System.FormatException();
                }
                else
                    return;
            }

            // If data non-exists or reading is wrong 
            _Left = double.NaN;
            _Top = double.NaN;
            _Width = double.NaN;
            _Height = double.NaN;
        }

        public XElement GetXml(XSerializableMode mode)
        {
            // XElement ignores null content, so a default area yields an empty Designer element.
            return new XElement("Designer"
              , !IsDefaultArea() ? new XAttribute("Rect", Text.StringHelper.Join(";", Left, Top, Width, Height)) : null);
        }

        #endregion
    }
}
