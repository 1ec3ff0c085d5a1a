/*
 * Provides the Waves measurement for the Vna mode, taking its name and enabled-attribute
 * identifier from the Measurement class's static members. ModeFactory keeps only imported
 * factories whose metadata mode name equals Constants.ModeName, and calls CreateMeasurement on
 * each with the shared mode attributes, marker collection and creation info.
 */
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Waves.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Waves
{
    [ExportMeasurementFactory("Waves", Constants.ModeName)]
    public sealed class MeasurementFactory : IMeasurementFactory
    {
        #region Public Methods
        /// <summary>Gets measurement name.</summary>  
        public string MeasurementName { get { return Measurement.MeasurementName; } }

        /// <summary>Gets Measurement enable attribute identifier.</summary>   
        public int MeasurementEnabledAttributeIdentifier { get { return Measurement.MeasurementEnabledAttributeIdentifier; } }

        /// <summary>Creates measurement.</summary>
        /// <param name="modeAttributes">Mode Attributes.</param>
        /// <param name="modeMarkerCollection">Mode MarkerCollection.</param>
        /// <param name="attributeCreationInfo">Attribute Creation Info.</param>   
        public IMeasurement CreateMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo)
        {
            // Each call builds a new Measurement; this factory keeps no instance of its own.
            return new Measurement(modeAttributes, modeMarkerCollection, attributeCreationInfo);
        }
        #endregion
    }
}
