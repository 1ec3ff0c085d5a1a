// The start: a console host that does the host framework's part and no more. It composes the
// plug-in with MEF, opens a simulated session, builds the mode and its measurements, configures the
// session with the defaults, applies the settings given on the command line, configures what they
// changed, runs the measurement and prints the results.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using IDriverAttribute = NationalInstruments.InstrumentFramework.IDriverAttribute;
using SigAnDriverAttribute = NationalInstruments.InstrumentFramework.RFSigAn.IDriverAttribute;

namespace VnaExample
{
    /// <summary>
    /// Holds one measurement together with the attributes, repeated collections and traces created
    /// for it, so that Configure, Fetch and PrintPanels can walk them as a unit.
    /// </summary>
    public sealed record MeasurementParts(IMeasurement Measurement, List<IDriverAttribute> Attributes, List<IRepeatedAttributesCollection> Collections, List<ITrace> Traces);

    /// <summary>
    /// One fetched plot: the label of its plot group and the attribute that holds the fetched
    /// value.
    /// </summary>
    public sealed record Plot(string Label, IRFmxAttribute Attribute);

    /// <summary>
    /// Only traces with at least one visible plot become results. UnitsLabel is null when the trace
    /// has no units label.
    /// </summary>
    public sealed record TraceResult(string Measurement, ITrace Trace, string UnitsLabel, List<Plot> Plots);

    /// <summary>
    /// Plays the host framework's part for a single simulated session. It owns every attribute of
    /// the mode and its measurements and runs the configure, query and fetch passes over them in a
    /// fixed order.
    /// </summary>
    public sealed class VnaHost
    {
        /// <summary>
        /// The mode operations are initialized on the session and then handed to it, before any
        /// attribute exists. The mode attributes are built over the ports the session reports, and
        /// then each measurement's parts are built with the mode attributes and the shared marker
        /// collection.
        /// </summary>
        public VnaHost(IEnumerable<string> ports)
        {
            ModeFactory = LoadModeFactory();
            Session = new SimulatedSession(ports);
            ModeOperations = ModeFactory.CreateModeOperations();
            ModeOperations.Initialize(Session);
            Session.ModeOperations = ModeOperations;

            var attributeCreationInfo = new AttributeCreationInfo(new PinMapService(Session.GetAvailablePorts()));
            ModeAttributes = ModeFactory.CreateModeAttributes(attributeCreationInfo).ToList();
            // ToDictionary throws ArgumentException when two mode attributes share a tag, so mode
            // tags must be unique.
            ModeAttributesByTag = ModeAttributes.ToDictionary(x => ((SigAnDriverAttribute)x).Tag);
            MarkerCollection = ModeFactory.CreateModeMarkerCollection();
            foreach (var measurement in ModeFactory.CreateMeasurements(ModeAttributes, MarkerCollection, attributeCreationInfo))
            {
                var attributes = measurement.CreateAttributes().ToList();
                var collections = measurement.CreateAttributeCollections(attributeCreationInfo).ToList();
                // Results are created before the traces. Traces are built from the mode attributes
                // plus this measurement's own and from its result collections.
                measurement.CreateResults();
                var traces = measurement.CreateTraces(ModeAttributes.Concat(attributes), measurement.CreateResultCollections(), MarkerCollection).ToList();
                Measurements.Add(new MeasurementParts(measurement, attributes, collections, traces));
            }
            // The reset runs as on opening a session, before the first Configure, so that pass
            // sees the reset values.
            ModeFactory.ResetUIOnlyAttributes(ModeAttributesByTag, AttributeResetReason.OpenSession);
            Configure();
        }

        public IModeFactory ModeFactory { get; }
        public SimulatedSession Session { get; }
        public IModeOperations ModeOperations { get; }
        public List<IDriverAttribute> ModeAttributes { get; }
        public Dictionary<string, IDriverAttribute> ModeAttributesByTag { get; }
        public IMarkerCollection MarkerCollection { get; }
        public List<MeasurementParts> Measurements { get; } = new List<MeasurementParts>();
        public List<string> Reports { get; } = new List<string>();

