/*
 * Narrows an attribute's visibility by which ports the selected port attribute offers. CheckState
 * first takes the base visible and enabled results. It looks up the selected port attribute by tag
 * and caches it, collects the port names of its supported enum values and tests them with
 * AreOnlyTwoDefaultPortsAvailable. The constructor flag picks the rule: the attribute shows only
 * when exactly port1 and port2 exist, or only when they don't.
 */
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna
{
    /// <summary>
    /// Describes the state of SwapPortsOnTraceFormat attribute.
    /// </summary>
    public class TwoDefaultAvailablePortsBasedVisibilityStateChecker : BaseEnabledStateChecker
    {
        private readonly string _selectedPortAttributeTag;
        private readonly bool _isSelectedPortAttributeVisibleOnlyForTwoDefaultPorts;

        private IEnumAttribute<Port> _selectedPortAttribute;

        /// <summary>
        /// Initializes a new instance of TwoDefaultAvailablePortsBasedVisibilityStateChecker.
        /// </summary>
        /// <param name="selectedPortAttributeTag">Selected port attribute tag.</param>
        /// <param name="isAttributeVisibleOnlyForTwoDefaultPorts">is Attribute VisibleOnlyForTwoDefaultPorts.</param>
        public TwoDefaultAvailablePortsBasedVisibilityStateChecker(string selectedPortAttributeTag, bool isAttributeVisibleOnlyForTwoDefaultPorts)
        {
            _selectedPortAttributeTag = selectedPortAttributeTag;
            _isSelectedPortAttributeVisibleOnlyForTwoDefaultPorts = isAttributeVisibleOnlyForTwoDefaultPorts;
        }

        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            base.CheckState(attributes, deviceCapabilities, out visible, out enabled);

            // The lookup runs on the first call only, so later calls reuse the attribute found in
            // the first attributes collection passed in.
            if (_selectedPortAttribute == null)
            {
                _selectedPortAttribute = (IEnumAttribute<Port>)AttributeUtility.GetAttributeFromTag(attributes, _selectedPortAttributeTag);
            }
            bool isOnlyTwoDefaultPortsAvailable = AreOnlyTwoDefaultPortsAvailable(_selectedPortAttribute.SupportedEnumValueInformationPairs.Keys.Select(key => key.PortName));

            // A false from the base stays false. For example, with ports port1 and port2 and the
            // flag false, the result is false.
            visible = visible && (_isSelectedPortAttributeVisibleOnlyForTwoDefaultPorts ? isOnlyTwoDefaultPortsAvailable : !isOnlyTwoDefaultPortsAvailable);
        }

        #region Public Methods
        /// <summary>
        /// Returns if only two default ports i.e. port1 and port2 are available.
        /// </summary>
        /// <param name="availablePorts">Available ports.</param> 
        public static bool AreOnlyTwoDefaultPortsAvailable(IEnumerable<string> availablePorts)
        {
            // Needs exactly two names, port1 and port2. The set port1, port2, port3 fails on the
            // count; port1, port1 fails for lacking port2; an empty set fails too.
            return availablePorts.Count() == 2 && availablePorts.Contains("port1") && availablePorts.Contains("port2");
        }
        #endregion
    }
}
