// Stand-in for the VNA instrument and its driver (neither can be had here): one simulated session.
// It keeps an attribute store by selector string and identifier (noting who wrote each value), a
// list of ports, notifications, the frequency list, calibration into a calset, calset files, and
// computes results for one fixed device: a matched 6 dB attenuator with 1 ns delay and 0.1
// reflection on every port (Sii = 0.1, Sij = 0.5 e^(-j2πf·1ns)). Waves follow from the source
// port's power level P: reference receiver a = sqrt(P) at the source port and 0 elsewhere, test
// receiver b = S·a.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.RFmx.InstrMX;
using DriverOperations = NationalInstruments.InstrumentFramework.RFmx.RFSigAn.IDriverOperations;

namespace NationalInstruments.InstrumentFramework.RFmx.Mode
{
    public sealed class SimulatedSession : DriverOperations
    {
        private const int FrequencyListId = 13631490;
        private const int PowerLevelId = 13631491;
        private const double Delay = 1e-9;
        private const string CalsetHeader = "VNA calset";

        private static readonly MeasurementIds _sParams = new MeasurementIds("SParamssparam", 0, 13635587, 13635588, 13635590, 13635591);
        private static readonly MeasurementIds _waves = new MeasurementIds("Waveswave", 13639683, 13639684, 13639685, 13639687, 13639688);

        private readonly Dictionary<(string, int), (object Value, RFmxInstrMXAttributeAuthor Author)> _store = new Dictionary<(string, int), (object, RFmxInstrMXAttributeAuthor)>();
        private readonly List<string> _ports;
        private string _calibrationStep;
        private string[] _calset;

        public SimulatedSession(IEnumerable<string> ports) { _ports = ports.ToList(); }

        public IModeOperations ModeOperations { get; set; }
        public bool MonitorMode { get; set; }
        public bool DebugStatus { get; set; }
        public IList<(string Kind, string Title, string Message)> Notifications { get; } = new List<(string, string, string)>();

        /// <summary>What the store holds, in canonical selector order.</summary>
        public IEnumerable<(string SelectorString, int Identifier, object Value)> StoredAttributes =>
            _store.OrderBy(x => x.Key.Item1, StringComparer.Ordinal).ThenBy(x => x.Key.Item2).Select(x => (x.Key.Item1, x.Key.Item2, x.Value.Value));

        public IEnumerable<string> GetAvailablePorts() => _ports;

        public void AddDriverMessageNotification(string title, string message) => Notifications.Add(("Message", title, message));

        public void AddDriverWarningNotification(string title, string message) => Notifications.Add(("Warning", title, message));

        public void SetAttribute(string selectorString, int attributeId, object value) => Write(selectorString, attributeId, value, RFmxInstrMXAttributeAuthor.User);

        public bool TryGetAttribute(string selectorString, int attributeId, out object value)
        {
            bool found = _store.TryGetValue((Keys(selectorString).First(), attributeId), out var entry);
            value = entry.Value;
            return found;
        }

        public bool TryGetAttributeAuthorship(string selectorString, int attributeId, out RFmxInstrMXAttributeAuthor author)
        {
            bool found = _store.TryGetValue((Keys(selectorString).First(), attributeId), out var entry);
            author = entry.Author;
            return found;
        }

        public void SetStringAttribute(string selectorString, int attributeId, string value) => SetAttribute(selectorString, attributeId, value);
        public void GetStringAttribute(string selectorString, int attributeId, out string value) => value = Convert.ToString(Read(selectorString, attributeId, string.Empty), CultureInfo.InvariantCulture);
        public void GetDesiredStringAttribute(string selectorString, int attributeId, out string value) => GetStringAttribute(selectorString, attributeId, out value);
        public void SetDoubleAttribute(string selectorString, int attributeId, double value) => SetAttribute(selectorString, attributeId, value);
        public void GetDesiredDoubleAttribute(string selectorString, int attributeId, out double value) => value = Convert.ToDouble(Read(selectorString, attributeId, 0.0), CultureInfo.InvariantCulture);
        public void SetIntegerAttribute(string selectorString, int attributeId, long value) => SetAttribute(selectorString, attributeId, value);
        public void GetIntegerAttribute(string selectorString, int attributeId, out long value) => value = Convert.ToInt64(Read(selectorString, attributeId, 0L), CultureInfo.InvariantCulture);

