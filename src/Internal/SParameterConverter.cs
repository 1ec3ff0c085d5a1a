/*
 * Translates between two-port S-parameters and the receiver and source ports they name, and
 * supplies each one's display text. All lookups go through static dictionaries filled once at type
 * initialization, and the pair table and the two per-port tables must stay mutual inverses because
 * they describe the same four mappings from opposite directions.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RF;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    internal sealed class SParameterConverter
    {
        public const string Port1 = "port1";
        public const string Port2 = "port2";

        /// <summary>
        /// Keys are (receiver, source) in that order, so receiver port2 with source port1 gives
        /// S21; string keys use default equality, so only these two exact lowercase names match.
        /// </summary>
        private static readonly IDictionary<ValueTuple<string, string>, SParameter> _sParameterForReceiverAndSourcePorts =
            new Dictionary<ValueTuple<string, string>, SParameter>
            {
                { new ValueTuple<string, string>(Port1, Port1), SParameter.S11 },
                { new ValueTuple<string, string>(Port2, Port1), SParameter.S21 },
                { new ValueTuple<string, string>(Port1, Port2), SParameter.S12 },
                { new ValueTuple<string, string>(Port2, Port2), SParameter.S22 }
            };

        private static readonly IDictionary<SParameter, string> _receiverPortForSParameter =
            new Dictionary<SParameter, string>
            {
                { SParameter.S11, Port1 },
                { SParameter.S21, Port2 },
                { SParameter.S12, Port1 },
                { SParameter.S22, Port2 }
            };

        private static readonly IDictionary<SParameter, string> _sourcePortForSParameter =
            new Dictionary<SParameter, string>
            {
                { SParameter.S11, Port1 },
                { SParameter.S21, Port1 },
                { SParameter.S12, Port2 },
                { SParameter.S22, Port2 }
            };

        private static readonly IDictionary<SParameter, string> _displayStringForSParameter =
            new Dictionary<SParameter, string>
            {
                { SParameter.S11, "S11" },
                { SParameter.S21, "S21" },
                { SParameter.S12, "S12" },
                { SParameter.S22, "S22" }
            };

        /// <summary>
        /// Returns false, leaving the out value at its default, for any pair outside the four
        /// entries, such as a pair involving a third port.
        /// </summary>
        public static bool TryGetSParameterForReceiverAndSourcePorts(string receiver, string source, out SParameter sParameter)
        {
            return _sParameterForReceiverAndSourcePorts.TryGetValue(new ValueTuple<string, string>(receiver, source), out sParameter);
        }

        /// <summary>
        /// Indexer lookup, so an SParameter with no entry throws KeyNotFoundException rather than
        /// returning null; the same holds for the two methods below.
        /// </summary>
        public static string GetReceiverPortForSParameter(SParameter sParameter)
        {
            return _receiverPortForSParameter[sParameter];
        }

        public static string GetSourcePortForSParameter(SParameter sParameter)
        {
            return _sourcePortForSParameter[sParameter];
        }

        public static string GetDisplayStringForSParameter(SParameter sParameter)
        {
            return _displayStringForSParameter[sParameter];
        }

        /// <summary>
        /// Hands back the same dictionary instance the display lookup uses, not a copy.
        /// </summary>
        public static IDictionary<SParameter, string> GetDisplayStringSParameterPairs()
        {
            return _displayStringForSParameter;
        }
    }
}
