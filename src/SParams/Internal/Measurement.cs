/*
 * Describes the S-parameters measurement to its host. Each instance builds its settings
 * attributes, its repeated per-S-parameter collection and its traces by handing the work to
 * MeasurementAttributes, MeasurementRepeatedAttributesCollections and MeasurementTraces. It also
 * keeps references to the pieces it needs later. CreateAttributes caches the measurement-enabled
 * attribute, and CreateAttributeCollections caches the collection keyed by the S-parameter index
 * tag, so CreateAttributeCollections must run before CreateTraces. The measurement publishes no
 * results: result attributes, result collections and primary results are all empty.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.SParams.Internal
{
    internal sealed class Measurement : BaseMeasurement
    {
        /// <summary>
        /// Exposed through MeasurementEnabledAttributeIdentifier and used by MeasurementAttributes
        /// as the enabled attribute's ID, so the factory, the measurement and the attribute agree
        /// on one value.
        /// </summary>
        private const int MeasurementEnabledAttributeId = 13635584;

        private readonly IMeasurementSettingsPanel _settingsPanel;

        /// <summary>
        /// Tag string that CreateAttributes uses to find the enabled attribute among the attributes
        /// it has just created.
        /// </summary>
        private readonly string _measurementEnabledTag = AttributeTag.SParams_MeasurementEnabled.ToString();

        private static readonly AttributeTag[] _attributesForDataCaptureConfiguration =
        {
            AttributeTag.SParams_MagnitudeUnits,
            AttributeTag.SParams_PhaseTraceType
        };

        /// <summary>
        /// Null until CreateAttributes runs, so MeasurementEnabledAttribute returns null if it is
        /// read before that call.
        /// </summary>
        private IDriverAttribute _measurementEnabledAttribute;

        /// <summary>
        /// Empty until CreateTraces replaces it with the first traces it creates.
        /// </summary>
        private IEnumerable<ITrace> _defaultVisibleTraces = Enumerable.Empty<ITrace>();
        private readonly IEnumerable<IDriverAttribute> _primaryResults = Enumerable.Empty<IDriverAttribute>();

        /// <summary>
        /// Set by CreateAttributeCollections and handed to MeasurementTraces by CreateTraces, so
        /// calling CreateTraces first would pass null.
        /// </summary>
        private IRepeatedAttributesCollection _sparamsConfigurationCollection;

        public Measurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo) : base(modeAttributes, modeMarkerCollection,
            attributeCreationInfo)
        {
            _settingsPanel = new SettingsPanel();
        }

        /// <summary>Gets the name of this measurement.</summary>
        public static string MeasurementName => Strings.SParameters;

        /// <summary>Gets an ID that uniquely identifies this measurement within the operating mode object.</summary>
        public static int MeasurementEnabledAttributeIdentifier => MeasurementEnabledAttributeId;

        /// <inheritdoc/>
        public override string Name => MeasurementName;

        /// <inheritdoc/>
        public override string ShortName => Strings.SParameters;

        /// <inheritdoc/>
        public override bool SupportsCompositeMeasurement => true;

        /// <inheritdoc/>
        public override IDriverAttribute MeasurementEnabledAttribute => _measurementEnabledAttribute;

        /// <inheritdoc/>
        public override IMeasurementSettingsPanel SettingsPanel => _settingsPanel;

        /// <inheritdoc/>
        public override IEnumerable<ITrace> DefaultVisibleTraces => _defaultVisibleTraces;

        /// <inheritdoc/>
        public override IEnumerable<IDriverAttribute> PrimaryResultsAttributes => _primaryResults;

        /// <inheritdoc/>
        public override IEnumerable<IDriverAttribute> CreateAttributes()
        {
            IEnumerable<IDriverAttribute> attributes = MeasurementAttributes.CreateMeasurementAttributes();
            // Looks up the attribute whose tag matches _measurementEnabledTag and keeps it; the
            // full list is still returned to the caller.
            _measurementEnabledAttribute = RFmx.RFSigAn.AttributeUtility.GetAttributeFromTag(attributes, _measurementEnabledTag);
            return attributes;
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            // Deferred projection of the two static tags to their enum names, for example
            // SParams_MagnitudeUnits becomes "SParams_MagnitudeUnits".
            return _attributesForDataCaptureConfiguration.Select(x => x.ToString());
        }

        /// <inheritdoc/>
        public override IEnumerable<IDriverAttribute> CreateResults()
        {
            return Enumerable.Empty<IDriverAttribute>();
        }

        /// <inheritdoc/>
        public override IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections(AttributeCreationInfo attributeCreationInfo)
        {
            IEnumerable<IRepeatedAttributesCollection> repeatedAttributeCollections = MeasurementRepeatedAttributesCollections.CreateRepeatedAttributesCollections(attributeCreationInfo);
            // Picks out the collection identified by the SParams_Index tag and keeps it so that
            // CreateTraces can build traces from it.
            _sparamsConfigurationCollection = RFmx.RFSigAn.AttributeUtility.GetRepeatedAttributesCollectionFromIndexTag(repeatedAttributeCollections, AttributeTag.SParams_Index.ToString());
            return repeatedAttributeCollections;
        }

        /// <inheritdoc/>
        public override IEnumerable<IRepeatedAttributesCollection> CreateResultCollections()
        {
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        /// <inheritdoc/>
        public override IEnumerable<ITrace> CreateTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> measurementResultCollections, IMarkerCollection markerCollection)
        {
            var traceHelper = new MeasurementTraces(_sparamsConfigurationCollection);
            IEnumerable<ITrace> traces = traceHelper.CreateMeasurementTraces(modeAttributes);

            // Only the first three traces are shown by default, and with fewer than three Take
            // yields them all. Take is deferred, so traces is read when the host enumerates the
            // default list.
            _defaultVisibleTraces = traces.Take(3);
            return traces;
        }
    }
}
