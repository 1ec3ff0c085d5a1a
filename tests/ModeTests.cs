using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using VnaExample;
using Xunit;

namespace Vna.Tests
{
    public class ModeTests
    {
        [Fact]
        public void J1_MefFindsModeVnaWithItsMeasurements()
        {
            var modeFactory = VnaHost.LoadModeFactory();

            Assert.Equal(new[] { "S-Parameters", "Waves" }, modeFactory.GetSupportedMeasurements().OrderBy(x => x));
            Assert.Equal(13635584, modeFactory.MeasurementEnabledAttributeIdentifiersByName["S-Parameters"]);
            Assert.Equal(13639680, modeFactory.MeasurementEnabledAttributeIdentifiersByName["Waves"]);
            Assert.Equal(AttributeTag.SelectedPort.ToString(), modeFactory.SelectedPortAttributeInfo.Tag);
            Assert.Equal(AttributeTag.DeembeddingFilePath.ToString(), modeFactory.DeembeddingFilePathAttributeInfo.Tag);
            Assert.Equal(13639691, modeFactory.LimitedConfigurationChangeAttributeInfo.Identifier);
            Assert.IsType<ModeOperations>(modeFactory.CreateModeOperations());
            Assert.Equal(2, new VnaHost(new[] { "port1", "port2" }).Measurements.Count);
        }
    }
}
