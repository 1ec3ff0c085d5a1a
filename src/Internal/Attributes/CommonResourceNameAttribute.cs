using NationalInstruments.InstrumentFramework.RF.Internal.Attributes;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using System;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes
{
    /// <summary>
    /// Represents attribute Vna/Calibration/CommonResourceName, the resource name of the VNA port that can calibrate both ports.
    /// </summary>
    internal class CommonResourceNameAttribute : StringAttribute
    {
        internal static readonly int ResourceNameIdentifier = 13631507;

        /// <summary>
        /// Port 1 and port 2 selectors differ only in the "VNAport" index, 1 or 2; both keep
        /// "VNASignal" at 0.
        /// </summary>
        private static readonly Dictionary<String, int> _selectorStringForPort1 = new Dictionary<string, int>()
        {
            {Constants.SignalSpecifier, 0},
            {"VNAport", 1}
        };

        private static readonly Dictionary<String, int> _selectorStringForPort2 = new Dictionary<string, int>()
        {
            {Constants.SignalSpecifier, 0},
            {"VNAport", 2}
        };

        /// <summary>
        /// The write path targets all ports at once through "VnaAllPorts", while the read path goes
        /// through port 1, so both must address the same shared name on the instrument.
        /// </summary>
        private static readonly Dictionary<String, int> _selectorStringForAllPorts = new Dictionary<string, int>()
        {
            {Constants.SignalSpecifier, 0},
            {"VnaAllPorts", 0}
        };

        /// <summary>
        /// Port2StringBuilder is internal static and mutable, so other code can replace either
        /// builder and change the selector that Query uses.
        /// </summary>
        internal static DefaultSelectorStringBuilder Port1StringBuilder = new DefaultSelectorStringBuilder(_selectorStringForPort1);
        internal static DefaultSelectorStringBuilder Port2StringBuilder = new DefaultSelectorStringBuilder(_selectorStringForPort2);

        private readonly IEnumAttribute<long> _calibrationPortSpecificationAttribute;
        /// <summary>
        /// Initializes a new instance of the <see cref="CommonResourceNameAttribute"/> class.
        /// </summary>
        /// <param name="calibrationPortSpecificationAttribute">The vCal Port Specification attribute instance, to be used for the Attribute visibility selection logic.</param>
        public CommonResourceNameAttribute(IEnumAttribute<long> calibrationPortSpecificationAttribute) : base(AttributeAccess.ReadWrite, UpdateBehavior.ForceUpdate,
            0, new DefaultSelectorStringBuilder(_selectorStringForAllPorts), false, false,
            "vCal Resource Name", AttributeTag.Calibration_CommonResourceName.ToString(),
            "VNA Personality",
            new EnumValueBasedVisibilityStateChecker<long>(AttributeTag.Calibration_PortSpecification.ToString(),
                new long[] { CalibrationPortSpecificationAttribute.Coupled }),
            string.Empty, true)
        {
            _calibrationPortSpecificationAttribute = calibrationPortSpecificationAttribute;
            // A freshly built instance starts clean, so the empty initial value is not treated as
            // a pending change.
            MarkClean();
        }

        /// <summary>
        /// Writes the current attribute value to the instrument.
        /// </summary>
        /// <param name="driverOperations">The driver operations that the attribute generates.</param>
        /// <param name="channelParameter">The channel parameters, such as the selector string.</param>
        public override void Configure(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
        {
            string selectorString = SelectorStringBuilder.GetSelectorString(driverOperations, null);
            // The value reaches the instrument only in Coupled mode; in any other port
            // specification Configure writes nothing, matching the visibility checker that shows
            // this setting only for Coupled.
            if (_calibrationPortSpecificationAttribute.CurrentValue == CalibrationPortSpecificationAttribute.Coupled)
            {
                driverOperations.SetStringAttribute(selectorString, ResourceNameIdentifier,
                    CurrentValue);
            }
        }

        /// <summary>
        /// Queries the value of the attribute from the instrument.
        /// </summary>
        /// <param name="driverOperations">The driver operations that the attribute generates.</param>
        /// <param name="channelParameter">The channel parameters, such as the selector string.</param>
        public override void Query(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
        {
            // Query does nothing when Available is false, so CurrentValue keeps its previous
            // value.
            if (!Available)
            {
                // Corresponding port is not available, so no need to query
                return;
            }

            string attributeValue;

            // Do a single query, because the resource name is shared by all ports.
            // Use port 1 string builder to keep it simple.
            var selectorString = Port1StringBuilder.GetSelectorString(driverOperations, SelectorStringUtility.StringAppendActionsOnQueryDesired);
            // The value is read back even when the ports are not coupled, so CurrentValue can
            // change while the setting is hidden.
            driverOperations.GetDesiredStringAttribute(selectorString, ResourceNameIdentifier, out attributeValue);
            CurrentValue = attributeValue;
        }
    }
}
