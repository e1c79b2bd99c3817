/*
 * Checks three parts of the sequencer and driver code. The first is the two XML forms of the
 * default Banks and loading one of them back. The second is the conversion between symmetrical
 * components and phase values in GarsaVex. The third is reading an emergency state message into
 * EmergencyStateRetom.
 */
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;
using QuaneDor.Driver;
using QuaneDor.Info;
using QuaneDor.Sequencer.Model;
using Xunit;

namespace QuaneDor.Tests
{
    public class SequencerTests
    {
        [Fact]
        public void BankXmlForDriver()
        {
            var banks = new Banks();
            XElement forRetom = banks.GetXElementForRetom;

            Assert.Equal("Banks", forRetom.Name.LocalName);
            // A new Banks holds four banks at times 1, 1.1, 1.2 and 1.3. The attribute is parsed
            // with the current culture, so the test expects it to be written in that culture's
            // number format.
            Assert.Equal(new[] { 1, 1.1, 1.2, 1.3 }, forRetom.Elements("Bank").Select(b => double.Parse(b.Attribute("Time").Value, CultureInfo.CurrentCulture)));
            Assert.All(forRetom.Elements("Bank"), b => Assert.NotNull(b.Element("Analog")));
            // the device form leaves the fault values out
            Assert.Empty(forRetom.Descendants("Faults"));
            Assert.NotEmpty(banks.GetXElement.Descendants("Faults"));

            // The constructor is handed a root element that contains the Banks element, not the
            // Banks element itself.
            var loaded = new Banks(new XElement("Root", banks.GetXElement));
            Assert.Equal(banks.BanksList.Select(b => b.Time), loaded.BanksList.Select(b => b.Time));
        }

        [Fact]
        public void SymmetricalComponents()
        {
            Complex a = GarsaVex.a;
            Complex i1 = new Complex(10, 0), i2 = new Complex(0, 2), i0 = new Complex(1, 1);
            Complex pa, pb, pc, p0;
            GarsaVex.ConvertFromSymmetrical(i1, i2, i0, out pa, out pb, out pc, out p0);

            // p0 comes out as the sum of the three phase values.
            Assert.True(Complex.Abs(pa + pb + pc - p0) < 1e-9);
            // Converting the phases back must give i1, i2 and i0 again within 1e-9.
            Assert.True(Complex.Abs(GarsaVex.FromPhaseToSymmetrical1(pa, pb, pc) - i1) < 1e-9);
            Assert.True(Complex.Abs(GarsaVex.FromPhaseToSymmetrical2(pa, pb, pc) - i2) < 1e-9);
            Assert.True(Complex.Abs(GarsaVex.FromPhaseToSymmetrical0(pa, pb, pc) - i0) < 1e-9);
            // a missing phase is rebuilt from the residual
            Assert.True(Complex.Abs(GarsaVex.FromPhaseToSymmetrical1(pa, null, pc, p0) - i1) < 1e-9);
        }

        [Fact]
        public void EmergencyXmlParsing()
        {
            const string xml = "<EmergencyStateRetom><StatusBar Info='overload'/><Emergency><System><Connect TimeOut='0'/>" +
                "<Power RedButton='1' Overheat='0'/></System><Analog><Outputs>" +
                "<Output Index='2' Overload='1' Amp='12.5'/><Output Index='3' Overheat='1'/></Outputs></Analog></Emergency></EmergencyStateRetom>";

            var state = EmergencyStateRetom.Deserialize(xml);

            Assert.Equal("overload", state.StatusBarInfo.Info);
            Assert.False(state.EmergencyInfo.System.Connect.TimeOut);
            Assert.True(state.EmergencyInfo.System.Power.RedButton);
            Assert.False(state.EmergencyInfo.System.Power.Overheat);
            // An attribute missing from the message reads as null rather than false.
            Assert.Null(state.EmergencyInfo.System.Power.Over20A);
            var outputs = state.EmergencyInfo.Analog.Outputs;
            // Index is nullable, and the outputs keep the order they have in the message.
            Assert.Equal(new int?[] { 2, 3 }, outputs.Select(o => o.Index));
            Assert.True(outputs[0].Overload);
            Assert.Equal(12.5, outputs[0].Amp);
            Assert.True(outputs[1].Overheat);
        }
    }
}
