using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna
{
    /// <summary>
    /// Describes the state of attributes that are dependent on Format attribute.
    /// </summary>
    public class FormatBasedVisibilityStateChecker : BaseEnabledStateChecker
    {
        private readonly string _formatAttributeTag;
        private readonly IDictionary<string, int> _formatAttributeSelectorString;
        private readonly Format _formatDeterminingTraceVisibility;

        /// <summary>
        /// Resolved once on the first CheckState and reused afterwards, so this checker is tied to
        /// the attribute set it first saw.
        /// </summary>
        private EnumAttribute<long> _formatAttribute;

        /// <summary>
        /// Initializes a new instance of FormatBasedVisibilityStateChecker.
        /// </summary>
        /// <param name="formatAttributeTag">Format attribute tag.</param>
        /// <param name="formatDeterminingTraceVisibility">formatDeterminingTraceVisibility attribute value.</param>
        /// <param name="formatAttributeSelectorString">Format attribute selectorString of yref for first trace in specified format.</param>
        public FormatBasedVisibilityStateChecker(string formatAttributeTag, Format formatDeterminingTraceVisibility, IDictionary<string, int> formatAttributeSelectorString)
        {
            _formatAttributeTag = formatAttributeTag;
            _formatDeterminingTraceVisibility = formatDeterminingTraceVisibility;
            _formatAttributeSelectorString = formatAttributeSelectorString;
        }

        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            base.CheckState(attributes, deviceCapabilities, out visible, out enabled);

            _formatAttribute = _formatAttribute ?? (EnumAttribute<long>)AttributeUtility.GetAttributeFromTagAndSelectorString(attributes, _formatAttributeTag, _formatAttributeSelectorString);

            // Replaces the base visibility outright instead of combining with it; only the enabled
            // state from the base is kept.
            visible = _formatAttribute.CurrentValue == (int)_formatDeterminingTraceVisibility;
        }
    }
}
