namespace Ralvevel.Frameworks.Relay.Models.Measures
{
    /// <summary>
    /// The explicit numbers are the stored identity of each measure, so keep them stable. Each
    /// attribute lists the prefixes allowed for that measure, and the bool form is used for
    /// measures such as Percent and None.
    /// </summary>
    public enum Measure
    {
        [MeasurePrefixes(true)]
        None = 0,
        [MeasurePrefixes(true)]
        Percent = 1,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Milli)]
        Second = 2,
        [MeasurePrefixes(true)]
        Radian = 3,
        [MeasurePrefixes(true)]
        Gradus = 4,
        [MeasurePrefixes(true)]
        DegreeCelsius = 5,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        Amp = 10,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        Volt = 11,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo)]
        Hertz = 12,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Mega)]
        Watt = 13,
        [MeasurePrefixes(MeasurePrefix.Default)]
        Ohm = 14,
        [MeasurePrefixes(MeasurePrefix.Default)]
        HertzPerSecond = 101
    }
    /// <summary>
    /// Each value is the power-of-ten exponent, so Kilo = 3 means ×10^3. For example, 1500 A shown
    /// in Kilo is 1.5 kA.
    /// </summary>
    public enum MeasurePrefix
    {
        Pico = -12,
        Nano = -9,
        Micro = -6,
        Milli = -3,
        Default = 0,
        Kilo = 3,
        Mega = 6,
        Giga = 9,
        Tera = 12,
    }
}
