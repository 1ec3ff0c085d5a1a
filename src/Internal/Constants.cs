/*
 * Holds the fixed names used by the Vna mode: mode names, selector specifiers, identifiers for the
 * tier-two list items, and the calset file pattern.
 */
namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    internal sealed class Constants
    {

        public const string ModeName = "Vna";
        /// <summary>
        /// The display name has the same text as the internal mode name.
        /// </summary>
        public const string ModeDisplayName = "Vna";

        public const string SignalSpecifier = "VNASignal";
        public const string SegmentSpecifier = "VNAsegment";

        public const string SParamsMeasurementSParamSpecifier = "SParamssparam";

        public const string WavesMeasurementWaveSpecifier = "Waveswave";

        public const string AllPortsSpecifier = "all";

        public const string ResultsSpecifier = "VNAResult";

        public const string SweepTierTwoListItemUniqueIdentifier = "Sweep";
        public const string AveragingTierTwoListItemUniqueIdentifier = "Averaging";
        public const string CorrectionTierTwoListItemUniqueIdentifier = "Correction";
        public const string CalibrationTierTwoListItemUniqueIdentifier = "Calibration";
        /// <summary>
        /// The leading "*." makes this a wildcard pattern for calset files, not a bare extension.
        /// </summary>
        public const string NCSTFileExtension = "*.ncst";
    }
}
