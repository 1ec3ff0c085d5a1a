/*
 * Maps one indexed S-parameter selection onto a pair of receiver and source port attributes.
 * Configure translates the chosen S-parameter into the two ports and writes them. Query reads the
 * two ports back and converts them to an S-parameter, keeping the old value when no S-parameter
 * matches.
 */
using System;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

internal sealed class SelectedSParameterAttribute : ConcisePortAttribute<SParameter>
{
    /// <summary>
    /// The label and the default come from index: an index that is a defined SParameter value
    /// becomes the default, and any other index falls back to S11.
    /// </summary>
    public SelectedSParameterAttribute(
        int index, 
        string grouping,
        IStateChecker stateChecker,
        int receiverPortAttributeId,
        int sourcePortAttributeId) : base(
            $"S-Parameter {index}", 
            index, 
            Constants.SParamsMeasurementSParamSpecifier,
            AttributeTag.SParams_SelectedSParam.ToString(),
            grouping,
            stateChecker,
            EnumAttribute<SParameter>.ConvertEnumStringPairsToInformationPairs(SParameterConverter.GetDisplayStringSParameterPairs()),
            Enum.IsDefined(typeof(SParameter), index) ? (SParameter)index : SParameter.S11,
            receiverPortAttributeId,
            sourcePortAttributeId)
    {
    }

    public override void Configure(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        RFSigAn.IDriverOperations operations = (RFSigAn.IDriverOperations)driverOperations;
        string selectorString = SelectorStringBuilder.GetSelectorString(operations, SelectorStringUtility.ConfigureActions);
        // The result of TryConfigurePortAttributes is not checked, and nothing else is written
        // after it.
        TryConfigurePortAttributes(
            operations, 
            selectorString, 
            SParameterConverter.GetReceiverPortForSParameter(CurrentValue), 
            SParameterConverter.GetSourcePortForSParameter(CurrentValue));
    }

    public override void Query(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        // Unavailable attributes are never read, leaving CurrentValue as it was.
        if (!Available)
        {
            return;
        }

        RFSigAn.IDriverOperations operations = (RFSigAn.IDriverOperations)driverOperations;
        string selectorString = SelectorStringBuilder.GetSelectorString(operations, SelectorStringUtility.QueryActions);

        QueryPortAttributes(operations, selectorString, out string receiverPortString, out string sourcePortString);
        // If the port pair has no matching S-parameter, the method returns without assigning.
        if (!SParameterConverter.TryGetSParameterForReceiverAndSourcePorts(receiverPortString, sourcePortString,
            out SParameter valueToAssign))
        {
            return;
        }

        CurrentValue = valueToAssign;
    }
}
