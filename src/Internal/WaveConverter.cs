/*
 * Translates between the Wave enum and the triple of receiver, receiver port and source port, and
 * supplies a display string for each wave. One forward table maps a triple to a wave, and four
 * inverse tables map a wave back to its receiver, receiver port, source port and label, so all
 * five must change together. The Reference receiver yields A waves and Test yields B waves. In
 * each wave name the first digit is the receiver port and the second is the source port.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    internal sealed class WaveConverter
    {
        public const string Port1 = "port1";
        public const string Port2 = "port2";
        /// <summary>
        /// Receiver codes are Reference 1 and Test 0; WavePlotLabelStrategy keeps its own copy of
        /// Test with the same value.
        /// </summary>
        public const long Reference = 1L;
        public const long Test = 0L;

        /// <summary>
        /// For example, (Reference, "port2", "port1") gives A21, and the inverse tables map A21
        /// back to Reference, port2 and port1.
        /// </summary>
        private static readonly IDictionary<(long, string, string), Wave> _waveForReceiverAndPorts = new Dictionary<(long, string, string), Wave>
        {
            { (Reference, Port1, Port1), Wave.A11 },
            { (Reference, Port1, Port2), Wave.A12 },
            { (Reference, Port2, Port1), Wave.A21 },
            { (Reference, Port2, Port2), Wave.A22 },
            { (Test, Port1, Port1), Wave.B11 },
            { (Test, Port1, Port2), Wave.B12 },
            { (Test, Port2, Port1), Wave.B21 },
            { (Test, Port2, Port2), Wave.B22 }
        };

#pragma warning disable CSE0002 // Design definition: the dictionaries only move around enums so it's fine to use them somewhat interchangeably with dictionaries
        private static readonly IDictionary<Wave, long> _receiverForWave = new Dictionary<Wave, long>
        {
            { Wave.A11, Reference },
            { Wave.A12, Reference },
            { Wave.A21, Reference },
            { Wave.A22, Reference },
            { Wave.B11, Test },
            { Wave.B12, Test },
            { Wave.B21, Test },
            { Wave.B22, Test }
        };

        private static readonly IDictionary<Wave, string> _receiverPortForWave = new Dictionary<Wave, string>
        {
            { Wave.A11, Port1 },
            { Wave.A12, Port1 },
            { Wave.A21, Port2 },
            { Wave.A22, Port2 },
            { Wave.B11, Port1 },
            { Wave.B12, Port1 },
            { Wave.B21, Port2 },
            { Wave.B22, Port2 }
        };

        private static readonly IDictionary<Wave, string> _sourcePortForWave = new Dictionary<Wave, string>
        {
            { Wave.A11, Port1 },
            { Wave.A12, Port2 },
            { Wave.A21, Port1 },
            { Wave.A22, Port2 },
            { Wave.B11, Port1 },
            { Wave.B12, Port2 },
            { Wave.B21, Port1 },
            { Wave.B22, Port2 }
        };

        private static readonly IDictionary<Wave, string> _displayStringForWave = new Dictionary<Wave, string>
        {
            { Wave.A11, "a1_1" },
            { Wave.A12, "a1_2" },
            { Wave.A21, "a2_1" },
            { Wave.A22, "a2_2" },
            { Wave.B11, "b1_1" },
            { Wave.B12, "b1_2" },
            { Wave.B21, "b2_1" },
            { Wave.B22, "b2_2" }
        };
#pragma warning restore CSE0002 // Design definition:

        public static bool TryGetWaveForReceiverAndPorts(long receiver, string? receiverPort, string? sourcePort, out Wave wave)
        {
            // Port names compare with exact, case-sensitive string equality, so "Port1" or a null
            // port finds no entry; the method then returns false with wave set to default.
            return _waveForReceiverAndPorts.TryGetValue((receiver, receiverPort!, sourcePort!), out wave);
        }

        public static long GetReceiverForWave(Wave wave)
        {
            // The indexer is used, so a Wave value outside the eight entries throws
            // KeyNotFoundException; the other getters behave the same way.
            return _receiverForWave[wave];
        }

        public static string? GetReceiverPortForWave(Wave wave)
        {
            return _receiverPortForWave[wave];
        }

        public static string? GetSourcePortForWave(Wave wave)
        {
            return _sourcePortForWave[wave];
        }

        public static string? GetDisplayStringForWave(Wave wave)
        {
            return _displayStringForWave[wave];
        }

        public static IDictionary<Wave, string> GetDisplayStringWavePairs()
        {
            // This returns the same static dictionary that GetDisplayStringForWave reads, not a
            // copy.
            return _displayStringForWave;
        }
    }
}
