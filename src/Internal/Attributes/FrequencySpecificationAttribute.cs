/*
 * Keeps the VNA frequency specification, a two-value enum choosing Start/Stop or List, and turns
 * start frequency, stop frequency and point count into a driver frequency list. The four sibling
 * attributes are passed in and only read here. Configure regenerates the list when the user
 * authored the frequency list attribute, switching the enum to Start/Stop before the base write.
 * CheckForConfigure regenerates it when start, stop or point count changed, or when this attribute
 * changed while set to Start/Stop. Query only forces List in the online advanced debug state and
 * otherwise leaves the value untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.Debug;
using NationalInstruments.RFmx.InstrMX;

using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using SigAn = NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

/// <summary>
/// Enum attribute with long values whose only members are StartStop and List, with List passed as
/// the default.
/// </summary>
internal sealed class FrequencySpecificationAttribute : RFSigAn.EnumAttribute<long>
{
    /// <summary>
    /// These values are the keys of _supportedEnumValuePairs, and comparisons against CurrentValue
    /// use these constants.
    /// </summary>
    public const int StartStop = 0;
    public const int List = 1;

    /// <summary>
    /// Sibling attributes that supply the generated list. They are compared by Tag to detect
    /// changes and are cast to double or integer attributes when read.
    /// </summary>
    private readonly IRFmxAttribute _startFrequencyAttribute;
    private readonly IRFmxAttribute _stopFrequencyAttribute;
    private readonly IRFmxAttribute _numberOfPointsAttribute;
    private readonly IRFmxAttribute _frequencyListAttribute;

    /// <summary>
    /// Addresses instance 0 of the signal, the only signal this attribute selects.
    /// </summary>
    private static readonly IDictionary<string, int> _selectorString = new Dictionary<string, int> { { Constants.SignalSpecifier, 0 } };

    private static readonly IDictionary<long, string> _supportedEnumValuePairs = new Dictionary<long, string>
    {
        { StartStop, "Start/Stop" },
        { List, "List" }
    };

    /// <summary>
    /// Callers must pass start and stop attributes that implement IDoubleAttribute and a point
    /// count attribute that implements IIntegerAttribute, because ConfigureFrequencyList casts them
    /// and the casts throw otherwise.
    /// </summary>
    public FrequencySpecificationAttribute(
        IRFmxAttribute startFrequencyAttribute,
        IRFmxAttribute stopFrequencyAttribute,
        IRFmxAttribute numberOfPointsAttribute,
        IRFmxAttribute frequencyListAttribute)
        : base(
            AttributeUtility.GetAttributeAccessBehavior(AttributeAccess.Output, AttributeAccess.Input),
            UpdateBehavior.InvalidateSessionOnUpdate,
            0,
            new DefaultSelectorStringBuilder(_selectorString), // frequency specification is a single attribute shared across ports
            false,
            false,
            "Frequency Specification",
            AttributeTag.FrequencySpecification.ToString(),
            "VNA Personality",
            new DefaultStateChecker(),
            EnumAttribute<long>.ConvertEnumStringPairsToInformationPairs(_supportedEnumValuePairs),
            List,
            true,
            false)
    {
        _startFrequencyAttribute = startFrequencyAttribute;
        _stopFrequencyAttribute = stopFrequencyAttribute;
        _numberOfPointsAttribute = numberOfPointsAttribute;
        _frequencyListAttribute = frequencyListAttribute;
    }

    /// <summary>
    /// The enum is written through base.Configure after the optional list regeneration, so the base
    /// write sees StartStop whenever the list was rebuilt here.
    /// </summary>
    public override void Configure(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        string selectorString = SelectorStringBuilder.GetSelectorString(
            (RFSigAn.IDriverOperations)driverOperations,
            SelectorStringUtility.ConfigureActions);

        // if the frequency list attribute has been set by the user
        RFmxInstrMXAttributeAuthor actorInfo;
        // Authorship is looked up under the same selector string used for configuring. If the
        // lookup fails or the author is not the user, the list is left alone and only the enum is
        // written.
        if (((RFSigAn.IDriverOperations)driverOperations).TryGetAttributeAuthorship(selectorString, _frequencyListAttribute.Identifier, out actorInfo)
            && actorInfo == RFmxInstrMXAttributeAuthor.User)
        {
            // need to configure the enum attribute to Start/Stop in case of task spilt
            CurrentValue = StartStop;

            ConfigureFrequencyList(driverOperations, selectorString);
        }

        base.Configure(driverOperations, channelParameter);
    }

    /// <summary>
    /// Runs with the full and changed attribute sets before configuration, and rebuilds the list
    /// from the three inputs when any of them moved.
    /// </summary>
    public override void CheckForConfigure(
        IEnumerable<SigAn.IDriverAttribute> attributes,
        IEnumerable<SigAn.IDriverAttribute> changedAttributes,
        IDeviceCapabilities deviceCapabilities,
        IDriverOperations driverOperations)
    {
        string selectorString = SelectorStringBuilder.GetSelectorString(
            (RFSigAn.IDriverOperations)driverOperations,
            SelectorStringUtility.ConfigureActions);

        bool startFrequencyChanged = HasAttributeChanged(changedAttributes, _startFrequencyAttribute);
        bool stopFrequencyChanged = HasAttributeChanged(changedAttributes, _stopFrequencyAttribute);
        bool numberOfPointsChanged = HasAttributeChanged(changedAttributes, _numberOfPointsAttribute);
        bool frequencySpecificationChanged = HasAttributeChanged(changedAttributes, this);

        // Example: changing only the point count rebuilds the list, while switching this attribute
        // to List alone does not. A change to the frequency list attribute itself is not tested
        // here.
        if (startFrequencyChanged || stopFrequencyChanged || numberOfPointsChanged || (frequencySpecificationChanged && CurrentValue == StartStop))
        {
            ConfigureFrequencyList(driverOperations, selectorString);
        }

        base.CheckForConfigure(attributes, changedAttributes, deviceCapabilities, driverOperations);
    }

    /// <summary>
    /// Does not call base.Query, so outside the online advanced debug state the value is never read
    /// back from the driver and keeps whatever was last set.
    /// </summary>
    public override void Query(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        RFSigAn.IDriverOperations operations = (RFSigAn.IDriverOperations)driverOperations;
        if (SigAn.MonitorModeUtility.GetInstrumentDebugState(operations.MonitorMode, operations.DebugStatus) == InstrumentDebugState.OnlineAdvanced)
        {
            // Force to List
            CurrentValue = List;
        }
    }

    /// <summary>
    /// Matches by Tag rather than by reference, so any changed attribute carrying the same tag
    /// counts. An empty change set yields false.
    /// </summary>
    private bool HasAttributeChanged(
        IEnumerable<SigAn.IDriverAttribute> changedAttributes,
        SigAn.IDriverAttribute driverAttribute)
    {
        return changedAttributes
            .Select(attribute => attribute.Tag)
            .Contains(driverAttribute.Tag);
    }

    /// <summary>
    /// Reads the current values of the three inputs and hands them to the static mode operations
    /// for the given selector. The long point count is narrowed to int for that call.
    /// </summary>
    private void ConfigureFrequencyList(
        IDriverOperations driverOperations,
        string selectorString)
    {
        double startFrequency = ((IDoubleAttribute)_startFrequencyAttribute).CurrentValue;
        double stopFrequency = ((IDoubleAttribute)_stopFrequencyAttribute).CurrentValue;
        long numberOfPoints = ((IIntegerAttribute)_numberOfPointsAttribute).CurrentValue;
        StaticModeOperations.ConfigureFrequencyListStartStopPoints(driverOperations, selectorString, startFrequency, stopFrequency, (int)numberOfPoints);
    }
}
