/*
 * Exercises the VNA mode through a VnaHost. Each test builds a host from tag=value settings with
 * Hosts.Run or Hosts.Apply, then checks three things: what reached the driver session (Stored),
 * what the attributes show (Value, Visible), and which notifications the session collected.
 * Driver-side changes are written directly on host.Session and only come back into the attributes
 * through host.Query. Read-back tests therefore always write the session first and query second.
 * Attribute identifiers and channel strings such as VNASignal::0/port::port2 are compared as
 * literal values.
 */
using System;
using System.IO;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;
using VnaExample;
using Xunit;

namespace Vna.Tests
{
    public class ModeTests
    {
        [Fact]
        public void MefFindsModeVnaWithItsMeasurements()
        {
            // The factory is loaded on its own, before any host exists, so these checks show the
            // mode can be found without a host.
            var modeFactory = VnaHost.LoadModeFactory();

            // OrderBy makes the check independent of the order GetSupportedMeasurements returns;
            // exactly these two names must be present.
            Assert.Equal(new[] { "S-Parameters", "Waves" }, modeFactory.GetSupportedMeasurements().OrderBy(x => x));
            // Each measurement name maps to the identifier of the attribute that enables it; the
            // literals pin those identifiers.
            Assert.Equal(13635584, modeFactory.MeasurementEnabledAttributeIdentifiersByName["S-Parameters"]);
            Assert.Equal(13639680, modeFactory.MeasurementEnabledAttributeIdentifiersByName["Waves"]);
            // Port and de-embedding attributes are matched by tag string, so renaming an
            // AttributeTag member changes what the factory must report.
            Assert.Equal(AttributeTag.SelectedPort.ToString(), modeFactory.SelectedPortAttributeInfo.Tag);
            Assert.Equal(AttributeTag.DeembeddingFilePath.ToString(), modeFactory.DeembeddingFilePathAttributeInfo.Tag);
            Assert.Equal(13639691, modeFactory.LimitedConfigurationChangeAttributeInfo.Identifier);
            Assert.IsType<ModeOperations>(modeFactory.CreateModeOperations());
            // A two-port host exposes one entry per supported measurement.
            Assert.Equal(2, new VnaHost(Hosts.TwoPorts).Measurements.Count);
        }

        [Fact]
        public void ModeSettingsReachTheDriverAndReadBack()
        {
            // With ports uncoupled and port2 chosen as the power port, the power level must land
            // on the port2 channel.
            var host = Hosts.Run("If_Bandwidth=10000", "Sweep_PortSpecification=Uncoupled", "Sweep_PowerLevelAndTestReceiverAttnPortName=port2", "Sweep_PowerLevel=-3");

            // Every AttributeTag member without a measurement prefix must be a mode attribute, and
            // there must be no extra ones; both sides are sorted so only the sets are compared.
            var modeTags = Enum.GetNames<AttributeTag>().Where(x => !x.StartsWith("SParams_") && !x.StartsWith("Waves_"));
            Assert.Equal(modeTags.OrderBy(x => x), host.ModeAttributesByTag.Keys.OrderBy(x => x));
            Assert.Equal(10000.0, host.Stored("VNASignal::0", 13631492));
            Assert.Equal(-3.0, host.Stored("VNASignal::0/port::port2", 13631491));

            // Writing straight to the session bypasses the attributes, so the following Query is
            // the only way 500 and -7 can appear.
            host.Session.SetDoubleAttribute("VNASignal::0", 13631492, 500);
            host.Session.SetDoubleAttribute("VNASignal::0/port::port2", 13631491, -7);
            host.Query();
            Assert.Equal("500", host.Value("If_Bandwidth"));
            Assert.Equal("-7", host.Value("Sweep_PowerLevel"));
        }

