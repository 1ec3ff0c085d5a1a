// Stand-in for the host measurement framework that loads this plug-in (it cannot be had here):
// measurements, repeated collections, settings-panel builders, traces and plots, and the mode
// contracts with their MEF exports, with plain behaviour.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.RFmx.InstrMX;

namespace NationalInstruments.InstrumentFramework.RFSigAn
{
    public interface IRepeatedAttributeGroup
    {
        IEnumerable<InstrumentFramework.IDriverAttribute> Attributes { get; }
    }

    public interface IRepeatedAttributesCollection
    {
        InstrumentFramework.IDriverAttribute CountAttribute { get; }
        InstrumentFramework.IDriverAttribute IndexAttribute { get; }
        AttributeCreationInfo AttributeCreationInfo { get; }
        IEnumerable<IRepeatedAttributeGroup> RepeatedAttributeGroupsList { get; }
        IEnumerable<InstrumentFramework.IDriverAttribute> CollectFirstOrDefaultLeafNodeAttributes();
    }

    public sealed class RepeatedAttributeGroup : IRepeatedAttributeGroup
    {
        public RepeatedAttributeGroup(IEnumerable<InstrumentFramework.IDriverAttribute> attributes) { Attributes = attributes.ToList(); }
        public IEnumerable<InstrumentFramework.IDriverAttribute> Attributes { get; }
    }

    /// <summary>One group per the count attribute's value; groups once made are kept for a later larger count.</summary>
    public sealed class RepeatedAttributesCollection : IRepeatedAttributesCollection
    {
        private readonly Func<IRepeatedAttributesCollection, int, IRepeatedAttributeGroup> _createGroup;
        private readonly List<IRepeatedAttributeGroup> _groups = new List<IRepeatedAttributeGroup>();

        public RepeatedAttributesCollection(InstrumentFramework.IDriverAttribute countAttribute, InstrumentFramework.IDriverAttribute indexAttribute,
            Func<IRepeatedAttributesCollection, int, IRepeatedAttributeGroup> createGroup, AttributeCreationInfo attributeCreationInfo)
        {
            CountAttribute = countAttribute;
            IndexAttribute = indexAttribute;
            _createGroup = createGroup;
            AttributeCreationInfo = attributeCreationInfo;
        }

        public InstrumentFramework.IDriverAttribute CountAttribute { get; }
        public InstrumentFramework.IDriverAttribute IndexAttribute { get; }
        public AttributeCreationInfo AttributeCreationInfo { get; }

        public IEnumerable<IRepeatedAttributeGroup> RepeatedAttributeGroupsList
        {
            get
            {
                int count = (int)((IIntegerAttribute)CountAttribute).CurrentValue;
                while (_groups.Count < count)
                {
                    _groups.Add(_createGroup(this, _groups.Count));
                }
                return _groups.Take(count).ToList();
            }
        }

        public IEnumerable<InstrumentFramework.IDriverAttribute> CollectFirstOrDefaultLeafNodeAttributes() =>
            RepeatedAttributeGroupsList.FirstOrDefault()?.Attributes ?? Enumerable.Empty<InstrumentFramework.IDriverAttribute>();
    }

    public static class RepeatedAttributesCollectionFactory
    {
        public static IRepeatedAttributesCollection CreateRepeatedAttributesCollection(InstrumentFramework.IDriverAttribute countAttribute,
            InstrumentFramework.IDriverAttribute indexAttribute, Func<IRepeatedAttributesCollection, int, IRepeatedAttributeGroup> createGroup,
            AttributeCreationInfo attributeCreationInfo) =>
            new RepeatedAttributesCollection(countAttribute, indexAttribute, createGroup, attributeCreationInfo);
    }

    public static class RepeatedAttributeGroupFactory
    {
        public static IRepeatedAttributeGroup CreateRepeatedAttributeGroup(IEnumerable<InstrumentFramework.IDriverAttribute> attributes,
            IEnumerable<IRepeatedAttributesCollection> subCollections, IEnumerable<string> numberedAttributeTags) =>
            new RepeatedAttributeGroup(attributes);
    }

