/*
 * Builds the Vna mode's attribute objects through static methods, most of which pass their
 * arguments straight to the matching constructor. The calset helpers fix most settings themselves,
 * so callers supply only a tag, a label or an action. The port-dependent attributes take a
 * SelectedPortAttribute, and the measurement-enabled attribute takes source and receiver port
 * attribute ids, tying their values to other attributes. The frequency specification is built from
 * four attributes the caller has already created.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using ActionBehavior = NationalInstruments.InstrumentFramework.RFSigAn.ActionBehavior;
using IDriverAttribute = NationalInstruments.InstrumentFramework.RFSigAn.IDriverAttribute;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    /// <summary>
    /// The class is not static, but every member is static, so callers use it without creating an
    /// instance.
    /// </summary>
    internal sealed class AttributeFactory
    {
        /// <summary>
        /// All arguments go unchanged, in the same order, to the PortDependentDoubleAttribute
        /// constructor, with units, range and formatting checks supplied by the caller. Unless a
        /// caller passes false, the attribute is available in monitor mode.
        /// </summary>
        public static IRFmxAttribute CreatePortDependentDoubleAttribute(
            SelectedPortAttribute selectedPortAttribute,
            AttributeAccess controllerModeAccess,
            UpdateBehavior updateBehavior,
            int identifier,
            ISelectorStringBuilder selectorStringBuilder,
            bool configureToRFmx,
            bool resultOnlyUsage,
            string label,
            string tag,
            string grouping,
            IStateChecker stateChecker,
            double value,
            IUnitsChecker unitsChecker,
            IRangeChecker<double> rangeChecker,
            IDoubleFormatter doubleFormatter,
            bool availableInMonitorMode = true)
        {
            return new Attributes.PortDependentDoubleAttribute(
                selectedPortAttribute, controllerModeAccess, updateBehavior, identifier, selectorStringBuilder, 
                configureToRFmx, resultOnlyUsage, label, tag, grouping, stateChecker, value, unitsChecker, rangeChecker, 
                doubleFormatter, availableInMonitorMode);
        }

        public static IRFmxAttribute CreatePortDependentBooleanEnumAttribute(
            SelectedPortAttribute selectedPortAttribute,
            AttributeAccess controllerModeAccess,
            UpdateBehavior updateBehavior,
            int identifier,
            ISelectorStringBuilder selectorStringBuilder,
            bool configureToRFmx,
            bool resultOnlyUsage,
            string label,
            string tag,
            string grouping,
            IStateChecker stateChecker,
            bool value,
            bool availableInMonitorMode = true)
        {
            return new Attributes.PortDependentBooleanEnumAttribute(
                selectedPortAttribute, controllerModeAccess, updateBehavior, identifier, selectorStringBuilder,
                configureToRFmx, resultOnlyUsage, label, tag, grouping, stateChecker, value, availableInMonitorMode);
        }

        /// <summary>
        /// Combines four attributes the caller has already built into one attribute. It creates no
        /// new start, stop, point-count or list attribute of its own.
        /// </summary>
        public static IRFmxAttribute CreateFrequencySpecificationAttribute(
            IRFmxAttribute startFrequencyAttribute,
            IRFmxAttribute stopFrequencyAttribute,
            IRFmxAttribute numberOfPointsAttribute,
            IRFmxAttribute frequencyListAttribute)
        {
            return new Attributes.FrequencySpecificationAttribute(startFrequencyAttribute, stopFrequencyAttribute,
                                                                  numberOfPointsAttribute, frequencyListAttribute);
        }

        /// <summary>
        /// The parameters come as tag then label, but the constructor receives label then tag. Keep
        /// this order if either side changes.
        /// </summary>
        public static StringAttribute CreateCalsetFilePathAttribute(string tag, string label)
        {
            // The path has instrument access, cannot change, identifier 0, an empty selector, is
            // not configured to RFmx and is not result-only. It sits in the "Instr Settings" group
            // and starts as an empty string.
            return new StringAttribute(AttributeAccess.Instrument, UpdateBehavior.CannotChange, 0,
                                       new EmptySelectorStringBuilder(), false, false, label, tag,
                                       "Instr Settings", new DefaultStateChecker(),
                                       string.Empty, false);
        }

        public static IDriverAttribute CreateLoadCalsetActionAttribute(string tag, Action value)
        {
            // The RFSigAn qualifier is needed because a bare AttributeFactory here would resolve
            // to this class. The given action runs when the attribute is used, and the argument
            // after the tag is empty.
            return RFSigAn.AttributeFactory.CreateActionAttribute(AttributeAccess.Instrument, ActionBehavior.UseAsAction, "Load Calset from File", tag, 
                                         string.Empty, new DefaultStateChecker(), value);
        }

        public static IDriverAttribute CreateSaveCalsetActionAttribute(string tag, Action value)
        {
            return RFSigAn.AttributeFactory.CreateActionAttribute(AttributeAccess.Instrument, ActionBehavior.UseAsAction, "Save Calset to File", tag,
                                         string.Empty, new DefaultStateChecker(), value);
        }

        public static IRFmxAttribute CreateMeasurementEnabledAttribute(
            AttributeAccess controllerModeAccess,
            UpdateBehavior updateBehavior,
            int identifier,
            int sourcePortAttributeId,
            int receiverPortAttributeId,
            IDictionary<string, int> selectorString,
            IDictionary<string, int> selectorStringForSourceAndReceiverPorts,
            bool configureToRFmx,
            bool resultOnlyUsage,
            string label,
            string tag,
            string grouping,
            IStateChecker stateChecker,
            bool value)
        {
            // Each dictionary is wrapped in its own DefaultSelectorStringBuilder. One builds the
            // selector for the measurement itself, and the other builds the selector used with the
            // source and receiver ports.
            return new Attributes.MeasurementEnabledAttribute(
                controllerModeAccess, updateBehavior, identifier, sourcePortAttributeId, receiverPortAttributeId, 
                new DefaultSelectorStringBuilder(selectorString), new DefaultSelectorStringBuilder(selectorStringForSourceAndReceiverPorts), configureToRFmx, resultOnlyUsage,
                label, tag, grouping, stateChecker, value);
        }
    }
}
