/*
 * Builds the five display traces of a waves measurement: magnitude, phase, Smith chart, inverse
 * Smith chart and polar chart. Each trace gets its own plot manager, built from a fresh count
 * attribute, a fresh index attribute and a per-row delegate that creates one plot specification
 * group per wave index. Each group holds one read-only trace attribute whose selector comes from
 * the parent index attribute, the wave specifier and the index. That attribute is fetched by a
 * static mode operation and shown only when the measurement-enabled and format checks pass. Plot
 * labels come from the matching row of the waves configuration collection given to the
 * constructor, so that collection needs a row for every index the plot managers request.
 */
using NationalInstruments.Controls;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;
using AttributeFactory = NationalInstruments.InstrumentFramework.RFmx.RFSigAn.AttributeFactory;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Waves.Internal
{
    internal sealed class MeasurementTraces
    {
        /// <summary>
        /// Folder under which every attribute created in this class is grouped.
        /// </summary>
        private const string WavesFolder = "Waves";

        /// <summary>
        /// Per-wave configuration rows, read by CreatePlotLabelStrategy at the same index a plot
        /// manager passes to the group delegates.
        /// </summary>
        private readonly IRepeatedAttributesCollection _wavesConfigurationCollection;

        /// <summary>
        /// The collection is only stored here, and its rows are looked up later, each time a plot
        /// group is created.
        /// </summary>
        public MeasurementTraces(IRepeatedAttributesCollection wavesConfigurationCollection)
        {
            _wavesConfigurationCollection = wavesConfigurationCollection;
        }

        /// <summary>
        /// Each trace gets its own availability sequence and its own plot manager, while the three
        /// chart traces share one frequency attribute. The magnitude label delegate runs only when
        /// the label is requested. It reads the Y-axis units label from the current value of the
        /// first leaf attribute, so at least one leaf must exist by then, since First throws on an
        /// empty sequence. Its cast to Attribute&lt;PointWaveform&gt; matches
        /// CreateMagnitudeInstance, which adds only point waveform attributes. The Smith and
        /// inverse Smith traces differ in display mode (impedance versus admittance), label and
        /// tag, and both fetch impedance data.
        /// </summary>
        public IEnumerable<ITrace> CreateMeasurementTraces(IEnumerable<IDriverAttribute> modeAttributes)
        {
            // Get frequency attribute
            var frequencyAttribute = modeAttributes.GetAttributeFromTag(AttributeTag.FrequencyList.ToString());

            // Create magnitude plot manager
            var wavesMagnitudeTracePlotManager = CreatePlotManager(CreateMagnitudeInstance);

            // Create traces
            return new List<ITrace>
            {
                TraceFactory.CreateVnaMagnitudeTrace(
                    GetAttributesDeterminingTraceAvailability(modeAttributes),
                    Strings.Magnitude,
                    ConfigurationLexicon.WavesMagnitudeTrace,
                    wavesMagnitudeTracePlotManager,
                    new DelegateBasedLabelStrategy( () => ((Attribute<PointWaveform>)wavesMagnitudeTracePlotManager.DataAttributesCollection.CollectFirstOrDefaultLeafNodeAttributes().First()).CurrentValue.YAxisUnits.UnitsLabel)),
                TraceFactory.CreateVnaPhaseTrace(
                    GetAttributesDeterminingTraceAvailability(modeAttributes),
                    Strings.Phase,
                    ConfigurationLexicon.WavesPhaseTrace,
                    CreatePlotManager(CreatePhaseInstance)),
                TraceFactory.CreateSmithChartTrace(
                    GetAttributesDeterminingTraceAvailability(modeAttributes),
                    Strings.SmithChart,
                    ConfigurationLexicon.WavesSmithChartTrace,
                    frequencyAttribute,
                    SmithDisplayModes.Impedance,
                    CreatePlotManager(CreateSmithChartInstance)),
                TraceFactory.CreateSmithChartTrace(
                    GetAttributesDeterminingTraceAvailability(modeAttributes),
                    Strings.InverseSmithChart,
                    ConfigurationLexicon.WavesInverseSmithChartTrace,
                    frequencyAttribute,
                    SmithDisplayModes.Admittance,
                    CreatePlotManager(CreateInverseSmithChartInstance)),
                TraceFactory.CreatePolarChartTrace(
                    GetAttributesDeterminingTraceAvailability(modeAttributes),
                    Strings.PolarChart,
                    ConfigurationLexicon.WavesPolarChartTrace,
                    frequencyAttribute,
                    CreatePlotManager(CreatePolarChartInstance))
            };
        }

        /// <summary>
        /// New count and index attributes are made on every call, so no two plot managers share
        /// repeat state. The delegate is called with the repeated collection and a row index to
        /// build each row's group.
        /// </summary>
        private IPlotManager CreatePlotManager(PlotSpecificationGroupFactory.CreatePlotSpecificationGroupDelegate createPlotSpecificationGroupDelegate)
        {
            return PlotManagerFactory.CreatePlotManager(
                RepeatedCollectionWithPlotSpecificationGroupsFactory.CreateFactory(
                    CreateRepeatedCollectionCountAttribute(),
                    CreateRepeatedCollectionIndexAttribute(),
                    createPlotSpecificationGroupDelegate));
        }

        /// <summary>
        /// Count of wave rows, reset before each measurement. Its range of 1 to int.MaxValue keeps
        /// at least one row. Its selector addresses only signal 0.
        /// </summary>
        private IDriverAttribute CreateRepeatedCollectionCountAttribute()
        {
            return AttributeFactory.CreateIntegerCoercibleAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.ResetBeforeMeasurement,
                13639682,
                new Dictionary<string, int>()
                {
                    { Constants.SignalSpecifier, 0 }
                },
                true,
                false,
                "Number of Waves",
                AttributeTag.Waves_Trace_NumberOfWaves.ToString(),
                WavesFolder,
                new DefaultStateChecker(),
                1,
                new DefaultMetricUnitsChecker(Units.None),
                new Range(1, int.MaxValue),
                true);
        }

        /// <summary>
        /// Index attribute whose enum has the single entry 0 labelled "0". Its selector carries
        /// both signal and results specifiers at 0, and RemoveResultSpecifier later drops the
        /// results entry again for the format check.
        /// </summary>
        private IDriverAttribute CreateRepeatedCollectionIndexAttribute()
        {
            return AttributeFactory.CreateEnumAttribute<long>(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Normal,
                0,
                new Dictionary<string, int>()
                {
                    { Constants.SignalSpecifier, 0 },
                    { Constants.ResultsSpecifier, 0 }
                },
                false,
                false,
                "Waves Index",
                AttributeTag.Waves_Trace_WavesIndex.ToString(),
                WavesFolder,
                new DefaultStateChecker(),
                new Dictionary<long, string>()
                {
                    { 0, "0" }
                },
                0,
                true,
                false);
        }

        /// <summary>
        /// Builds the magnitude group for one wave row. Its y units follow the Waves_MagnitudeUnits
        /// enum value: for example DBM maps to dBm, Linear to Volts and UnsignedLinear to Watts.
        /// The trace is visible only when the format is Magnitude.
        /// </summary>
        private IPlotSpecificationGroup CreateMagnitudeInstance(IRepeatedAttributesCollection parent, int index)
        {
            var traceAttributes = new List<IDriverAttribute>();

            traceAttributes.Add(CreatePointWaveformTraceAttribute(
                parent.IndexAttribute,
                index,
                Strings.Magnitude,
                AttributeTag.Waves_Trace_MagnitudeTrace.ToString(),
                new EnumValueBasedUnitsChecker<long>(
                    AttributeTag.Waves_MagnitudeUnits.ToString(),
                    new Dictionary<long, Units>()
                    {
                        { (long)WavesMagnitudeUnits.DBPower, Units.dBpW },
                        { (long)WavesMagnitudeUnits.DBM, Units.dBm },
                        { (long)WavesMagnitudeUnits.DBmV, Units.dBmV },
                        { (long)WavesMagnitudeUnits.DBuV, Units.dBuV },
                        { (long)WavesMagnitudeUnits.DBW, Units.dBW },
                        { (long)WavesMagnitudeUnits.Linear, Units.Volts },
                        { (long)WavesMagnitudeUnits.UnsignedLinear, Units.Watts }
                    }),
                Format.Magnitude,
                StaticModeOperations.FetchWavesMagnitudeTrace));

            // The group has no nested repeated collections, and its label comes from the
            // configuration row at the same index.
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(traceAttributes, new List<IRepeatedAttributesCollection>(), CreatePlotLabelStrategy(index));
        }

        /// <summary>
        /// Phase group for one wave row, with fixed degree units, visible only under the Phase
        /// format.
        /// </summary>
        private IPlotSpecificationGroup CreatePhaseInstance(IRepeatedAttributesCollection parent, int index)
        {
            var traceAttributes = new List<IDriverAttribute>()
            {
                CreatePointWaveformTraceAttribute(
                    parent.IndexAttribute,
                    index,
                    Strings.Phase,
                    AttributeTag.Waves_Trace_PhaseTrace.ToString(),
                    new DefaultMetricUnitsChecker(Units.Degrees),
                    Format.Phase,
                    StaticModeOperations.FetchWavesPhaseTrace),
            };

            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(traceAttributes, new List<IRepeatedAttributesCollection>(), CreatePlotLabelStrategy(index));
        }

        /// <summary>
        /// Complex impedance array for the impedance Smith chart, visible only under the Complex
        /// format.
        /// </summary>
        private IPlotSpecificationGroup CreateSmithChartInstance(IRepeatedAttributesCollection parent, int index)
        {
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(
                new List<IDriverAttribute>()
                {
                    CreateComplexSingleArrayTraceAttribute(
                        parent.IndexAttribute,
                        index,
                        Strings.SmithChart,
                        AttributeTag.Waves_Trace_SmithChartTrace.ToString(),
                        Format.Complex,
                        StaticModeOperations.FetchWavesImpedanceData),
                },
                new List<IRepeatedAttributesCollection>(),
                CreatePlotLabelStrategy(index));
        }

        /// <summary>
        /// Same fetch and format as the Smith chart, under its own label and tag, so only the
        /// trace's admittance display mode sets the two apart.
        /// </summary>
        private IPlotSpecificationGroup CreateInverseSmithChartInstance(IRepeatedAttributesCollection parent, int index)
        {
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(
                new List<IDriverAttribute>()
                {
                    CreateComplexSingleArrayTraceAttribute(
                        parent.IndexAttribute,
                        index,
                        Strings.InverseSmithChart,
                        AttributeTag.Waves_Trace_InverseSmithChartTrace.ToString(),
                        Format.Complex,
                        StaticModeOperations.FetchWavesImpedanceData),
                },
                new List<IRepeatedAttributesCollection>(),
                CreatePlotLabelStrategy(index));
        }
        
        /// <summary>
        /// Complex array fetched by the polar chart operation, shown under the Complex format.
        /// </summary>
        private IPlotSpecificationGroup CreatePolarChartInstance(IRepeatedAttributesCollection parent, int index)
        {
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(
                new List<IDriverAttribute>()
                {
                    CreateComplexSingleArrayTraceAttribute(
                        parent.IndexAttribute,
                        index,
                        Strings.PolarChart,
                        AttributeTag.Waves_Trace_PolarChartTrace.ToString(),
                        Format.Complex,
                        StaticModeOperations.FetchWavesPolarChartTrace),
                },
                new List<IRepeatedAttributesCollection>(),
                CreatePlotLabelStrategy(index));
        }

        /// <summary>
        /// Tags are turned into strings once and shared by the static helpers below.
        /// </summary>
        private static readonly string _measurementEnabledTag = AttributeTag.Waves_MeasurementEnabled.ToString();
        private static readonly string _formatAttributeTag = AttributeTag.Waves_Format.ToString();

        /// <summary>
        /// Creates a read-only point waveform reset before each measurement, with its x axis in
        /// hertz. The visibility check reads the format attribute through the same selector minus
        /// its results entry.
        /// </summary>
        private static IDriverAttribute CreatePointWaveformTraceAttribute(IDriverAttribute parentIndexAttribute, int index, string label, string traceTag, IUnitsChecker unitsChecker, Format formatDeterminingTraceVisibility, AttributeFactory.FetchPointTraceDelegate fetchPointTraceDelegate)
        {
            // Selector built from the parent index attribute plus the wave specifier set to this
            // row's index.
            var selectorString = AttributeUtility.AppendSelectorString(parentIndexAttribute, Constants.WavesMeasurementWaveSpecifier, index);

            return AttributeFactory.CreatePointWaveformAttribute(
            AttributeAccess.ReadOnly,
            UpdateBehavior.ResetBeforeMeasurement,
            0,
            selectorString,
            true,
            label,
            traceTag,
            WavesFolder,
            CreateFormatBasedVisibilityStateChecker(formatDeterminingTraceVisibility, RemoveResultSpecifier(selectorString)),
            fetchPointTraceDelegate,
            Units.Hertz,
            unitsChecker);
        }

        /// <summary>
        /// Creates a read-only complex array trace with no units. The same selector feeds both the
        /// element selector builder and, minus its results entry, the format visibility check.
        /// </summary>
        private static IDriverAttribute CreateComplexSingleArrayTraceAttribute(IDriverAttribute parentIndexAttribute, int index, string label, string traceTag, Format formatDeterminingTraceVisibility, AttributeFactory.FetchComplexTraceArrayDelegate fetchComplexTraceArrayDelegate)
        {
            var selectorString = AttributeUtility.AppendSelectorString(parentIndexAttribute, Constants.WavesMeasurementWaveSpecifier, index);

            return AttributeFactory.CreateComplexSingleArrayAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.ResetBeforeMeasurement,
                0,
                selectorString,
                true,
                label,
                traceTag,
                WavesFolder,
                CreateFormatBasedVisibilityStateChecker(formatDeterminingTraceVisibility, RemoveResultSpecifier(selectorString)),
                new SingleElementSelectorStringsBuilder(selectorString),
                fetchComplexTraceArrayDelegate,
                new DefaultMetricUnitsChecker(Units.None),
                new List<string>());
        }

        /// <summary>
        /// Works on a copy, so the trace's own selector keeps its results entry. Removing an absent
        /// key leaves the copy unchanged. For example, entries for signal, results and wave become
        /// just signal and wave.
        /// </summary>
        private static Dictionary<string, int> RemoveResultSpecifier(IDictionary<string, int> selectorString)
        {
            var formatAttributeSelectorString = new Dictionary<string, int>(selectorString);
            formatAttributeSelectorString.Remove(Constants.ResultsSpecifier);
            return formatAttributeSelectorString;
        }

        /// <summary>
        /// Visibility needs both checkers, one keyed on the measurement-enabled attribute and one
        /// comparing the format attribute, read at the reduced selector, with the format this trace
        /// expects.
        /// </summary>
        private static VisibilityStateChecker CreateFormatBasedVisibilityStateChecker(Format formatDeterminingTraceVisibility, IDictionary<string, int> formatAttributeSelectorString)
        {
            return new VisibilityStateChecker(
               new List<IStateChecker>{
               new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementEnabledTag),
               new FormatBasedVisibilityStateChecker(_formatAttributeTag, formatDeterminingTraceVisibility, formatAttributeSelectorString)});
        }

        /// <summary>
        /// Wraps the single measurement-enabled attribute as a sequence, the form the trace factory
        /// takes for availability.
        /// </summary>
        private static IEnumerable<IDriverAttribute> GetAttributesDeterminingTraceAvailability(IEnumerable<IDriverAttribute> modeAttributes)
        {
            return modeAttributes.GetAttributeFromTag(_measurementEnabledTag).ToEnumerable();
        }

        /// <summary>
        /// ElementAt throws if index is not below the number of configuration rows. The casts throw
        /// if a row holds these tags with other attribute types.
        /// </summary>
        private IPlotLabelStrategy CreatePlotLabelStrategy(int index)
        {
            var row = _wavesConfigurationCollection.RepeatedAttributeGroupsList.ElementAt(index);

            var receiverAttribute = (IEnumAttribute<long>)row.Attributes.GetAttributeFromTag(AttributeTag.Waves_Receiver.ToString());
            var receiverPortAttribute = (IEnumAttribute<RF.Port>)row.Attributes.GetAttributeFromTag(AttributeTag.Waves_ReceiverPort.ToString());
            var sourcePortAttribute = (IEnumAttribute<RF.Port>)row.Attributes.GetAttributeFromTag(AttributeTag.Waves_SourcePort.ToString());

            return new WavePlotLabelStrategy(
                receiverAttribute,
                receiverPortAttribute,
                sourcePortAttribute);
        }
    }
}