    public interface IMeasurement
    {
        string Name { get; }
        IMeasurementSettingsPanel SettingsPanel { get; }
        IEnumerable<InstrumentFramework.IDriverAttribute> CreateAttributes();
        IEnumerable<string> GetDataCaptureConfigurationAttributesTag();
        IEnumerable<InstrumentFramework.IDriverAttribute> CreateResults();
        IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections(AttributeCreationInfo attributeCreationInfo);
        IEnumerable<IRepeatedAttributesCollection> CreateResultCollections();
        IEnumerable<ITrace> CreateTraces(IEnumerable<InstrumentFramework.IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> measurementResultCollections, IMarkerCollection markerCollection);
    }

    public abstract class BaseMeasurement : IMeasurement
    {
        protected BaseMeasurement(IEnumerable<InstrumentFramework.IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo)
        {
        }

        public abstract string Name { get; }
        public abstract string ShortName { get; }
        public abstract bool SupportsCompositeMeasurement { get; }
        public abstract InstrumentFramework.IDriverAttribute MeasurementEnabledAttribute { get; }
        public abstract IMeasurementSettingsPanel SettingsPanel { get; }
        public abstract IEnumerable<ITrace> DefaultVisibleTraces { get; }
        public abstract IEnumerable<InstrumentFramework.IDriverAttribute> PrimaryResultsAttributes { get; }
        public abstract IEnumerable<InstrumentFramework.IDriverAttribute> CreateAttributes();
        public abstract IEnumerable<string> GetDataCaptureConfigurationAttributesTag();
        public abstract IEnumerable<InstrumentFramework.IDriverAttribute> CreateResults();
        public abstract IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections(AttributeCreationInfo attributeCreationInfo);
        public abstract IEnumerable<IRepeatedAttributesCollection> CreateResultCollections();
        public abstract IEnumerable<ITrace> CreateTraces(IEnumerable<InstrumentFramework.IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> measurementResultCollections, IMarkerCollection markerCollection);
    }

    /// <summary>A panel row, or a titled group of rows (Children); a file path row names its file dialog.</summary>
    public interface IViewModelAttribute
    {
        string Label { get; }
        string Value { get; }
        bool Visible { get; }
        IEnumerable<IViewModelAttribute> Children { get; }
        string FileDialog { get; }
    }

    public sealed class ViewModelAttribute : IViewModelAttribute
    {
        public ViewModelAttribute(string label, string value, bool visible, IEnumerable<IViewModelAttribute> children = null, string fileDialog = null)
        {
            Label = label;
            Value = value;
            Visible = visible;
            Children = children ?? Enumerable.Empty<IViewModelAttribute>();
            FileDialog = fileDialog;
        }

        public string Label { get; }
        public string Value { get; }
        public bool Visible { get; }
        public IEnumerable<IViewModelAttribute> Children { get; }
        public string FileDialog { get; }

        public static IViewModelAttribute FromAttribute(InstrumentFramework.IDriverAttribute attribute, string fileDialog = null)
        {
            var rfmxAttribute = (IRFmxAttribute)attribute;
            return new ViewModelAttribute(rfmxAttribute.Label, rfmxAttribute.CurrentValueAsString, rfmxAttribute.Visible, null, fileDialog);
        }
    }

    public interface IInstrumentPanelsTierTwoListItem
    {
        string DisplayName { get; }
        string UniqueIdentifier { get; }
        IEnumerable<IViewModelAttribute> CreateAttributes();
    }

    public delegate IEnumerable<IViewModelAttribute> ViewModelAttributeListCreatorDelegate();

    public static class InstrumentPanelsTierTwoListItemFactory
    {
        private sealed class ListItem : IInstrumentPanelsTierTwoListItem
        {
            private readonly ViewModelAttributeListCreatorDelegate _creator;
            public ListItem(string displayName, string uniqueIdentifier, ViewModelAttributeListCreatorDelegate creator)
            {
                DisplayName = displayName;
                UniqueIdentifier = uniqueIdentifier;
                _creator = creator;
            }

            public string DisplayName { get; }
            public string UniqueIdentifier { get; }
            public IEnumerable<IViewModelAttribute> CreateAttributes() => _creator();
        }

