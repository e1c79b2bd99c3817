using Ralvevel.Frameworks.Relay.Structure.Nodable;

namespace Ralvevel.Frameworks.Relay.Structure.Unitable.Properties
{
    /// <summary>
    /// Default value is 0, and isAdvanced is passed through to the base class.
    /// </summary>
    public class NumericProperty : ItemProperty<double>
    {
        public NumericProperty(NodeIdentifer nodeIdentifer,
                               LocalString description = null,
                               LocalString descriptionExtended = null,
                               double data = 0d,
                               bool isSystem = true,
                               bool isSerializable = true,
                               bool isAdvanced = false,
                               bool isEditable = false,
                               bool isBrowsable = true,
                               bool resettable = true)
            // isEditable makes it a user property, a property that is not browsable is shown only
            // among the advanced ones; resettable has no effect on a property.
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem && !isEditable, isSerializable, isAdvanced || !isBrowsable)
        { }
    }
}
