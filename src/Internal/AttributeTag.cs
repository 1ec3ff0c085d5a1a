namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    /// <summary>
    /// Enumerates all the attributes.
    /// </summary>
    internal enum AttributeTag
    {
        /// <summary>
        /// Specifies whether to enable averaging for VNA measurement.
        /// </summary>
        Averaging_Enabled = 0,

        /// <summary>
        /// Specifies the number of acquisitions to average.
        /// </summary>
        Averaging_Count,

        /// <summary>
        /// Returns the name of the button.
        /// </summary>
        Calibrate,

        /// <summary>
        /// Returns the name of the button.
        /// </summary>
        Calibrate_ActionButton,

        /// <summary>
        /// Specifies the common connector type to calibrate the port pair.
        /// </summary>
        Calibration_CommonConnectorType,

        /// <summary>
        /// Specifies the common resource name (eCal resource name or USB module resource name) to initiate the calibration.
        /// </summary>
        Calibration_CommonResourceName,

        /// <summary>
        /// Specifies the calibration method.
        /// </summary>
        Calibration_Method,

        /// <summary>
        /// Specifies the port orientation.
        /// </summary>
        Calibration_Orientation,

        /// <summary>
        /// Specifies the ports list for the multiple port calibration.
        /// </summary>
        Calibration_Ports,

        /// <summary>
        /// Specifies whether the calibration ports share one vCal resource (Coupled) or not.
        /// </summary>
        Calibration_PortSpecification,

        /// <summary>
        /// Specifies the selection for Deembedding for VNA Measurement.
        /// </summary>
        Correction_Enabled,

        /// <summary>
        /// Specifies the path of the S2P file that is to be de-embedded from measured S-parameters.
        /// </summary>
        DeembeddingFilePath,

        /// <summary>
        /// Specifies the amount of time that the VNA driver waits before making a measurement after setting the frequency.
        /// </summary>
        DwellTime,

        /// <summary>
        /// Specifies the frequency points for sweep or spot measurement.
        /// </summary>
        FrequencyList,

        /// <summary>
        /// Specifies the mode of frequency specification for the measurement.
        /// </summary>
        FrequencySpecification,

        /// <summary>
        /// Specifies the If Bandwidth.
        /// </summary>
        If_Bandwidth,

        /// <summary>
        /// Returns the name of the button.
        /// </summary>
        LoadCalset,

        /// <summary>
        /// Returns the name of the button.
        /// </summary>
        LoadCalset_ActionButton,

        /// <summary>
        /// Specifies the calset file path to load.
        /// </summary>
        LoadCalset_FilePath,

        /// <summary>
        /// Specifies the number of points for frequency sweep.
        /// </summary>
        NumberOfPoints,

        /// <summary>
        /// Specifies the DC loss for port extension.
        /// </summary>
        PortExtension_DCLoss,

        /// <summary>
        /// Specifies the DC loss enabled value for port extension.
        /// </summary>
        PortExtension_DCLossEnabled,

        /// <summary>
        /// Specifies the delay for port extension.
        /// </summary>
        PortExtension_Delay,

        /// <summary>
        /// Specifies whether the one-port calibration can be extended with port extension.
        /// </summary>
        PortExtension_Enabled,

        /// <summary>
        /// Specifies the port name for port extension.
        /// </summary>
        PortExtension_PortName,

        /// <summary>
        /// Specifies the port subset to measure.
        /// </summary>
        PortSubset_Enabled,

        /// <summary>
        /// Specifies the ports list for the port subset measurement.
        /// </summary>
        PortSubset_Ports,

        /// <summary>
        /// Returns the name of the button.
        /// </summary>
        SaveCalset,

        /// <summary>
        /// Returns the name of the button.
        /// </summary>
        SaveCalset_ActionButton,

        /// <summary>
        /// Specifies the calset file path to save.
        /// </summary>
        SaveCalset_FilePath,

        /// <summary>
        /// Specifies the currently selected port name.
        /// </summary>
        SelectedPort,

        /// <summary>
        /// Specifies the source power mode.
        /// </summary>
        SourcePowerMode,

        /// <summary>
        /// Specifies the format of the S-parameter trace.
        /// </summary>
        SParams_Format,

        /// <summary>
        /// Specifies the index of the S-parameter trace.
        /// </summary>
        SParams_Index,

        /// <summary>
        /// Specifies the magnitude units for the S-parameter trace.
        /// </summary>
        SParams_MagnitudeUnits,

        /// <summary>
        /// Specifies whether VNA is enabled or disabled for the S-parameter trace.
        /// </summary>
        SParams_MeasurementEnabled,

        /// <summary>
        /// Specifies the S-parameter name for each enabled measurement.
        /// </summary>
        SParams_NumberOfSParameters,

        /// <summary>
        /// Specifies the phase trace type for the S-parameter trace.
        /// </summary>
        SParams_PhaseTraceType,

        /// <summary>
        /// Specifies the receiver port for the S-parameter trace.
        /// </summary>
        SParams_ReceiverPort,

        /// <summary>
        /// Specifies the currently selected S-parameter.
        /// </summary>
        SParams_SelectedSParam,

        /// <summary>
        /// Specifies the source port for the S-parameter trace.
        /// </summary>
        SParams_SourcePort,

        /// <summary>
        /// Specifies the inverse Smith chart trace for the S-parameter trace.
        /// </summary>
        SParams_Trace_InverseSmithChartTrace,

        /// <summary>
        /// Specifies the magnitude trace for the S-parameter trace.
        /// </summary>
        SParams_Trace_MagnitudeTrace,

        /// <summary>
        /// Specifies the index of the S-parameter trace.
        /// </summary>
        SParams_Trace_NumberOfSParameters,

        /// <summary>
        /// Specifies the phase trace for the S-parameter trace.
        /// </summary>
        SParams_Trace_PhaseTrace,

        /// <summary>
        /// Specifies the polar chart trace for the S-parameter trace.
        /// </summary>
        SParams_Trace_PolarChartTrace,

        /// <summary>
        /// Specifies the Smith chart trace for the S-parameter trace.
        /// </summary>
        SParams_Trace_SmithChartTrace,

        /// <summary>
        /// Specifies the index of the S-parameter name for each enabled measurement.
        /// </summary>
        SParams_Trace_SParametersIndex,

        /// <summary>
        /// Specifies the start frequency of the frequency sweep.
        /// </summary>
        StartFrequency,

        /// <summary>
        /// Specifies the stop frequency of the frequency sweep.
        /// </summary>
        StopFrequency,

        /// <summary>
        /// Specifies the sweep delay.
        /// </summary>
        SweepDelay,

        /// <summary>
        /// Specifies the common power level for VNA sweep measurements.
        /// </summary>
        Sweep_CommonPowerLevel,

        /// <summary>
        /// Specifies the common receiver attenuation for VNA sweep measurements.
        /// </summary>
        Sweep_CommonTestReceiverAttn,

        /// <summary>
        /// Specifies the source port power of measurement.
        /// </summary>
        Sweep_PowerLevel,

        /// <summary>
        /// Specifies the port name for power level and receiver attenuation.
        /// </summary>
        Sweep_PowerLevelAndTestReceiverAttnPortName,

        /// <summary>
        /// Specifies the receiver port attenuation for VNA sweep measurements.
        /// </summary>
        Sweep_TestReceiverAttn,

        /// <summary>
        /// Specifies the source or receiver port for stepped attenuation.
        /// </summary>
        Sweep_PortSpecification,

        /// <summary>
        /// Specifies the format of the waves trace.
        /// </summary>
        Waves_Format,

        /// <summary>
        /// Specifies the index of the waves trace.
        /// </summary>
        Waves_Index,

        /// <summary>
        /// Specifies the magnitude units for the waves trace.
        /// </summary>
        Waves_MagnitudeUnits,

        /// <summary>
        /// Specifies whether VNA is enabled or disabled for the waves trace.
        /// </summary>
        Waves_MeasurementEnabled,

        /// <summary>
        /// Specifies the wave names for each enabled measurement.
        /// </summary>
        Waves_NumberOfWaves,

        /// <summary>
        /// Specifies the phase trace type for the waves trace.
        /// </summary>
        Waves_PhaseTraceType,

        /// <summary>
        /// Specifies the receiver for the waves trace.
        /// </summary>
        Waves_Receiver,

        /// <summary>
        /// Specifies the receiver port for the waves trace.
        /// </summary>
        Waves_ReceiverPort,

        /// <summary>
        /// Specifies the currently selected wave.
        /// </summary>
        Waves_SelectedWave,

        /// <summary>
        /// Specifies the source port for the waves trace.
        /// </summary>
        Waves_SourcePort,

        /// <summary>
        /// Specifies the inverse Smith chart trace for the waves trace.
        /// </summary>
        Waves_Trace_InverseSmithChartTrace,

        /// <summary>
        /// Specifies the magnitude trace for the waves trace.
        /// </summary>
        Waves_Trace_MagnitudeTrace,

        /// <summary>
        /// Specifies the index of the waves trace.
        /// </summary>
        Waves_Trace_NumberOfWaves,

        /// <summary>
        /// Specifies the phase trace for the waves trace.
        /// </summary>
        Waves_Trace_PhaseTrace,

        /// <summary>
        /// Specifies the polar chart trace for the waves trace.
        /// </summary>
        Waves_Trace_PolarChartTrace,

        /// <summary>
        /// Specifies the Smith chart trace for the waves trace.
        /// </summary>
        Waves_Trace_SmithChartTrace,

        /// <summary>
        /// Specifies the index of the wave name for each enabled measurement.
        /// </summary>
        Waves_Trace_WavesIndex,
    }
}
