/*
 * Checks that measurement settings land in the simulated session under the expected selector
 * strings and identifiers. It also checks that values edited directly in the session come back
 * into the settings after Query, and that fetched traces carry the numbers the session's fixed
 * device yields. Each test builds its own host, so no state is shared between tests.
 */
using System;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.Vna;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using Xunit;

namespace Vna.Tests
{
    public class MeasurementTests
    {
        private const string Entry0 = "VNASignal::0/SParamssparam::0";
        private const string Entry1 = "VNASignal::0/SParamssparam::1";
        private const string Wave1 = "VNASignal::0/Waveswave::1";

        [Fact]
        public void SParameterEntriesAreWrittenAsPortsAndReadBack()
        {
            var host = Hosts.Run("SParams_MeasurementEnabled=true", "SParams_NumberOfSParameters=3", "SParams_SelectedSParam[2]=S22",
                "SParams_Format[1]=Phase", "SParams_MagnitudeUnits=Linear", "SParams_PhaseTraceType=Unwrapped");

            // Entry 0 defaults to S11, so receiver port (13635587) and source port (13635588) are
            // both port1; entry 1 defaults to S21, which is receiver port2 and source port1.
            Assert.Equal(("port1", "port1"), (host.Stored(Entry0, 13635587), host.Stored(Entry0, 13635588)));
            Assert.Equal(("port2", "port1"), (host.Stored(Entry1, 13635587), host.Stored(Entry1, 13635588)));
            Assert.Equal("port2", host.Stored("VNASignal::0/SParamssparam::2", 13635588));
            // Phase on entry 1 stores 1 under 13635589. Linear magnitude units and Unwrapped phase
            // are stored once on the signal rather than per entry, each as 1.
            Assert.Equal((1L, 1L, 1L), (host.Stored(Entry1, 13635589), host.Stored("VNASignal::0", 13635590), host.Stored("VNASignal::0", 13635591)));

            // Source port2 next to receiver port2 makes the pair S22, which Query turns back into
            // the selection.
            host.Session.SetStringAttribute(Entry1, 13635588, "port2");
            host.Query();
            Assert.Equal("S22", host.Value("SParams_SelectedSParam", 1));
            // The converter has no S-parameter for port3 (see the converter test), so Query leaves
            // the earlier S22 in place.
            host.Session.SetStringAttribute(Entry1, 13635587, "port3");
            host.Query();
            Assert.Equal("S22", host.Value("SParams_SelectedSParam", 1));
        }

        [Fact]
        public void PortPickersShowOnlyWithOtherPortsThanPort1AndPort2()
        {
            var twoPorts = Hosts.Run();
            var threePorts = Hosts.RunOn(Hosts.ThreePorts, "SParams_ReceiverPort[0]=port3");

            // With only port1 and port2 the S-parameter is picked by name and the port pickers
            // stay hidden. A third port reverses this, and the picked receiver port is written as
            // given.
            Assert.Equal((true, false, false), (twoPorts.Visible("SParams_SelectedSParam", 0), twoPorts.Visible("SParams_ReceiverPort", 0), twoPorts.Visible("Waves_SourcePort", 0)));
            Assert.Equal((false, true, true), (threePorts.Visible("SParams_SelectedSParam", 0), threePorts.Visible("SParams_ReceiverPort", 0), threePorts.Visible("Waves_SourcePort", 0)));
            Assert.Equal("port3", threePorts.Stored(Entry0, 13635587));

            // The two default ports count in either order, but a repeated port1 or a third port
            // does not.
            Assert.True(TwoDefaultAvailablePortsBasedVisibilityStateChecker.AreOnlyTwoDefaultPortsAvailable(new[] { "port2", "port1" }));
            Assert.False(TwoDefaultAvailablePortsBasedVisibilityStateChecker.AreOnlyTwoDefaultPortsAvailable(new[] { "port1", "port1" }));
            Assert.False(TwoDefaultAvailablePortsBasedVisibilityStateChecker.AreOnlyTwoDefaultPortsAvailable(Hosts.ThreePorts));
        }

        [Fact]
        public void EnablingTheMeasurementReplacesAPortTheDriverDoesNotHave()
        {
            var host = Hosts.Run();
            // Written straight into the session, bypassing the host, so the entry holds a source
            // port the driver does not list.
            host.Session.SetStringAttribute(Entry0, 13635588, "port9");

            Hosts.Apply(host, "SParams_MeasurementEnabled=true");

            Assert.Equal("port1", host.Stored(Entry0, 13635588));
        }

