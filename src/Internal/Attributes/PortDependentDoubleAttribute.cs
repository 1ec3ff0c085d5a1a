/*
 * Double-valued counterpart of the port-dependent boolean enum attribute: Query, QueryUnvalidated
 * and QueryAuthorship run the base implementation only when the held selected port reports a valid
 * name. Units, range and formatting checkers are passed straight to the base DoubleAttribute.
 */
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using SigAn = NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

internal sealed class PortDependentDoubleAttribute : RFSigAn.DoubleAttribute
{
    /// <summary>
    /// Selected-port attribute supplied by the caller and only read here.
    /// </summary>
    private readonly SelectedPortAttribute _selectedPortAttribute;

    /// <summary>
    /// Takes the same arguments as the base DoubleAttribute plus the selected port, which comes
    /// first. availableInMonitorMode defaults to true.
    /// </summary>
    public PortDependentDoubleAttribute(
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
        double value,
        IUnitsChecker unitsChecker,
        IRangeChecker<double> rangeChecker,
        IDoubleFormatter doubleFormatter,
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
            unitsChecker,
            rangeChecker,
            doubleFormatter,
            availableInMonitorMode)
    {
        _selectedPortAttribute = selectedPortAttribute;
    }

    /// <summary>
    /// With no valid port name the read is skipped and the last value stays, for example a value
    /// set before the port became invalid.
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
    /// Gated by the same check, so authorship and value reads follow the same port condition.
    /// </summary>
    public override void QueryAuthorship(SigAn.IDriverOperations driverOperations)
    {
        if (_selectedPortAttribute.IsValidSelectedPortName())
        {
            base.QueryAuthorship(driverOperations);
        }
    }
}
