/*
 * Declares an internal formatter whose behaviour comes entirely from its base class; the
 * constructor only calls the base constructor.
 */
namespace NationalInstruments.InstrumentFramework.RFmx.Vna.SParams.Internal
{
    internal class MeasurementResultsFormatter : RFmx.RFSigAn.BaseMeasurementResultsFormatter
    {
        public MeasurementResultsFormatter() : base()
        { }
    }
}
