/*
 * Checks the settings panels built from the mode and from the S-Parameters measurement: tier-one
 * rows, tier-two list items and their grouped children. All panels are built with one shared
 * SettingsPanelBuilder against attributes from a configured host. Labels, their order and
 * displayed values are compared literally, so any layout change shows up here.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFSigAn;
using VnaExample;
using Xunit;

namespace Vna.Tests
{
    public class PanelTests
    {
        private static readonly SettingsPanelBuilder _builder = new SettingsPanelBuilder();

        /// <summary>
        /// Builds the mode panel afresh on each call and passes an empty repeated-collections map.
        /// </summary>
        private static List<IViewModelAttribute> ModeTierOne(VnaHost host) =>
            host.ModeFactory.CreateSettingsPanel().CreateTier1ViewModelAttributes(_builder, host.ModeAttributesByTag, new Dictionary<string, IRepeatedAttributesCollection>()).ToList();

        [Fact]
        public void PanelsListTheirAttributesWithCurrentValues()
        {
            var host = Hosts.Run("StartFrequency=1.5e9", "SParams_NumberOfSParameters=2");

            var tierOne = ModeTierOne(host);
            // A StartFrequency of 1.5e9 is shown as the integer string 1500000000.
            Assert.Equal("1500000000", tierOne.Single(x => x.Label == "Start Frequency").Value);
            var items = host.ModeFactory.CreateSettingsPanel().CreateTierTwoListItems(_builder, host.ModeAttributesByTag, null).ToList();
            Assert.Equal(new[] { "Sweep", "Averaging", "Correction", "Calibration" }, items.Select(x => x.UniqueIdentifier));
            // The sweep item's first group has an empty label.
            Assert.Equal(new[] { "", "Timing", "Port Subset" }, items[0].CreateAttributes().Select(x => x.Label));
            Assert.Contains(items[2].CreateAttributes().Single(x => x.Label == "Advanced").Children, x => x.Label == "De-embedding File Path");
            Assert.Contains(items[3].CreateAttributes().SelectMany(x => x.Children), x => x.Label == "Save Calset File Path" && x.FileDialog.StartsWith("Save File As: Calset File (*.cst)|*.cst;*.ncst"));

            var sParameters = host.Measurements.Single(x => x.Measurement.Name == "S-Parameters");
            // Attributes are keyed by driver tag and collections by the tag of their index
            // attribute, matching the maps the measurement panel takes.
            var attributes = sParameters.Attributes.ToDictionary(x => ((IDriverAttribute)x).Tag);
            var collections = sParameters.Collections.ToDictionary(x => ((IDriverAttribute)x.IndexAttribute).Tag);
            var panel = (IMeasurementSettingsPanelMultipleMeasurements)sParameters.Measurement.SettingsPanel;
            // With two S-parameters, each index row is followed by its Format, Receiver Port and
            // Source Port rows, and the shared rows come last.
            Assert.Equal(new[] { "S-Parameter 0", "Format", "Receiver Port", "Source Port", "S-Parameter 1", "Format", "Receiver Port", "Source Port", "Magnitude Units", "Phase Trace Type" },
                panel.CreateTier1ViewModelAttributes(_builder, attributes, collections).Select(x => x.Label));
            // Element 4 is the second index row, which shows S21.
            Assert.Equal("S21", panel.CreateTier1ViewModelAttributes(_builder, attributes, collections).ElementAt(4).Value);
            var groups = panel.CreateTierTwoListItems(_builder, attributes, collections).Single().CreateAttributes().ToList();
            // Tier two holds one item whose groups are a labeled group of eight children and an
            // unlabeled group of two.
            Assert.Equal(new[] { ("S-Parameters", 8), ("", 2) }, groups.Select(x => (x.Label, x.Children.Count())));
        }

        [Fact]
        public void RowsFollowTheirAttributesVisibility()
        {
            var coupled = ModeTierOne(Hosts.Run());
            var uncoupled = ModeTierOne(Hosts.Run("Sweep_PortSpecification=Uncoupled"));

            // Coupled, the default, shows only the common power level; Uncoupled swaps which row
            // is visible.
            Assert.Equal((true, false), (coupled.Single(x => x.Label == "Common Power Level").Visible, coupled.Single(x => x.Label == "Power Level").Visible));
            Assert.Equal((false, true), (uncoupled.Single(x => x.Label == "Common Power Level").Visible, uncoupled.Single(x => x.Label == "Power Level").Visible));
        }
    }
}
