using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Waves.Internal
{
    /// <summary>
    /// The Waves measurement component.
    /// </summary>
    internal sealed class Measurement : BaseMeasurement
    {
        /// <summary>
        /// Cached as text because the attribute lookup in CreateAttributes matches on the tag
        /// string.
        /// </summary>
        private readonly string _measurementEnabledTag = AttributeTag.Waves_MeasurementEnabled.ToString();
        /// <summary>
        /// Holds only the measurement-level data capture attributes; the per-wave ones are built
        /// separately in the repeated collections.
        /// </summary>
        private static readonly AttributeTag[] _attributesForDataCaptureConfiguration = { AttributeTag.Waves_MagnitudeUnits, AttributeTag.Waves_PhaseTraceType };
        private readonly IMeasurementSettingsPanel _settingsPanel;

        /// <summary>
        /// Initializes a class of Measurement
        /// </summary>
        /// <param name="modeAttributes">Collection of Mode Level driver attributes</param>
        /// <param name="modeMarkerCollection">Marker collection</param>
        /// <param name="attributeCreationInfo"> Attribute creation information </param>
        public Measurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo)
            : base(modeAttributes, modeMarkerCollection, attributeCreationInfo)
        {
            // One panel is created per measurement instance and returned on every SettingsPanel
            // read.
            _settingsPanel = new SettingsPanel();
        }

        /// <summary>
        /// Gets the measurement name
        /// </summary>
        public static string MeasurementName => Strings.Waves;

        /// <summary>
        /// Gets the measurement enabled attribute identifier
        /// </summary>
        public static int MeasurementEnabledAttributeIdentifier => 13639680;

        /// <summary>
        /// Gets the friendly name of the measurement.
        /// </summary>
        public override string Name => MeasurementName;

        /// <summary> Gets the short name of the measurement.  </summary>
        public override string ShortName => Strings.Waves;

        /// <summary>
        /// Gets a value indicating whether RFSA supports CompositeMeasurement
        /// </summary>
        public override bool SupportsCompositeMeasurement => true;

        /// <summary>
        /// Gets the measurement enabled attribute of the measurement.
        /// </summary>
        public override IDriverAttribute MeasurementEnabledAttribute => _measurementEnabledAttribute;

        /// <summary>
        /// Gets the settings panel of the measurement.
        /// </summary>
        public override IMeasurementSettingsPanel SettingsPanel => _settingsPanel;

        /// <summary>
        /// Gets the default traces for the measurement.
        /// </summary>
        public override IEnumerable<ITrace> DefaultVisibleTraces => _defaultVisibleTraces;

        /// <summary>
        /// Gets the primary result attributes of the measurement.
        /// </summary>
        public override IEnumerable<IDriverAttribute> PrimaryResultsAttributes => _primaryResults;

        /// <summary>
        /// Creates the attributes for your measurement.
        /// </summary>
        /// <returns>The attributes of the measurement.</returns>
        public override IEnumerable<IDriverAttribute> CreateAttributes()
        {
            var attributes = MeasurementAttributes.CreateMeasurementAttributes();
            // The enabled attribute is looked up by tag after creation, so
            // MeasurementEnabledAttribute returns null until CreateAttributes has run.
            _measurementEnabledAttribute = AttributeUtility.GetAttributeFromTag(attributes, _measurementEnabledTag);

            return attributes;
        }

        /// <summary>
        /// Gets the attributes for Data Capture configuration.
        /// </summary>
        /// <returns>Returns the attribute Tags of measurement which will be used for Data Capture configuration.</returns>
        public override IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            // The tags come from the static array, so each call returns the same two tags in the
            // same order: magnitude units, then phase trace type.
            return _attributesForDataCaptureConfiguration.Select(x => x.ToString());
        }

        /// <summary>
        /// Creates the results for your measurement.
        /// </summary>
        /// <returns>The results of the measurement.</returns>
        public override IEnumerable<IDriverAttribute> CreateResults()
        {
            // This measurement defines no scalar results, so the enumeration is always empty.
            return Enumerable.Empty<IDriverAttribute>();
        }

        /// <summary>
        /// Creates the attribute collections for your measurement.
        /// </summary>
        /// <returns>The attribute collections of the measurement.</returns>
        public override IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections(AttributeCreationInfo attributeCreationInfo)
        {
            var collection = MeasurementRepeatedAttributesCollections.CreateRepeatedAttributesCollections(attributeCreationInfo);
            // The per-wave collection is found through its index attribute's tag, so the tag here
            // must match the one given to the Index attribute in the collection factory.
            _wavesConfigurationCollection = AttributeUtility.GetRepeatedAttributesCollectionFromIndexTag(collection, AttributeTag.Waves_Index.ToString());

            return collection;
        }

        /// <summary>
        /// Creates all the result collections.
        /// </summary>
        /// <returns>Collection of all result collections.</returns>
        public override IEnumerable<IRepeatedAttributesCollection> CreateResultCollections()
        {
            // No result collections exist; traces are built from the configuration collection
            // instead.
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        /// <summary>
        /// Creates the traces.
        /// </summary>
        /// <param name="modeAttributes">Collection of Mode Level driver attributes</param>
        /// <param name="measurementResultCollections">Collection of Measurement result collections</param>
        /// <param name="markerCollection">The Marker collection.</param>
        /// <returns>The traces of the measurement.</returns>
        public override IEnumerable<ITrace> CreateTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> measurementResultCollections, IMarkerCollection markerCollection)
        {
            // Needs _wavesConfigurationCollection, which is only assigned in
            // CreateAttributeCollections; if traces are created before that call,
            // MeasurementTraces receives null.
            var measurementTraces = new MeasurementTraces(_wavesConfigurationCollection);
            var traces = measurementTraces.CreateMeasurementTraces(modeAttributes);
            // Take is deferred, so the default list re-reads traces on each enumeration and holds
            // fewer than three entries when fewer traces exist.
            _defaultVisibleTraces = traces.Take(3);
            return traces;
        }

        /// <summary>
        /// Always empty, because this measurement exposes no primary results.
        /// </summary>
        private readonly IEnumerable<IDriverAttribute> _primaryResults = Enumerable.Empty<IDriverAttribute>();
        private IEnumerable<ITrace> _defaultVisibleTraces = Enumerable.Empty<ITrace>();
        private IDriverAttribute _measurementEnabledAttribute;
        private IRepeatedAttributesCollection _wavesConfigurationCollection;
    }
}
