/*
 * Provides a unit holding a Measure value, exported as a Node, whose description defaults to the
 * base measure text.
 */
namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Basic
{
    using Ralvevel.Frameworks.Relay.Models.Measures;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Structure.Unitable.Units.Abstract;
    using System.ComponentModel.Composition;

    [Export(typeof(Node))]
    public class MeasureUnit : Unit<Measure>
    {
        #region Constructors

        public MeasureUnit()
            : this(null)
        { }

        /// <summary>
        /// A null description is replaced by BaseLocalization.Measures.BaseExt(), and the data
        /// defaults to Measure.None.
        /// </summary>
        public MeasureUnit(string id
            , LocalString description = null
            , LocalString descriptionExtended = null
            , bool isActive = true
            , Measure data = Measure.None) : base(
                      id
                    , description ?? BaseLocalization.Measures.BaseExt()
                    , descriptionExtended
                    , isActive
                    , data)
        { }

        #endregion Constructors
    }
}
