/*
 * An identical memberless subclass of the same base formatter, kept separate under this namespace.
 */
namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Waves.Internal
{
    internal class MeasurementResultsFormatter : RFmx.RFSigAn.BaseMeasurementResultsFormatter
    {
        public MeasurementResultsFormatter() : base()
        { }
    }
}
