/*
 * Builds every mode-level setting of the Vna mode as a list of driver attributes and answers the
 * host's lookups over them by tag. The small private factories give each setting the same access,
 * update behaviour, signal selector and folder, so most entries differ only in identifier, label,
 * tag, default and units. Port-dependent settings take a SelectedPortAttribute and a
 * PortSelectorStringBuilder over it, so their selector follows whichever port is picked. The value
 * of Sweep_PortSpecification decides visibility: coupled shows the all-ports common settings,
 * uncoupled shows the port picker and the per-port ones. The lookup methods read the dictionary
 * that the host keys by tag string, so they need the tags these factories set through
 * AttributeTag.ToString().
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RF.Internal.Attributes;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;
using NationalInstruments.InstrumentFramework.RFSigAn;
using RfsaAF = NationalInstruments.InstrumentFramework.RFmx.RFSigAn.AttributeFactory;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    /// <summary>
    /// Builds the mode-level settings, one per mode-level AttributeTag member, and answers the
    /// host's questions about them. Order matters: the host configures in this order, so each
    /// port name comes before the settings that follow it, and the port specification comes after
    /// the port powers it copies.
    /// </summary>
    internal static class ModeAttributes
    {
        /// <summary>
        /// Every attribute built here is filed under this folder, including those from the private
        /// factories below.
        /// </summary>
        private const string ModeFolder = "VNA Personality";

        /// <summary>
        /// Builds a new set of attribute instances on every call, so two calls share nothing. The
        /// locals exist because later entries take them as inputs. The port name attributes,
        /// correction, the calibration port specification and the calset paths are each passed to
        /// the attributes that act on them, so those must be the same instances that end up in the
        /// list.
        /// </summary>
        public static IEnumerable<IDriverAttribute> CreateModeAttributes(AttributeCreationInfo attributeCreationInfo)
        {
            // The list starts empty. Start, stop and points are passed with it to the frequency
            // specification attribute further down, which holds all four.
            var frequencyList = new DoubleArrayAttribute(AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, 13631490, CreateSignalSelectorStringBuilder(),
                "Frequency List", AttributeTag.FrequencyList.ToString(), ModeFolder, new DefaultStateChecker(), new double[0]);
            // The defaults are 1e9 Hz to 2e9 Hz with 11 points; all three take the shared double
            // and integer factories.
            var startFrequency = CreateDoubleAttribute(13631569, "Start Frequency", AttributeTag.StartFrequency, 1e9, Units.Hertz);
            var stopFrequency = CreateDoubleAttribute(13631570, "Stop Frequency", AttributeTag.StopFrequency, 2e9, Units.Hertz);
            var numberOfPoints = CreateIntegerAttribute(13631571, "Number of Points", AttributeTag.NumberOfPoints, 11);
            var correctionEnabled = CreateBooleanAttribute(13631499, "Correction Enabled", AttributeTag.Correction_Enabled);

            // Both checkers read Sweep_PortSpecification by its tag string. This one shows an
            // attribute only while that value is Coupled, and the next only while it is Uncoupled,
            // so exactly one of the two power groups is visible at a time.
            var coupledPortPowers = new EnumValueBasedVisibilityStateChecker<long>(AttributeTag.Sweep_PortSpecification.ToString(), new[] { SweepPortSpecificationAttribute.Coupled });
            var uncoupledPortPowers = new EnumValueBasedVisibilityStateChecker<long>(AttributeTag.Sweep_PortSpecification.ToString(), new[] { SweepPortSpecificationAttribute.Uncoupled });
            // Wraps the signal selector with Constants.AllPortsSpecifier, so the common power
            // level and attenuation address all ports in a single setting.
            var allPortsSelectorStringBuilder = new PortNameSelectorStringBuilder(CreateSignalSelectorStringBuilder(), Constants.AllPortsSpecifier);
            // The port picker for power and attenuation takes the uncoupled checker, so it is
            // hidden together with the per-port settings it drives.
            var powerPortName = CreateSelectedPortAttribute(attributeCreationInfo, "Port", AttributeTag.Sweep_PowerLevelAndTestReceiverAttnPortName, uncoupledPortPowers);
            var portExtensionPortName = CreateSelectedPortAttribute(attributeCreationInfo, "Port Extension Port", AttributeTag.PortExtension_PortName, new DefaultStateChecker());

            // One instance is listed here and also passed to CommonResourceNameAttribute, so the
            // resource name is built from this same specification.
            var calibrationPortSpecification = new CalibrationPortSpecificationAttribute();
            // Takes the correctionEnabled instance that is also in the returned list, so
            // calibrating acts on the very setting the host configures.
            var calibrate = new CalibrateAttribute(AttributeTag.Calibrate.ToString(), new DefaultStateChecker(), correctionEnabled);
            // Each calset path attribute is passed to its load or save attribute and is also
            // listed on its own, so the user edits the same path that the action reads.
            var loadCalsetFilePath = AttributeFactory.CreateCalsetFilePathAttribute(AttributeTag.LoadCalset_FilePath.ToString(), "Load Calset File Path");
            var loadCalset = new LoadCalsetAttribute(AttributeTag.LoadCalset.ToString(), new DefaultStateChecker(), loadCalsetFilePath, correctionEnabled);
            var saveCalsetFilePath = AttributeFactory.CreateCalsetFilePathAttribute(AttributeTag.SaveCalset_FilePath.ToString(), "Save Calset File Path");
            var saveCalset = new SaveCalsetAttribute(AttributeTag.SaveCalset.ToString(), new DefaultStateChecker(), saveCalsetFilePath);

            // Common Power Level and the per-port Power Level share identifier 13631491, and the
            // two attenuations share 13631498. Only their selector builders differ: the common
            // ones use the all-ports specifier and the per-port ones use the picked port. The
            // action buttons set their paired attribute's CurrentValue to true and leave the work
            // to that attribute.
            return new List<IDriverAttribute>
            {
                frequencyList,
                startFrequency,
                stopFrequency,
                numberOfPoints,
                AttributeFactory.CreateFrequencySpecificationAttribute(startFrequency, stopFrequency, numberOfPoints, frequencyList),
                CreateDoubleAttribute(13631492, "IF Bandwidth", AttributeTag.If_Bandwidth, 1e3, Units.Hertz),
                CreateDoubleAttribute(13631493, "Sweep Delay", AttributeTag.SweepDelay, 0, Units.None),
                CreateDoubleAttribute(13631494, "Dwell Time", AttributeTag.DwellTime, 0, Units.None),
                CreateBooleanAttribute(13631495, "Averaging Enabled", AttributeTag.Averaging_Enabled),
                CreateIntegerAttribute(13631496, "Averaging Count", AttributeTag.Averaging_Count, 10),
                correctionEnabled,
                CreateBooleanAttribute(13631502, "Port Subset Enabled", AttributeTag.PortSubset_Enabled),
                CreateStringAttribute(13631503, "Port Subset Ports", AttributeTag.PortSubset_Ports),
                RfsaAF.CreateEnumAttribute(AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, 13639692, CreateSignalSelectorString(), true, false,
                    "Source Power Mode", AttributeTag.SourcePowerMode.ToString(), ModeFolder, new DefaultStateChecker(),
                    new Dictionary<long, string> { { 0L, "Auto" }, { 1L, "Off" } }, 0L, true, false),

                powerPortName,
                CreateDoubleAttribute(13631491, "Common Power Level", AttributeTag.Sweep_CommonPowerLevel, -10, Units.dBm, coupledPortPowers, allPortsSelectorStringBuilder),
                CreateDoubleAttribute(13631498, "Common Test Receiver Attenuation", AttributeTag.Sweep_CommonTestReceiverAttn, 0, Units.Decibels, coupledPortPowers, allPortsSelectorStringBuilder),
                CreatePortDependentDoubleAttribute(powerPortName, 13631491, "Power Level", AttributeTag.Sweep_PowerLevel, -10, Units.dBm, uncoupledPortPowers),
                CreatePortDependentDoubleAttribute(powerPortName, 13631498, "Test Receiver Attenuation", AttributeTag.Sweep_TestReceiverAttn, 0, Units.Decibels, uncoupledPortPowers),
                new SweepPortSpecificationAttribute(),

                portExtensionPortName,
                AttributeFactory.CreatePortDependentBooleanEnumAttribute(portExtensionPortName, AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, 13631526,
                    new PortSelectorStringBuilder(CreateSignalSelectorStringBuilder(), portExtensionPortName), true, false, "Port Extension Enabled",
                    AttributeTag.PortExtension_Enabled.ToString(), ModeFolder, new DefaultStateChecker(), false),
                CreatePortDependentDoubleAttribute(portExtensionPortName, 13631527, "Port Extension Delay", AttributeTag.PortExtension_Delay, 0, Units.None, new DefaultStateChecker()),
                AttributeFactory.CreatePortDependentBooleanEnumAttribute(portExtensionPortName, AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, 13631528,
                    new PortSelectorStringBuilder(CreateSignalSelectorStringBuilder(), portExtensionPortName), true, false, "DC Loss Enabled",
                    AttributeTag.PortExtension_DCLossEnabled.ToString(), ModeFolder, new DefaultStateChecker(), false),
                CreatePortDependentDoubleAttribute(portExtensionPortName, 13631529, "DC Loss", AttributeTag.PortExtension_DCLoss, 0, Units.Decibels, new DefaultStateChecker()),

                RfsaAF.CreateEnumAttribute(AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, 13631509, CreateSignalSelectorString(), true, false,
                    "Calibration Method", AttributeTag.Calibration_Method.ToString(), ModeFolder, new DefaultStateChecker(),
                    new Dictionary<long, string> { { 0L, "SOL" }, { 1L, "SOLT" }, { 2L, "TRL" } }, 0L, true, false),
                CreateStringAttribute(13631504, "Calibration Ports", AttributeTag.Calibration_Ports),
                CreateStringAttribute(13631518, "Calibration Orientation", AttributeTag.Calibration_Orientation),
                new AllPortsDependentStringAttribute(AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, 13631505, CreateSignalSelectorStringBuilder(), true, false,
                    "Connector Type", AttributeTag.Calibration_CommonConnectorType.ToString(), ModeFolder, new DefaultStateChecker(), string.Empty),
                calibrationPortSpecification,
                new CommonResourceNameAttribute(calibrationPortSpecification),
                calibrate,
                RfsaAF.CreateActionAttribute(AttributeAccess.Instrument, ActionBehavior.UseAsAction, Strings.Calibrate, AttributeTag.Calibrate_ActionButton.ToString(),
                    string.Empty, new DefaultStateChecker(), () => calibrate.CurrentValue = true),
                loadCalsetFilePath,
                loadCalset,
                AttributeFactory.CreateLoadCalsetActionAttribute(AttributeTag.LoadCalset_ActionButton.ToString(), () => loadCalset.CurrentValue = true),
                saveCalsetFilePath,
                saveCalset,
                AttributeFactory.CreateSaveCalsetActionAttribute(AttributeTag.SaveCalset_ActionButton.ToString(), () => saveCalset.CurrentValue = true),

                CreateSelectedPortAttribute(attributeCreationInfo, "Selected Port", AttributeTag.SelectedPort, new DefaultStateChecker()),
                CreateStringAttribute(0, "De-embedding File Path", AttributeTag.DeembeddingFilePath),
            };
        }

        /// <summary>
        /// The values the driver itself overrides: the frequency list it computes from start, stop
        /// and points, and correction, which calibrating or loading a calset switches on.
        /// </summary>
        public static IEnumerable<IDriverAttribute> GetAttributesThatOverrideDriverDefault(IDictionary<string, IDriverAttribute> modeAttributesByTag)
        {
            // Looked up by tag through GetAttributes, so a dictionary without either tag throws at
            // this call.
            return GetAttributes(modeAttributesByTag, AttributeTag.FrequencyList, AttributeTag.Correction_Enabled);
        }

        /// <summary>
        /// The frequency specification reads back List in the OnlineAdvanced debug state, so it and
        /// the list are queried again in the errored state.
        /// </summary>
        public static IEnumerable<IDriverAttribute> GetAttributesThatNeedTobeQueriedInErroredState(IDictionary<string, IDriverAttribute> modeAttributesByTag, IEnumerable<IDriverAttribute> attributes)
        {
            // Returns the specification and the list in that order, taken from the mode dictionary
            // by tag.
            return GetAttributes(modeAttributesByTag, AttributeTag.FrequencySpecification, AttributeTag.FrequencyList);
        }

        /// <summary>
        /// The mode settings that shape the captured data.
        /// </summary>
        public static IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            // The tags become strings in the same way the attributes were tagged, so they match
            // the keys of the mode dictionary. Select is lazy, so the conversion runs each time
            // the result is enumerated.
            return new[] { AttributeTag.FrequencyList, AttributeTag.If_Bandwidth, AttributeTag.Averaging_Enabled, AttributeTag.Averaging_Count, AttributeTag.SourcePowerMode }
                .Select(x => x.ToString());
        }

        private static IEnumerable<IDriverAttribute> GetAttributes(IDictionary<string, IDriverAttribute> modeAttributesByTag, params AttributeTag[] tags)
        {
            // ToList runs the lookups at once, so a missing tag throws KeyNotFoundException here
            // and not later at enumeration. Duplicate tags give duplicate entries.
            return tags.Select(x => modeAttributesByTag[x.ToString()]).ToList();
        }

        /// <summary>
        /// Returns a new dictionary on every call, with the signal specifier at index 0, so no two
        /// attributes share one selector map.
        /// </summary>
        private static Dictionary<string, int> CreateSignalSelectorString()
        {
            return new Dictionary<string, int> { { Constants.SignalSpecifier, 0 } };
        }

        private static DefaultSelectorStringBuilder CreateSignalSelectorStringBuilder()
        {
            return new DefaultSelectorStringBuilder(CreateSignalSelectorString());
        }

        /// <summary>
        /// A null state checker or selector builder falls back to the default checker and the
        /// signal selector. The default is wrapped in a metric units checker for the given units;
        /// Units.None is used for the delays.
        /// </summary>
        private static DoubleAttribute CreateDoubleAttribute(int identifier, string label, AttributeTag tag, double value, Units units,
            IStateChecker stateChecker = null, ISelectorStringBuilder selectorStringBuilder = null)
        {
            return new DoubleAttribute(AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, identifier, selectorStringBuilder ?? CreateSignalSelectorStringBuilder(),
                true, false, label, tag.ToString(), ModeFolder, stateChecker ?? new DefaultStateChecker(), value, new DefaultMetricUnitsChecker(units), null, null, true);
        }

        /// <summary>
        /// Coercible integers are kept to the range 1 to int.MaxValue and counted in Units.Count.
        /// For example, Number of Points defaults to 11 and Averaging Count to 10, and both lie in
        /// range.
        /// </summary>
        private static IRFmxAttribute CreateIntegerAttribute(int identifier, string label, AttributeTag tag, long value)
        {
            return RfsaAF.CreateIntegerCoercibleAttribute(AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, identifier, CreateSignalSelectorString(), true, false,
                label, tag.ToString(), ModeFolder, new DefaultStateChecker(), value, new DefaultMetricUnitsChecker(Units.Count), new Range(1, int.MaxValue), true);
        }

        /// <summary>
        /// Every boolean made here defaults to false.
        /// </summary>
        private static BooleanAttribute CreateBooleanAttribute(int identifier, string label, AttributeTag tag)
        {
            return new BooleanAttribute(AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, identifier, CreateSignalSelectorStringBuilder(), true, false,
                label, tag.ToString(), ModeFolder, new DefaultStateChecker(), false, true);
        }

        /// <summary>
        /// Every string made here defaults to empty.
        /// </summary>
        private static StringAttribute CreateStringAttribute(int identifier, string label, AttributeTag tag)
        {
            return new StringAttribute(AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, identifier, CreateSignalSelectorStringBuilder(), true, false,
                label, tag.ToString(), ModeFolder, new DefaultStateChecker(), string.Empty, true);
        }

        /// <summary>
        /// The factory's result is cast to SelectedPortAttribute, so a different return type would
        /// throw InvalidCastException. The choices come from the pin map service in
        /// attributeCreationInfo.
        /// </summary>
        private static SelectedPortAttribute CreateSelectedPortAttribute(AttributeCreationInfo attributeCreationInfo, string label, AttributeTag tag, IStateChecker stateChecker)
        {
            return (SelectedPortAttribute)RfsaAF.CreateSelectedPortAttribute(0, CreateSignalSelectorString(), tag.ToString(), label, "Pin", stateChecker,
                attributeCreationInfo.PinMapService, false);
        }

        /// <summary>
        /// A setting of the port picked in the port name attribute.
        /// </summary>
        private static IRFmxAttribute CreatePortDependentDoubleAttribute(SelectedPortAttribute portNameAttribute, int identifier, string label, AttributeTag tag,
            double value, Units units, IStateChecker stateChecker)
        {
            // The PortSelectorStringBuilder wraps the signal selector with portNameAttribute, so
            // each query or configure addresses the port currently selected there. The same
            // attribute is also given to the factory as the attribute this setting depends on.
            return AttributeFactory.CreatePortDependentDoubleAttribute(portNameAttribute, AttributeAccess.Settings, UpdateBehavior.ReconfigurationRequired, identifier,
                new PortSelectorStringBuilder(CreateSignalSelectorStringBuilder(), portNameAttribute), true, false, label, tag.ToString(), ModeFolder, stateChecker,
                value, new DefaultMetricUnitsChecker(units), null, null);
        }
    }
}