        [Fact]
        public void Converters_RoundTripAndRefuseUnknownPorts()
        {
            // Every S-parameter and wave must map to its ports and back to itself. For waves the
            // receiver is part of the key.
            foreach (var sParameter in Enum.GetValues<SParameter>())
            {
                Assert.True(SParameterConverter.TryGetSParameterForReceiverAndSourcePorts(
                    SParameterConverter.GetReceiverPortForSParameter(sParameter), SParameterConverter.GetSourcePortForSParameter(sParameter), out var back));
                Assert.Equal(sParameter, back);
            }
            foreach (var wave in Enum.GetValues<Wave>())
            {
                Assert.True(WaveConverter.TryGetWaveForReceiverAndPorts(
                    WaveConverter.GetReceiverForWave(wave), WaveConverter.GetReceiverPortForWave(wave), WaveConverter.GetSourcePortForWave(wave), out var back));
                Assert.Equal(wave, back);
            }
            // A port other than port1 or port2, and a test-receiver wave with no source port, both
            // find no match.
            Assert.False(SParameterConverter.TryGetSParameterForReceiverAndSourcePorts("port3", "port1", out _));
            Assert.False(WaveConverter.TryGetWaveForReceiverAndPorts(WaveConverter.Test, "port1", null, out _));
        }

        [Fact]
        public void DefaultsByIndex_FallBackPastTheEnum()
        {
            // Indexes 0 to 3 give S11, S21, S12 and S22 in turn; index 4 falls back to S11.
            Assert.Equal(new[] { SParameter.S11, SParameter.S21, SParameter.S12, SParameter.S22, SParameter.S11 },
                Enumerable.Range(0, 5).Select(i => new SelectedSParameterAttribute(i, "", new DefaultStateChecker(), 1, 2).CurrentValue));
            // Waves are chosen by index the same way, and index 8 falls back to B11.
            Assert.Equal(new[] { Wave.B11, Wave.B12, Wave.B22, Wave.A11, Wave.A22, Wave.B11 },
                new[] { 0, 1, 3, 4, 7, 8 }.Select(i => new SelectedWaveAttribute(i, "", new DefaultStateChecker(), 1, 2, 3).CurrentValue));
        }

        [Fact]
        public void SParameterTracesFetchEachEntryFromTheSession()
        {
            // Three points spread evenly over the sweep give 1, 1.5 and 2 GHz, a step of (2e9 -
            // 1e9) / (3 - 1) = 0.5e9.
            var host = Hosts.Run("NumberOfPoints=3", "SParams_NumberOfSParameters=2");

            var magnitude = host.Trace("S-Parameters", "Magnitude");
            Assert.Equal("dB", magnitude.UnitsLabel);
            Assert.Equal(new[] { "S11", "S21" }, magnitude.Plots.Select(x => x.Label));
            Assert.Equal(new[] { 1e9, 1.5e9, 2e9 }, ((PointWaveformAttribute)magnitude.Plots[1].Attribute).CurrentValue.XValues);
            // S11 is 0.1, so 20·log10(0.1) = -20 dB. S21 has magnitude 0.5, so 20·log10(0.5) ≈
            // -6.0206 dB at every frequency, since the delay moves only the phase.
            Assert.All(magnitude.Plots[0].Points(), x => Assert.Equal(-20, x, 6));
            Assert.All(magnitude.Plots[1].Points(), x => Assert.Equal(-6.0206, x, 4));
            // No entry has the Phase format, so no phase trace is fetched.
            Assert.Null(host.Trace("S-Parameters", "Phase"));

            Hosts.Apply(host, "SParams_MagnitudeUnits=Linear");
            magnitude = host.Trace("S-Parameters", "Magnitude");
            Assert.Equal("Linear", magnitude.UnitsLabel);
            Assert.All(magnitude.Plots[1].Points(), x => Assert.Equal(0.5, x, 6));
        }

        [Fact]
        public void FormatDecidesTheTraceAndPhaseIsWrappedOrUnwrapped()
        {
            var host = Hosts.Run("NumberOfPoints=3", "SParams_NumberOfSParameters=2", "SParams_Format[0]=Complex", "SParams_Format[1]=Phase");

            // Entry 0 is Complex and entry 1 is Phase, so neither gives a magnitude trace.
            Assert.Null(host.Trace("S-Parameters", "Magnitude"));
            foreach (var chart in new[] { "Smith Chart", "Inverse Smith Chart", "Polar Chart" })
            {
                // Each complex chart shows entry 0, S11, whose samples are 0.1 + 0j at every
                // frequency.
                var samples = ((ComplexSingleArrayAttribute)host.Trace("S-Parameters", chart).Plots.Single().Attribute).CurrentValue.Single().Samples;
                Assert.All(samples, x => Assert.Equal((0.1f, 0f), (x.Real, x.Imaginary)));
            }
            var wrapped = host.Trace("S-Parameters", "Phase").Plots.Single();
            Assert.Equal("S21", wrapped.Label);
            // S21's phase is -360·f·1 ns degrees: -360, -540 and -720 at 1, 1.5 and 2 GHz, which
            // wrap to 0, ±180 and 0. Absolute value and rounding absorb whether the wrap lands on
            // +180 or -180, and the tiny residue near 0.
            Assert.Equal(new[] { 0.0, 180.0, 0.0 }, wrapped.Points().Select(x => Math.Round(Math.Abs(x), 6)));

            Hosts.Apply(host, "SParams_PhaseTraceType=Unwrapped");
            // Unwrapped, the phase keeps the full -360·f·1 ns with no folding.
            Assert.Equal(new[] { -360.0, -540.0, -720.0 }, host.Trace("S-Parameters", "Phase").Plots.Single().Points().Select(x => Math.Round(x, 6)));
        }