        [Fact]
        public void PortDependentSettingIsNotQueriedWhileItsPortIsNoValidPort()
        {
            // After the port name is reset, the power written to port1 must not be read into
            // Sweep_PowerLevel, which stays -10, while the common power level still reads 7.
            var host = Hosts.Run();
            ((NationalInstruments.InstrumentFramework.IAttribute)host.Find("Sweep_PowerLevelAndTestReceiverAttnPortName")).ResetValueToDefault();
            host.Session.SetDoubleAttribute("VNASignal::0/port::port1", 13631491, 7);

            host.Query();
            Assert.Equal("-10", host.Value("Sweep_PowerLevel"));
            Assert.Equal("7", host.Value("Sweep_CommonPowerLevel"));

            // Once port1 is selected, the same driver value is written again and does reach
            // Sweep_PowerLevel on the next query.
            Hosts.Apply(host, "Sweep_PowerLevelAndTestReceiverAttnPortName=port1");
            host.Session.SetDoubleAttribute("VNASignal::0/port::port1", 13631491, 7);
            host.Query();
            Assert.Equal("7", host.Value("Sweep_PowerLevel"));
        }

        [Fact]
        public void StartStopPointsWriteALinearFrequencyList()
        {
            var host = Hosts.Run("StartFrequency=1e9", "StopFrequency=2e9", "NumberOfPoints=3");

            // Start 1e9, stop 2e9 and 3 points give a step of (2e9 - 1e9) / (3 - 1) = 0.5e9, hence
            // 1e9, 1.5e9, 2e9; FrequencyList shows them as integers joined by commas.
            Assert.Equal(new[] { 1e9, 1.5e9, 2e9 }, host.Stored("VNASignal::0", 13631490));
            Assert.Equal("1000000000,1500000000,2000000000", host.Value("FrequencyList"));
            // An explicit FrequencyList is written as given, unevenly spaced values included.
            Assert.Equal(new[] { 1e9, 1.2e9, 3e9 }, Hosts.Run("FrequencyList=1e9,1.2e9,3e9").Stored("VNASignal::0", 13631490));
        }

        [Fact]
        public void FrequencySpecification_ListKeepsTheListAUserListSwitchesToStartStopAndDebugReadsList()
        {
            var host = Hosts.Run("NumberOfPoints=3");
            Hosts.Apply(host, "FrequencyList=5e9,6e9");
            var specification = host.Find("FrequencySpecification");
            var attributes = host.AllAttributes();

            // CheckForConfigure with the specification set to List writes the stored user list
            // 5e9,6e9 to the driver.
            Assert.True(specification.TrySetValueFromString("List"));
            specification.CheckForConfigure(attributes, new[] { specification }, null, host.Session);
            Assert.Equal(new[] { 5e9, 6e9 }, host.Stored("VNASignal::0", 13631490));

            // Configure takes a different path: it switches the specification to Start/Stop and
            // writes the linear three-point list instead of the user list.
            specification.Configure(host.Session);
            Assert.Equal("Start/Stop", specification.CurrentValueAsString);
            Assert.Equal(new[] { 1e9, 1.5e9, 2e9 }, host.Stored("VNASignal::0", 13631490));

            // With DebugStatus on, the query reports List again even though Start/Stop was
            // configured.
            host.Session.DebugStatus = true;
            host.Query();
            Assert.Equal("List", specification.CurrentValueAsString);
        }

        [Fact]
        public void CountsSetToZeroKeepOne()
        {
            // A count of zero is raised to 1.
            var host = Hosts.Run("NumberOfPoints=0", "SParams_NumberOfSParameters=0");

            Assert.Equal(("1", "1"), (host.Value("NumberOfPoints"), host.Value("SParams_NumberOfSParameters")));
            // With one point, only the single frequency 1e9 is written.
            Assert.Equal(new[] { 1e9 }, host.Stored("VNASignal::0", 13631490));
        }