        public static IInstrumentPanelsTierTwoListItem CreateInstrumentPanelsTierTwoListItem(string displayName, string measurementName, ViewModelAttributeListCreatorDelegate creator) =>
            new ListItem(displayName, measurementName, creator);
    }

    public interface ITierOneSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(string indexTag, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary,
            IEnumerable<IEnumerable<string>> rows, bool isNumbered);
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<IEnumerable<string>> rows, Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary);
    }

    public interface ITierTwoSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateGroupWithAttributes(string title, IEnumerable<IViewModelAttribute> attributes);
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(string indexTag, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<string> tags, Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary);
        IViewModelAttribute CreateFilePathViewModelAttribute(string tag, Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary, string dialogTitle, string fileFilter);
    }

    /// <summary>Builds plain rows: one per attribute found, in the order of the tags (per entry for a collection).</summary>
    public sealed class SettingsPanelBuilder : ITierOneSettingsPanelBuilder, ITierTwoSettingsPanelBuilder
    {
        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(string indexTag, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary,
            IEnumerable<IEnumerable<string>> rows, bool isNumbered) =>
            attributeCollectionDictionary[indexTag].RepeatedAttributeGroupsList.SelectMany(group =>
                rows.SelectMany(row => row).Select(tag => group.Attributes.GetAttributeFromTag(tag)).Where(x => x != null).Select(x => ViewModelAttribute.FromAttribute(x))).ToList();

        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<IEnumerable<string>> rows, Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary) =>
            CreateViewModelAttributesFromTags(rows.SelectMany(row => row), attributeDictionary);

        public IEnumerable<IViewModelAttribute> CreateGroupWithAttributes(string title, IEnumerable<IViewModelAttribute> attributes) =>
            new[] { new ViewModelAttribute(title, string.Empty, true, attributes.ToList()) };

        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromCollection(string indexTag, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary) =>
            attributeCollectionDictionary[indexTag].RepeatedAttributeGroupsList.SelectMany(group => group.Attributes).Select(x => ViewModelAttribute.FromAttribute(x)).ToList();

        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<string> tags, Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary) =>
            tags.Where(attributeDictionary.ContainsKey).Select(tag => ViewModelAttribute.FromAttribute(attributeDictionary[tag])).ToList();

        public IViewModelAttribute CreateFilePathViewModelAttribute(string tag, Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary, string dialogTitle, string fileFilter) =>
            ViewModelAttribute.FromAttribute(attributeDictionary[tag], $"{dialogTitle}: {fileFilter}");
    }

    public interface IMeasurementSettingsPanel { }

    public interface IMeasurementSettingsPanelMultipleMeasurements : IMeasurementSettingsPanel
    {
        IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder,
            Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
        IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
            Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }

    public interface IPlotLabelStrategy
    {
        string Label { get; }
    }

    public sealed class EnumAttributeBasedLabelStrategy : IPlotLabelStrategy
    {
        private readonly IEnumAttribute<long> _attribute;
        public EnumAttributeBasedLabelStrategy(IEnumAttribute<long> attribute) { _attribute = attribute; }
        public string Label => _attribute.CurrentValueAsString;
    }

    public sealed class DelegateBasedLabelStrategy : IPlotLabelStrategy
    {
        private readonly Func<string> _label;
        public DelegateBasedLabelStrategy(Func<string> label) { _label = label; }
        public string Label => _label();
    }

    public interface IPlotSpecificationGroup
    {
        IPlotLabelStrategy LabelStrategy { get; }
    }

    public sealed class PlotSpecificationGroup : IPlotSpecificationGroup, IRepeatedAttributeGroup
    {
        public PlotSpecificationGroup(IEnumerable<InstrumentFramework.IDriverAttribute> attributes, IPlotLabelStrategy labelStrategy)
        {
            Attributes = attributes.ToList();
            LabelStrategy = labelStrategy;
        }

        public IEnumerable<InstrumentFramework.IDriverAttribute> Attributes { get; }
        public IPlotLabelStrategy LabelStrategy { get; }
    }

    public static class PlotSpecificationGroupFactory
    {
        public delegate IPlotSpecificationGroup CreatePlotSpecificationGroupDelegate(IRepeatedAttributesCollection parent, int index);

        public static IPlotSpecificationGroup CreatePlotSpecificationGroup(IEnumerable<InstrumentFramework.IDriverAttribute> attributes,
            IEnumerable<IRepeatedAttributesCollection> subCollections, IPlotLabelStrategy labelStrategy) =>
            new PlotSpecificationGroup(attributes, labelStrategy);
    }

    public sealed class RepeatedCollectionWithPlotSpecificationGroupsFactory
    {
        private RepeatedCollectionWithPlotSpecificationGroupsFactory(InstrumentFramework.IDriverAttribute countAttribute, InstrumentFramework.IDriverAttribute indexAttribute,
            PlotSpecificationGroupFactory.CreatePlotSpecificationGroupDelegate createGroup)
        {
            Collection = new RepeatedAttributesCollection(countAttribute, indexAttribute, (parent, index) => (IRepeatedAttributeGroup)createGroup(parent, index), null);
        }

        public IRepeatedAttributesCollection Collection { get; }

        public static RepeatedCollectionWithPlotSpecificationGroupsFactory CreateFactory(InstrumentFramework.IDriverAttribute countAttribute,
            InstrumentFramework.IDriverAttribute indexAttribute, PlotSpecificationGroupFactory.CreatePlotSpecificationGroupDelegate createGroup) =>
            new RepeatedCollectionWithPlotSpecificationGroupsFactory(countAttribute, indexAttribute, createGroup);
    }

    public interface IPlotManager
    {
        IRepeatedAttributesCollection DataAttributesCollection { get; }
    }

    public static class PlotManagerFactory
    {
        private sealed class PlotManager : IPlotManager
        {
            public PlotManager(IRepeatedAttributesCollection collection) { DataAttributesCollection = collection; }
            public IRepeatedAttributesCollection DataAttributesCollection { get; }
        }

        public static IPlotManager CreatePlotManager(RepeatedCollectionWithPlotSpecificationGroupsFactory factory) => new PlotManager(factory.Collection);
    }

    public interface ITrace
    {
        string Name { get; }
        IPlotManager PlotManager { get; }
        IPlotLabelStrategy UnitsLabel { get; }
    }

    public static class TraceFactory
    {
        private sealed class Trace : ITrace
        {
            public Trace(string name, IPlotManager plotManager, IPlotLabelStrategy unitsLabel)
            {
                Name = name;
                PlotManager = plotManager;
                UnitsLabel = unitsLabel;
            }

            public string Name { get; }
            public IPlotManager PlotManager { get; }
            public IPlotLabelStrategy UnitsLabel { get; }
        }

        public static ITrace CreateVnaMagnitudeTrace(IEnumerable<InstrumentFramework.IDriverAttribute> availability, string name, string lexicon, IPlotManager plotManager, IPlotLabelStrategy unitsLabel) =>
            new Trace(name, plotManager, unitsLabel);

        public static ITrace CreateVnaPhaseTrace(IEnumerable<InstrumentFramework.IDriverAttribute> availability, string name, string lexicon, IPlotManager plotManager) =>
            new Trace(name, plotManager, null);

        public static ITrace CreateSmithChartTrace(IEnumerable<InstrumentFramework.IDriverAttribute> availability, string name, string lexicon,
            InstrumentFramework.IDriverAttribute frequencyAttribute, Controls.SmithDisplayModes displayMode, IPlotManager plotManager) =>
            new Trace(name, plotManager, null);

        public static ITrace CreatePolarChartTrace(IEnumerable<InstrumentFramework.IDriverAttribute> availability, string name, string lexicon,
            InstrumentFramework.IDriverAttribute frequencyAttribute, IPlotManager plotManager) =>
            new Trace(name, plotManager, null);
    }
}

