/*
 * Holds a string that is written under Constants.AllPortsSpecifier and read back from the first
 * available port. Configure writes CurrentValue with a selector built from the base builder and
 * the all-ports specifier. Query and QueryUnvalidated both defer to a private Query that reads the
 * desired value from a single port. QueryAuthorship is left empty, so no authorship query reaches
 * the driver.
 */
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes
{
    internal sealed class AllPortsDependentStringAttribute : StringAttribute
    {
        public AllPortsDependentStringAttribute(
               AttributeAccess controllerModeAccess,
               UpdateBehavior updateBehavior,
               int identifier,
               ISelectorStringBuilder baseSelectorStringBuilder,
               bool configureToRFmx,
               bool resultOnlyUsage,
               string label,
               string? tag,
               string? grouping,
               IStateChecker? stateChecker,
               string? value)
            : base(controllerModeAccess,
                   updateBehavior,
                   identifier,
                   baseSelectorStringBuilder,
                   configureToRFmx,
                   resultOnlyUsage,
                   label,
                   tag,
                   grouping,
                   stateChecker,
                   value,
                   true)
        {
            // This runs after the base constructor has taken value, so the clean state covers the
            // initial value.
            MarkClean();
        }

        public override void Configure(IDriverOperations driverOperations, IChannelParameters? channelParameter = null)
        {
            var rfmxDriverOperations = (RFSigAn.IDriverOperations)driverOperations;
            var selectorStringBuilder = new PortNameSelectorStringBuilder(SelectorStringBuilder, Constants.AllPortsSpecifier);
            var selectorString = selectorStringBuilder.GetSelectorString(rfmxDriverOperations, SelectorStringUtility.ConfigureActions);
            // Unlike Query, this makes no check of Available or of the port list before writing.
            rfmxDriverOperations.SetStringAttribute(selectorString, Identifier, CurrentValue);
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
            // No read happens when the attribute is unavailable or no ports exist; CurrentValue
            // then keeps its previous value.
            if (!Available)
                return;

            var rfmxDriverOperations = (RFSigAn.IDriverOperations)driverOperations;
            var availablePorts = rfmxDriverOperations.GetAvailablePorts();
            if (!availablePorts.Any())
                return;

            // Reading only the first reported port matches Configure, which wrote under the
            // all-ports specifier rather than to each port separately.
            var port = availablePorts.First();
            var selectorStringBuilder = new PortNameSelectorStringBuilder(SelectorStringBuilder, port);
            var selectorString = selectorStringBuilder.GetSelectorString(rfmxDriverOperations, SelectorStringUtility.QueryDesiredActions);
            rfmxDriverOperations.GetDesiredStringAttribute(selectorString, Identifier, out var temp);
            CurrentValue = temp;
        }
    }
}
