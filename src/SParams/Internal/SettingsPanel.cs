/*
 * Picks the S-parameter attributes shown in the two tiers of the settings panel. Tier one shows
 * per-entry attributes from the repeated collection keyed by SParams_Index, laid out in two rows.
 * It then adds a non-repeated row with magnitude units and phase trace type. Tier two returns one
 * list item whose delegate builds the attributes only when called. That delegate builds an
 * "S-Parameters" group from the whole collection and an untitled group with the same two
 * non-repeated attributes. The class keeps no instance state.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.SParams.Internal
{
    internal sealed class SettingsPanel : IMeasurementSettingsPanelMultipleMeasurements
    {
        /// <summary>
        /// Title of the tier-two group that holds the repeated collection's attributes.
        /// </summary>
        private const string SParamsBlock = "S-Parameters";

        /// <summary>
        /// Each inner array is one row of tier one. The first row holds the selected S-parameter
        /// and format; the second holds the receiver and source ports.
        /// </summary>
        private static readonly AttributeTag[][] _repeatedTier1AttributeTags = new[]
        {
            new[] { AttributeTag.SParams_SelectedSParam, AttributeTag.SParams_Format },
            new[] { AttributeTag.SParams_ReceiverPort, AttributeTag.SParams_SourcePort }
        };

        /// <summary>
        /// A single row of settings that apply to all entries, not per S-parameter entry.
        /// </summary>
        private static readonly AttributeTag[][] _nonRepeatedTier1AttributeTags = new[]
        {
            new[]
            {
                AttributeTag.SParams_MagnitudeUnits, AttributeTag.SParams_PhaseTraceType
            }
        };

        /// <summary>
        /// Flat list of the same two tags as the non-repeated tier-one row, used by tier two, which
        /// does not group them by row.
        /// </summary>
        private static readonly string[] _tier2Tags = new[]
        {
            AttributeTag.SParams_MagnitudeUnits.ToString(),
            AttributeTag.SParams_PhaseTraceType.ToString()
        };

        public SettingsPanel() { }

        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder,
            Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            var output = new List<IViewModelAttribute>();
            // Turns each tag row into strings, row by row, so the builder keeps the two-row layout
            // for every collection entry.
            output.AddRange(tierOneSettingsPanelBuilder.CreateViewModelAttributesFromCollection(AttributeTag.SParams_Index.ToString(), attributeCollectionDictionary,
                _repeatedTier1AttributeTags.Select(x => x.Select(y => y.ToString())), true));

            output.AddRange(tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(_nonRepeatedTier1AttributeTags.Select(row => row.Select(column => column.ToString())), attributeDictionary));
            return output;
        }

        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
            Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // Not run here. The list item calls it when it needs its contents, and it reads the
            // dictionaries as they are at that time.
            ViewModelAttributeListCreatorDelegate attributeListCreatorDelegate = () =>
            {
                var attributes = new List<IViewModelAttribute>();
                attributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(SParamsBlock,
                    tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromCollection(AttributeTag.SParams_Index.ToString(), attributeCollectionDictionary)));
                // Empty title, so these attributes appear without a group heading after the
                // S-Parameters group.
                attributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(string.Empty, tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(_tier2Tags, attributeDictionary)));
                return attributes;
            };
            // Always one item, named after the measurement.
            return new IInstrumentPanelsTierTwoListItem[]
            {
                InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(Strings.SParameters, Measurement.MeasurementName, attributeListCreatorDelegate),
            };
        }
    }
}
