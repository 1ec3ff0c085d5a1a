/*
 * Maps one indexed wave selection onto three driver settings: receiver port, source port and a
 * receiver value. Configure writes the two ports first and writes the receiver only if that
 * succeeded. Query reads the receiver and both ports and converts them back to a wave, keeping the
 * old value when no wave matches.
 */
using System;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

internal sealed class SelectedWaveAttribute : ConcisePortAttribute<Wave>
{
    /// <summary>
    /// Driver attribute identifier of the receiver setting, written in Configure and read in Query.
    /// </summary>
    private readonly int _receiverAttributeId;

    public SelectedWaveAttribute(
        int index,
        string grouping,
        IStateChecker stateChecker,
        int receiverAttributeId,
        int receiverPortAttributeId,
        int sourcePortAttributeId) : base(
            $"Wave {index}",
            index,
            Constants.WavesMeasurementWaveSpecifier,
            AttributeTag.Waves_SelectedWave.ToString(),
            grouping,
            stateChecker,
            EnumAttribute<Wave>.ConvertEnumStringPairsToInformationPairs(WaveConverter.GetDisplayStringWavePairs()),
            GetDefaultValue(index),
            receiverPortAttributeId,
            sourcePortAttributeId)
    {
        _receiverAttributeId = receiverAttributeId;
    }

    /// <summary>
    /// When the index is defined as a Wave, it is offset by the value of B11 and wrapped by the
    /// member count N, giving (i + (int)B11) % N. For example, index 0 gives (int)B11 % N. An index
    /// not defined as a Wave yields B11.
    /// </summary>
    private static Wave GetDefaultValue(int index)
    {
        const Wave defaultIfInvalidIndex = Wave.B11;
        int numberOfValues = Enum.GetNames(typeof(Wave)).Length;
        return Enum.IsDefined(typeof(Wave), (Wave)index) ? (Wave)((index + (int)defaultIfInvalidIndex) % numberOfValues) : defaultIfInvalidIndex;
    }

    public override void Configure(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        RFSigAn.IDriverOperations operations = (RFSigAn.IDriverOperations)driverOperations;
        string selectorString = SelectorStringBuilder.GetSelectorString(operations, SelectorStringUtility.ConfigureActions);
        
        // If the port pair cannot be configured, the method returns early, so no receiver is
        // written without its ports.
        if (!TryConfigurePortAttributes(
            operations,
            selectorString,
            WaveConverter.GetReceiverPortForWave(CurrentValue),
            WaveConverter.GetSourcePortForWave(CurrentValue)))
        {
            return;
        }

        operations.SetIntegerAttribute(
            selectorString,
            _receiverAttributeId,
            WaveConverter.GetReceiverForWave(CurrentValue));
    }

    public override void Query (IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        if (!Available)
        {
            return;
        }

        RFSigAn.IDriverOperations operations = (RFSigAn.IDriverOperations)driverOperations;
        string selectorString = SelectorStringBuilder.GetSelectorString(operations, SelectorStringUtility.QueryActions);
        // The receiver is read before the ports, and all three values are needed for the
        // conversion.
        operations.GetIntegerAttribute(selectorString, _receiverAttributeId, out long receiver);
        QueryPortAttributes(operations, selectorString, out string receiverPortString, out string sourcePortString);
        // If no wave matches, CurrentValue stays unchanged.
        if (!WaveConverter.TryGetWaveForReceiverAndPorts(receiver, receiverPortString, sourcePortString,
            out Wave valueToAssign))
        {
            return;
        }

        CurrentValue = valueToAssign;
    }
}