        /// <summary>Writes a linear frequency list (the driver is its author); fewer than one point is refused.</summary>
        public int ConfigureFrequencyListStartStopPoints(string selectorString, double startFrequency, double stopFrequency, int points)
        {
            if (points < 1) return -1;
            var list = Enumerable.Range(0, points).Select(i => points == 1 ? startFrequency : startFrequency + i * (stopFrequency - startFrequency) / (points - 1)).ToArray();
            Write(selectorString, FrequencyListId, list, RFmxInstrMXAttributeAuthor.Driver);
            return 0;
        }

        public void InitiateCalibration() => _calibrationStep = "initiated";

        public void AcquireCalibration()
        {
            if (_calibrationStep != "initiated") throw new InvalidOperationException("Calibration was not initiated.");
            _calibrationStep = "acquired";
        }

        public void SaveCalibration()
        {
            if (_calibrationStep != "acquired") throw new InvalidOperationException("No calibration data was acquired.");
            _calibrationStep = null;
            _calset = new[] { CalsetHeader, "ports=" + string.Join(",", _ports), "frequencies=" + string.Join(",", Frequencies().Select(x => x.ToString("R", CultureInfo.InvariantCulture))) };
        }

        public void SaveCalsetToFile(string filePath)
        {
            if (_calset == null) throw new InvalidOperationException("The session holds no calset to save.");
            File.WriteAllLines(filePath, _calset);
        }

        public void LoadCalsetFromFile(string filePath)
        {
            if (!File.Exists(filePath)) throw new FileNotFoundException($"Calset file not found: {filePath}");
            var lines = File.ReadAllLines(filePath);
            if (lines.Length != 3 || lines[0] != CalsetHeader || !lines[1].StartsWith("ports=", StringComparison.Ordinal) || !lines[2].StartsWith("frequencies=", StringComparison.Ordinal))
            {
                throw new InvalidDataException($"Not a valid calset file: {filePath}");
            }
            _calset = lines;
        }

        /// <summary>Magnitude over the frequency list: S-parameters in dB or linear; waves in dBm, dBmV, dBuV, dBmA, W, V or A.</summary>
        public int FetchMagnitudeTrace(string selectorString, double timeout, out double[] magnitude)
        {
            // The timeout argument is ignored here, as in the other fetches of this stub: results
            // are computed at once. An RFmx fetch instead waits up to the timeout for the
            // measurement to complete.
            var ids = Ids(selectorString);
            GetIntegerAttribute(SignalSelector, ids.MagnitudeUnits, out long units);
            magnitude = Measure(selectorString).Select(x => ids == _sParams ? (units == 0 ? 20 * Math.Log10(x.Magnitude) : x.Magnitude) : WaveMagnitude(x, units)).ToArray();
            return 0;
        }

        /// <summary>Phase in degrees, wrapped into (-180, 180] or unwrapped along the device's delay.</summary>
        public int FetchPhaseTrace(string selectorString, double timeout, out double[] phase)
        {
            GetIntegerAttribute(SignalSelector, Ids(selectorString).PhaseTraceType, out long phaseTraceType);
            bool unwrapped = phaseTraceType == 1;
            var (receiverPort, sourcePort) = EntryPorts(selectorString);
            phase = Frequencies().Zip(Measure(selectorString), (f, x) =>
                x == Complex.Zero ? 0 : unwrapped ? (receiverPort == sourcePort ? 0 : -360 * f * Delay) : x.Phase * 180 / Math.PI).ToArray();
            return 0;
        }