        [Fact]
        public void CouplingCopiesTheFirstPortsPowersToAllPorts()
        {
            // In Coupled mode, port1's power level and test receiver attenuation are copied to
            // port2.
            var host = Hosts.Run("Sweep_PowerLevel=-5", "Sweep_TestReceiverAttn=3", "Sweep_PortSpecification=Coupled");

            Assert.Equal(-5.0, host.Stored("VNASignal::0/port::port2", 13631491));
            Assert.Equal(3.0, host.Stored("VNASignal::0/port::port2", 13631498));

            // The common power level reaches port1 and port2 alike.
            host = Hosts.Run("Sweep_CommonPowerLevel=-4");
            Assert.Equal((-4.0, -4.0), (host.Stored("VNASignal::0/port::port1", 13631491), host.Stored("VNASignal::0/port::port2", 13631491)));
        }

        [Fact]
        public void ResetUIOnlyAttributes_FollowsTheReason()
        {
            var host = Hosts.Run("NumberOfPoints=5", "FrequencySpecification=Start/Stop");

            // DebugControl keeps the point count of 5 but puts FrequencySpecification on List and
            // the ports on Coupled.
            host.ModeFactory.ResetUIOnlyAttributes(host.ModeAttributesByTag, AttributeResetReason.DebugControl);
            Assert.Equal(("5", "List", "Coupled"), (host.Value("NumberOfPoints"), host.Value("FrequencySpecification"), host.Value("Sweep_PortSpecification")));

            Hosts.Apply(host, "NumberOfPoints=5");
            // Reset brings NumberOfPoints back to 11 and the ports to Uncoupled.
            host.ModeFactory.ResetUIOnlyAttributes(host.ModeAttributesByTag, AttributeResetReason.Reset);
            Assert.Equal(("11", "Uncoupled"), (host.Value("NumberOfPoints"), host.Value("Sweep_PortSpecification")));

            // FileReload leaves the port specification alone, while OpenSession sets it to
            // Coupled, so each reason resets a different subset.
            host.ModeFactory.ResetUIOnlyAttributes(host.ModeAttributesByTag, AttributeResetReason.FileReload);
            Assert.Equal("Uncoupled", host.Value("Sweep_PortSpecification"));
            host.ModeFactory.ResetUIOnlyAttributes(host.ModeAttributesByTag, AttributeResetReason.OpenSession);
            Assert.Equal("Coupled", host.Value("Sweep_PortSpecification"));
        }

        [Fact]
        public void CalibrateRunsTheCalibrationAndSwitchesCorrectionOn()
        {
            // After calibration runs, the Calibrate attribute reads False again and exactly one
            // message, titled Connect DUT, is raised.
            var host = Hosts.Run("Calibrate_ActionButton=press");

            Assert.Equal(true, host.Stored("VNASignal::0", 13631499));
            Assert.Equal("False", host.Value("Calibrate"));
            Assert.Equal(("Message", "Connect DUT"), host.Session.Notifications.Select(x => (x.Kind, x.Title)).Single());
        }

        [Fact]
        public void SavedCalsetLoadsBackAndSwitchesCorrectionOn()
        {
            // A unique temporary path keeps runs from clashing; the save creates the file and it
            // is deleted once loaded.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cst");
            var saving = Hosts.Run("Calibrate=true", $"SaveCalset_FilePath={path}", "SaveCalset_ActionButton=press");
            Assert.Contains(saving.Session.Notifications, x => x.Title == "Save Calibration" && x.Message.Contains(path));

            // Loading happens in a fresh host, so correction being on can only come from the
            // loaded calset.
            var loading = Hosts.Run($"LoadCalset_FilePath={path}", "LoadCalset_ActionButton=press");
            File.Delete(path);

            Assert.Equal(true, loading.Stored("VNASignal::0", 13631499));
            Assert.Contains(loading.Session.Notifications, x => x.Kind == "Message" && x.Message.StartsWith("Calset Loaded Successfully") && x.Message.EndsWith(path));
        }