        [Fact]
        public void PlotLabelsNameBothPortsForOtherPorts()
        {
            // Entry 0 pairs receiver port3 with the default source port1. Wave entry 1 reads the
            // reference receiver at port3.
            var host = Hosts.RunOn(Hosts.ThreePorts, "SParams_ReceiverPort[0]=port3", "Waves_MeasurementEnabled=true", "Waves_NumberOfWaves=2",
                "Waves_ReceiverPort[1]=port3", "Waves_Receiver[1]=Reference");

            // When a port other than port1 or port2 is involved, the label names both ports; wave
            // entry 0 keeps its short default name b1_1.
            Assert.Equal("Parameters - -port3-port1", host.Trace("S-Parameters", "Magnitude").Plots.Single().Label);
            Assert.Equal(new[] { "b1_1", "a-port3-port1" }, host.Trace("Waves", "Magnitude").Plots.Select(x => x.Label));
        }

        [Fact]
        public void WaveEntriesAreWrittenAsReceiverAndPortsAndReadBack()
        {
            var host = Hosts.Run("Waves_MeasurementEnabled=true", "Waves_NumberOfWaves=3", "Waves_SelectedWave[2]=a2_1");

            // Wave entry 1 defaults to b1_2: test receiver (0), receiver port1, source port2.
            // Entry 2, a2_1, is the reference receiver (1) at port2 with source port1.
            Assert.Equal((0L, "port1", "port2"), (host.Stored(Wave1, 13639683), host.Stored(Wave1, 13639684), host.Stored(Wave1, 13639685)));
            Assert.Equal((1L, "port2", "port1"), (host.Stored("VNASignal::0/Waveswave::2", 13639683), host.Stored("VNASignal::0/Waveswave::2", 13639684), host.Stored("VNASignal::0/Waveswave::2", 13639685)));

            // Switching entry 1 to the reference receiver keeps its ports, so Query reads it back
            // as a1_2.
            host.Session.SetIntegerAttribute(Wave1, 13639683, 1);
            host.Query();
            Assert.Equal("a1_2", host.Value("Waves_SelectedWave", 1));
        }

        [Fact]
        public void WaveTracesFollowThePowerLevelAndTheirUnits()
        {
            // S-parameters are turned off, so only the wave trace is fetched.
            var host = Hosts.Run("NumberOfPoints=3", "Waves_MeasurementEnabled=true", "Waves_NumberOfWaves=2", "Waves_SelectedWave[1]=a1_1",
                "SParams_MeasurementEnabled=false");

            var magnitude = host.Trace("Waves", "Magnitude");
            Assert.Null(host.Trace("S-Parameters", "Magnitude"));
            Assert.Equal("dBm", magnitude.UnitsLabel);
            Assert.Equal(new[] { "b1_1", "a1_1" }, magnitude.Plots.Select(x => x.Label));
            // a1_1 at the source port carries the whole power level, -10 dBm as expected here.
            // b1_1 is 0.1 times that wave, 20·log10(0.1) = -20 dB lower, so -30 dBm.
            Assert.All(magnitude.Plots[0].Points(), x => Assert.Equal(-30, x, 6));
            Assert.All(magnitude.Plots[1].Points(), x => Assert.Equal(-10, x, 6));

            Hosts.Apply(host, "Waves_MagnitudeUnits=V", "Sweep_CommonPowerLevel=0");
            magnitude = host.Trace("Waves", "Magnitude");
            Assert.Equal("V", magnitude.UnitsLabel);
            // At 0 dBm the wave carries 1 mW; into 50 ohms that is sqrt(0.001·50) = sqrt(0.05) ≈
            // 0.224 V.
            Assert.All(magnitude.Plots[1].Points(), x => Assert.Equal(Math.Sqrt(0.05), x, 6));
        }
    }
}