        public int FetchComplexData(string selectorString, double timeout, out ComplexSingle[] data)
        {
            data = Measure(selectorString).Select(x => new ComplexSingle((float)x.Real, (float)x.Imaginary)).ToArray();
            return 0;
        }

        private const string SignalSelector = "VNASignal::0";

        private double[] Frequencies() => Read(SignalSelector, FrequencyListId, Array.Empty<double>()) as double[] ?? Array.Empty<double>();

        private MeasurementIds Ids(string selectorString) => selectorString.Contains(_sParams.Specifier) ? _sParams : _waves;

        private (string, string) EntryPorts(string selectorString)
        {
            var ids = Ids(selectorString);
            GetStringAttribute(selectorString, ids.ReceiverPort, out string receiverPort);
            GetStringAttribute(selectorString, ids.SourcePort, out string sourcePort);
            return (receiverPort, sourcePort);
        }

        private Complex[] Measure(string selectorString)
        {
            var ids = Ids(selectorString);
            var (receiverPort, sourcePort) = EntryPorts(selectorString);
            var sParameters = Frequencies().Select(f => receiverPort == sourcePort ? new Complex(0.1, 0) : Complex.FromPolarCoordinates(0.5, -2 * Math.PI * f * Delay));
            if (ids == _sParams) return sParameters.ToArray();

            GetDesiredDoubleAttribute($"{SignalSelector}/port::{sourcePort}", PowerLevelId, out double powerDbm);
            double a = Math.Sqrt(Math.Pow(10, (powerDbm - 30) / 10));
            GetIntegerAttribute(selectorString, ids.Receiver, out long receiver);
            bool reference = receiver == 1;
            return sParameters.Select(s => reference ? (receiverPort == sourcePort ? new Complex(a, 0) : Complex.Zero) : s * a).ToArray();
        }

        private static double WaveMagnitude(Complex wave, long units)
        {
            double power = wave.Magnitude * wave.Magnitude;
            double volts = Math.Sqrt(power * 50), amperes = Math.Sqrt(power / 50);
            switch (units)
            {
                case 0: return 10 * Math.Log10(power) + 30;
                case 1: return 20 * Math.Log10(volts) + 60;
                case 2: return 20 * Math.Log10(volts) + 120;
                case 3: return 20 * Math.Log10(amperes) + 60;
                case 4: return power;
                case 5: return volts;
                default: return amperes;
            }
        }

        private object Read(string selectorString, int attributeId, object missing) => TryGetAttribute(selectorString, attributeId, out object value) ? value : missing;

        private void Write(string selectorString, int attributeId, object value, RFmxInstrMXAttributeAuthor author)
        {
            foreach (var key in Keys(selectorString))
            {
                _store[(key, attributeId)] = (value, author);
            }
        }

        /// <summary>
        /// The store keys a selector string addresses: result and segment 0 are dropped, VNAport::n names
        /// the n-th port, and port "all" (or VnaAllPorts) stands for every port.
        /// </summary>
        private IEnumerable<string> Keys(string selectorString)
        {
            var parts = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (var part in selectorString.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split("::")))
            {
                parts[part[0]] = part[1];
            }
            parts.Remove("VNAResult");
            if (parts.TryGetValue("VNAsegment", out string segment) && segment == "0") parts.Remove("VNAsegment");
            if (parts.Remove("VNAport", out string portNumber)) parts["port"] = _ports[int.Parse(portNumber, CultureInfo.InvariantCulture) - 1];
            if (parts.Remove("VnaAllPorts")) parts["port"] = "all";
            parts.Remove("port", out string port);
            string signal = string.Join("/", parts.OrderBy(x => x.Key != "VNASignal").Select(x => $"{x.Key}::{x.Value}"));
            if (port == null) return new[] { signal };
            return (port == "all" ? _ports : new List<string> { port }).Select(x => signal.Length == 0 ? $"port::{x}" : $"{signal}/port::{x}");
        }

        private sealed record MeasurementIds(string Specifier, int Receiver, int ReceiverPort, int SourcePort, int MagnitudeUnits, int PhaseTraceType);
    }
}
