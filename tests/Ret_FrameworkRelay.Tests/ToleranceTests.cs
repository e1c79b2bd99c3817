/*
 * ResultNumeric is valid only when the measured value lies within the tolerance around the
 * setting. With the symmetrical 5 range around 100, 104 passes, 106 fails, and invert turns the
 * pass into a fail. A set of results passes only if every one is inside. Tolerance text
 * round-trips through ToleranceTypeConverter, and malformed text yields null.
 */
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.Models.Results;
using Ralvevel.Frameworks.Relay.Models.Tolerances;
using Xunit;

namespace Ret_FrameworkRelay.Tests
{
    public class ToleranceTests
    {
        [Fact]
        public void ResultIsValidOnlyInsideTolerance()
        {
            var tolerance = new Tolerance { new ToleranceItem(null, Range.Symmetrical(5)) };

            Assert.True(new ResultNumeric(100, 104, tolerance.Reduce(100)).IsValid);
            Assert.False(new ResultNumeric(100, 106, tolerance.Reduce(100)).IsValid);
            Assert.False(new ResultNumeric(100, 104, tolerance.Reduce(100), invert: true).IsValid);
            Assert.True(new ResultNumeric(100, new object[] { 97.0, 103.0 }, tolerance).IsValid);
            Assert.False(new ResultNumeric(100, new object[] { 97.0, 110.0 }, tolerance).IsValid);
        }

        [Fact]
        public void ToleranceTextRoundTripsAndLimitsByDiapason()
        {
            var tolerance = ToleranceTypeConverter.FromString("±5%|1;20=2");
            // The leading ± of the input is not written back.
            Assert.Equal("5%|1;20=2", ToleranceTypeConverter.ToString(tolerance));
            Assert.Null(ToleranceTypeConverter.FromString("1=2=3"));

            // The absolute item applies only to settings in its diapason [1; 20].
            Assert.True(new ResultNumeric(10, 11.5, tolerance.Reduce(10)).IsValid);
            // At setting 10, 11.5 passes: 5% of 10 is only 0.5, but the absolute 2 applies inside
            // [1; 20]. At 100 that item does not apply, and 6.5 exceeds 5% of 100.
            Assert.False(new ResultNumeric(100, 106.5, tolerance.Reduce(100)).IsValid);

            var range = Range.Normal(0, 10);
            // Per this assertion, Normal(0, 10) and Greater(10) count as intersecting at their
            // shared bound of 10.
            Assert.True(range.IntersectWith(Range.Greater(10)));
            // A range with no overlap gives null, not an empty range.
            Assert.Null(range.Intersection(Range.Lesser(-1)));
        }
    }
}
