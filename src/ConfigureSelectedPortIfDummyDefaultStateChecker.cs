/*
 * Decides whether the selected port attribute is sent for configuration. While the attribute's
 * current value, read as a string, equals the dummy default string given to the constructor,
 * configuration is always requested. Otherwise the decision is left to the base enabled-state
 * checker.
 */
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna
{
    /// <summary>
    /// Describes the configure state of the selected port attribute; it is always configured while its value is the dummy default.
    /// </summary>
    public class ConfigureSelectedPortIfDummyDefaultStateChecker : BaseEnabledStateChecker
    {
        private readonly string _dummyDefaultString;
        public ConfigureSelectedPortIfDummyDefaultStateChecker(string dummyDefaultString)
        {
            _dummyDefaultString = dummyDefaultString;
        }

        public override bool CheckForConfigure(IDriverAttribute currentAttribute, IEnumerable<IDriverAttribute> attributes, IEnumerable<IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities)
        {
            // The cast assumes the current attribute is an enum attribute over Port; any other
            // attribute type throws an InvalidCastException here.
            if (((IEnumAttribute<Port>)currentAttribute).CurrentValueAsString == _dummyDefaultString)
            {
                return true;
            }
            else
            {
                return base.CheckForConfigure(currentAttribute, attributes, changedAttributes, deviceCapabilities);
            }
        }
    }
}
