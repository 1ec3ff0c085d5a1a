/*
 * Decorates another selector string builder by appending a port name taken from a port enum
 * attribute, so the selector follows whichever port the attribute currently holds.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    internal sealed class PortSelectorStringBuilder : ISelectorStringBuilder
    {
        private readonly IEnumAttribute<Port> _portAttribute;
        private readonly ISelectorStringBuilder _selectorStringBuilder;

        public PortSelectorStringBuilder(ISelectorStringBuilder selectorStringBuilder,
            IEnumAttribute<Port> portAttribute)
        {
            _portAttribute = portAttribute;
            _selectorStringBuilder = selectorStringBuilder;
        }

        public IDictionary<string, int> BaseSelectorStringDictionary => _selectorStringBuilder.BaseSelectorStringDictionary;

        public string GetSelectorString(IDriverOperations driverOperations,
            SelectorStringActionBuilder stringAppendActions)
        {
            // The port is read from the attribute's current value on every call rather than
            // captured at construction, so changing the attribute changes later selector strings
            // without rebuilding this object.
            return
                SelectorStringUtility.AppendPortToSelectorString(
                    _selectorStringBuilder.GetSelectorString(driverOperations, stringAppendActions),
                    _portAttribute.CurrentValue.PortName);
        }
    }
}
