/*
 * Builds the repeated S-parameter collection. A count attribute sets how many S-parameter
 * instances exist, and the factory calls CreateSParameterInstance once per index. Each call builds
 * that instance's receiver port, source port, selected S-parameter and format attributes. Every
 * per-instance attribute is addressed by signal instance 0 plus its own S-parameter index, so
 * instance 2 works on S-parameter slot 2 while sharing the signal.
 * Measurement.CreateAttributeCollections calls this and keeps the collection by its index tag for
 * trace creation.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.SParams.Internal
{
    internal static class MeasurementRepeatedAttributesCollections
    {
        /// <summary>
        /// Grouping name for the count, index and per-instance attributes.
        /// </summary>
        private const string SParamsMeasurementFolder = "S-Parameter";

        private const string VnaSignalInstanceTag = Constants.SignalSpecifier;
        private const string SParamInstanceTag = Constants.SParamsMeasurementSParamSpecifier;
        private const int DefaultInstanceID = 0;
        /// <summary>
        /// Placeholder port value given to each port attribute's dummy-default state checker.
        /// </summary>
        private const string NoPortSelected = "NoPortSelected";

        private const int IndexAttributeId = 0;
        private const int NumberOfSParametersAttributeId = 13635586;
        /// <summary>
        /// These match the port IDs that MeasurementAttributes passes to the enabled attribute.
        /// </summary>
        private const int ReceiverPortAttributeId = 13635587;
        private const int SourcePortAttributeId = 13635588;
        private const int FormatAttributeId = 13635589;

        public static IEnumerable<IRepeatedAttributesCollection> CreateRepeatedAttributesCollections(AttributeCreationInfo attributeCreationInfo)
        {
            var collectionsList = new List<IRepeatedAttributesCollection>();

            // Count of S-parameter instances: an integer with no units, a default of 1 and a range
            // of 1 to int.MaxValue. It is addressed by signal 0 only, not per S-parameter.
            IRFmxAttribute numberOfSParametersAttribute = RFmx.RFSigAn.AttributeFactory.CreateIntegerCoercibleAttribute(
                AttributeAccess.Settings,
                UpdateBehavior.ReconfigurationRequired,
                NumberOfSParametersAttributeId,
                new Dictionary<string, int>
                {
                    {VnaSignalInstanceTag, DefaultInstanceID}
                },
                true,
                false,
                "Number of S-Parameters",
                AttributeTag.SParams_NumberOfSParameters.ToString(),
                SParamsMeasurementFolder,
                new DefaultStateChecker(),
                1,
                new DefaultMetricUnitsChecker(Units.None),
                new Range(1, int.MaxValue),
                true);

            // Pairs the count attribute with an Index enum that is read-only in monitor mode, can
            // update at any time and lists only "0". CreateSParameterInstance is the per-index
            // builder, and attributeCreationInfo is passed to the collection factory alongside it.
            collectionsList.Add(
                RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                    numberOfSParametersAttribute,
                    RFmx.RFSigAn.AttributeFactory.CreateEnumAttribute(
                        AttributeAccessBehavior.MonitorModeReadOnly,
                        UpdateBehavior.CanUpdateAnytime,
                        IndexAttributeId,
                        new Dictionary<string, int>
                            {
                               { VnaSignalInstanceTag, DefaultInstanceID }
                            },
                        false,
                        false,
                        "Index",
                        AttributeTag.SParams_Index.ToString(),
                        SParamsMeasurementFolder,
                        new DefaultStateChecker(),
                        new Dictionary<long, string> { { 0L, "0" } },
                        0L,
                        true,
                        false),
                     CreateSParameterInstance,
                     attributeCreationInfo));

            return collectionsList;
        }

        /// <summary>
        /// Called with the parent collection and an instance index. It builds that instance's
        /// attributes and wraps them in a group that has no sub-collections.
        /// </summary>
        public static IRepeatedAttributeGroup CreateSParameterInstance(IRepeatedAttributesCollection parent, int index)
        {
            // Takes the creation info, including its pin map service, from the parent collection
            // rather than from an argument.
            List<IDriverAttribute> attributes = CreateSParameterAttributes(index, parent.AttributeCreationInfo);
            var subCollections = new List<IRepeatedAttributesCollection>(0);

            // Tags of the attributes treated as numbered per instance. Format is built for every
            // instance but is not in this list.
            var numberedAttributeNames = new List<string>
            {
               AttributeTag.SParams_SelectedSParam.ToString(),
               AttributeTag.SParams_SourcePort.ToString(),
               AttributeTag.SParams_ReceiverPort.ToString()
            };

            // The group combines the four attributes, the empty sub-collection list and the
            // numbered-name list.
            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(attributes, subCollections, numberedAttributeNames);
        }

        /// <summary>
        /// Returns receiver port, source port, selected S-parameter and format, in that order, all
        /// keyed by signal 0 and the given index. For example, index 1 gives selectors {signal: 0,
        /// S-parameter: 1}.
        /// </summary>
        private static List<IDriverAttribute> CreateSParameterAttributes(int index, AttributeCreationInfo attributeCreationInfo)
        {
            // A single checker keyed on the receiver port tag with the flag false, shared by both
            // port attributes. The selected S-parameter attribute gets its own checker with the
            // same tag and the flag true.
            var visibilityStateChecker = new TwoDefaultAvailablePortsBasedVisibilityStateChecker(AttributeTag.SParams_ReceiverPort.ToString(), false);
            // Each port attribute combines three checkers: a non-default-value check on its own
            // tag, the shared visibility checker, and a dummy-default check using NoPortSelected.
            // The selected S-parameter attribute receives both port IDs.
            return new List<IDriverAttribute>
            {
                RFmx.RFSigAn.AttributeFactory.CreateSelectedPortAttribute(
                    ReceiverPortAttributeId,
                    new Dictionary<string, int>
                    {
                        {VnaSignalInstanceTag, DefaultInstanceID},
                        {SParamInstanceTag, index}
                    },
                    AttributeTag.SParams_ReceiverPort.ToString(),
                    "Receiver Port",
                    "Receiver Pin",
                    new CompositeStateChecker(
                        SelectedPortAttribute.CreateNonDefaultPortValueStateChecker(AttributeTag.SParams_ReceiverPort.ToString())
                        , visibilityStateChecker
                        , new ConfigureSelectedPortIfDummyDefaultStateChecker(NoPortSelected)
                    ),
                    attributeCreationInfo.PinMapService,
                    false),

                RFmx.RFSigAn.AttributeFactory.CreateSelectedPortAttribute(
                    SourcePortAttributeId,
                    new Dictionary<string, int>
                    {
                        {VnaSignalInstanceTag, DefaultInstanceID},
                        {SParamInstanceTag, index}
                    },
                    AttributeTag.SParams_SourcePort.ToString(),
                    "Source Port",
                    "Source Pin",
                    new CompositeStateChecker(
                        SelectedPortAttribute.CreateNonDefaultPortValueStateChecker(AttributeTag.SParams_SourcePort.ToString())
                        , visibilityStateChecker
                        , new ConfigureSelectedPortIfDummyDefaultStateChecker(NoPortSelected)
                    ),
                    attributeCreationInfo.PinMapService,
                    false),

                new SelectedSParameterAttribute(
                    index,
                    SParamsMeasurementFolder,
                    new TwoDefaultAvailablePortsBasedVisibilityStateChecker(AttributeTag.SParams_ReceiverPort.ToString(), true),
                    ReceiverPortAttributeId,
                    SourcePortAttributeId),

                RFmx.RFSigAn.AttributeFactory.CreateEnumAttribute(
                    AttributeAccess.Settings,
                    UpdateBehavior.ReconfigurationRequired,
                    FormatAttributeId,
                    new Dictionary<string, int>
                    {
                        {VnaSignalInstanceTag, DefaultInstanceID},
                        {SParamInstanceTag, index}
                    },
                    true,
                    false,
                    "Format",
                    AttributeTag.SParams_Format.ToString(),
                    SParamsMeasurementFolder,
                    new DefaultStateChecker(),
                    new Dictionary<long, string>
                    {
                        { 0L, Format.Magnitude.ToString() },
                        { 1L, Format.Phase.ToString() },
                        { 2L, Format.Complex.ToString() },
                    },
                    0L,
                    true,
                    false)
            };
        }
    }
}