namespace NationalInstruments.InstrumentFramework.RFmx.Mode
{
    using NationalInstruments.InstrumentFramework.RFSigAn;

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportModeFactoryAttribute : ExportAttribute
    {
        public ExportModeFactoryAttribute(string modeName, RFmxInstrMXPersonalities personality, string displayName, string shortName, string packageName,
            string[] runtimeRegistryLocations, string[] assemblyNames, double weight, bool isHidden)
            : base(typeof(IModeFactory))
        {
            ModeName = modeName;
        }

        public string ModeName { get; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportMeasurementFactoryAttribute : ExportAttribute
    {
        public ExportMeasurementFactoryAttribute(string measurementName, string modeName) : base(typeof(IMeasurementFactory))
        {
            ModeName = modeName;
        }

        public string ModeName { get; }
    }

    public interface IModeFactoryInformation
    {
        string ModeName { get; }
    }

    public interface IMeasurementFactoryInformation
    {
        string ModeName { get; }
    }

    public interface IMeasurementFactory
    {
        string MeasurementName { get; }
        int MeasurementEnabledAttributeIdentifier { get; }
        IMeasurement CreateMeasurement(IEnumerable<InstrumentFramework.IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo);
    }

    /// <summary>The mode's driver operations; the host hands them the open session.</summary>
    public interface IModeOperations
    {
        void Initialize(SimulatedSession session);
    }

    public interface IModeSettingsPanel
    {
        IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder,
            Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
        IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder,
            Dictionary<string, InstrumentFramework.IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }

    public class RFmxAttributeInfo
    {
        public RFmxAttributeInfo(int identifier, string signalName, string tag, bool isMeasurementSpecific)
        {
            Identifier = identifier;
            Tag = tag;
        }

        public int Identifier { get; }
        public string Tag { get; }
    }

    public sealed class RFmxEnumAttributeInfo : RFmxAttributeInfo
    {
        public RFmxEnumAttributeInfo(int identifier, string signalName, string tag, Dictionary<long, string> valueNames) : base(identifier, signalName, tag, false)
        {
        }
    }

    public interface IModeFactory
    {
        IDictionary<string, int> MeasurementEnabledAttributeIdentifiersByName { get; }
        bool IsCaptureRawIQDataSupported { get; }
        bool IsImportGenerationConfigurationFileSupported { get; }
        bool IsForceAllTracesEnabledSupported { get; }
        RFmxAttributeInfo SelectedPortAttributeInfo { get; }
        RFmxAttributeInfo DeembeddingFilePathAttributeInfo { get; }
        RFmxEnumAttributeInfo LimitedConfigurationChangeAttributeInfo { get; }
        IModeOperations CreateModeOperations();
        IEnumerable<InstrumentFramework.IDriverAttribute> CreateModeAttributes(AttributeCreationInfo attributeCreationInfo);
        IEnumerable<IRepeatedAttributesCollection> CreateModeRepeatedAttributesCollections(IEnumerable<InstrumentFramework.IDriverAttribute> modeAttributes);
        IModeSettingsPanel CreateSettingsPanel();
        IEnumerable<InstrumentFramework.IDriverAttribute> GetAttributesThatOverrideDriverDefault(IDictionary<string, InstrumentFramework.IDriverAttribute> modeAttributesByTag,
            IDictionary<string, IRepeatedAttributesCollection> modeRepeatedAttributesCollectionsByIndexTag);
        IEnumerable<InstrumentFramework.IDriverAttribute> GetAttributesThatNeedToBeQueriedInErroredState(IDictionary<string, InstrumentFramework.IDriverAttribute> modeAttributesByTag,
            IEnumerable<InstrumentFramework.IDriverAttribute> attributes);
        IEnumerable<string> GetSFPOnlyAttributeTagsThatParticipateInExchangeConfiguration();
        void ResetUIOnlyAttributes(IDictionary<string, InstrumentFramework.IDriverAttribute> modeAttributesByTag, AttributeResetReason attributeResetReason);
        IMarkerCollection CreateModeMarkerCollection();
        IEnumerable<IMeasurement> CreateMeasurements(IEnumerable<InstrumentFramework.IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection, AttributeCreationInfo attributeCreationInfo);
        IEnumerable<string> GetDataCaptureConfigurationAttributesTag();
        IEnumerable<string> GetSupportedMeasurements();
    }
}
