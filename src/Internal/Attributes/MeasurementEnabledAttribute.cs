/*
 * Boolean measurement-enable attribute that, after the base write, checks the driver's source and
 * receiver port selections. When enabled, each of the two port attributes is checked against the
 * driver and, if invalid, is replaced with the first available port. Disabling leaves the ports
 * untouched.
 */
using NationalInstruments;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

internal sealed class MeasurementEnabledAttribute : RFSigAn.BooleanAttribute
{
    /// <summary>
    /// Driver attribute identifiers of the source and receiver port settings, addressed through the
    /// separate port selector string builder.
    /// </summary>
    private readonly int _sourcePortAttributeId;
    private readonly int _receiverPortAttributeId;
    private readonly ISelectorStringBuilder _selectorStringBuilderForSourceAndReceiverPorts;

    /// <summary>
    /// Passes true as the final base argument, and the ports are not touched at construction.
    /// </summary>
    public MeasurementEnabledAttribute(
        AttributeAccess controllerModeAccess,
        UpdateBehavior updateBehavior,
        int identifier,
        int sourcePortAttributeId,
        int receiverPortAttributeId,
        ISelectorStringBuilder selectorStringBuilder,
        ISelectorStringBuilder selectorStringBuilderForSourceAndReceiverPorts,
        bool configureToRFmx,
        bool resultOnlyUsage,
        string label,
        string tag,
        string grouping,
        IStateChecker stateChecker,
        bool value)
        : base(
            controllerModeAccess,
            updateBehavior,
            identifier,
            selectorStringBuilder,
            configureToRFmx,
            resultOnlyUsage,
            label,
            tag,
            grouping,
            stateChecker,
            value,
            true)
    {
        _sourcePortAttributeId = sourcePortAttributeId;
        _receiverPortAttributeId = receiverPortAttributeId;
        _selectorStringBuilderForSourceAndReceiverPorts = selectorStringBuilderForSourceAndReceiverPorts;
        MarkClean(); // Setting the selector string builder dirties the attribute
    }

    public override void Configure(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        // The channel parameter is not forwarded, so the base always receives null here.
        base.Configure(driverOperations, null);
        RFSigAn.IDriverOperations operations = (RFSigAn.IDriverOperations)driverOperations;
        if (CurrentValue)
        {
            // The source is checked and repaired before the receiver. Each check is independent,
            // so a valid source with an invalid receiver only rewrites the receiver.
            if (!SelectedPortAttribute.IsPortSelectedInDriverValid(operations, _selectorStringBuilderForSourceAndReceiverPorts, _sourcePortAttributeId))
            {
                SelectedPortAttribute.SetFirstAvailablePortToDriver(operations, _selectorStringBuilderForSourceAndReceiverPorts, _sourcePortAttributeId);
            }

            if (!SelectedPortAttribute.IsPortSelectedInDriverValid(operations, _selectorStringBuilderForSourceAndReceiverPorts, _receiverPortAttributeId))
            {
                SelectedPortAttribute.SetFirstAvailablePortToDriver(operations, _selectorStringBuilderForSourceAndReceiverPorts, _receiverPortAttributeId);
            }
        }
    }
}
