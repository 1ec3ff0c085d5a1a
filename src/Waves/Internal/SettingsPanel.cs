/*
 * Lays out Waves settings for the two panel tiers. Tier one shows the repeated per-wave settings
 * from the collection keyed by Waves_Index, arranged in two rows, followed by one row of shared
 * magnitude units and phase trace type. Tier two returns one list item whose delegate, when run,
 * builds a "Waves" group from the whole indexed collection and an unnamed group holding the two
 * shared settings.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Waves.Internal
{
    internal sealed class SettingsPanel : IMeasurementSettingsPanelMultipleMeasurements
    {
        /// <summary>
        /// Each inner array is one row, and the enum tags are turned into strings with ToString
        /// when the panel is built.
        /// </summary>
        private static readonly AttributeTag[][] _nonRepeatedTier1AttributeTags =
        {
            new[]
            {
                AttributeTag.Waves_MagnitudeUnits,
                AttributeTag.Waves_PhaseTraceType
            }
        };

        /// <summary>
        /// Two rows for each wave: selected wave with format, then receiver port with source port.
        /// </summary>
        private static readonly AttributeTag[][] _repeatedTier1AttributeTags =
        {
            new[]
            {
                AttributeTag.Waves_SelectedWave,
                AttributeTag.Waves_Format
            },
            new[]
            {
                AttributeTag.Waves_ReceiverPort,
                AttributeTag.Waves_SourcePort
            }
        };

        /// <summary>
        /// The same two settings as the tier-one shared row, stored as strings already.
        /// </summary>
        private static readonly string[] _tier2Tags =
        {
            AttributeTag.Waves_MagnitudeUnits.ToString(),
            AttributeTag.Waves_PhaseTraceType.ToString()
        };

        private const string WavesBlock = "Waves";

        /// <summary>Initializes a new instance of the <see cref="SettingsPanel"/> class.</summary>
        public SettingsPanel()
        {
        }

        /// <inheritdoc/>
        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            List<IViewModelAttribute> attributeList = new List<IViewModelAttribute>();

            // Repeated settings are added before the shared row, so they come first in the list.
            // The nested Select turns each row of tags into a row of tag strings, and Waves_Index
            // selects the collection from attributeCollectionDictionary.
            attributeList.AddRange(tierOneSettingsPanelBuilder.CreateViewModelAttributesFromCollection(
                 AttributeTag.Waves_Index.ToString(),
                 attributeCollectionDictionary,
                 _repeatedTier1AttributeTags.Select(x => x.Select(y => y.ToString())),
                 true));

            attributeList.AddRange(tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(
                 _nonRepeatedTier1AttributeTags.Select(row => row.Select(column => column.ToString())),
                 attributeDictionary));

            return attributeList;
        }

        /// <inheritdoc/>
        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // The lambda captures the builder and both dictionaries and builds nothing until it is
            // invoked, so it reads the dictionaries as they are at that time.
            ViewModelAttributeListCreatorDelegate viewModelAttributeListCreatorDelegate =
                () =>
                {
                    var attributeList = new List<IViewModelAttribute>();

                     attributeList.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(WavesBlock, tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromCollection(
                         AttributeTag.Waves_Index.ToString(),
                         attributeCollectionDictionary)));

                     // The shared settings go into a group with an empty name, unlike the named
                     // Waves group above.
                     attributeList.AddRange(tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(string.Empty, tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(_tier2Tags, attributeDictionary)));

                    return attributeList;
                };

            // Returns a single list item titled Strings.Waves and named by
            // Measurement.MeasurementName, which carries the deferred delegate.
            return new[]
            {
                InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(Strings.Waves, Measurement.MeasurementName, viewModelAttributeListCreatorDelegate)
            };
        }
    }
}
