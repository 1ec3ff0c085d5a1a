/*
 * Serves as the base for enum attributes whose values stand for a receiver and source port pair
 * held in two driver string attributes. The attribute's own identifier is 0. Derived types call
 * TryConfigurePortAttributes to write both port names and QueryPortAttributes to read them, using
 * the two attribute ids passed to the constructor. The selector is built from signal index 0 and
 * the given measurement specifier at the given index. Writes are skipped unless the available
 * ports pass the two-default-ports check.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes
{
    internal class ConcisePortAttribute<TEnumType> : EnumAttribute<TEnumType>
    {
        private readonly int _receiverPortAttributeId;
        private readonly int _sourcePortAttributeId;

        protected ConcisePortAttribute(string label,
                                       int index,
                                       string measurementSpecifier,
                                       string? tag,
                                       string? grouping,
                                       IStateChecker? stateChecker,
                                       IDictionary<TEnumType, IEnumValueInformation> supportedEnumValuePairs,
                                       TEnumType value,
                                       int receiverPortAttributeId,
                                       int sourcePortAttributeId)
            : base(AttributeUtility.GetAttributeAccessBehavior(InstrumentFramework.AttributeAccess.Read, InstrumentFramework.AttributeAccess.ReadWrite),
                   InstrumentFramework.UpdateBehavior.Immediate,
                   0,
                   CreateSelectorStringBuilder(index, measurementSpecifier),
                   false,
                   false,
                   label,
                   tag,
                   grouping,
                   stateChecker,
                   supportedEnumValuePairs,
                   value,
                   true,
                   false)
        {
            _receiverPortAttributeId = receiverPortAttributeId;
            _sourcePortAttributeId = sourcePortAttributeId;
        }

        protected bool TryConfigurePortAttributes(RFSigAn.IDriverOperations rfSigAnDriverOperations, string? selectorString, string receiverPort, string? sourcePort)
        {
            // When the port list fails the check, this returns false without touching the driver,
            // so the caller can tell the pair was not applied.
            if (!TwoDefaultAvailablePortsBasedVisibilityStateChecker.AreOnlyTwoDefaultPortsAvailable(rfSigAnDriverOperations.GetAvailablePorts()))
                return false;

#pragma warning disable CS8604 // Possible null reference argument.
            // The receiver port is set before the source port, and a null sourcePort is passed
            // through as it stands.
            rfSigAnDriverOperations.SetStringAttribute(selectorString, _receiverPortAttributeId, receiverPort);
            rfSigAnDriverOperations.SetStringAttribute(selectorString, _sourcePortAttributeId, sourcePort);
#pragma warning restore CS8604 // Possible null reference argument.
            return true;
        }

        protected void QueryPortAttributes(RFSigAn.IDriverOperations rfSigAnDriverOperations, string? selectorString, out string receiverPort, out string sourcePort)
        {
#pragma warning disable CS8604 // Possible null reference argument.
            // Both outputs are read with the same selector: the receiver port from the receiver id
            // and the source port from the source id.
            rfSigAnDriverOperations.GetStringAttribute(selectorString, _receiverPortAttributeId, out receiverPort);
            rfSigAnDriverOperations.GetStringAttribute(selectorString, _sourcePortAttributeId, out sourcePort);
#pragma warning restore CS8604 // Possible null reference argument.
        }

        /// <summary>
        /// For example, index 2 with measurement specifier X gives a builder holding signal 0 and X
        /// 2; the exact selector text depends on DefaultSelectorStringBuilder.
        /// </summary>
        private static ISelectorStringBuilder CreateSelectorStringBuilder(int index, string measurementSpecifier)
        {
            return new DefaultSelectorStringBuilder(new Dictionary<string, int>
            {
                { Constants.SignalSpecifier, 0 },
                { measurementSpecifier, index }
            });
        }
    }
}
