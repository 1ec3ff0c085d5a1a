namespace NationalInstruments.InstrumentFramework.RFmx.Vna
{
    /// <summary>
    /// Table of configuration lexicon for trace tags.
    /// </summary>
    public static class ConfigurationLexicon
    {
        #region Private Fields
        /// <summary>
        /// These key strings are the trace tags other code looks up by value, so renaming one
        /// breaks the match with any trace registered under the old text.
        /// </summary>
        private const string SParamsMagnitudeTraceKey = "SParamsMagnitudeTrace";
        private const string SParamsPhaseTraceKey = "SParamsPhaseTrace";
        private const string SParamsSmithChartTraceKey = "SParamsSmithChartTrace";
        private const string SParamsInverseSmithChartTraceKey = "SParamsInverseSmithChartTrace";
        private const string SParamsPolarChartTraceKey = "SParamsPolarChartTrace";
        /// <summary>
        /// The Waves keys mirror the SParams keys one for one; a new chart type needs an entry in
        /// both groups and a matching public property.
        /// </summary>
        private const string WavesMagnitudeTraceKey = "WavesMagnitudeTrace";
        private const string WavesPhaseTraceKey = "WavesPhaseTrace";
        private const string WavesSmithChartTraceKey = "WavesSmithChartTrace";
        private const string WavesInverseSmithChartTraceKey = "WavesInverseSmithChartTrace";
        private const string WavesPolarChartTraceKey = "WavesPolarChartTrace";
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the lexicon for magnitude buffer trace in S parameters format.
        /// </summary>
        public static string SParamsMagnitudeTrace { get { return SParamsMagnitudeTraceKey; } }

        /// <summary>
        /// Gets the lexicon for phase buffer trace in S parameters format.
        /// </summary>
        public static string SParamsPhaseTrace { get { return SParamsPhaseTraceKey; } }

        /// <summary>
        /// Gets the lexicon for Smith chart buffer trace in S parameters format.
        /// </summary>
        public static string SParamsSmithChartTrace { get { return SParamsSmithChartTraceKey; } }

        /// <summary>
        /// Gets the lexicon for inverse Smith chart buffer trace in S parameters format.
        /// </summary>
        public static string SParamsInverseSmithChartTrace { get { return SParamsInverseSmithChartTraceKey; } }

        /// <summary>
        /// Gets the lexicon for polar chart buffer trace in S parameters format.
        /// </summary>
        public static string SParamsPolarChartTrace { get { return SParamsPolarChartTraceKey; } }

        /// <summary>
        /// Gets the lexicon for magnitude buffer trace in wave quantities format.
        /// </summary>
        public static string WavesMagnitudeTrace { get { return WavesMagnitudeTraceKey; } }

        /// <summary>
        /// Gets the lexicon for phase buffer trace in wave quantities format.
        /// </summary>
        public static string WavesPhaseTrace { get { return WavesPhaseTraceKey; } }

        /// <summary>
        /// Gets the lexicon for Smith chart buffer trace in wave quantities format.
        /// </summary>
        public static string WavesSmithChartTrace { get { return WavesSmithChartTraceKey; } }

        /// <summary>
        /// Gets the lexicon for inverse Smith chart buffer trace in wave quantities format.
        /// </summary>
        public static string WavesInverseSmithChartTrace { get { return WavesInverseSmithChartTraceKey; } }

        /// <summary>
        /// Gets the lexicon for polar chart buffer trace in wave quantities format.
        /// </summary>
        public static string WavesPolarChartTrace { get { return WavesPolarChartTraceKey; } }

        #endregion
    }
}
