/*
 * Serves the mode's fetch and calibration calls by forwarding them to the SimulatedSession stored
 * by Initialize. Initialize must therefore come before any other method, since until then the
 * session field is null. Magnitude fetches read a driver units attribute after the data and use it
 * to label the y axis, phase traces are always labelled in degrees, and complex fetches return one
 * waveform per selector string. Every fetch returns the session's error code and fills its out
 * parameter even when that code is not zero.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    /// <summary>
    /// The mode's driver operations over the session the host hands it.
    /// </summary>
    internal sealed class ModeOperations : IModeOperationsInternal
    {
        /// <summary>
        /// Driver attribute identifiers read after each magnitude fetch to choose the units label:
        /// one for S-parameters and one for waves.
        /// </summary>
        private const int SParamsMagnitudeUnitsAttributeId = 13635590;
        private const int WavesMagnitudeUnitsAttributeId = 13639687;
        /// <summary>
        /// The y axis label of every phase trace, S-parameter and wave alike.
        /// </summary>
        private const string PhaseUnits = "deg";

        /// <summary>
        /// A single static builder for signal index 0, shared by all instances; it is used only to
        /// build the selector for the units query.
        /// </summary>
        private static readonly DefaultSelectorStringBuilder _signalSelectorStringBuilder =
            new DefaultSelectorStringBuilder(new Dictionary<string, int> { { Constants.SignalSpecifier, 0 } });

        /// <summary>
        /// Units labels by magnitude units value; the waves ones as the Waves_MagnitudeUnits values name them.
        /// </summary>
        private static readonly IDictionary<long, string> _sparamsMagnitudeUnitsLabels = new Dictionary<long, string> { { 0L, "dB" }, { 1L, string.Empty } };
        /// <summary>
        /// Both maps are looked up by the units value read from the session. A value missing from
        /// the map, such as an S-parameter units value other than 0 or 1, makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<long, string> _wavesMagnitudeUnitsLabels = new Dictionary<long, string>
        {
            { (long)WavesMagnitudeUnits.DBM, "dBm" },
            { (long)WavesMagnitudeUnits.DBmV, "dBmV" },
            { (long)WavesMagnitudeUnits.DBuV, "dBuV" },
            { (long)WavesMagnitudeUnits.DBPower, "dBmA" },
            { (long)WavesMagnitudeUnits.UnsignedLinear, "W" },
            { (long)WavesMagnitudeUnits.Linear, "V" },
            { (long)WavesMagnitudeUnits.DBW, "A" }
        };

        /// <summary>
        /// Stored by the constructor; the methods shown here never read it.
        /// </summary>
        private readonly RFmxEnumAttributeInfo _limitedConfigurationChangeAttributeInfo;
        /// <summary>
        /// Null until Initialize runs; every method that forwards a call goes through it.
        /// </summary>
        private SimulatedSession _session;

        public ModeOperations(RFmxEnumAttributeInfo limitedConfigurationChangeAttributeInfo)
        {
            _limitedConfigurationChangeAttributeInfo = limitedConfigurationChangeAttributeInfo;
        }

        public void Initialize(SimulatedSession session)
        {
            _session = session;
        }

        /// <summary>
        /// For example, an S-parameter units value of 0 read back from the session gives a trace
        /// whose y axis is labelled dB.
        /// </summary>
        public int FetchSParamsMagnitudeTrace(string selectorString, double timeout, double[] frequencyList, out PointWaveform sparamsMagnitudeTrace)
        {
            return FetchMagnitudeTrace(selectorString, timeout, frequencyList, SParamsMagnitudeUnitsAttributeId, _sparamsMagnitudeUnitsLabels, out sparamsMagnitudeTrace);
        }

        public int FetchSParamsPhaseTrace(string selectorString, double timeout, double[] frequencyList, out PointWaveform sparamsPhaseTrace)
        {
            return FetchPhaseTrace(selectorString, timeout, frequencyList, out sparamsPhaseTrace);
        }

        /// <summary>
        /// The impedance and polar chart fetches, for S-parameters and for waves alike, all go
        /// through the same complex data helper.
        /// </summary>
        public int FetchSParamsImpedanceData(string[] selectorString, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> impedanceWaveforms)
        {
            return FetchComplexData(selectorString, timeout, out impedanceWaveforms);
        }

        public int FetchSParamsPolarChartTrace(string[] selectorString, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> complexWaveforms)
        {
            return FetchComplexData(selectorString, timeout, out complexWaveforms);
        }

        public int FetchWavesMagnitudeTrace(string selectorString, double timeout, double[] frequencyList, out PointWaveform wavesMagnitudeTrace)
        {
            return FetchMagnitudeTrace(selectorString, timeout, frequencyList, WavesMagnitudeUnitsAttributeId, _wavesMagnitudeUnitsLabels, out wavesMagnitudeTrace);
        }

        public int FetchWavesPhaseTrace(string selectorString, double timeout, double[] frequencyList, out PointWaveform wavesPhaseTrace)
        {
            return FetchPhaseTrace(selectorString, timeout, frequencyList, out wavesPhaseTrace);
        }

        public int FetchWavesImpedanceData(string[] selectorString, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> impedanceWaveforms)
        {
            return FetchComplexData(selectorString, timeout, out impedanceWaveforms);
        }

        public int FetchWavesPolarChartTrace(string[] selectorString, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> complexWaveforms)
        {
            return FetchComplexData(selectorString, timeout, out complexWaveforms);
        }

        /// <summary>
        /// The calset and calibration calls forward to the session unchanged and return nothing, so
        /// any failure has to surface from the session itself.
        /// </summary>
        public void LoadCalsetFromFile(string filePath)
        {
            _session.LoadCalsetFromFile(filePath);
        }

        public void SaveCalsetToFile(string filePath)
        {
            _session.SaveCalsetToFile(filePath);
        }

        public void InitiateCalibration()
        {
            _session.InitiateCalibration();
        }

        public void AcquireCalibration()
        {
            _session.AcquireCalibration();
        }

        public void SaveCalibration()
        {
            _session.SaveCalibration();
        }

        public int ConfigureFrequencyListStartStopPoints(string selectorString, double startFrequency, double stopFrequency, int points)
        {
            return _session.ConfigureFrequencyListStartStopPoints(selectorString, startFrequency, stopFrequency, points);
        }

        /// <summary>
        /// The frequencyList passed in becomes the x values as given, and the waveform is built
        /// even when error is not zero.
        /// </summary>
        private int FetchPhaseTrace(string selectorString, double timeout, double[] frequencyList, out PointWaveform phaseTrace)
        {
            int error = _session.FetchPhaseTrace(selectorString, timeout, out double[] phase);
            phaseTrace = new PointWaveform(frequencyList, phase, new AxisUnits(PhaseUnits));
            return error;
        }

        /// <summary>
        /// One waveform per selector string; stops at the first error and returns its code.
        /// </summary>
        private int FetchComplexData(string[] selectorStrings, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> complexWaveforms)
        {
            // The out parameter is set to the list before the loop, so after an error the caller
            // still holds the waveforms fetched so far. For example, if the second of three
            // selectors fails, it gets one waveform and that error code. An empty array returns 0
            // with an empty list.
            var waveforms = new List<GenericWaveform<ComplexSingle>>();
            complexWaveforms = waveforms;
            foreach (string selectorString in selectorStrings)
            {
                int error = _session.FetchComplexData(selectorString, timeout, out ComplexSingle[] data);
                if (error != 0)
                {
                    return error;
                }
                waveforms.Add(new GenericWaveform<ComplexSingle>(data));
            }
            return 0;
        }

        /// <summary>
        /// The y units follow the magnitude units set in the driver.
        /// </summary>
        private int FetchMagnitudeTrace(string selectorString, double timeout, double[] frequencyList, int magnitudeUnitsAttributeId, IDictionary<long, string> unitsLabels,
            out PointWaveform magnitudeTrace)
        {
            int error = _session.FetchMagnitudeTrace(selectorString, timeout, out double[] magnitude);
            // The units are read through the signal selector with
            // SelectorStringUtility.QueryActions once the data fetch has run, whatever that fetch
            // returned. The result of this read is not checked.
            _session.GetIntegerAttribute(_signalSelectorStringBuilder.GetSelectorString(_session, SelectorStringUtility.QueryActions), magnitudeUnitsAttributeId, out long units);
            // For example, a waves units value equal to (long)WavesMagnitudeUnits.DBM labels the y
            // axis dBm.
            magnitudeTrace = new PointWaveform(frequencyList, magnitude, new AxisUnits(unitsLabels[units]));
            return error;
        }
    }
}
