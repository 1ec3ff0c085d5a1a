/*
 * Defines the repeated per-wave configuration of the Waves measurement.
 * CreateRepeatedAttributesCollections builds a single collection with Number of Waves as its count
 * attribute and an index attribute tagged Waves_Index. Measurement uses that tag to find the
 * collection before it creates traces. The collection calls CreateWavesInstance for each index.
 * That method gets five attributes from CreateWavesAttributes, each addressed to signal 0 and to
 * its own wave specifier.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using RfsaAF = NationalInstruments.InstrumentFramework.RFmx.RFSigAn.AttributeFactory;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Waves.Internal
{
    /// <summary>
    /// Holds no state. The pin map service reaches the port attributes only through the
    /// AttributeCreationInfo that is passed in.
    /// </summary>
    internal static class MeasurementRepeatedAttributesCollections
    {
        /// <summary>
        /// Folder for the count, the index and the per-wave attributes. It is distinct from the
        /// "Waves" folder used by the measurement-level attributes.
        /// </summary>
        private const string WavesMeasurementFolder = "Wave";

        /// <summary>
        /// Number of Waves defaults to 1 and is limited to the range 1 through int.MaxValue, with
        /// coercion allowed. The index attribute has identifier 0 and a single mapping entry "0".
        /// It is read-only in monitor mode and can be reconfigured only while the measurement is
        /// disabled.
        /// </summary>
        public static IEnumerable<IRepeatedAttributesCollection> CreateRepeatedAttributesCollections(AttributeCreationInfo attributeCreationInfo)
        {
            var collectionsList = new List<IRepeatedAttributesCollection>();
            
            // CreateWavesInstance is passed in as the factory delegate, so the collection decides
            // when each wave group is built and for which index.
            collectionsList.Add(RepeatedAttributesCollectionFactory.CreateRepeatedAttributesCollection(
                RfsaAF.CreateIntegerCoercibleAttribute(
                    AttributeAccess.MeasurementReadWrite,
                    UpdateBehavior.ReconfigurableWhileMeasurementEnabled,
                    13639682,
                    new Dictionary<string, int>
                    {
                        { Constants.SignalSpecifier, 0 }
                    },
                    isDataCaptureConfigurationSignal: true,
                    isDataCaptureConfigurationRecommended: false,
                    displayName: "Number of Waves",
                    tag: AttributeTag.Waves_NumberOfWaves.ToString(),
                    folderName: WavesMeasurementFolder,
                    stateChecker: new DefaultStateChecker(),
                    defaultValue: 1,
                    unitsChecker: new DefaultMetricUnitsChecker(Units.None),
                    range: new Range(1, int.MaxValue),
                    canBeCoerced: true),
                RfsaAF.CreateEnumAttribute(
                    AttributeAccessBehavior.MonitorModeReadOnly,
                    UpdateBehavior.ReconfigurableOnlyWhenMeasurementDisabled,
                    0,
                    new Dictionary<string, int>
                    {
                        { Constants.SignalSpecifier, 0 }
                    },
                    false,
                    false,
                    "Index",
                    AttributeTag.Waves_Index.ToString(),
                    WavesMeasurementFolder,
                    new DefaultStateChecker(),
                    new Dictionary<long, string> { { 0, "0" } },
                    0,
                    true,
                    false),
                CreateWavesInstance,
                attributeCreationInfo));

            // Only one collection is returned. Measurement picks it out by the Waves_Index tag
            // rather than by its position.
            return collectionsList;
        }

        /// <summary>
        /// Public so the collection can invoke it through the delegate. The parent supplies the
        /// AttributeCreationInfo shared by all waves, and index selects which wave the new group
        /// addresses.
        /// </summary>
        public static IRepeatedAttributeGroup CreateWavesInstance(IRepeatedAttributesCollection parent, int index)
        {
            // For index 2, every selector becomes {SignalSpecifier: 0,
            // WavesMeasurementWaveSpecifier: 2}, so each group addresses its own wave.
            IEnumerable<IDriverAttribute> attributes = CreateWavesAttributes(index, parent.AttributeCreationInfo);
            // A wave group has no nested collections, so this list stays empty.
            IEnumerable<IRepeatedAttributesCollection> subCollections = new List<IRepeatedAttributesCollection>();
            // Marks the selected wave, source port and receiver port tags as the group's numbered
            // attributes. Receiver and format are not included.
            IEnumerable<string> numberedAttributeNames = new List<string>
            {
                    AttributeTag.Waves_SelectedWave.ToString(),
                    AttributeTag.Waves_SourcePort.ToString(),
                    AttributeTag.Waves_ReceiverPort.ToString()
            };

            return RepeatedAttributeGroupFactory.CreateRepeatedAttributeGroup(attributes, subCollections, numberedAttributeNames);
        }

        /// <summary>
        /// Returns five attributes, in order: receiver, receiver port, source port, selected wave
        /// and format.
        /// </summary>
        private static IEnumerable<IDriverAttribute> CreateWavesAttributes(int index, AttributeCreationInfo attributeCreationInfo)
        {
            // These identifiers are used by their own attributes and are also handed, together
            // with the index, to SelectedWaveAttribute.
            const int wavesReceiver = 13639683;
            // Both port attributes combine three checkers: the non-default port value check on
            // their own tag, the shared visibility checker, and a configure-if-dummy checker given
            // "NoPortSelected".
            const int wavesReceiverPort = 13639684;
            const int wavesSourcePort = 13639685;
            const int wavesFormat = 13639686;

            // One visibility checker, built on the receiver port tag with false, is shared by the
            // receiver and both port attributes. The selected wave attribute gets its own
            // instance, built with true.
            IStateChecker visibilityStateChecker = new TwoDefaultAvailablePortsBasedVisibilityStateChecker(AttributeTag.Waves_ReceiverPort.ToString(), false);
            var attributes = new List<IDriverAttribute>();

            // Receiver signal enum
            attributes.Add(RfsaAF.CreateEnumAttribute(
                AttributeAccess.MeasurementReadWrite,
                UpdateBehavior.ReconfigurableWhileMeasurementEnabled,
                wavesReceiver,
                new Dictionary<string, int>
                {
                    { Constants.SignalSpecifier, 0 },
                    { Constants.WavesMeasurementWaveSpecifier, index }
                },
                true,
                false,
                "Receiver",
                AttributeTag.Waves_Receiver.ToString(),
                WavesMeasurementFolder,
                visibilityStateChecker,
                new Dictionary<long, string>
                    {  { 0L, "Test" },
                       { 1L, "Reference" } },
                0L,
                isVisible: true,
                isReadOnly: false));

            // Receiver Port Attribute
            attributes.Add(RfsaAF.CreateSelectedPortAttribute(    
                wavesReceiverPort,
                new Dictionary<string, int>
                {
                    { Constants.SignalSpecifier, 0 },
                    { Constants.WavesMeasurementWaveSpecifier, index }
                },
                AttributeTag.Waves_ReceiverPort.ToString(),
                "Receiver Port",
                "Receiver Pin",
                new CompositeStateChecker(SelectedPortAttribute.CreateNonDefaultPortValueStateChecker(AttributeTag.Waves_ReceiverPort.ToString()), visibilityStateChecker, new ConfigureSelectedPortIfDummyDefaultStateChecker("NoPortSelected")),
                attributeCreationInfo.PinMapService,
                false));

            // Source Port Attribute
            attributes.Add(RfsaAF.CreateSelectedPortAttribute(
                wavesSourcePort,
                new Dictionary<string, int>
               {
                   { Constants.SignalSpecifier, 0 },
                   { Constants.WavesMeasurementWaveSpecifier, index }
               },
                AttributeTag.Waves_SourcePort.ToString(),
                "Source Port",
                "Source Pin",
                new CompositeStateChecker(SelectedPortAttribute.CreateNonDefaultPortValueStateChecker(AttributeTag.Waves_SourcePort.ToString()), visibilityStateChecker, new ConfigureSelectedPortIfDummyDefaultStateChecker("NoPortSelected")),
                attributeCreationInfo.PinMapService,
                false));

            // Selected Wave Attribute
            attributes.Add(new SelectedWaveAttribute(
                index,
                WavesMeasurementFolder,
                new TwoDefaultAvailablePortsBasedVisibilityStateChecker(AttributeTag.Waves_ReceiverPort.ToString(), true),
                wavesReceiver,
                wavesReceiverPort,
                wavesSourcePort));

            // Format Attribute            
            attributes.Add(RfsaAF.CreateEnumAttribute(
                AttributeAccess.MeasurementReadWrite,
                UpdateBehavior.ReconfigurableWhileMeasurementEnabled,
                wavesFormat,
                new Dictionary<string, int>
                {
                    { Constants.SignalSpecifier, 0 },
                    { Constants.WavesMeasurementWaveSpecifier, index }
                },
                true,
                false,
                "Format",
                AttributeTag.Waves_Format.ToString(),
                WavesMeasurementFolder,
                new DefaultStateChecker(),
                new Dictionary<long, string>
                {
                         { 0L, Format.Magnitude.ToString() },
                         { 1L, Format.Phase.ToString() },
                         { 2L, Format.Complex.ToString() },
                },
                0L,
                true,
                false));

            // Format defaults to 0, which maps to Magnitude.
            return attributes;
        }
    }
}
