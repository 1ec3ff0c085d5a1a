/*
 * Builds the five S-parameter result traces: magnitude, phase, Smith chart, inverse Smith chart
 * and polar chart. CreateMeasurementTraces looks up the shared mode attributes and gives each
 * trace its own plot manager. Each plot manager is built from fresh count and index attributes and
 * a per-index delegate. Each delegate creates one read-only trace attribute whose selector extends
 * the parent index attribute with the S-parameter specifier. That attribute's visibility depends
 * on the measurement-enabled attribute and on the entry's Format. Plot labels come from the port
 * attributes of the same-indexed entry in the constructor's configuration collection.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Controls;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;
using AttributeFactory = NationalInstruments.InstrumentFramework.RFmx.RFSigAn.AttributeFactory;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.SParams.Internal
{
    /// <summary>
    /// Holds only the configuration collection. Every other member is static, or is a factory used
    /// while the traces are being built.
    /// </summary>
    internal sealed class MeasurementTraces
    {
        /// <summary>
        /// Folder name given to every attribute created here: the count, the index and all five
        /// trace attributes.
        /// </summary>
        private const string SParamFolder = "S-Param";
        /// <summary>
        /// Read only by CreatePlotLabelStrategy, which takes the entry at a plot's index, so the
        /// entries here must line up with the plot indexes.
        /// </summary>
        private readonly IRepeatedAttributesCollection _sparamsConfigurationCollection;
        /// <summary>
        /// Tag strings are computed once. They are shared by the visibility checkers and by the
        /// availability lookup.
        /// </summary>
        private static readonly string _measurementEnabledTag = AttributeTag.SParams_MeasurementEnabled.ToString();
        private static readonly string _formatAttributeTag = AttributeTag.SParams_Format.ToString();

        /// <summary>
        /// The collection is stored without a check. It is first read when a plot label is created.
        /// </summary>
        public MeasurementTraces(IRepeatedAttributesCollection sparamsConfigurationCollection)
        {
            _sparamsConfigurationCollection = sparamsConfigurationCollection;
        }

        /// <summary>
        /// Returns the traces in a fixed order: magnitude, phase, Smith chart, inverse Smith chart,
        /// polar chart. Each trace gets its own plot manager and its own availability enumerable.
        /// </summary>
        public IEnumerable<ITrace> CreateMeasurementTraces(IEnumerable<IDriverAttribute> modeAttributes)
        {
            // Only the three chart traces take the frequency list. The magnitude and phase traces
            // are built without it.
            IDriverAttribute frequencyListAttribute = AttributeUtility.GetAttributeFromTag(modeAttributes, AttributeTag.FrequencyList.ToString());

            IPlotManager magnitudePlotManager = CreatePlotManager(CreateMagnitudeInstance);

            // The direct cast throws InvalidCastException if the attribute under this tag is not a
            // long enum. The magnitude trace label follows the value of this units attribute.
            InstrumentFramework.RFSigAn.IEnumAttribute<long> magnitudeUnitsAttribute = (InstrumentFramework.RFSigAn.IEnumAttribute<long>)AttributeUtility.GetAttributeFromTag(modeAttributes, AttributeTag.SParams_MagnitudeUnits.ToString());
            // The Smith and inverse Smith traces differ in display mode: Impedance for the first,
            // Admittance for the second.
            return new List<ITrace>()
            {
                TraceFactory.CreateVnaMagnitudeTrace(GetAttributesDeterminingTraceAvailability(modeAttributes), Strings.Magnitude, ConfigurationLexicon.SParamsMagnitudeTrace, magnitudePlotManager,
                    new EnumAttributeBasedLabelStrategy(magnitudeUnitsAttribute)),
                TraceFactory.CreateVnaPhaseTrace(GetAttributesDeterminingTraceAvailability(modeAttributes), Strings.Phase, ConfigurationLexicon.SParamsPhaseTrace, CreatePlotManager(CreatePhaseInstance)),
                TraceFactory.CreateSmithChartTrace(GetAttributesDeterminingTraceAvailability(modeAttributes), Strings.SmithChart, ConfigurationLexicon.SParamsSmithChartTrace, frequencyListAttribute, SmithDisplayModes.Impedance, CreatePlotManager(CreateSmithChartInstance)),
                TraceFactory.CreateSmithChartTrace(GetAttributesDeterminingTraceAvailability(modeAttributes), Strings.InverseSmithChart, ConfigurationLexicon.SParamsInverseSmithChartTrace, frequencyListAttribute, SmithDisplayModes.Admittance,
                    CreatePlotManager(CreateInverseSmithChartInstance)),
                TraceFactory.CreatePolarChartTrace(GetAttributesDeterminingTraceAvailability(modeAttributes), Strings.PolarChart, ConfigurationLexicon.SParamsPolarChartTrace, frequencyListAttribute, CreatePlotManager(CreatePolarChartInstance))
            };
        }

        /// <summary>
        /// Each call creates new count and index attributes, so no two plot managers share them.
        /// The delegate receives the repeated collection and an index, and returns that index's
        /// plot specification group.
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
        /// The repeated-collection count. Its Range keeps it between 1 and int.MaxValue, so a plot
        /// manager never models zero S-parameters. Its selector carries only the signal specifier
        /// at 0.
        /// </summary>
        private IDriverAttribute CreateRepeatedCollectionCountAttribute()
        {
            return AttributeFactory.CreateIntegerCoercibleAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.Results,
                13635586,
                new Dictionary<string, int>() { { Constants.SignalSpecifier, 0 } },
                true,
                false,
                "Number of S-Parameters",
                AttributeTag.SParams_Trace_NumberOfSParameters.ToString(),
                SParamFolder,
                new DefaultStateChecker(),
                1,
                new DefaultMetricUnitsChecker(Units.None),
                new Range(1, int.MaxValue),
                true
            );
        }

        /// <summary>
        /// The repeated-collection index, an enum whose only listed value is 0. Its selector
        /// carries both the signal and results specifiers. The trace selectors are extended from
        /// this attribute, which is why RemoveResultSpecifier is needed later.
        /// </summary>
        private IDriverAttribute CreateRepeatedCollectionIndexAttribute()
        {
            return AttributeFactory.CreateEnumAttribute<long>(
                AttributeAccess.ReadWrite,
                UpdateBehavior.SettingsSupported,
                0,
                new Dictionary<string, int>() { { Constants.SignalSpecifier, 0 }, {Constants.ResultsSpecifier, 0}},
                false,
                false,
                "S-Params Index",
                AttributeTag.SParams_Trace_SParametersIndex.ToString(),
                SParamFolder,
                new DefaultStateChecker(),
                new Dictionary<long, string>() { { 0, "0" } },
                0,
                true,
                false
            );
        }


        /// <summary>
        /// Magnitude plot for one entry. It is tied to Format.Magnitude, and its units follow the
        /// MagnitudeUnits setting.
        /// </summary>
        private IPlotSpecificationGroup CreateMagnitudeInstance(IRepeatedAttributesCollection parent, int index)
        {
            IList<IDriverAttribute> plotAttributes = new List<IDriverAttribute>();
            plotAttributes.Add(CreatePointWaveformTraceAttribute(
                parent.IndexAttribute,
                index,
                Strings.Magnitude,
                AttributeTag.SParams_Trace_MagnitudeTrace.ToString(),
                new EnumValueBasedUnitsChecker<long>(AttributeTag.SParams_MagnitudeUnits.ToString(),
                    new Dictionary<long, Units>()
                    {
                        { 0, Units.Decibels },
                        { 1, Units.None }
                    }),
                Format.Magnitude,
                StaticModeOperations.FetchSParamsMagnitudeTrace));

            // The empty list means this group has no nested repeated collections. The label
            // strategy uses the same index as the trace attribute.
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(plotAttributes, new List<IRepeatedAttributesCollection>(),
                CreatePlotLabelStrategy(index));
        }

        /// <summary>
        /// Phase plot for one entry. Its units are fixed at radians, whatever the other settings
        /// are.
        /// </summary>
        private IPlotSpecificationGroup CreatePhaseInstance(IRepeatedAttributesCollection parent, int index)
        {
            IList<IDriverAttribute> plotAttributes = new List<IDriverAttribute>() { CreatePointWaveformTraceAttribute(
                parent.IndexAttribute,
                index,
                Strings.Phase,
                AttributeTag.SParams_Trace_PhaseTrace.ToString(),
                new DefaultMetricUnitsChecker(Units.Radians),
                Format.Phase,
                StaticModeOperations.FetchSParamsPhaseTrace) };
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(plotAttributes, new List<IRepeatedAttributesCollection>(), CreatePlotLabelStrategy(index));
        }

        /// <summary>
        /// Smith chart plot, shown when the entry's Format is Complex. It fetches impedance data.
        /// </summary>
        private IPlotSpecificationGroup CreateSmithChartInstance(IRepeatedAttributesCollection parent, int index)
        {
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(new List<IDriverAttribute>
            {
                CreateComplexSingleArrayTraceAttribute(
                    parent.IndexAttribute,
                    index,
                    Strings.SmithChart,
                    AttributeTag.SParams_Trace_SmithChartTrace.ToString(),
                    Format.Complex,
                    StaticModeOperations.FetchSParamsImpedanceData)
            }, new List<IRepeatedAttributesCollection>(), CreatePlotLabelStrategy(index));
        }

        /// <summary>
        /// Fetches the same impedance data as the Smith chart. The admittance view comes from
        /// SmithDisplayModes.Admittance, which CreateMeasurementTraces passes in.
        /// </summary>
        private IPlotSpecificationGroup CreateInverseSmithChartInstance(IRepeatedAttributesCollection parent, int index)
        {
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(new List<IDriverAttribute>
            {
                CreateComplexSingleArrayTraceAttribute(
                    parent.IndexAttribute,
                    index,
                    Strings.InverseSmithChart,
                    AttributeTag.SParams_Trace_InverseSmithChartTrace.ToString(),
                    Format.Complex,
                    StaticModeOperations.FetchSParamsImpedanceData)
            }, new List<IRepeatedAttributesCollection>(), CreatePlotLabelStrategy(index));
        }

        /// <summary>
        /// Polar plot, also tied to Format.Complex, but it fetches with its own polar-chart
        /// delegate.
        /// </summary>
        private IPlotSpecificationGroup CreatePolarChartInstance(IRepeatedAttributesCollection parent, int index)
        {
            return PlotSpecificationGroupFactory.CreatePlotSpecificationGroup(new List<IDriverAttribute>
            {
                CreateComplexSingleArrayTraceAttribute(
                    parent.IndexAttribute,
                    index,
                    Strings.PolarChart,
                    AttributeTag.SParams_Trace_PolarChartTrace.ToString(),
                    Format.Complex,
                    StaticModeOperations.FetchSParamsPolarChartTrace)
            }, new List<IRepeatedAttributesCollection>(), CreatePlotLabelStrategy(index));
        }

        // Trace Attribute
        private static IDriverAttribute CreatePointWaveformTraceAttribute(
            IDriverAttribute parentIndexAttribute,
            int index,
            string label,
            string traceTag,
            IUnitsChecker unitsChecker,
            Format formatDeterminingTraceVisibility,
            AttributeFactory.FetchPointTraceDelegate fetchPointTraceDelegate)
        {
            // The full selector, results key included, addresses the fetched trace. The visibility
            // checker gets a copy without the results key.
            var selectorString = AttributeUtility.AppendSelectorString(parentIndexAttribute, Constants.SParamsMeasurementSParamSpecifier, index);
            // Units.Count labels the point axis. The unitsChecker supplies the value units.
            return AttributeFactory.CreatePointWaveformAttribute(AttributeAccess.ReadOnly, UpdateBehavior.Results,
                0,
                selectorString,
                true,
                label,
                traceTag,
                SParamFolder,
                CreateFormatBasedVisibilityStateChecker(formatDeterminingTraceVisibility, RemoveResultSpecifier(selectorString)),
                fetchPointTraceDelegate,
                Units.Count,
                unitsChecker);
        }

        // Trace Attribute
        private static IDriverAttribute CreateComplexSingleArrayTraceAttribute(
            IDriverAttribute parentIndexAttribute,
            int index,
            string label,
            string traceTag,
            Format formatDeterminingTraceVisibility,
            AttributeFactory.FetchComplexTraceArrayDelegate fetchComplexTraceArrayDelegate)
        {
            // Same selector handling as the point-waveform path. In addition, the full selector
            // seeds the single-element selector builder.
            IDictionary<string, int> selectorString = AttributeUtility.AppendSelectorString(parentIndexAttribute, Constants.SParamsMeasurementSParamSpecifier, index);
            return AttributeFactory.CreateComplexSingleArrayAttribute(AttributeAccess.ReadOnly, UpdateBehavior.Results,
                0,
                selectorString,
                true,
                label,
                traceTag,
                SParamFolder,
                CreateFormatBasedVisibilityStateChecker(formatDeterminingTraceVisibility, RemoveResultSpecifier(selectorString)),
                new SingleElementSelectorStringsBuilder(selectorString),
                fetchComplexTraceArrayDelegate,
                new DefaultMetricUnitsChecker(Units.None),
                new List<string>());
        }

        /// <summary>
        /// Copies the selector so the caller's dictionary keeps its results key. Dictionary.Remove
        /// returns false on a missing key, so the call is harmless when the key is absent. Example:
        /// keys {Signal, Results, SParam} become {Signal, SParam}.
        /// </summary>
        private static Dictionary<string, int> RemoveResultSpecifier(IDictionary<string, int> selectorString)
        {
            var result = new Dictionary<string, int>(selectorString);
            result.Remove(Constants.ResultsSpecifier);
            return result;
        }

        /// <summary>
        /// Combines two checks: the measurement-enabled attribute, and the Format attribute read at
        /// the given selector compared with the trace's Format.
        /// </summary>
        private static VisibilityStateChecker CreateFormatBasedVisibilityStateChecker(
            Format formatDeterminingTraceVisibility,
            IDictionary<string, int> formatAttributeSelectorString)
        {
            return new VisibilityStateChecker(new List<IStateChecker>()
            {
                new MeasurementTraceStateChecker(_measurementEnabledTag, _measurementEnabledTag),
                new FormatBasedVisibilityStateChecker(_formatAttributeTag, formatDeterminingTraceVisibility, formatAttributeSelectorString)
            });
        }

        /// <summary>
        /// Wraps the measurement-enabled attribute found by tag as the only attribute that decides
        /// trace availability.
        /// </summary>
        private static IEnumerable<IDriverAttribute> GetAttributesDeterminingTraceAvailability(
            IEnumerable<IDriverAttribute> modeAttributes)
        {
            return AttributeUtility.GetAttributeFromTag(modeAttributes, _measurementEnabledTag).ToEnumerable();
        }

        private IPlotLabelStrategy CreatePlotLabelStrategy(int index)
        {
            // ElementAt throws ArgumentOutOfRangeException when the index is past the last
            // configuration entry.
            var attributeGroup = _sparamsConfigurationCollection.RepeatedAttributeGroupsList.ElementAt(index);
            // Both casts assume the port attributes are IEnumAttribute<Port>. A different type
            // throws InvalidCastException.
            var receiverPort = (IEnumAttribute<Port>)AttributeUtility.GetAttributeFromTag(attributeGroup.Attributes, AttributeTag.SParams_ReceiverPort.ToString());
            var sourcePort = (IEnumAttribute<Port>)AttributeUtility.GetAttributeFromTag(attributeGroup.Attributes, AttributeTag.SParams_SourcePort.ToString());
            return new SParameterPlotLabelStrategy(receiverPort, sourcePort);
        }
    }
}
