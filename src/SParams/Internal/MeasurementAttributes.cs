/*
 * Builds the three non-repeated S-parameter settings: the measurement-enabled switch, magnitude
 * units and phase trace type. Each one uses settings access, requires reconfiguration when changed
 * and addresses signal instance 0. The enabled attribute also carries the source and receiver port
 * IDs, plus a second selector that adds S-parameter instance 0. Measurement.CreateAttributes calls
 * this and then finds the enabled attribute by its tag.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.SParams.Internal
{
    internal static class MeasurementAttributes
    {
        /// <summary>
        /// Grouping name shared by all three attributes built here.
        /// </summary>
        private const string MeasurementFolder = "S-Parameters";

        private const string VnaSignalInstanceTag = Constants.SignalSpecifier;
        private const string SParamInstanceTag = Constants.SParamsMeasurementSParamSpecifier;
        private const int DefaultInstanceID = 0;

        /// <summary>
        /// These port IDs have the same values as the per-S-parameter port attributes in
        /// MeasurementRepeatedAttributesCollections, so the enabled attribute is given the IDs of
        /// those port settings.
        /// </summary>
        private const int ReceiverPortAttributeId = 13635587;
        private const int SourcePortAttributeId = 13635588;
        private const int MagnitudeUnitsAttributeId = 13635590;
        private const int PhaseTraceTypeAttributeId = 13635591;

        public static IEnumerable<IDriverAttribute> CreateMeasurementAttributes()
        {
            var attributeList = new List<IDriverAttribute>();

            // The ID comes from Measurement, and the tag matches the one Measurement searches for
            // after creation. The two selector maps are signal 0 alone and signal 0 with
            // S-parameter 0. The attribute starts enabled (value true).
            attributeList.Add(Vna.Internal.AttributeFactory.CreateMeasurementEnabledAttribute(
                AttributeAccess.Settings,
                UpdateBehavior.ReconfigurationRequired,
                Measurement.MeasurementEnabledAttributeIdentifier,
                SourcePortAttributeId,
                ReceiverPortAttributeId,
                new Dictionary<string, int>
                {
                    { VnaSignalInstanceTag, DefaultInstanceID }
                },
                new Dictionary<string, int>
                {
                    { VnaSignalInstanceTag, DefaultInstanceID },
                    { SParamInstanceTag, DefaultInstanceID }
                },
                configureToRFmx: true,
                resultOnlyUsage: false,
                label: Measurement.MeasurementName,
                tag: AttributeTag.SParams_MeasurementEnabled.ToString(),
                grouping: MeasurementFolder,
                stateChecker: new DefaultStateChecker(),
                value: true));

                // Magnitude units choice: 0 is dB, which is the default, and 1 is Linear.
                // Measurement lists this tag as a data capture configuration attribute.
                attributeList.Add(RFmx.RFSigAn.AttributeFactory.CreateEnumAttribute(
                    AttributeAccess.Settings,
                    UpdateBehavior.ReconfigurationRequired,
                    MagnitudeUnitsAttributeId,
                    new Dictionary<string, int>
                    {
                       { VnaSignalInstanceTag, DefaultInstanceID }
                    },
                    true,
                    false,
                    "Magnitude Units",
                    AttributeTag.SParams_MagnitudeUnits.ToString(),
                    MeasurementFolder,
                    new DefaultStateChecker(),
                    new Dictionary<long, string> { { 0L, "dB" }, { 1L, "Linear" } },
                    0L,
                    true,
                    false));

                // Phase trace type choice: 0 is Wrapped, which is the default, and 1 is Unwrapped.
                // This is the other data capture configuration tag listed by Measurement.
                attributeList.Add(RFmx.RFSigAn.AttributeFactory.CreateEnumAttribute(
                    AttributeAccess.Settings,
                    UpdateBehavior.ReconfigurationRequired,
                    PhaseTraceTypeAttributeId,
                    new Dictionary<string, int>
                    {
                        { VnaSignalInstanceTag, DefaultInstanceID }
                    },
                    true,
                    false,
                    "Phase Trace Type",
                    AttributeTag.SParams_PhaseTraceType.ToString(),
                    MeasurementFolder,
                    new DefaultStateChecker(),
                    new Dictionary<long, string> { { 0L, "Wrapped" }, { 1L, "Unwrapped" } },
                    0L,
                    true,
                    false));
            // Returned in creation order: enabled, magnitude units, phase trace type.
            return attributeList;
        }
    }
}
