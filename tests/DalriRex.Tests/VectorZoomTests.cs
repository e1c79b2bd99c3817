/*
 * Checks that a new zoom manager starts on the first voltage zoom step and that one increase moves
 * it to the second, comparing step objects by reference.
 */
using DalriRex.VectorView;
using Xunit;

namespace DalriRex.Tests
{
    /// <summary>
    /// Шаги масштаба векторной диаграммы
    /// </summary>
    public class VectorZoomTests
    {
        [Fact]
        public void ZoomIncreaseFromInitialStepAdvances()
        {
            var manager = new ZoomManager();
            Assert.Same(manager.zooms_U[0], manager.Current_Zoom_U);

            manager.ZoomIncrease_U();

            Assert.Same(manager.zooms_U[1], manager.Current_Zoom_U);
        }
    }
}
