/*
 * Lets an object list its measures and get or set the decimal prefix for each measure, with a
 * nullable flag passed alongside.
 */
namespace Ralvevel.Frameworks.Relay.Models.Measures
{
    public interface IMeasurable
    {
        MeasurePrefix[] GetMeasurePrefixes(Measure measure, bool? isPrimary);
        void SetMeasurePrefix(Measure measure, MeasurePrefix prefix, bool? isPrimary);
        Measure[] GetMeasures();
    }
}