        [Fact]
        public void CalsetErrors_WarnWithTheDriversMessageAndLeaveCorrectionAsItWas()
        {
            // GetTempFileName creates an empty file, which serves as the malformed calset.
            string malformed = Path.GetTempFileName();
            var missing = Hosts.Run("LoadCalset_FilePath=/no/such/calset.cst", "LoadCalset_ActionButton=press");
            var invalid = Hosts.Run($"LoadCalset_FilePath={malformed}", "LoadCalset_ActionButton=press");
            var unsaved = Hosts.Run("SaveCalset_FilePath=/no/such/dir/calset.cst", "SaveCalset_ActionButton=press");
            File.Delete(malformed);

            // Failed loads leave the correction value false, and each failure raises a single
            // warning that carries the driver's text.
            Assert.Equal(false, missing.Stored("VNASignal::0", 13631499));
            Assert.Contains("Calset file not found", missing.Session.Notifications.Single(x => x.Kind == "Warning" && x.Title == "Fail to load calset").Message);
            Assert.Contains("Not a valid calset file", invalid.Session.Notifications.Single(x => x.Kind == "Warning").Message);
            Assert.Equal(false, invalid.Stored("VNASignal::0", 13631499));
            Assert.Equal("Fail to Save Calset", unsaved.Session.Notifications.Single(x => x.Kind == "Warning").Title);
        }

        [Fact]
        public void ResourceNameGoesToAllPortsOnlyWhileCoupledAndReadsBackFromPort1()
        {
            // With the default calibration coupling, the common resource name goes to port2 as
            // well and stays visible; Uncoupled writes nothing to port1 and hides it.
            var coupled = Hosts.Run("Calibration_CommonResourceName=VCAL1");
            var uncoupled = Hosts.Run("Calibration_PortSpecification=Uncoupled", "Calibration_CommonResourceName=VCAL1");

            Assert.Equal("VCAL1", coupled.Stored("VNASignal::0/port::port2", 13631507));
            Assert.True(coupled.Visible("Calibration_CommonResourceName"));
            Assert.Null(uncoupled.Stored("VNASignal::0/port::port1", 13631507));
            Assert.False(uncoupled.Visible("Calibration_CommonResourceName"));

            // Read-back takes port1's value.
            coupled.Session.SetStringAttribute("VNASignal::0/port::port1", 13631507, "VCAL2");
            coupled.Query();
            Assert.Equal("VCAL2", coupled.Value("Calibration_CommonResourceName"));
        }

        [Fact]
        public void HostQueriesAnswerFromTheModesAttributes()
        {
            // A bare host with no applied settings, so only default state feeds these queries.
            var host = new VnaHost(Hosts.TwoPorts);
            var modeFactory = host.ModeFactory;

            // Assert.Equal compares sequences element by element, so the order the factory returns
            // is checked as well.
            Assert.Equal(new[] { host.ModeAttributesByTag["FrequencyList"], host.ModeAttributesByTag["Correction_Enabled"] },
                modeFactory.GetAttributesThatOverrideDriverDefault(host.ModeAttributesByTag, null));
            Assert.Equal(new[] { host.ModeAttributesByTag["FrequencySpecification"], host.ModeAttributesByTag["FrequencyList"] },
                modeFactory.GetAttributesThatNeedToBeQueriedInErroredState(host.ModeAttributesByTag, host.ModeAttributes));
            // Every tag the factory names for data capture or SFP-only exchange must exist among
            // the mode attributes.
            Assert.All(modeFactory.GetDataCaptureConfigurationAttributesTag().Concat(modeFactory.GetSFPOnlyAttributeTagsThatParticipateInExchangeConfiguration()),
                tag => Assert.Contains(tag, host.ModeAttributesByTag.Keys));
            // Measurement tags are looked up with host.Find because they are not keys of
            // ModeAttributesByTag.
            Assert.All(host.Measurements, parts => Assert.All(parts.Measurement.GetDataCaptureConfigurationAttributesTag(),
                tag => Assert.NotNull(host.Find(tag))));
        }
    }
}