        /// <summary>
        /// Only the Vna plug-in assembly is composed. Single throws unless exactly one exported
        /// factory has the mode name Vna.
        /// </summary>
        public static IModeFactory LoadModeFactory()
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(NationalInstruments.InstrumentFramework.RFmx.Vna.ModeFactory).Assembly));
            return container.GetExports<IModeFactory, IModeFactoryInformation>().Single(x => x.Metadata.ModeName == "Vna").Value;
        }

        /// <summary>Every attribute of the mode and the measurements, entries of repeated collections included.</summary>
        public List<IRFmxAttribute> AllAttributes() =>
            ModeAttributes.Concat(Measurements.SelectMany(m => m.Attributes.Concat(m.Collections.SelectMany(c =>
                new[] { c.CountAttribute, c.IndexAttribute }.Concat(c.RepeatedAttributeGroupsList.SelectMany(g => g.Attributes))))))
                .Cast<IRFmxAttribute>().ToList();

        /// <summary>
        /// Without an index, the tag is searched across every attribute. With an index, only the
        /// first collection whose groups hold the tag is used, and the group at that position is
        /// returned. For example, Tag[2] gives the third group's attribute when there are three
        /// groups and null when there are two. A tag no collection holds also gives null. A
        /// negative index passes the count test, and the list indexer then throws.
        /// </summary>
        public IRFmxAttribute Find(string tag, int? index = null)
        {
            if (index == null)
            {
                return (IRFmxAttribute)AllAttributes().Cast<IDriverAttribute>().GetAttributeFromTag(tag);
            }
            var groups = Measurements.SelectMany(m => m.Collections).Select(c => c.RepeatedAttributeGroupsList.ToList())
                .FirstOrDefault(g => g.Any(x => x.Attributes.GetAttributeFromTag(tag) != null));
            return groups != null && index < groups.Count ? (IRFmxAttribute)groups[index.Value].Attributes.GetAttributeFromTag(tag) : null;
        }

        /// <summary>Applies "Tag=value" or "Tag[i]=value"; a setting that names no attribute or a value it does not take is reported.</summary>
        public bool Apply(string setting)
        {
            // Group 1 is the tag, group 2 an optional bracketed index, and group 3 the rest of the
            // line after the equals sign. For example, "Averaging_Count=20" gives tag
            // Averaging_Count, no index and value 20, while "X[1]=a=b" gives index 1 and value
            // "a=b". An empty value is allowed.
            var match = Regex.Match(setting, @"^(\w+)(?:\[(\d+)\])?=(.*)$");
            // A setting that fails the pattern, such as a bare word, leaves attribute null and is
            // reported like an unknown tag. An index with more digits than int holds makes
            // int.Parse throw OverflowException.
            var attribute = match.Success ? Find(match.Groups[1].Value, match.Groups[2].Success ? int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) : null) : null;
            if (attribute == null)
            {
                Reports.Add($"No attribute for setting '{setting}'.");
                return false;
            }
            // The attribute itself decides whether the text is a valid value. Main calls Configure
            // only after every setting has been applied.
            if (!attribute.TrySetValueFromString(match.Groups[3].Value))
            {
                Reports.Add($"'{match.Groups[3].Value}' is not a value of {attribute.Tag}.");
                return false;
            }
            return true;
        }

        /// <summary>Configures as the host does: state checkers, CheckForConfigure and Configure in order, then reads everything back.</summary>
        public void Configure()
        {
            // Every state is updated first so the checkers see current values. Only then are the
            // dirty attributes collected as the changed set that every CheckForConfigure receives.
            var attributes = AllAttributes();
            var driverAttributes = attributes.Cast<IDriverAttribute>().ToList();
            attributes.ForEach(x => x.UpdateState(driverAttributes, null));
            var changed = attributes.Where(x => x.IsDirty).ToList();
            // Attributes are visited in AllAttributes order, mode attributes before each
            // measurement's own and collection attributes, so the order of the mode's attribute
            // list carries over into configuration.
            foreach (var attribute in attributes)
            {
                attribute.CheckForConfigure(attributes, changed, null, Session);
                // Configure is sent only when the attribute's state checker agrees, given the same
                // changed set.
                if (attribute.StateChecker.CheckForConfigure(attribute, driverAttributes, changed, null))
                {
                    attribute.Configure(Session);
                }
            }
            Query();
        }

        public void Query()
        {
            // Every attribute is read back and then marked clean, so the next Configure counts
            // only later changes as dirty. States are then updated against the read-back values.
            var attributes = AllAttributes();
            attributes.ForEach(x => x.Query(Session));
            attributes.ForEach(x => x.MarkClean());
            var driverAttributes = attributes.Cast<IDriverAttribute>().ToList();
            attributes.ForEach(x => x.UpdateState(driverAttributes, null));
        }

        /// <summary>Runs the measurement: fetches every plot its checkers show, over the session's frequency list.</summary>
        public List<TraceResult> Fetch()
        {
            // Throws when the mode has no FrequencyList attribute or it is not a double array. Its
            // current value supplies the x values for point waveform plots.
            var frequencyList = ((Attribute<double[]>)ModeAttributesByTag["FrequencyList"]).CurrentValue;
            var attributes = AllAttributes().Cast<IDriverAttribute>().ToList();
            var results = new List<TraceResult>();
            foreach (var parts in Measurements)
            {
                foreach (var trace in parts.Traces)
                {
                    var collection = trace.PlotManager.DataAttributesCollection;
                    ((IRFmxAttribute)collection.CountAttribute).Query(Session);
                    var plots = new List<Plot>();
                    foreach (PlotSpecificationGroup group in collection.RepeatedAttributeGroupsList)
                    {
                        foreach (IRFmxAttribute plot in group.Attributes)
                        {
                            // Each plot's state is updated here so that Visible reflects the
                            // current settings. Hidden plots are neither queried nor returned.
                            plot.UpdateState(attributes, null);
                            if (!plot.Visible) continue;
                            // Point waveforms receive the frequency list before their query.
                            if (plot is PointWaveformAttribute pointWaveform) pointWaveform.FrequencyList = frequencyList;
                            plot.Query(Session);
                            plots.Add(new Plot(group.LabelStrategy.Label, plot));
                        }
                    }
                    // A trace whose plots are all hidden is left out of the results.
                    if (plots.Any())
                    {
                        results.Add(new TraceResult(parts.Measurement.Name, trace, trace.UnitsLabel?.Label, plots));
                    }
                }
            }
            return results;
        }
    }

    public static class Program
    {
        /// <summary>
        /// --ports takes the next argument as a comma-separated list, defaulting to port1 and
        /// port2. --panels prints the settings panels, --debug sets the session's debug status, and
        /// anything else is passed to Apply. For example, "--ports a,b Averaging_Count=20" gives
        /// ports a and b and one setting.
        /// </summary>
        public static int Main(string[] args)
        {
            var ports = new[] { "port1", "port2" };
            bool panels = false, debug = false;
            var settings = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                // A trailing --ports has no value, fails this test and falls to the last branch as
                // a setting, which Apply then reports.
                if (args[i] == "--ports" && i + 1 < args.Length) ports = args[++i].Split(',');
                else if (args[i] == "--panels") panels = true;
                else if (args[i] == "--debug") debug = true;
                else settings.Add(args[i]);
            }

            var host = new VnaHost(ports);
            host.Session.DebugStatus = debug;
            Console.WriteLine($"Mode Vna, ports {string.Join(", ", ports)}; measurements: "
                + string.Join(", ", host.ModeFactory.GetSupportedMeasurements().Select(x => $"{x} ({host.ModeFactory.MeasurementEnabledAttributeIdentifiersByName[x]})")));
            // Settings are applied in command-line order and their results are ignored here;
            // failures collect in Reports and are printed after the run.
            settings.ForEach(x => host.Apply(x));
            // A single Configure after all the settings, so its changed set holds every one of
            // them at once.
            host.Configure();
            var traces = host.Fetch();

            host.Reports.ForEach(x => Console.WriteLine("Setting not applied: " + x));
            Console.WriteLine("Session:");
            foreach (var (selectorString, identifier, value) in host.Session.StoredAttributes)
            {
                // Double arrays are joined with commas and other values go through Convert, both
                // culture-invariant, so numbers print with a dot in every locale.
                Console.WriteLine($"  {selectorString} {identifier} = {(value is double[] list ? string.Join(",", list.Select(x => x.ToString(CultureInfo.InvariantCulture))) : Convert.ToString(value, CultureInfo.InvariantCulture))}");
            }
            Console.WriteLine("Notifications:");
            foreach (var (kind, title, message) in host.Session.Notifications)
            {
                // Newlines are flattened so each notification stays on one line.
                Console.WriteLine($"  {kind}: {title}: {message.Replace(Environment.NewLine, " ")}");
            }
            Console.WriteLine("Traces:");
            foreach (var trace in traces)
            {
                Console.WriteLine($"  {trace.Measurement} {trace.Trace.Name}{(trace.UnitsLabel == null ? string.Empty : $" [{trace.UnitsLabel}]")}");
                trace.Plots.ForEach(x => Console.WriteLine($"    {x.Label}: {x.Attribute.CurrentValueAsString}"));
            }
            if (panels)
            {
                PrintPanels(host);
            }
            return 0;
        }

        /// <summary>
        /// The mode panel gets an empty collection map. Each measurement panel gets its attributes
        /// keyed by tag and its collections keyed by their index attribute's tag. The cast throws
        /// InvalidCastException for a panel of any other type.
        /// </summary>
        private static void PrintPanels(VnaHost host)
        {
            var builder = new SettingsPanelBuilder();
            var modeCollections = new Dictionary<string, IRepeatedAttributesCollection>();
            var modePanel = host.ModeFactory.CreateSettingsPanel();
            PrintPanel("Mode", modePanel.CreateTier1ViewModelAttributes(builder, host.ModeAttributesByTag, modeCollections),
                modePanel.CreateTierTwoListItems(builder, host.ModeAttributesByTag, modeCollections));
            foreach (var parts in host.Measurements)
            {
                var attributes = parts.Attributes.ToDictionary(x => ((SigAnDriverAttribute)x).Tag);
                var collections = parts.Collections.ToDictionary(x => ((SigAnDriverAttribute)x.IndexAttribute).Tag);
                var panel = (IMeasurementSettingsPanelMultipleMeasurements)parts.Measurement.SettingsPanel;
                PrintPanel(parts.Measurement.Name, panel.CreateTier1ViewModelAttributes(builder, attributes, collections), panel.CreateTierTwoListItems(builder, attributes, collections));
            }
        }

        private static void PrintPanel(string name, IEnumerable<IViewModelAttribute> tierOne, IEnumerable<IInstrumentPanelsTierTwoListItem> tierTwo)
        {
            Console.WriteLine($"Panel {name}, tier one:");
            PrintRows(tierOne, "  ");
            foreach (var item in tierTwo)
            {
                Console.WriteLine($"Panel {name}, tier two item {item.DisplayName} ({item.UniqueIdentifier}):");
                PrintRows(item.CreateAttributes(), "  ");
            }
        }

        private static void PrintRows(IEnumerable<IViewModelAttribute> rows, string indent)
        {
            foreach (var row in rows)
            {
                // && binds tighter than ||, so a row prints as a bracketed header when it has
                // children, or when its value is empty and it is hidden. Otherwise it prints as
                // label = value, marked hidden or with a file dialog when those apply. Children
                // are indented two more spaces per level.
                Console.WriteLine(row.Children.Any() || row.Value.Length == 0 && !row.Visible ? $"{indent}[{row.Label}]" : $"{indent}{row.Label} = {row.Value}{(row.Visible ? string.Empty : " (hidden)")}{(row.FileDialog == null ? string.Empty : $" [file dialog {row.FileDialog}]")}");
                PrintRows(row.Children, indent + "  ");
            }
        }
    }
}
