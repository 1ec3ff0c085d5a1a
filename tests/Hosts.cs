/*
 * Test helpers that build a VnaHost over two or three ports and apply settings given as text,
 * configuring once after all of them. They read back what the simulated session stores, a
 * setting's current value or visibility, and one fetched trace picked by measurement and name.
 */
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using VnaExample;
using Xunit;

namespace Vna.Tests
{
    /// <summary>Runs the example host as the start does: open and configure, apply settings, configure what they changed.</summary>
    internal static class Hosts
    {
        public static readonly string[] TwoPorts = { "port1", "port2" };
        public static readonly string[] ThreePorts = { "port1", "port2", "port3" };

        public static VnaHost Run(params string[] settings) => RunOn(TwoPorts, settings);

        public static VnaHost RunOn(string[] ports, params string[] settings) => Apply(new VnaHost(ports), settings);

        public static VnaHost Apply(VnaHost host, params string[] settings)
        {
            foreach (var setting in settings)
            {
                // Each setting must be accepted. The setting text is the assertion message, so a
                // failure names the setting that was rejected.
                Assert.True(host.Apply(setting), setting);
            }
            host.Configure();
            return host;
        }

        /// <summary>
        /// Gives null when the store has no entry for that selector and identifier, so a test can
        /// tell an unwritten attribute from a stored one.
        /// </summary>
        public static object Stored(this VnaHost host, string selectorString, int identifier) =>
            host.Session.TryGetAttribute(selectorString, identifier, out object value) ? value : null;

        public static string Value(this VnaHost host, string tag, int? index = null) => host.Find(tag, index).CurrentValueAsString;

        public static bool Visible(this VnaHost host, string tag, int? index = null) => host.Find(tag, index).Visible;

        /// <summary>
        /// Gives null when no such trace is fetched, which tests use to check that a format or a
        /// disabled measurement drops it; it throws if two traces match.
        /// </summary>
        public static TraceResult Trace(this VnaHost host, string measurement, string name) =>
            host.Fetch().SingleOrDefault(x => x.Measurement == measurement && x.Trace.Name == name);

        public static double[] Points(this Plot plot) => ((PointWaveformAttribute)plot.Attribute).CurrentValue.YValues;
    }
}
