/*
 * Builds a plot label from a receiver and a source port attribute. A recognized port pair shows as
 * its S-parameter name, and any other pair falls back to a prefixed label built from both port
 * aliases.
 */
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    internal sealed class SParameterPlotLabelStrategy : IPlotLabelStrategy
    {
        private readonly IEnumAttribute<Port> _receiverPort;
        private readonly IEnumAttribute<Port> _sourcePort;

        public SParameterPlotLabelStrategy(IEnumAttribute<Port> receiverPort, IEnumAttribute<Port> sourcePort)
        {
            _receiverPort = receiverPort;
            _sourcePort = sourcePort;
        }

        public string Label
        {
            get
            {
                // Aliases are read on each get, so the label tracks the attributes; receiver port2
                // with source port1 yields "S21".
                if (!SParameterConverter.TryGetSParameterForReceiverAndSourcePorts(_receiverPort.CurrentValue.DisplayAliasWithoutSite, _sourcePort.CurrentValue.DisplayAliasWithoutSite, out SParameter sParameter))
                {
                    return GetLabel(Strings.SParamsPlotLabelPrefix, "-");
                }
                return SParameterConverter.GetDisplayStringForSParameter(sParameter);
            }
        }

        private string GetLabel(string prefix, string separator)
        {
            // Receiver comes before source, matching the lookup order: aliases port3 and port1
            // give the prefix followed by -port3-port1.
            return $"{prefix}{separator}{_receiverPort.CurrentValue.DisplayAliasWithoutSite}{separator}{_sourcePort.CurrentValue.DisplayAliasWithoutSite}";
        }
    }
}
