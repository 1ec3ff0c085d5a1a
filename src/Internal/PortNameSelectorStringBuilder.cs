/*
 * Wraps another selector string builder and appends one fixed port name to whatever selector
 * string it produces, so the caller gets the inner builder's selector narrowed to that port.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    internal sealed class PortNameSelectorStringBuilder : ISelectorStringBuilder
    {
        private readonly string _portName;
        private readonly ISelectorStringBuilder _selectorStringBuilder;

        public PortNameSelectorStringBuilder(ISelectorStringBuilder selectorStringBuilder, string portName)
        {
            _portName = portName;
            _selectorStringBuilder = selectorStringBuilder;
        }

        /// <summary>
        /// Passed straight through, so this wrapper adds nothing to the base dictionary.
        /// </summary>
        public IDictionary<string, int> BaseSelectorStringDictionary => _selectorStringBuilder.BaseSelectorStringDictionary;

        public string GetSelectorString(IDriverOperations driverOperations,
            SelectorStringActionBuilder stringAppendActions)
        {
            // The inner string is built first, with the same driver operations and append actions,
            // and only then handed with the port name to the append utility.
            return
                SelectorStringUtility.AppendPortToSelectorString(
                    _selectorStringBuilder.GetSelectorString(driverOperations, stringAppendActions), _portName);
        }
    }
}
