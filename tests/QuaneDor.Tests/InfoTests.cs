/*
 * Checks the device model in Info. NewInfo puts one device of a given type and serial number into
 * WorkingRetoms and lets it create its default three-phase virtual channels. The tests then check
 * that default layout and the XML round trip through XSerialize and FromXElementWithValue for
 * channels, groups, digital states and oscillator links. They also check the serial number limits
 * of three device types.
 */
using System.Linq;
using QuaneDor.Info;
using QuaneDor.Info.Base;
using QuaneDor.Info.Enums;
using QuaneDor.Info.Extensions;
using Xunit;

namespace QuaneDor.Tests
{
    public class InfoTests
    {
        private static Info.Info NewInfo(RetomTypeEnum type, int sn)
        {
            var info = new Info.Info();
            var retom = new Retom { Type = type, RetomSN = sn };
            info.WorkingRetoms.Add(retom);
            // The info object is passed to the reset, and the tests below read the new virtual
            // channels and groups from info, not from the device.
            retom.ResetVirtualAnalogOutputsToDefault(DefaultVirtualOutputConfigEnum.Phase3, DefaultVirtualOutputConfigEnum.Phase3, info);
            return info;
        }

        [Fact]
        public void DefaultGroupingOfDeviceType()
        {
            var info = NewInfo(RetomTypeEnum.Retom51, 100);
            var retom = info.WorkingRetoms[0];

            Assert.Equal(new[] { "Ia", "Ib", "Ic", "Ua", "Ub", "Uc" }, info.VirtualAnalogOutputChanels.Select(x => x.Name));
            // every phase channel holds exactly the device output of its name, all in one group
            foreach (VirtualAnalogOutputInfo phase in info.VirtualAnalogOutputChanels)
                Assert.Same(retom.RetomAnalogOutputChanels.Single(x => x.Name == phase.Name), phase.Single());
            // Assert.Single fails if the reset made more than one group, and the group it returns
            // must list the six channels in the same order.
            var group = Assert.Single(info.VirtualAnalogOutputGroups);
            Assert.Equal(info.VirtualAnalogOutputChanels, group.Cast<AnalogOutputInfo>());
            // this model has no auxiliary DC output
            Assert.Empty(info.VirtualAuxDCChanels);
        }

        [Fact]
        public void XmlSaveLoadRoundTrip()
        {
            var info = NewInfo(RetomTypeEnum.Retom62, 2345);
            var second = new Retom { Type = RetomTypeEnum.Retom51, RetomSN = 150 };
            info.WorkingRetoms.Add(second);
            second.ResetVirtualAnalogOutputsToDefault(DefaultVirtualOutputConfigEnum.Phase3, DefaultVirtualOutputConfigEnum.Phase3, info);
            info.VirtualAnalogOutputChanels[0].Magnitude.Value = 1.5;
            var xml = info.XSerialize();

            var loaded = new Info.Info();
            loaded.FromXElementWithValue(xml);

            Assert.Equal(2, loaded.WorkingRetoms.Count);
            var retom = loaded.WorkingRetoms[0];
            Assert.Equal(RetomTypeEnum.Retom62, retom.Type);
            Assert.Equal(2345, retom.RetomSN);
            Assert.Equal(info.WorkingRetoms[0].GUID, retom.GUID);
            Assert.Equal(150, loaded.WorkingRetoms[1].RetomSN);
            // Two devices reset with the same three-phase defaults give 6 + 6 = 12 channels.
            Assert.Equal(12, info.VirtualAnalogOutputChanels.Count);
            Assert.Equal(info.VirtualAnalogOutputChanels.Select(x => x.GUID), loaded.VirtualAnalogOutputChanels.Select(x => x.GUID));
            Assert.Equal(2, loaded.VirtualAnalogOutputGroups.Count);
            // Retom51 alone gave no auxiliary DC channel in the test above, so this one comes with
            // the Retom62.
            Assert.Single(loaded.VirtualAuxDCChanels);
            var ia = (VirtualAnalogOutputInfo)loaded.VirtualAnalogOutputChanels[0];
            // Assert.Same checks that loading relinks the virtual channel to the loaded device's
            // own output object.
            Assert.Same(retom.RetomAnalogOutputChanels[0], ia.Single());
            Assert.Equal(1.5, ia.Magnitude.Value);
        }

        [Fact]
        public void LoadedChannelListedInItsOscillator()
        {
            var info = NewInfo(RetomTypeEnum.Retom62, 2347);

            var loaded = new Info.Info();
            loaded.FromXElementWithValue(info.XSerialize());

            var ia = loaded.WorkingRetoms[0].RetomAnalogOutputChanels[0];
            Assert.NotNull(ia.SystemOscillator);
            // The link holds both ways: the loaded channel points at its oscillator, and the
            // oscillator's list contains that channel.
            Assert.Contains(ia, ia.SystemOscillator.RetomChanelsList);
        }

        [Fact]
        public void DigitalStateSaveLoadRoundTrip()
        {
            var info = NewInfo(RetomTypeEnum.Retom62, 2346);
            var retom = info.WorkingRetoms[0];
            // switching on counts one trigger
            retom.RetomDigitalInputs[0].Value = true;
            retom.RetomDigitalOutputs[0].Value = true;

            var loaded = new Info.Info();
            loaded.FromXElementWithValue(info.XSerialize());

            var input = loaded.WorkingRetoms[0].RetomDigitalInputs[0];
            Assert.True(input.Value);
            // The value and the trigger count of 1 set by switching on must both survive the round
            // trip, for inputs and outputs alike.
            Assert.Equal(1, input.TriggerCount);
            var output = loaded.WorkingRetoms[0].RetomDigitalOutputs[0];
            Assert.True(output.Value);
            Assert.Equal(1, output.TriggerCount);
        }

        /// <summary>
        /// Each row gives one value just inside a type's limit and one just outside it: Retom51
        /// takes 2999 but not 3000, Retom52 takes 3000 but not 2999, and Retom62 takes 2000 but not
        /// 1999.
        /// </summary>
        [Theory]
        [InlineData(RetomTypeEnum.Retom51, 2999, 3000)]
        [InlineData(RetomTypeEnum.Retom52, 3000, 2999)]
        [InlineData(RetomTypeEnum.Retom62, 2000, 1999)]
        public void SerialNumberRanges(RetomTypeEnum type, int valid, int invalid)
        {
            Assert.True(type.IsValidSN(valid));
            Assert.False(type.IsValidSN(invalid));
        }
    }
}
