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
                               bool isAdvanced = false)
            : base(nodeIdentifer, description, descriptionExtended, data, isSystem, isSerializable, isAdvanced)
        { }
    }
}
