/*
 * Boolean enum attribute whose driver reads depend on a separately held selected port: each query
 * path is skipped while that port name is not valid. Configure is inherited unchanged, so writes
 * are not gated the same way.
 */
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using SigAn = NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

internal sealed class PortDependentBooleanEnumAttribute : RFSigAn.BooleanEnumAttribute
{
    /// <summary>
    /// Consulted on each query, where the validity of its name decides whether the base read runs.
    /// </summary>
    private readonly SelectedPortAttribute _selectedPortAttribute;

    public PortDependentBooleanEnumAttribute(
        SelectedPortAttribute selectedPortAttribute,
        AttributeAccess controllerModeAccess,
        UpdateBehavior updateBehavior,
        int identifier,
        ISelectorStringBuilder selectorStringBuilder,
        bool configureToRFmx,
        bool resultOnlyUsage,
        string label,
        string tag,
        string grouping,
        IStateChecker stateChecker,
        bool value,
        bool availableInMonitorMode = true)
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
            availableInMonitorMode)
    {
        _selectedPortAttribute = selectedPortAttribute;
    }

    /// <summary>
    /// When the port name is invalid, CurrentValue keeps its previous value instead of being
    /// refreshed from the driver.
    /// </summary>
    public override void Query(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        if (_selectedPortAttribute.IsValidSelectedPortName())
        {
            base.Query(driverOperations, channelParameter);
        }
    }

    public override void QueryUnvalidated(IDriverOperations driverOperations)
    {
        if (_selectedPortAttribute.IsValidSelectedPortName())
        {
            base.QueryUnvalidated(driverOperations);
        }
    }

    /// <summary>
    /// Authorship is likewise only queried for a valid port, so the previous authorship information
    /// remains otherwise.
    /// </summary>
    public override void QueryAuthorship(SigAn.IDriverOperations driverOperations)
    {
        if (_selectedPortAttribute.IsValidSelectedPortName())
        {
            base.QueryAuthorship(driverOperations);
        }
    }
}
