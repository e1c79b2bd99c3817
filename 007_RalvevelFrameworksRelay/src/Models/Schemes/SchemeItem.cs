/*
 * Represents a scheme entry with rich-text data and a display width, in three forms: editable user
 * items, non-editable system items made by System, and the Empty placeholder. Copy keeps the form.
 * Empty stays empty, system items copy only Id and description, and editable items also copy the
 * data and the raw width. Clone delegates to Copy, so each copy keeps the subclass type.
 */
using System;
using System.ComponentModel.Composition;

namespace Ralvevel.Frameworks.Relay.Models.Schemes
{

    using Enums;


    using Structure.Nodable;

    using Text;

    [Export(typeof (Node))]
    [global::System.ComponentModel.TypeConverter(typeof (SchemeItemTypeConverter))]
    public class SchemeItem : EnumItem, IScheme
    {
        #region Members

        private double _Width;

        #endregion

        #region Constructors

        public static SchemeItem Empty()
        {
            // The placeholder is a system item with Id "Empty" and description "-", then flagged
            // IsEmpty, which the text converter turns back into an empty string.
            var value = System("Empty", (LocalString)"-");
            value.IsEmpty = true;
            return value;
        }

        public static SchemeItem System(string id, LocalString description)
        {
            return new SchemeItem(id, description) { IsEditable = false };
        }

        public SchemeItem()
            : this(null)
        {
        }

        public SchemeItem(string id, 
                          LocalString description = null,
                          RichFormatedText data = null, 
                          double width = 500)
            : base(id ?? "Scheme", description ?? BaseLocalization.Scheme.Default())
        {
            // A supplied data object is stored as given, and its Context is pointed back at this
            // item.
            Value = data ?? new RichFormatedText();
            Value.Context = this;
            _Width = width;            
            IsEditable = true;
        }

        #endregion

        #region Properties

        public bool IsEmpty { get; private set; }

        public bool IsEditable { get; private set; }

        public RichFormatedText Value { get; private set; }        

        public Double Width
        {
            // The stored width is clamped on read to the range 350..2000, so 100 reads as 350 and
            // 2500 as 2000, while _Width keeps the raw value that Copy passes on.
            get { return global::System.Math.Min(global::System.Math.Max(350, _Width), 2000); }
            set
            {
                // StructureChanged fires when the raw value changes, even if the clamped reading
                // stays the same: changing 100 to 200 still reads 350 both times.
                if (this.SetPropertyValue("Width", value, ref _Width))
                    OnStructureChanged();
            }
        }

        #endregion

        #region Methods      

        public SchemeItem Copy()
        {
            if (!IsEmpty)
                return IsEditable ? new SchemeItem(Id, LocalDescription.Copy(), Value.Copy(), _Width) : System(Id, LocalDescription.Copy());
            return Empty();
        }

        public override object Clone()
        {
            return Copy();
        }

        #endregion
    }
}
