/*
 * Boolean converter preset with false and true as its two values.
 */
namespace Ralvevel.Frameworks.Relay.Xaml.Converters
{
    public sealed class BooleanInvertConverter : BooleanConverter<bool>
    {
        public BooleanInvertConverter() :
            base(false, true)
        { }
    }
}
