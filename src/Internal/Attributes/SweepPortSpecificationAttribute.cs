/*
 * Chooses whether port powers are Coupled or Uncoupled across ports. When this attribute changes
 * while Coupled, CheckForConfigure reads the desired power level and test receiver attenuation of
 * the first available port and writes both values to all ports at once. ResetToDefault picks
 * Uncoupled after a file reload or reset, and Coupled on session open or any other reason.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using SigAn = NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

internal sealed class SweepPortSpecificationAttribute : RFSigAn.EnumAttribute<long>
{
    /// <summary>
    /// These are the enum keys used in _supportedEnumValuePairs and are compared against
    /// CurrentValue.
    /// </summary>
    public static readonly long Coupled = 0;
    public static readonly long Uncoupled = 1;

    /// <summary>
    /// Driver attribute identifiers for the per-port power level and test receiver attenuation,
    /// used only by the coupling sync.
    /// </summary>
    private static readonly int _powerLevelIdentifier = 13631491;
    private static readonly int _testReceiverAttnIdentifier = 13631498;

    private static readonly Dictionary<long, string> _supportedEnumValuePairs = new Dictionary<long, string>
    {
        { Coupled, "Coupled" },
        { Uncoupled, "Uncoupled" },
    };

    /// <summary>
    /// Selects signal instance 0 and segment instance 0, and is combined with a port name to
    /// address port-level settings.
    /// </summary>
    private static readonly Dictionary<string, int> _selectorStringDictionary = new Dictionary<string, int>
    {
        { Constants.SignalSpecifier, 0 },
        { Constants.SegmentSpecifier, 0 },
    };

    private static readonly DefaultSelectorStringBuilder _defaultStringBuilder = new DefaultSelectorStringBuilder(_selectorStringDictionary);
    /// <summary>
    /// Targets every port at once, so one write reaches all of them.
    /// </summary>
    private static readonly PortNameSelectorStringBuilder _allPortsStringBuilder = new PortNameSelectorStringBuilder(_defaultStringBuilder, Constants.AllPortsSpecifier);

    /// <summary>
    /// The attribute itself uses an empty selector string builder; the static builders are only
    /// used for the port sync.
    /// </summary>
    public SweepPortSpecificationAttribute()
        : base(
            AttributeAccess.Input,
            UpdateBehavior.InvalidateSessionOnUpdate,
            0, // Port powers are applicable to both VNASignal and VNAsegment, but sweeping and non-sweeping points will not be a part of same instance.
            new EmptySelectorStringBuilder(),
            false,
            false,
            "Port Powers",
            AttributeTag.Sweep_PortSpecification.ToString(),
            "VNA Personality",
            new DefaultStateChecker(),
            EnumAttribute<long>.ConvertEnumStringPairsToInformationPairs(_supportedEnumValuePairs),
            Coupled,
            false,
            false)
    {
        MarkClean();
    }

    public override void CheckForConfigure(IEnumerable<SigAn.IDriverAttribute> attributes, 
        IEnumerable<SigAn.IDriverAttribute> changedAttributes, 
        IDeviceCapabilities deviceCapabilities,
        IDriverOperations driverOperations)
    {
        // Runs only when a changed attribute has this attribute's Tag and the value is Coupled.
        // Switching to Uncoupled leaves the port settings as they are.
        if (changedAttributes.Any(attribute => attribute.Tag.Equals(Tag))
            && CurrentValue == Coupled)
        {
            RFSigAn.IDriverOperations operations = (RFSigAn.IDriverOperations)driverOperations;
            var ports = operations.GetAvailablePorts();
            // With no available ports there is nothing to copy from, so no write happens.
            if (!ports.Any())
            {
                return;
            }

            // The first port in the driver's list is the source. For example, with two ports
            // listed, the first one's power and attenuation are copied to every port.
            string availablePort = ports.First();
            var stringBuilder = new PortNameSelectorStringBuilder(_defaultStringBuilder, availablePort);
            // Uses the query-desired actions, and both reads go through GetDesiredDoubleAttribute
            // for that port.
            string selectorString = stringBuilder.GetSelectorString(operations, SelectorStringUtility.QueryDesiredActions);
            operations.GetDesiredDoubleAttribute(selectorString, _powerLevelIdentifier, out double portPowerLevel);
            operations.GetDesiredDoubleAttribute(selectorString, _testReceiverAttnIdentifier, out double testReceiverAttn);

            // Override the global setting and sync one eligible port power with all the other ports.
            string configureSelectorString = _allPortsStringBuilder.GetSelectorString(operations, SelectorStringUtility.ConfigureActions);
            // The power level is written before the attenuation, both under the all-ports
            // selector.
            operations.SetDoubleAttribute(configureSelectorString, _powerLevelIdentifier, portPowerLevel);
            operations.SetDoubleAttribute(configureSelectorString, _testReceiverAttnIdentifier, testReceiverAttn);
        }
    }

    /// <summary>
    /// ForceCurrentValue assigns the chosen value directly. For example, a reset yields Uncoupled,
    /// while opening a session yields Coupled.
    /// </summary>
    public void ResetToDefault(SigAn.AttributeResetReason attributeResetReason)
    {
        long valueToAssign;
        switch (attributeResetReason)
        {
            case SigAn.AttributeResetReason.FileReload:
                valueToAssign = Uncoupled;
                break;
            case SigAn.AttributeResetReason.Reset:
                valueToAssign = Uncoupled;
                break;
            case SigAn.AttributeResetReason.OpenSession:
                valueToAssign = Coupled;
                break;
            default:
                valueToAssign = Coupled;
                break;
        }
                
        ForceCurrentValue(valueToAssign);
    }
}
