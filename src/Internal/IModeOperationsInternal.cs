using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    /// <summary>
    /// Provides methods to perform actions on driver mode.
    /// </summary>
    internal interface IModeOperationsInternal : IModeOperations
    {
        /// <summary>
        /// Fetches the respective magnitude data in array of PointWaveform.
        /// </summary>
        /// <param name="selectorString">Is a string to select the signal and result instance.</param>
        /// <param name="timeout">Is the maximum time allowed for performing this operation, in seconds.</param>
        /// <param name="frequencyList">An array of frequency points as a trace attribute.</param>
        /// <param name="sparamsMagnitudeTrace"> Returns the array of S-parameters.</param>
        /// <returns>Returns the error code.</returns>
        int FetchSParamsMagnitudeTrace(
        string selectorString,
        double timeout,
        double[] frequencyList,
        out global::NationalInstruments.InstrumentFramework.RFSigAn.PointWaveform sparamsMagnitudeTrace);

        /// <summary>
        /// Fetches the respective phase data in PointWaveform.
        /// </summary>
        /// <param name="selectorString">Is a string to select the signal and result instance.</param>
        /// <param name="timeout">Is the maximum time allowed for performing this operation, in seconds.</param>
        /// <param name="frequencyList">An array of frequency points as a trace attribute.</param>
        /// <param name="sparamsPhaseTrace">Returns the array of S-parameters.</param>
        /// <returns>Returns the error code.</returns>
        int FetchSParamsPhaseTrace(
        string selectorString,
        double timeout,
        double[] frequencyList,
        out global::NationalInstruments.InstrumentFramework.RFSigAn.PointWaveform sparamsPhaseTrace);

        /// <summary>
        /// Fetches the respective impedance data in array of impedance waveforms.
        /// </summary>
        /// <param name="selectorString">Specifies the number of configured S-parameters. This parameter is used to construct an I/Q data selector string.</param>
        /// <param name="timeout">Is the maximum time allowed for performing this operation, in seconds.</param>
        /// <param name="impedanceWaveforms">Returns an array of impedance waveforms.</param>
        /// <returns>Returns the error code.</returns>
        int FetchSParamsImpedanceData(
        string[] selectorString,
        double timeout,
        out IEnumerable<GenericWaveform<global::NationalInstruments.ComplexSingle>> impedanceWaveforms);

        /// <summary>
        /// Fetches the respective polar chart data in array of complex waveforms.
        /// </summary>
        /// <param name="selectorString">Specifies the number of configured S-parameters. This parameter is used to construct an I/Q data selector string.</param>
        /// <param name="timeout">Is the maximum time allowed for performing this operation, in seconds.</param>
        /// <param name="complexWaveforms">Returns an array of complex waveforms.</param>
        /// <returns>Returns the error code.</returns>
        int FetchSParamsPolarChartTrace(
        string[] selectorString,
        double timeout,
        out IEnumerable<GenericWaveform<global::NationalInstruments.ComplexSingle>> complexWaveforms);

        /// <summary>
        /// Fetches the respective magnitude data in array of PointWaveform.
        /// </summary>
        /// <param name="selectorString">Is a string to select the signal and result instance.</param>
        /// <param name="timeout">Is the maximum time allowed for performing this operation, in seconds.</param>
        /// <param name="frequencyList">An array of frequency points as a trace attribute.</param>
        /// <param name="wavesMagnitudeTrace"> Returns the array of waves.</param>
        /// <returns>Returns the error code.</returns>
        int FetchWavesMagnitudeTrace(
        string selectorString,
        double timeout,
        double[] frequencyList,
        out global::NationalInstruments.InstrumentFramework.RFSigAn.PointWaveform wavesMagnitudeTrace);

        /// <summary>
        /// Fetches the respective phase data in PointWaveform.
        /// </summary>
        /// <param name="selectorString">Is a string to select the signal and result instance.</param>
        /// <param name="timeout">Is the maximum time allowed for performing this operation, in seconds.</param>
        /// <param name="frequencyList">An array of frequency points as a trace attribute</param>
        /// <param name="wavesPhaseTrace">Returns the array of waves.</param>
        /// <returns>Returns the error code.</returns>
        int FetchWavesPhaseTrace(
        string selectorString,
        double timeout,
        double[] frequencyList,
        out global::NationalInstruments.InstrumentFramework.RFSigAn.PointWaveform wavesPhaseTrace);

        /// <summary>
        /// Fetches the respective impedance data in array of impedance waveforms.
        /// </summary>
        /// <param name="selectorString">Specifies the number of configured waves. This parameter is used to construct an I/Q data selector string.</param>
        /// <param name="timeout">Is the maximum time allowed for performing this operation, in seconds.</param>
        /// <param name="impedanceWaveforms">Returns an array of impedance waveforms.</param>
        /// <returns>Returns the error code.</returns>
        int FetchWavesImpedanceData(
        string[] selectorString,
        double timeout,
        out IEnumerable<GenericWaveform<global::NationalInstruments.ComplexSingle>> impedanceWaveforms);

        /// <summary>
        /// Fetches the respective polar chart data in array of complex waveforms.
        /// </summary>
        /// <param name="selectorString">Specifies the number of configured waves. This parameter is used to construct an I/Q data selector string.</param>
        /// <param name="timeout">Is the maximum time allowed for performing this operation, in seconds.</param>
        /// <param name="complexWaveforms">Returns an array of complex waveforms.</param>
        /// <returns>Returns the error code.</returns>
        int FetchWavesPolarChartTrace(
        string[] selectorString,
        double timeout,
        out IEnumerable<GenericWaveform<global::NationalInstruments.ComplexSingle>> complexWaveforms);

        /// <summary>
        /// Loads Calset from the file.
        /// </summary>
        /// <param name="filePath">Specifies the calset file path to load.
        /// If you do not specify a file path extension, then the file must have a .cst extension.</param>
        void LoadCalsetFromFile(
            string filePath);

        /// <summary>
        /// Saves Calset to the file.
        /// </summary>
        /// <param name="filePath">Specifies the calset file path to save.</param>
        void SaveCalsetToFile(
            string filePath);

        /// <summary>
        /// Initiates the VNA CalKit calibration.
        /// </summary>
        void InitiateCalibration();

        /// <summary>
        /// Acquires the VNA CalKit calibration.
        /// </summary>
        void AcquireCalibration();

        /// <summary>
        /// Saves the VNA CalKit calibration.
        /// </summary>
        void SaveCalibration();

        /// <summary>
        /// Internal driver API for RFmx.FrequencyListStartStopPoints.
        /// </summary>
        int ConfigureFrequencyListStartStopPoints(
            string selectorString,
            double startFrequency,
            double stopFrequency,
            int points);
    }
}
