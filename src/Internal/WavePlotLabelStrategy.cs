/*
 * Builds a plot label from the current receiver and port selections. Known triples give the wave
 * display string, such as "a1_2". Any other triple falls back to a prefix and both port aliases
 * joined by hyphens.
 */
#nullable enable
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    internal sealed class WavePlotLabelStrategy : IPlotLabelStrategy
    {
        private const long Test = 0L;
        private const string PrefixForReferenceReceiver = "a";
        private const string PrefixForTestReceiver = "b";
        private readonly IEnumAttribute<long> _receiver;
        private readonly IEnumAttribute<Port> _receiverPort;
        private readonly IEnumAttribute<Port> _sourcePort;

        public WavePlotLabelStrategy(IEnumAttribute<long> receiver, IEnumAttribute<Port> receiverPort, IEnumAttribute<Port> sourcePort)
        {
            _receiver = receiver;
            _receiverPort = receiverPort;
            _sourcePort = sourcePort;
        }

        public string Label
        {
            get
            {
                // The match needs DisplayAliasWithoutSite to be exactly "port1" or "port2" for
                // both ports.
                if (WaveConverter.TryGetWaveForReceiverAndPorts(_receiver.CurrentValue, _receiverPort.CurrentValue.DisplayAliasWithoutSite, _sourcePort.CurrentValue.DisplayAliasWithoutSite, out var wave))
                    return WaveConverter.GetDisplayStringForWave(wave)!;

                // Any receiver value other than 0 takes the reference prefix. For example, Test 0
                // with ports port3 and port1 gives "b-port3-port1".
                return GetLabel(_receiver.CurrentValue == Test ? PrefixForTestReceiver : PrefixForReferenceReceiver, "-");
            }
        }

        private string GetLabel(string prefix, string separator)
        {
            return $"{prefix}{separator}{_receiverPort.CurrentValue.DisplayAliasWithoutSite}{separator}{_sourcePort.CurrentValue.DisplayAliasWithoutSite}";
        }
    }
}
