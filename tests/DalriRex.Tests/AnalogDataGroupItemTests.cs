/*
 * Checks that a group of analog outputs keeps one measure value per source type: 1000 set under
 * Voltage is not shown under Current, which reads 1, and returns when Voltage is selected again.
 */
using DalriRex.Base.AnalogChanel;
using QuaneDor.Info.Base;
using Xunit;

namespace DalriRex.Tests
{
    /// <summary>
    /// Множитель единиц выбранной группы аналоговых выходов
    /// </summary>
    public class AnalogDataGroupItemTests
    {
        [Fact]
        public void SourceTypeChangeShowsThatKindsMeasureValue()
        {
            var group = new AnalogDataGroupItem { SourceType = SourceTypeEnum.Voltage };
            group.MeasureValue = 1000;

            group.SourceType = SourceTypeEnum.Current;
            Assert.Equal(1, group.MeasureValue);

            group.SourceType = SourceTypeEnum.Voltage;
            Assert.Equal(1000, group.MeasureValue);
        }
    }
}
