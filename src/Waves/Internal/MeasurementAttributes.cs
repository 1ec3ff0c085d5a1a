/*
 * Builds the measurement-level attributes of the Waves measurement: the enabled switch, the
 * magnitude units and the phase trace type, each addressed to signal 0.
 * Measurement.CreateAttributes calls CreateMeasurementAttributes and then finds the enabled
 * attribute by its Waves_MeasurementEnabled tag, so that tag must not change. The units and phase
 * trace tags are the ones Measurement reports for data capture configuration.
 */
using System.Collections.Generic;
using AF = NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.AttributeFactory;
using RfsaAF = NationalInstruments.InstrumentFramework.RFmx.RFSigAn.AttributeFactory;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Waves.Internal
{
    /// <summary>
    /// Holds no state, and each call builds new attribute objects, so two Measurement instances do
    /// not share attributes.
    /// </summary>
    internal static class MeasurementAttributes
    {
        /// <summary>
        /// Folder that groups the three measurement-level attributes. The per-wave attributes use
        /// the separate "Wave" folder in MeasurementRepeatedAttributesCollections.
        /// </summary>
        private const string MeasurementFolder = "Waves";

        /// <summary>
        /// The list order is enabled, magnitude units, then phase trace type. The enabled attribute
        /// takes two further identifiers, 13639685 and 13639684. These equal the source-port and
        /// receiver-port identifiers used for every wave. It also takes a second selector that adds
        /// the wave specifier at 0. Both enums default to 0, which maps to dBm and Wrapped.
        /// </summary>
        public static IEnumerable<IDriverAttribute> CreateMeasurementAttributes()
        {
            var attributes = new List<IDriverAttribute>();

            // Measurement Enabled
            attributes.Add(AF.CreateMeasurementEnabledAttribute(
                AttributeAccess.MeasurementReadWrite,
                UpdateBehavior.ReconfigurableWhileMeasurementEnabled,
                Measurement.MeasurementEnabledAttributeIdentifier,
                13639685,
                13639684,
                new Dictionary<string, int>
                {
                    { Constants.SignalSpecifier, 0 }
                },
                 new Dictionary<string, int>
                {
                    { Constants.SignalSpecifier, 0 },
                    { Constants.WavesMeasurementWaveSpecifier, 0 }
                },
                true,
                false,
                Measurement.MeasurementName,
                AttributeTag.Waves_MeasurementEnabled.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                false));

            // Magnitude Units
            attributes.Add(RfsaAF.CreateEnumAttribute(
               AttributeAccess.MeasurementReadWrite,
               UpdateBehavior.ReconfigurableWhileMeasurementEnabled,
               13639687,
               new Dictionary<string, int>
               {
                   { Constants.SignalSpecifier, 0 }
               },
               isDataCaptureConfigurationSignal: true,
               isDataCaptureConfigurationRecommended: false,
               displayName: "Magnitude Units",
               tag: AttributeTag.Waves_MagnitudeUnits.ToString(),
               folderName: MeasurementFolder,
               stateChecker: new DefaultStateChecker(),
               mapping: new Dictionary<long, string>
               {
                   { 0L, "dBm" },
                   { 1L, "dBmV" },
                   { 2L, "dBuV" },
                   { 3L, "dBmA" },
                   { 4L, "W" },
                   { 5L, "V" },
                   { 6L, "A" }
               },
               defaultValue: 0L,
               isVisible: true,
               isReadOnly: false));

            // Phase Trace Type
            attributes.Add(RfsaAF.CreateEnumAttribute(
               AttributeAccess.MeasurementReadWrite,
               UpdateBehavior.ReconfigurableWhileMeasurementEnabled,
               13639688,
               new Dictionary<string, int>
               {
                   { Constants.SignalSpecifier, 0 }
               },
               isDataCaptureConfigurationSignal: true,
               isDataCaptureConfigurationRecommended: false,
               displayName: "Phase Trace Type",
               tag: AttributeTag.Waves_PhaseTraceType.ToString(),
               folderName: MeasurementFolder,
               stateChecker: new DefaultStateChecker(),
               mapping: new Dictionary<long, string>
               {
                   { 0L, "Wrapped" },
                   { 1L, "Unwrapped" }
               },
               defaultValue: 0L,
               isVisible: true,
               isReadOnly: false));

            // Measurement keeps a reference to the enabled entry it finds in this list, so the
            // same list must be the one returned to the framework.
            return attributes;
        }
    }
}
