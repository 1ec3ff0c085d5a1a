using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.RFmx.InstrMX;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna
{
    /// <summary>
    /// Vna mode factory
    /// </summary>
    [ExportModeFactory(Constants.ModeName, (RFmxInstrMXPersonalities)4096, Constants.ModeDisplayName, "Vna", PackageNameForVnaRuntime,
    new[] { RegistryLocationForVnaCRuntime }, new[] { "NationalInstruments.InstrumentFramework.Vna" }, Weight, false)]
    public sealed class ModeFactory : IModeFactory
    {
        #region Constants
        // The runtime support path passed to the export attribute above.
        private const string RegistryLocationForVnaCRuntime = @"RFmx\VNA\C Runtime Support";
        private const string PackageNameForVnaRuntime = "";
        // Referenced by the export attribute, so it must stay a compile-time constant.
        private const double Weight = 1;
        #endregion

        #region Private fields
        // Debug control resets only the frequency specification, while load or preset also resets
        // the sweep range and point count below.
        private readonly IEnumerable<string> _attributeTagsToResetOnDebugControl = new[] {
             AttributeTag.FrequencySpecification.ToString()
        };
        private readonly IEnumerable<string> _attributeTagsToResetOnLoadOrPreset = new[] {
             AttributeTag.FrequencySpecification.ToString(),
             AttributeTag.NumberOfPoints.ToString(),
             AttributeTag.StartFrequency.ToString(),
             AttributeTag.StopFrequency.ToString()
        };

        // Built lazily on first read and then kept; factories imported after that first read are
        // not reflected.
        private Dictionary<string, int> _measurementEnabledAttributeIdentifiersByName = null;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the possible measurement factories.
        /// </summary>
        [ImportMany]
        public IEnumerable<System.Lazy<IMeasurementFactory, IMeasurementFactoryInformation>> MeasurementFactories { get; set; }

        /// <summary>
        /// Gets a dictionary mapping the measurement name to attribute identifier of AttributeMeasurementEnabled attribute for each measurement.
        /// </summary>
        public IDictionary<string, int> MeasurementEnabledAttributeIdentifiersByName
        {
            get
            {
                if (_measurementEnabledAttributeIdentifiersByName == null)
                {
                    _measurementEnabledAttributeIdentifiersByName = new Dictionary<string, int>();

                    // Dictionary.Add throws if two Vna measurement factories report the same
                    // measurement name.
                    GetSupportedMeasurementFactories().ForEach(factory =>
                    _measurementEnabledAttributeIdentifiersByName.Add(factory.Value.MeasurementName, factory.Value.MeasurementEnabledAttributeIdentifier));
                }

                return _measurementEnabledAttributeIdentifiersByName;
            }
        }

        /// <summary>
        /// Gets whether capture raw IQ data is supported by this mode.
        /// When true, this means that CaptureRawIQData operation is enabled. This captures the raw data and stored in buffer trace attachments for future demodulation using GetRawData.
        /// When false, raw data capture is not supported.
        /// </summary>
        public bool IsCaptureRawIQDataSupported { get { return false; } }

        /// <summary>
        /// Gets whether import generation configuration file is supported by this mode.
        /// </summary>
        public bool IsImportGenerationConfigurationFileSupported { get { return false; } }

        /// <summary>
        /// Gets whether force all traces enabled is supported by this mode.
        /// </summary>
        public bool IsForceAllTracesEnabledSupported { get { return false; } }

        /// <summary>
        /// Gets the AttributeInfo object corresponding to SelectedPort attribute.
        /// It is used to create the root submode panel.
        /// </summary>
        public RFmxAttributeInfo SelectedPortAttributeInfo
        {
            // Built anew on every read, so callers never share one instance.
            get { return new RFmxAttributeInfo(0, Constants.SignalSpecifier, AttributeTag.SelectedPort.ToString(), false); }
        }

        /// <summary>
        /// Gets the attribute meta data for the attribute that is used to de-embed the fixture \ probe.
        /// Used in settings panel.
        /// </summary>
        public RFmxAttributeInfo DeembeddingFilePathAttributeInfo
        {
            get { return new RFmxAttributeInfo(0, Constants.SignalSpecifier, AttributeTag.DeembeddingFilePath.ToString(), false); }
        }

        /// <summary>
        /// Gets the AttributeInfo object corresponding to limited configuration attribute.
        /// It is expected to have values 0 and 1 with the names ("Disabled" and "No Change"). with a default of "Disabled"
        /// </summary>
        public RFmxEnumAttributeInfo LimitedConfigurationChangeAttributeInfo
        {
            get
            {
                // Value 0 maps to "Disabled" and 1 to "No Change"; the same instance shape is
                // handed to ModeOperations, so both must agree on these values.
                return new RFmxEnumAttributeInfo(
                13639691,
                Constants.SignalSpecifier,
                LimitedConfigurationChangeAttribute.LimitedConfigurationChangeAttributeTag,
                new Dictionary<long, string>
                {
                        { 0, "Disabled" },
                        { 1, "No Change" }
                });
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Creates IModeOperations.
        /// </summary>
        /// <returns>Returns the IModeOperations object.</returns>
        public IModeOperations CreateModeOperations()
        {
            return new ModeOperations(LimitedConfigurationChangeAttributeInfo);
        }

        /// <summary>
        /// Creates mode attributes.
        /// </summary>
        /// <param name="attributeCreationInfo">Attribute Creation Info.</param>
        public IEnumerable<IDriverAttribute> CreateModeAttributes(AttributeCreationInfo attributeCreationInfo)
        {
            return ModeAttributes.CreateModeAttributes(attributeCreationInfo);
        }

        /// <summary>
        /// Creates mode repeated attributes collections.
        /// </summary>
        /// <param name="modeAttributes">Mode Attributes.</param>
        public IEnumerable<IRepeatedAttributesCollection> CreateModeRepeatedAttributesCollections(IEnumerable<IDriverAttribute> modeAttributes)
        {
            // This mode has no repeated attribute collections, so an empty sequence is returned
            // rather than null.
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        /// <summary>
        /// Creates the settings panel.
        /// </summary>
        /// <returns>Returns ISection that is the settings panel.</returns>
        public IModeSettingsPanel CreateSettingsPanel()
        {
            return new ModeSettingsPanel(DeembeddingFilePathAttributeInfo);
        }

        /// <summary>
        /// Renturns the list of driver attributes with values overriden by drivers. It is assumed that the final value of an
        /// attribute matches the value of the attribute in the attribute list that is returned from this method.
        /// </summary>
        /// <param name="modeAttributesByTag">Mode Attributes.</param>
        /// <param name="modeRepeatedAttributesCollectionsByIndexTag">Mode Repeated Attributes Collections.</param>
        public IEnumerable<IDriverAttribute> GetAttributesThatOverrideDriverDefault(IDictionary<string, IDriverAttribute> modeAttributesByTag, IDictionary<string, IRepeatedAttributesCollection> modeRepeatedAttributesCollectionsByIndexTag)
        {
            return ModeAttributes.GetAttributesThatOverrideDriverDefault(modeAttributesByTag);
        }

        /// <summary>
        /// Gets the driver attributes whose values should be queried in cache in Errored, Validated and
        /// Locked states. Values of such attributes will not be cached and doing so will over-write the values that were cached in other states.
        /// </summary>
        /// <param name="modeAttributesByTag">Mode Attributes.</param>
        /// <param name="attributes">Attributes.</param>
        public IEnumerable<IDriverAttribute> GetAttributesThatNeedToBeQueriedInErroredState(IDictionary<string, IDriverAttribute> modeAttributesByTag, IEnumerable<IDriverAttribute> attributes)
        {
            return ModeAttributes.GetAttributesThatNeedTobeQueriedInErroredState(modeAttributesByTag, attributes);
        }

        /// <summary>
        /// Gets the tag of SFP attributes which are only needed to be transmitted from SFP to model.
        /// </summary>
        public IEnumerable<string> GetSFPOnlyAttributeTagsThatParticipateInExchangeConfiguration()
        {
            // These tags exist only on the settings panel side and are sent to the model during
            // configuration exchange; the first four match the load or preset reset list.
            return new[] {
                AttributeTag.FrequencySpecification.ToString(),
                AttributeTag.NumberOfPoints.ToString(),
                AttributeTag.StartFrequency.ToString(),
                AttributeTag.StopFrequency.ToString(),
                AttributeTag.Sweep_PortSpecification.ToString()
            };
        }

        /// <summary>
        /// Resets the attributes whose values are stored in the UI layer, that matches the value stored on the device in DefaultMode.
        /// </summary>
        /// <param name="modeAttributesByTag">Mode Attributes.</param>
        /// <param name="attributeResetReason">Reason for resetting the attribute.</param>
        public void ResetUIOnlyAttributes(IDictionary<string, IDriverAttribute> modeAttributesByTag, AttributeResetReason attributeResetReason)
        {
            (modeAttributesByTag[AttributeTag.Sweep_PortSpecification.ToString()] as Internal.Attributes.SweepPortSpecificationAttribute).ResetToDefault(attributeResetReason);

            // The sweep port specification is reset for every reason; only the remaining tags
            // depend on whether the reset comes from debug control.
            if (attributeResetReason == AttributeResetReason.DebugControl)
            {
                ResetAttributesByTag(modeAttributesByTag, _attributeTagsToResetOnDebugControl);
            }
            else
            {
                ResetAttributesByTag(modeAttributesByTag, _attributeTagsToResetOnLoadOrPreset);
            }
        }

        /// <summary>
        /// Creates the mode MarkerCollection.
        /// </summary>
        public IMarkerCollection CreateModeMarkerCollection()
        {
            return MarkerCollectionFactory.CreateDefaultMarkerCollection();
        }

        /// <summary>
        /// Creates the measurement factories and calls CreateMeasurement on each factory and returns the created measurements.
        /// </summary>
        /// <param name="modeAttributes">Mode Attributes.</param>
        /// <param name="modeMarkerCollection">Mode MarkerCollection.</param>
        /// <param name="attributeCreationInfo">Attribute Creation Info.</param>
        public IEnumerable<IMeasurement> CreateMeasurements(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo)
        {
            List<IMeasurement> measurements = new List<IMeasurement>();

            // One measurement per Vna factory, in the order the imports enumerate; each factory's
            // Lazy value is created on first access here.
            foreach (var factory in GetSupportedMeasurementFactories())
            {
                measurements.Add(factory.Value.CreateMeasurement(modeAttributes, modeMarkerCollection, attributeCreationInfo));
            }

            return measurements;
        }

        /// <summary>
        /// Gets the Data Capture configuration attributes Tag defined in Mode layer.
        /// </summary>
        public IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            return ModeAttributes.GetDataCaptureConfigurationAttributesTag();
        }

        /// <summary>
        /// Gets a list of measurement that are enabled in this mode.
        /// </summary>
        public IEnumerable<string> GetSupportedMeasurements()
        {
            List<string> measurements = new List<string>();

            GetSupportedMeasurementFactories().ForEach(factory => measurements.Add(factory.Value.MeasurementName));

            return measurements;
        }

        // Filters by mode name "Vna", which must match the mode name given in each factory's
        // ExportMeasurementFactory attribute, such as the Waves factory.
        private IEnumerable<System.Lazy<IMeasurementFactory, IMeasurementFactoryInformation>> GetSupportedMeasurementFactories()
        {
            return MeasurementFactories.Where(factory => factory.Metadata.ModeName.Equals(Constants.ModeName));
        }

        private static void ResetAttributesByTag(IDictionary<string, IDriverAttribute> modeAttributesByTag, IEnumerable<string> attributeTagsToReset)
        {
            // The indexer throws KeyNotFoundException if any listed tag is absent from the mode
            // attributes.
            attributeTagsToReset.Select(x => modeAttributesByTag[x]).ForEach(x => ((IAttribute)x).ResetValueToDefault());
        }
        #endregion
    }
}
