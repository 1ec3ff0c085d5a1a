/*
 * Decides which driver attributes the mode's settings panel shows and how they are grouped. Tier
 * one is a fixed grid of tag pairs handed to the host builder as their enum names. Tier two is
 * four list items (Sweep, Averaging, Correction, Calibration), each made by the instrument panels
 * factory from a display label, a unique identifier and a callback that builds its groups. Every
 * group resolves its tag names against the attribute dictionary the host passes in. The
 * de-embedding file path tag is the one tag not written here: it comes in through the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    /// <summary>
    /// Settings panel of the mode: the main settings in tier one, and the Sweep, Averaging,
    /// Correction and Calibration items in tier two.
    /// </summary>
    internal sealed class ModeSettingsPanel : IModeSettingsPanel
    {
        /// <summary>
        /// Each inner array is one row of the tier-one grid, read left to right. The rows reach the
        /// builder as strings made by ToString on each enum value, the same string form the
        /// tier-two groups use, so a tag is written the same way in both tiers.
        /// </summary>
        private static readonly AttributeTag[][] _tier1AttributeTags = new[]
        {
            new[] { AttributeTag.StartFrequency, AttributeTag.StopFrequency },
            new[] { AttributeTag.NumberOfPoints, AttributeTag.If_Bandwidth },
            new[] { AttributeTag.Sweep_PortSpecification, AttributeTag.Sweep_CommonPowerLevel },
            new[] { AttributeTag.Sweep_PowerLevelAndTestReceiverAttnPortName, AttributeTag.Sweep_PowerLevel },
            new[] { AttributeTag.Averaging_Enabled, AttributeTag.Correction_Enabled }
        };

        /// <summary>
        /// Only its Tag is read, and only to place the de-embedding file path attribute in the
        /// Correction item's advanced section.
        /// </summary>
        private readonly RFmxAttributeInfo _deembeddingFilePathAttributeInfo;

        public ModeSettingsPanel(RFmxAttributeInfo deembeddingFilePathAttributeInfo)
        {
            _deembeddingFilePathAttributeInfo = deembeddingFilePathAttributeInfo;
        }

        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder,
            Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // Converts each row of enum tags to a row of strings, keeping the row structure. For
            // example, the first row becomes the pair "StartFrequency", "StopFrequency", and the
            // whole grid becomes five such rows.
            return tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(_tier1AttributeTags.Select(row => row.Select(column => column.ToString())), attributeDictionary);
        }

        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
            Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // The items keep the order of this array, and all of them share the same builder and
            // dictionary. Each tuple is a (title, tags) group, and an empty title marks the
            // untitled leading group of an item. A tag may appear in both tiers, as StartFrequency
            // does in tier one and in the Sweep item.
            return new[]
            {
                CreateListItem(tierTwoSettingsPanelBuilder, attributeDictionary, Strings.SweepLabel, Constants.SweepTierTwoListItemUniqueIdentifier,
                    (string.Empty, new[] { AttributeTag.FrequencySpecification.ToString(), AttributeTag.StartFrequency.ToString(), AttributeTag.StopFrequency.ToString(),
                        AttributeTag.NumberOfPoints.ToString(), AttributeTag.FrequencyList.ToString(), AttributeTag.If_Bandwidth.ToString(), AttributeTag.SourcePowerMode.ToString(),
                        AttributeTag.Sweep_PortSpecification.ToString(), AttributeTag.Sweep_CommonPowerLevel.ToString(), AttributeTag.Sweep_CommonTestReceiverAttn.ToString(),
                        AttributeTag.Sweep_PowerLevelAndTestReceiverAttnPortName.ToString(), AttributeTag.Sweep_PowerLevel.ToString(), AttributeTag.Sweep_TestReceiverAttn.ToString() }),
                    (Strings.TimingBlock, new[] { AttributeTag.SweepDelay.ToString(), AttributeTag.DwellTime.ToString() }),
                    (Strings.PortSubsetBlock, new[] { AttributeTag.PortSubset_Enabled.ToString(), AttributeTag.PortSubset_Ports.ToString() })),
                CreateListItem(tierTwoSettingsPanelBuilder, attributeDictionary, Strings.AveragingLabel, Constants.AveragingTierTwoListItemUniqueIdentifier,
                    (string.Empty, new[] { AttributeTag.Averaging_Enabled.ToString(), AttributeTag.Averaging_Count.ToString() })),
                CreateListItem(tierTwoSettingsPanelBuilder, attributeDictionary, Strings.CorrectionLabel, Constants.CorrectionTierTwoListItemUniqueIdentifier,
                    (string.Empty, new[] { AttributeTag.Correction_Enabled.ToString() }),
                    (Strings.PortExtensionBlock, new[] { AttributeTag.PortExtension_PortName.ToString(), AttributeTag.PortExtension_Enabled.ToString(),
                        AttributeTag.PortExtension_Delay.ToString(), AttributeTag.PortExtension_DCLossEnabled.ToString(), AttributeTag.PortExtension_DCLoss.ToString() }),
                    (Strings.AdvancedSectionLabel, new[] { _deembeddingFilePathAttributeInfo.Tag })),
                InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(Strings.CalibrationLabel, Constants.CalibrationTierTwoListItemUniqueIdentifier,
                    () => CreateCalibrationGroups(tierTwoSettingsPanelBuilder, attributeDictionary))
            };
        }

        /// <summary>
        /// The calibration settings, then the calset file paths with their file dialogs and buttons.
        /// </summary>
        private static IEnumerable<IViewModelAttribute> CreateCalibrationGroups(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            // Dialog filter in "description|pattern" pairs: the first pair is the calset entry and
            // ends with the NCST extension constant, and the second pair matches every file with
            // *.*.
            string calsetFileFilter = $"{Strings.CalsetFiles}{Constants.NCSTFileExtension}|{Strings.AllFiles}|*.*";
            // Calibration settings shown ahead of the calset rows, ending with the calibrate
            // button.
            var calibrationTags = new[] { AttributeTag.Calibration_Method.ToString(), AttributeTag.Calibration_Ports.ToString(), AttributeTag.Calibration_Orientation.ToString(),
                AttributeTag.Calibration_CommonConnectorType.ToString(), AttributeTag.Calibration_PortSpecification.ToString(),
                AttributeTag.Calibration_CommonResourceName.ToString(), AttributeTag.Calibrate_ActionButton.ToString() };

            // Local helper for one calset row. It builds a file path attribute with its own dialog
            // title and the shared filter, follows it with the matching action button, and puts
            // both in one untitled group. It captures the builder, dictionary and filter of the
            // enclosing call.
            IEnumerable<IViewModelAttribute> CreateCalsetGroup(AttributeTag filePathTag, string fileDialogTitle, AttributeTag actionButtonTag) =>
                tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(string.Empty, new[]
                {
                    tierTwoSettingsPanelBuilder.CreateFilePathViewModelAttribute(filePathTag.ToString(), attributeDictionary, fileDialogTitle, calsetFileFilter)
                }.Concat(tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(new[] { actionButtonTag.ToString() }, attributeDictionary)));

            // The order is fixed: the calibration settings group first, then the load row, then
            // the save row. ToList runs the whole lazy chain at once, so the builder calls happen
            // a single time per callback run and are not repeated each time the result is
            // enumerated.
            return tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(string.Empty, tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(calibrationTags, attributeDictionary))
                .Concat(CreateCalsetGroup(AttributeTag.LoadCalset_FilePath, Strings.CalibrationLabel, AttributeTag.LoadCalset_ActionButton))
                .Concat(CreateCalsetGroup(AttributeTag.SaveCalset_FilePath, Strings.SaveFileAs, AttributeTag.SaveCalset_ActionButton))
                .ToList();
        }

        /// <summary>
        /// One tier-two item whose groups, each a title and its tags, are built when the item asks.
        /// </summary>
        private static IInstrumentPanelsTierTwoListItem CreateListItem(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary,
            string displayName, string uniqueIdentifier, params (string Title, string[] Tags)[] groups)
        {
            // SelectMany flattens the groups in the order they were given to params, and each
            // group's title goes to CreateGroupWithAttributes unchanged. ToList runs the builder
            // calls inside the callback rather than leaving a lazy query behind. With no groups,
            // the callback yields an empty list.
            return InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(displayName, uniqueIdentifier,
                () => groups.SelectMany(group => tierTwoSettingsPanelBuilder.CreateGroupWithAttributes(group.Title,
                    tierTwoSettingsPanelBuilder.CreateViewModelAttributesFromTags(group.Tags, attributeDictionary))).ToList());
        }
    }
}
