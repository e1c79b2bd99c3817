/*
 * Defines measurement units and their decimal prefixes. Each Measure value carries a
 * MeasurePrefixes attribute naming the prefixes that unit may take, or a boolean argument in place
 * of a list. The aliases after the base units reuse a base unit's number. MeasurePrefix values are
 * powers of ten.
 */
namespace Ralvevel.Frameworks.Relay.Models.Measures
{
    /// <summary>
    /// Aliases share their unit's number, so Measure.Current == Measure.Amp is true. A switch can
    /// name only one of them per number, because two labels with one value are a duplicate case.
    /// </summary>
    public enum Measure
    {
        [MeasurePrefixes(true)]
        None = 0,
        [MeasurePrefixes(true)]
        Percent = 1,
        /// <summary>
        /// Second admits only Default and Milli, giving seconds and milliseconds.
        /// </summary>
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Milli)]
        Second = 2,
        [MeasurePrefixes(true)]
        Radian = 3,
        [MeasurePrefixes(true)]
        Gradus = 4,
        [MeasurePrefixes(true)]
        DegreeCelsius = 5,
        /// <summary>
        /// Amp and Volt admit kilo and milli. Below, Watt admits kilo and mega, and Hertz and
        /// Length admit only kilo.
        /// </summary>
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        Amp = 10,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        Volt = 11,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo)]
        Hertz = 12,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Mega)]
        Watt = 13,
        /// <summary>
        /// Ohm, and HertzPerSecond below it, admit only the unprefixed Default.
        /// </summary>
        [MeasurePrefixes(MeasurePrefix.Default)]
        Ohm = 14,
        /// <summary>
        /// Numbers are explicit and not sequential: 6 to 9 and 16 to 100 are unused. A new unit
        /// must take a free number, or it silently becomes an alias of an existing unit.
        /// </summary>
        [MeasurePrefixes(MeasurePrefix.Default)]
        HertzPerSecond = 101,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo)]
        Length = 15,

        // Names the libraries use for the same units; each carries the attribute of its unit, as
        // the name of an enum value with several names may be any of them.
        [MeasurePrefixes(true)]
        NoMeasure = None,
        [MeasurePrefixes(true)]
        Unknown = None,
        [MeasurePrefixes(true)]
        Coefficient = None,
        [MeasurePrefixes(true)]
        Percents = Percent,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Milli)]
        Time = Second,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Milli)]
        SecondTimeMeasure = Second,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Milli)]
        T = Second,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Milli)]
        t = Second,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Milli)]
        s = Second,
        [MeasurePrefixes(true)]
        Angle = Gradus,
        [MeasurePrefixes(true)]
        Deg = Gradus,
        [MeasurePrefixes(true)]
        Degree = Gradus,
        [MeasurePrefixes(true)]
        Degrees = Gradus,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        Current = Amp,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        I = Amp,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        A = Amp,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        Voltage = Volt,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        U = Volt,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        Amplitude = Volt,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Milli)]
        TransformerVoltageMeasure = Volt,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo)]
        Frequency = Hertz,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Mega)]
        Power = Watt,
        [MeasurePrefixes(MeasurePrefix.Default, MeasurePrefix.Kilo, MeasurePrefix.Mega)]
        POperate = Watt,
        [MeasurePrefixes(MeasurePrefix.Default)]
        Resistance = Ohm,
        [MeasurePrefixes(MeasurePrefix.Default)]
        Ohms = Ohm
    }
    /// <summary>
    /// Each value is the base-ten exponent of its prefix. Kilo = 3 scales by 10^3, so 2 kA is 2000
    /// A, and Milli = -3 scales by 10^-3. Pico, Nano, Micro, Giga and Tera appear in no attribute
    /// list above.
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
