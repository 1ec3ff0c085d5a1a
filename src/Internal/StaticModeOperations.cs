/*
 * Static forwarders that the attributes and trace delegates can bind to as plain methods. Each one
 * resolves the mode operations from the driver operations it is given, then calls the method of
 * the same name with the remaining arguments unchanged. The int status and any out value come
 * straight from that call; nothing is checked, cached or converted on the way.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    /// <summary>
    /// Entry points for the attributes and trace delegates: each hands the call to the mode
    /// operations of the driver operations it is given.
    /// </summary>
    internal static class StaticModeOperations
    {
        /// <summary>
        /// Start, stop and point count pass through as given, so any range check or spacing of the
        /// frequency list happens in the mode operations.
        /// </summary>
        public static int ConfigureFrequencyListStartStopPoints(IDriverOperations driverOperations, string selectorString, double startFrequency, double stopFrequency, int points)
        {
            return GetModeOperations(driverOperations).ConfigureFrequencyListStartStopPoints(selectorString, startFrequency, stopFrequency, points);
        }

        /// <summary>
        /// The frequency list goes in as given, and the out trace is whatever the mode operation
        /// assigns. Callers should read the returned status before using the trace.
        /// </summary>
        public static int FetchSParamsMagnitudeTrace(RFSigAn.IDriverOperations driverOperations, string selectorString, double timeout, double[] frequencyList, out PointWaveform sparamsMagnitudeTrace)
        {
            return GetModeOperations(driverOperations).FetchSParamsMagnitudeTrace(selectorString, timeout, frequencyList, out sparamsMagnitudeTrace);
        }

        public static int FetchSParamsPhaseTrace(RFSigAn.IDriverOperations driverOperations, string selectorString, double timeout, double[] frequencyList, out PointWaveform sparamsPhaseTrace)
        {
            return GetModeOperations(driverOperations).FetchSParamsPhaseTrace(selectorString, timeout, frequencyList, out sparamsPhaseTrace);
        }

        /// <summary>
        /// Unlike the magnitude and phase fetches, this one takes an array of selector strings and
        /// no frequency list, and it returns a sequence of complex waveforms.
        /// </summary>
        public static int FetchSParamsImpedanceData(RFSigAn.IDriverOperations driverOperations, string[] selectorString, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> impedanceWaveforms)
        {
            return GetModeOperations(driverOperations).FetchSParamsImpedanceData(selectorString, timeout, out impedanceWaveforms);
        }

        public static int FetchSParamsPolarChartTrace(RFSigAn.IDriverOperations driverOperations, string[] selectorString, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> complexWaveforms)
        {
            return GetModeOperations(driverOperations).FetchSParamsPolarChartTrace(selectorString, timeout, out complexWaveforms);
        }

        /// <summary>
        /// The wave fetches mirror the S-parameter fetches one for one and differ only in the mode
        /// operation they call.
        /// </summary>
        public static int FetchWavesMagnitudeTrace(RFSigAn.IDriverOperations driverOperations, string selectorString, double timeout, double[] frequencyList, out PointWaveform wavesMagnitudeTrace)
        {
            return GetModeOperations(driverOperations).FetchWavesMagnitudeTrace(selectorString, timeout, frequencyList, out wavesMagnitudeTrace);
        }

        public static int FetchWavesPhaseTrace(RFSigAn.IDriverOperations driverOperations, string selectorString, double timeout, double[] frequencyList, out PointWaveform wavesPhaseTrace)
        {
            return GetModeOperations(driverOperations).FetchWavesPhaseTrace(selectorString, timeout, frequencyList, out wavesPhaseTrace);
        }

        public static int FetchWavesImpedanceData(RFSigAn.IDriverOperations driverOperations, string[] selectorString, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> impedanceWaveforms)
        {
            return GetModeOperations(driverOperations).FetchWavesImpedanceData(selectorString, timeout, out impedanceWaveforms);
        }

        public static int FetchWavesPolarChartTrace(RFSigAn.IDriverOperations driverOperations, string[] selectorString, double timeout, out IEnumerable<GenericWaveform<ComplexSingle>> complexWaveforms)
        {
            return GetModeOperations(driverOperations).FetchWavesPolarChartTrace(selectorString, timeout, out complexWaveforms);
        }

        /// <summary>
        /// Two casts are made here. The parameter is first viewed as RFSigAn.IDriverOperations to
        /// reach ModeOperations, then that object is cast to IModeOperationsInternal. If an object
        /// lacks either interface, the cast throws InvalidCastException. A null driver operations
        /// fails with NullReferenceException when ModeOperations is read.
        /// </summary>
        private static IModeOperationsInternal GetModeOperations(IDriverOperations driverOperations)
        {
            return (IModeOperationsInternal)((RFSigAn.IDriverOperations)driverOperations).ModeOperations;
        }
    }
}
