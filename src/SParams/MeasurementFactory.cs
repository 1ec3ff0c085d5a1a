/*
 * Exposes the S-parameters measurement to the host through the export attribute, registered as
 * "S-Parameters" under Constants.ModeName. The name and enabled-attribute ID come straight from
 * Measurement, so the factory and the measurement report the same values. Each CreateMeasurement
 * call builds a new, separate Measurement.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Vna.SParams.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.SParams
{
    /// <summary>Represents the Name and MeasurementEnabledAttribute identifier methods for the RFmx Vna S-Parameters Measurement.</summary>
    [ExportMeasurementFactory("S-Parameters", Constants.ModeName)]
    public sealed class MeasurementFactory : IMeasurementFactory
    {
        /// <inheritdoc/>
        public string MeasurementName => Measurement.MeasurementName;

        /// <inheritdoc/>
        public int MeasurementEnabledAttributeIdentifier => Measurement.MeasurementEnabledAttributeIdentifier;

        /// <inheritdoc/>
        public IMeasurement CreateMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo)
        {
            // The arguments are passed unchanged to Measurement's base constructor.
            return new Measurement(modeAttributes, modeMarkerCollection, attributeCreationInfo);
        }
    }
}
