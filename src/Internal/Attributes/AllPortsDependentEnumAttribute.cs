/*
 * Holds an enum attribute's string value that is written for all ports at once but read back from
 * one port. Configure builds a selector from the base selector builder plus
 * Constants.AllPortsSpecifier and writes CurrentValue there. Both query overrides route to the
 * private Query, which reads the desired value from the first port that GetAvailablePorts returns.
 */
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes
{
    internal sealed class AllPortsDependentEnumAttribute : EnumAttribute<string>
    {
        public override void Configure(IDriverOperations driverOperations, IChannelParameters? channelParameter = null)
        {
            var rfmxDriverOperations = (RFSigAn.IDriverOperations)driverOperations;

            var selectorStringBuilder = new PortNameSelectorStringBuilder(SelectorStringBuilder, Constants.AllPortsSpecifier);
            // Writes build the selector with ConfigureActions, while Query builds it with
            // QueryDesiredActions.
            var selectorString = selectorStringBuilder.GetSelectorString(rfmxDriverOperations, SelectorStringUtility.ConfigureActions);
#pragma warning disable CS8604 // Possible null reference argument.
            rfmxDriverOperations.SetStringAttribute(selectorString, Identifier, CurrentValue);
#pragma warning restore CS8604 // Possible null reference argument.
        }

        public override void Query(IDriverOperations driverOperations, IChannelParameters? channelParameter = null)
        {
            Query(driverOperations);
        }

        public override void QueryUnvalidated(IDriverOperations driverOperations)
        {
            Query(driverOperations);
        }

        public override void QueryAuthorship(NationalInstruments.InstrumentFramework.RFSigAn.IDriverOperations driverOperations)
        {
        }

        private void Query(IDriverOperations driverOperations)
        {
            // The read is skipped while the attribute is unavailable, and also when no ports are
            // reported; in both cases CurrentValue keeps its previous value.
            if (!Available)
                return;

            var rfmxDriverOperations = (RFSigAn.IDriverOperations)driverOperations;
            var availablePorts = rfmxDriverOperations.GetAvailablePorts();
            if (!availablePorts.Any())
                return;

            // Only the first reported port is read. With ports port1 and port2, the value from
            // port1 becomes CurrentValue and port2 is never checked.
            var port = availablePorts.First();
            var selectorStringBuilder = new PortNameSelectorStringBuilder(SelectorStringBuilder, port);
            var selectorString = selectorStringBuilder.GetSelectorString(rfmxDriverOperations, SelectorStringUtility.QueryDesiredActions);
#pragma warning disable CS8601 // Possible null reference assignment.
            rfmxDriverOperations.GetDesiredStringAttribute(selectorString, Identifier, out string temp);
#pragma warning restore CS8601 // Possible null reference assignment.
            CurrentValue = temp;
        }
    }
}
