// Stand-in for the host measurement framework that loads this plug-in (it cannot be had here):
// its attribute classes, factories, selector strings and state checkers, with plain behaviour.
// Attributes hold a current value; Configure writes it to the session under (selector string,
// identifier) and Query reads it back. Identifier 0 marks a UI-only attribute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.InstrumentFramework.RF;
using NationalInstruments.RFmx.InstrMX;
using SigAn = NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn
{
    using IFDriverOperations = NationalInstruments.InstrumentFramework.IDriverOperations;

    public interface IDriverOperations : SigAn.IDriverOperations
    {
        Mode.IModeOperations ModeOperations { get; }
        bool MonitorMode { get; }
        bool DebugStatus { get; }
        void AddDriverMessageNotification(string title, string message);
        void AddDriverWarningNotification(string title, string message);
        IEnumerable<string> GetAvailablePorts();
        void SetAttribute(string selectorString, int attributeId, object value);
        bool TryGetAttribute(string selectorString, int attributeId, out object value);
        void GetStringAttribute(string selectorString, int attributeId, out string value);
        void SetDoubleAttribute(string selectorString, int attributeId, double value);
        void GetDesiredDoubleAttribute(string selectorString, int attributeId, out double value);
        void SetIntegerAttribute(string selectorString, int attributeId, long value);
        void GetIntegerAttribute(string selectorString, int attributeId, out long value);
        bool TryGetAttributeAuthorship(string selectorString, int attributeId, out RFmxInstrMXAttributeAuthor author);
    }

    public interface IDeviceCapabilities { }

    /// <summary>Access in controller and monitor mode; nothing here reads it.</summary>
    public sealed class AttributeAccessBehavior
    {
        public static AttributeAccessBehavior MonitorModeReadOnly { get; } = new AttributeAccessBehavior();

        public static implicit operator AttributeAccessBehavior(AttributeAccess access) => new AttributeAccessBehavior();
    }

    public sealed class SelectorStringActionBuilder { }

    public interface ISelectorStringBuilder
    {
        IDictionary<string, int> BaseSelectorStringDictionary { get; }
        string GetSelectorString(IFDriverOperations driverOperations, SelectorStringActionBuilder stringAppendActions);
    }

    public class DefaultSelectorStringBuilder : ISelectorStringBuilder
    {
        public DefaultSelectorStringBuilder(IDictionary<string, int> selectorString) { BaseSelectorStringDictionary = selectorString; }
        public IDictionary<string, int> BaseSelectorStringDictionary { get; }
        public string GetSelectorString(IFDriverOperations driverOperations, SelectorStringActionBuilder stringAppendActions) => SelectorStringUtility.Build(BaseSelectorStringDictionary);
    }

    public sealed class EmptySelectorStringBuilder : DefaultSelectorStringBuilder
    {
        public EmptySelectorStringBuilder() : base(new Dictionary<string, int>()) { }
    }

    public sealed class SingleElementSelectorStringsBuilder
    {
        private readonly IDictionary<string, int> _selectorString;
        public SingleElementSelectorStringsBuilder(IDictionary<string, int> selectorString) { _selectorString = selectorString; }
        public string[] GetSelectorStrings() => new[] { SelectorStringUtility.Build(_selectorString) };
    }

    /// <summary>Selector strings read "key::value" parts joined by "/", e.g. "VNASignal::0/port::port1".</summary>
    public static class SelectorStringUtility
    {
        public static SelectorStringActionBuilder ConfigureActions { get; } = new SelectorStringActionBuilder();
        public static SelectorStringActionBuilder QueryActions { get; } = new SelectorStringActionBuilder();
        public static SelectorStringActionBuilder QueryDesiredActions { get; } = new SelectorStringActionBuilder();
        public static SelectorStringActionBuilder StringAppendActionsOnQueryDesired { get; } = new SelectorStringActionBuilder();

        public static string Build(IDictionary<string, int> selectorString) => string.Join("/", selectorString.Select(x => $"{x.Key}::{x.Value}"));

        public static string AppendPortToSelectorString(string selectorString, string portName) =>
            string.IsNullOrEmpty(selectorString) ? $"port::{portName}" : $"{selectorString}/port::{portName}";
    }

    public interface IStateChecker
    {
        void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled);
        bool CheckForConfigure(IDriverAttribute currentAttribute, IEnumerable<IDriverAttribute> attributes, IEnumerable<IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities);
    }

    /// <summary>Visible and enabled; configures an attribute when it changed.</summary>
    public class BaseEnabledStateChecker : IStateChecker
    {
        public virtual void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            visible = true;
            enabled = true;
        }

        public virtual bool CheckForConfigure(IDriverAttribute currentAttribute, IEnumerable<IDriverAttribute> attributes, IEnumerable<IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities) =>
            changedAttributes.Contains(currentAttribute);
    }

    public class DefaultStateChecker : BaseEnabledStateChecker { }

    /// <summary>Visible and enabled when all parts are; configures when any part says so.</summary>
    public class CompositeStateChecker : IStateChecker
    {
        private readonly IStateChecker[] _stateCheckers;
        public CompositeStateChecker(params IStateChecker[] stateCheckers) { _stateCheckers = stateCheckers; }

        public void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            visible = enabled = true;
            foreach (var stateChecker in _stateCheckers)
            {
                stateChecker.CheckState(attributes, deviceCapabilities, out bool partVisible, out bool partEnabled);
                visible &= partVisible;
                enabled &= partEnabled;
            }
        }

        public bool CheckForConfigure(IDriverAttribute currentAttribute, IEnumerable<IDriverAttribute> attributes, IEnumerable<IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities) =>
            _stateCheckers.Any(x => x.CheckForConfigure(currentAttribute, attributes, changedAttributes, deviceCapabilities));
    }

    public sealed class VisibilityStateChecker : CompositeStateChecker
    {
        public VisibilityStateChecker(IEnumerable<IStateChecker> stateCheckers) : base(stateCheckers.ToArray()) { }
    }

    /// <summary>Shows a trace while its measurement is enabled.</summary>
    public sealed class MeasurementTraceStateChecker : BaseEnabledStateChecker
    {
        private readonly string _measurementEnabledTag;
        public MeasurementTraceStateChecker(string measurementEnabledTag, string traceEnabledTag) { _measurementEnabledTag = measurementEnabledTag; }

        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            base.CheckState(attributes, deviceCapabilities, out visible, out enabled);
            visible = ((IBooleanAttribute)attributes.GetAttributeFromTag(_measurementEnabledTag)).CurrentValue;
        }
    }

    public enum Units { None, Count, Hertz, Decibels, Radians, Degrees, dBpW, dBm, dBmV, dBuV, dBW, Volts, Watts }

    public interface IUnitsChecker { }
    public interface IRangeChecker<T> { }
    public interface IDoubleFormatter { }

    public sealed class DefaultMetricUnitsChecker : IUnitsChecker
    {
        public DefaultMetricUnitsChecker(Units units) { }
    }

    public sealed class EnumValueBasedUnitsChecker<T> : IUnitsChecker
    {
        public EnumValueBasedUnitsChecker(string tag, IDictionary<T, Units> unitsByValue) { }
    }

    public sealed class Range
    {
        public Range(long minimum, long maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public long Minimum { get; }
        public long Maximum { get; }
    }

    public sealed class LimitedConfigurationChangeAttribute
    {
        public const string LimitedConfigurationChangeAttributeTag = "LimitedConfigurationChange";
    }

    public class BaseMeasurementResultsFormatter { }

    /// <summary>What the host reads and drives on every attribute.</summary>
    public interface IRFmxAttribute : SigAn.IDriverAttribute
    {
        int Identifier { get; }
        string Label { get; }
        string CurrentValueAsString { get; }
        ISelectorStringBuilder SelectorStringBuilder { get; }
        IStateChecker StateChecker { get; }
        bool Visible { get; }
        bool IsDirty { get; }
        void MarkClean();
        void UpdateState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities);
        bool TrySetValueFromString(string text);
        void CheckForConfigure(IEnumerable<SigAn.IDriverAttribute> attributes, IEnumerable<SigAn.IDriverAttribute> changedAttributes, IDeviceCapabilities deviceCapabilities, IFDriverOperations driverOperations);
        void Query(IFDriverOperations driverOperations, IChannelParameters channelParameter = null);
    }

    public abstract class Attribute<T> : IRFmxAttribute, IAttribute
    {
        private T _currentValue;

        protected Attribute(AttributeAccessBehavior access, UpdateBehavior updateBehavior, int identifier, ISelectorStringBuilder selectorStringBuilder,
            string label, string tag, string grouping, IStateChecker stateChecker, T value)
        {
            Identifier = identifier;
            SelectorStringBuilder = selectorStringBuilder;
            Label = label;
            Tag = tag;
            StateChecker = stateChecker ?? new DefaultStateChecker();
            _currentValue = DefaultValue = value;
        }

        public int Identifier { get; }
        public string Label { get; }
        public string Tag { get; }
        public ISelectorStringBuilder SelectorStringBuilder { get; }
        public IStateChecker StateChecker { get; }
        public T DefaultValue { get; }
        public bool Visible { get; private set; } = true;
        public bool Enabled { get; private set; } = true;
        public bool Available => Visible && Enabled;

        /// <summary>A new attribute counts as changed until its first configure.</summary>
        public bool IsDirty { get; private set; } = true;

        public T CurrentValue
        {
            get => _currentValue;
            set { _currentValue = Coerce(value); IsDirty = true; }
        }

        public virtual string CurrentValueAsString => Convert.ToString(CurrentValue, CultureInfo.InvariantCulture);

        public void MarkClean() => IsDirty = false;

        public void ResetValueToDefault() => CurrentValue = DefaultValue;

        public void UpdateState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities)
        {
            StateChecker.CheckState(attributes, deviceCapabilities, out bool visible, out bool enabled);
            Visible = visible;
            Enabled = enabled;
        }

        public virtual bool TrySetValueFromString(string text)
        {
            if (!TryParse(text, out T value)) return false;
            CurrentValue = value;
            return true;
        }

        public virtual void CheckForConfigure(IEnumerable<SigAn.IDriverAttribute> attributes, IEnumerable<SigAn.IDriverAttribute> changedAttributes,
            IDeviceCapabilities deviceCapabilities, IFDriverOperations driverOperations)
        {
        }

        public virtual void Configure(IFDriverOperations driverOperations, IChannelParameters channelParameter = null)
        {
            if (Identifier == 0) return;
            ((IDriverOperations)driverOperations).SetAttribute(SelectorStringBuilder.GetSelectorString(driverOperations, SelectorStringUtility.ConfigureActions), Identifier, ToDriverValue(CurrentValue));
        }

        public virtual void Query(IFDriverOperations driverOperations, IChannelParameters channelParameter = null)
        {
            if (Identifier != 0 && ((IDriverOperations)driverOperations).TryGetAttribute(
                SelectorStringBuilder.GetSelectorString(driverOperations, SelectorStringUtility.QueryActions), Identifier, out object value))
            {
                _currentValue = FromDriverValue(value);
            }
        }

        public virtual void QueryUnvalidated(IFDriverOperations driverOperations) => Query(driverOperations);

        public virtual void QueryAuthorship(SigAn.IDriverOperations driverOperations) { }

        /// <summary>The value a set keeps; the attribute's own rule, none by default.</summary>
        protected virtual T Coerce(T value) => value;

        /// <summary>Sets the value as read from the driver, not as a user's change.</summary>
        protected void SetQueriedValue(T value) => _currentValue = value;

        protected virtual object ToDriverValue(T value) => value;

        protected virtual T FromDriverValue(object value) => value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);

        protected virtual bool TryParse(string text, out T value)
        {
            try
            {
                value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
            {
                value = default;
                return false;
            }
        }
    }

    public class BooleanAttribute : Attribute<bool>, IBooleanAttribute
    {
        public BooleanAttribute(AttributeAccess controllerModeAccess, UpdateBehavior updateBehavior, int identifier, ISelectorStringBuilder selectorStringBuilder,
            bool configureToRFmx, bool resultOnlyUsage, string label, string tag, string grouping, IStateChecker stateChecker, bool value, bool availableInMonitorMode)
            : base(controllerModeAccess, updateBehavior, identifier, selectorStringBuilder, label, tag, grouping, stateChecker, value)
        {
        }
    }

    public class BooleanEnumAttribute : BooleanAttribute
    {
        public BooleanEnumAttribute(AttributeAccess controllerModeAccess, UpdateBehavior updateBehavior, int identifier, ISelectorStringBuilder selectorStringBuilder,
            bool configureToRFmx, bool resultOnlyUsage, string label, string tag, string grouping, IStateChecker stateChecker, bool value, bool availableInMonitorMode)
            : base(controllerModeAccess, updateBehavior, identifier, selectorStringBuilder, configureToRFmx, resultOnlyUsage, label, tag, grouping, stateChecker, value, availableInMonitorMode)
        {
        }
    }

    public class StringAttribute : Attribute<string>, IStringAttribute
    {
        public StringAttribute(AttributeAccess controllerModeAccess, UpdateBehavior updateBehavior, int identifier, ISelectorStringBuilder selectorStringBuilder,
            bool configureToRFmx, bool resultOnlyUsage, string label, string tag, string grouping, IStateChecker stateChecker, string value, bool availableInMonitorMode)
            : base(controllerModeAccess, updateBehavior, identifier, selectorStringBuilder, label, tag, grouping, stateChecker, value)
        {
        }
    }

    public class DoubleAttribute : Attribute<double>, IDoubleAttribute
    {
        public DoubleAttribute(AttributeAccess controllerModeAccess, UpdateBehavior updateBehavior, int identifier, ISelectorStringBuilder selectorStringBuilder,
            bool configureToRFmx, bool resultOnlyUsage, string label, string tag, string grouping, IStateChecker stateChecker, double value,
            IUnitsChecker unitsChecker, IRangeChecker<double> rangeChecker, IDoubleFormatter doubleFormatter, bool availableInMonitorMode)
            : base(controllerModeAccess, updateBehavior, identifier, selectorStringBuilder, label, tag, grouping, stateChecker, value)
        {
        }
    }

    public sealed class IntegerAttribute : Attribute<long>, IIntegerAttribute
    {
        private readonly Range _coercionRange;

        /// <summary>A value set outside <paramref name="coercionRange"/> is coerced to its nearest bound; without a range any value stays.</summary>
        public IntegerAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, ISelectorStringBuilder selectorStringBuilder,
            string label, string tag, string grouping, IStateChecker stateChecker, long value, Range coercionRange)
            : base(access, updateBehavior, identifier, selectorStringBuilder, label, tag, grouping, stateChecker, value)
        {
            _coercionRange = coercionRange;
        }

        protected override long Coerce(long value) => _coercionRange == null ? value : Math.Clamp(value, _coercionRange.Minimum, _coercionRange.Maximum);
    }

    public sealed class DoubleArrayAttribute : Attribute<double[]>
    {
        public DoubleArrayAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, ISelectorStringBuilder selectorStringBuilder,
            string label, string tag, string grouping, IStateChecker stateChecker, double[] value)
            : base(access, updateBehavior, identifier, selectorStringBuilder, label, tag, grouping, stateChecker, value)
        {
        }

        public override string CurrentValueAsString => string.Join(",", CurrentValue.Select(x => x.ToString(CultureInfo.InvariantCulture)));

        protected override bool TryParse(string text, out double[] value)
        {
            var parts = text.Split(',');
            value = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value[i])) return false;
            }
            return true;
        }
    }

    public sealed class EnumValueInformation : IEnumValueInformation
    {
        public EnumValueInformation(string displayName) { DisplayName = displayName; }
        public string DisplayName { get; }
    }

    public class EnumAttribute<T> : Attribute<T>, SigAn.IEnumAttribute<T>
    {
        public EnumAttribute(AttributeAccessBehavior controllerModeAccess, UpdateBehavior updateBehavior, int identifier, ISelectorStringBuilder selectorStringBuilder,
            bool configureToRFmx, bool resultOnlyUsage, string label, string tag, string grouping, IStateChecker stateChecker,
            IDictionary<T, IEnumValueInformation> supportedEnumValuePairs, T value, bool isVisible, bool isReadOnly)
            : base(controllerModeAccess, updateBehavior, identifier, selectorStringBuilder, label, tag, grouping, stateChecker, value)
        {
            SupportedEnumValueInformationPairs = supportedEnumValuePairs;
        }

        public IDictionary<T, IEnumValueInformation> SupportedEnumValueInformationPairs { get; }

        public override string CurrentValueAsString =>
            SupportedEnumValueInformationPairs.TryGetValue(CurrentValue, out var information) ? information.DisplayName : Convert.ToString(CurrentValue, CultureInfo.InvariantCulture);

        public static IDictionary<T, IEnumValueInformation> ConvertEnumStringPairsToInformationPairs(IDictionary<T, string> enumStringPairs) =>
            enumStringPairs.ToDictionary(x => x.Key, x => (IEnumValueInformation)new EnumValueInformation(x.Value));

        /// <summary>Sets the value without counting it as a change.</summary>
        public void ForceCurrentValue(T value) => SetQueriedValue(value);

        protected override bool TryParse(string text, out T value)
        {
            var match = SupportedEnumValueInformationPairs.Where(x => string.Equals(x.Value.DisplayName, text, StringComparison.OrdinalIgnoreCase)
                                                                   || string.Equals(Convert.ToString(x.Key, CultureInfo.InvariantCulture), text, StringComparison.Ordinal));
            value = match.Select(x => x.Key).FirstOrDefault();
            return match.Any();
        }
    }

    /// <summary>Picks one of the ports of the pin map; starts at the placeholder NoPortSelected.</summary>
    public class SelectedPortAttribute : EnumAttribute<Port>
    {
        public const string NoPortSelected = "NoPortSelected";

        public SelectedPortAttribute(int identifier, IDictionary<string, int> selectorString, string tag, string displayName, IStateChecker stateChecker, IEnumerable<string> portNames)
            : base(AttributeAccess.ReadWrite, UpdateBehavior.Immediate, identifier, new DefaultSelectorStringBuilder(selectorString), false, false, displayName, tag,
                   string.Empty, stateChecker, portNames.ToDictionary(x => new Port(x), x => (IEnumValueInformation)new EnumValueInformation(x)), new Port(NoPortSelected), true, false)
        {
        }

        public bool IsValidSelectedPortName() => SupportedEnumValueInformationPairs.ContainsKey(CurrentValue);

        /// <summary>A placeholder is replaced with the first port before it is written.</summary>
        public override void Configure(IFDriverOperations driverOperations, IChannelParameters channelParameter = null)
        {
            if (!IsValidSelectedPortName() && SupportedEnumValueInformationPairs.Any())
            {
                CurrentValue = SupportedEnumValueInformationPairs.Keys.First();
            }
            base.Configure(driverOperations, channelParameter);
        }

        protected override object ToDriverValue(Port value) => value.PortName;

        protected override Port FromDriverValue(object value) =>
            SupportedEnumValueInformationPairs.Keys.FirstOrDefault(x => x.PortName == (string)value) ?? CurrentValue;

        public static IStateChecker CreateNonDefaultPortValueStateChecker(string tag) => new BaseEnabledStateChecker();

        public static bool IsPortSelectedInDriverValid(IDriverOperations driverOperations, ISelectorStringBuilder selectorStringBuilder, int portAttributeId)
        {
            driverOperations.GetStringAttribute(selectorStringBuilder.GetSelectorString(driverOperations, SelectorStringUtility.QueryActions), portAttributeId, out string port);
            return driverOperations.GetAvailablePorts().Contains(port);
        }

        public static void SetFirstAvailablePortToDriver(IDriverOperations driverOperations, ISelectorStringBuilder selectorStringBuilder, int portAttributeId)
        {
            driverOperations.SetStringAttribute(selectorStringBuilder.GetSelectorString(driverOperations, SelectorStringUtility.ConfigureActions), portAttributeId,
                driverOperations.GetAvailablePorts().First());
        }
    }

    /// <summary>A button: the value "press" runs its action.</summary>
    public sealed class ActionAttribute : Attribute<bool>
    {
        private readonly Action _action;

        public ActionAttribute(AttributeAccess access, string label, string tag, string grouping, IStateChecker stateChecker, Action action)
            : base(access, UpdateBehavior.Immediate, 0, new EmptySelectorStringBuilder(), label, tag, grouping, stateChecker, false)
        {
            _action = action;
        }

        public override bool TrySetValueFromString(string text)
        {
            if (text != "press") return false;
            _action();
            return true;
        }
    }

    /// <summary>A trace's points, fetched on query over the frequency list the host sets.</summary>
    public sealed class PointWaveformAttribute : Attribute<SigAn.PointWaveform>
    {
        private readonly AttributeFactory.FetchPointTraceDelegate _fetch;

        public PointWaveformAttribute(AttributeAccess access, UpdateBehavior updateBehavior, IDictionary<string, int> selectorString, string label, string tag,
            string grouping, IStateChecker stateChecker, AttributeFactory.FetchPointTraceDelegate fetch)
            : base(access, updateBehavior, 0, new DefaultSelectorStringBuilder(selectorString), label, tag, grouping, stateChecker, null)
        {
            _fetch = fetch;
        }

        public double[] FrequencyList { get; set; } = Array.Empty<double>();

        public override string CurrentValueAsString => CurrentValue == null ? string.Empty :
            string.Join(", ", CurrentValue.XValues.Zip(CurrentValue.YValues, (x, y) => FormattableString.Invariant($"({x:G6}, {y:G6})")));

        public override void Query(IFDriverOperations driverOperations, IChannelParameters channelParameter = null)
        {
            var operations = (IDriverOperations)driverOperations;
            _fetch(operations, SelectorStringBuilder.GetSelectorString(operations, SelectorStringUtility.QueryActions), 10.0, FrequencyList, out var waveform);
            SetQueriedValue(waveform);
        }
    }

    /// <summary>A trace's complex points, fetched on query.</summary>
    public sealed class ComplexSingleArrayAttribute : Attribute<IEnumerable<SigAn.GenericWaveform<ComplexSingle>>>
    {
        private readonly SingleElementSelectorStringsBuilder _selectorStringsBuilder;
        private readonly AttributeFactory.FetchComplexTraceArrayDelegate _fetch;

        public ComplexSingleArrayAttribute(AttributeAccess access, UpdateBehavior updateBehavior, IDictionary<string, int> selectorString, string label, string tag,
            string grouping, IStateChecker stateChecker, SingleElementSelectorStringsBuilder selectorStringsBuilder, AttributeFactory.FetchComplexTraceArrayDelegate fetch)
            : base(access, updateBehavior, 0, new DefaultSelectorStringBuilder(selectorString), label, tag, grouping, stateChecker, null)
        {
            _selectorStringsBuilder = selectorStringsBuilder;
            _fetch = fetch;
        }

        public override string CurrentValueAsString => CurrentValue == null ? string.Empty :
            string.Join("; ", CurrentValue.Select(x => string.Join(", ", x.Samples)));

        public override void Query(IFDriverOperations driverOperations, IChannelParameters channelParameter = null)
        {
            _fetch((IDriverOperations)driverOperations, _selectorStringsBuilder.GetSelectorStrings(), 10.0, out var waveforms);
            SetQueriedValue(waveforms);
        }
    }

    public static class AttributeFactory
    {
        public delegate int FetchPointTraceDelegate(IDriverOperations driverOperations, string selectorString, double timeout, double[] frequencyList, out SigAn.PointWaveform pointWaveform);

        public delegate int FetchComplexTraceArrayDelegate(IDriverOperations driverOperations, string[] selectorStrings, double timeout, out IEnumerable<SigAn.GenericWaveform<ComplexSingle>> waveforms);

        public static IRFmxAttribute CreateEnumAttribute<T>(AttributeAccessBehavior access, UpdateBehavior updateBehavior, int identifier, IDictionary<string, int> selectorString,
            bool isDataCaptureConfigurationSignal, bool isDataCaptureConfigurationRecommended, string displayName, string tag, string folderName,
            IStateChecker stateChecker, IDictionary<T, string> mapping, T defaultValue, bool isVisible, bool isReadOnly) =>
            new EnumAttribute<T>(access, updateBehavior, identifier, new DefaultSelectorStringBuilder(selectorString), isDataCaptureConfigurationSignal,
                isDataCaptureConfigurationRecommended, displayName, tag, folderName, stateChecker, EnumAttribute<T>.ConvertEnumStringPairsToInformationPairs(mapping),
                defaultValue, isVisible, isReadOnly);

        public static IRFmxAttribute CreateIntegerCoercibleAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, IDictionary<string, int> selectorString,
            bool isDataCaptureConfigurationSignal, bool isDataCaptureConfigurationRecommended, string displayName, string tag, string folderName,
            IStateChecker stateChecker, long defaultValue, IUnitsChecker unitsChecker, Range range, bool canBeCoerced) =>
            new IntegerAttribute(access, updateBehavior, identifier, new DefaultSelectorStringBuilder(selectorString), displayName, tag, folderName, stateChecker, defaultValue,
                canBeCoerced ? range : null);

        public static IRFmxAttribute CreateActionAttribute(AttributeAccess access, SigAn.ActionBehavior actionBehavior, string displayName, string tag, string folder,
            IStateChecker stateChecker, Action action) =>
            new ActionAttribute(access, displayName, tag, folder, stateChecker, action);

        public static IRFmxAttribute CreateSelectedPortAttribute(int identifier, IDictionary<string, int> selectorString, string tag, string displayName, string pinDisplayName,
            IStateChecker stateChecker, SigAn.IPinMapService pinMapService, bool isPinSelection) =>
            new SelectedPortAttribute(identifier, selectorString, tag, displayName, stateChecker, pinMapService.PortNames);

        public static IRFmxAttribute CreatePointWaveformAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, IDictionary<string, int> selectorString,
            bool isDataCaptureConfigurationSignal, string displayName, string tag, string folder, IStateChecker stateChecker, FetchPointTraceDelegate fetchPointTraceDelegate,
            Units xAxisUnits, IUnitsChecker unitsChecker) =>
            new PointWaveformAttribute(access, updateBehavior, selectorString, displayName, tag, folder, stateChecker, fetchPointTraceDelegate);

        public static IRFmxAttribute CreateComplexSingleArrayAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, IDictionary<string, int> selectorString,
            bool isDataCaptureConfigurationSignal, string displayName, string tag, string folder, IStateChecker stateChecker,
            SingleElementSelectorStringsBuilder selectorStringsBuilder, FetchComplexTraceArrayDelegate fetchComplexTraceArrayDelegate, IUnitsChecker unitsChecker,
            IEnumerable<string> channelNames) =>
            new ComplexSingleArrayAttribute(access, updateBehavior, selectorString, displayName, tag, folder, stateChecker, selectorStringsBuilder, fetchComplexTraceArrayDelegate);
    }

    public static class AttributeUtility
    {
        public static IDriverAttribute GetAttributeFromTag(this IEnumerable<IDriverAttribute> attributes, string tag) =>
            attributes.FirstOrDefault(x => ((SigAn.IDriverAttribute)x).Tag == tag);

        public static IDriverAttribute GetAttributeFromTagAndSelectorString(IEnumerable<IDriverAttribute> attributes, string tag, IDictionary<string, int> selectorString) =>
            attributes.OfType<IRFmxAttribute>().FirstOrDefault(x => x.Tag == tag
                && x.SelectorStringBuilder.BaseSelectorStringDictionary.OrderBy(y => y.Key).SequenceEqual(selectorString.OrderBy(y => y.Key)));

        public static SigAn.IRepeatedAttributesCollection GetRepeatedAttributesCollectionFromIndexTag(IEnumerable<SigAn.IRepeatedAttributesCollection> collections, string indexTag) =>
            collections.FirstOrDefault(x => ((SigAn.IDriverAttribute)x.IndexAttribute).Tag == indexTag);

        public static IDictionary<string, int> AppendSelectorString(IDriverAttribute attribute, string specifier, int index) =>
            new Dictionary<string, int>(((IRFmxAttribute)attribute).SelectorStringBuilder.BaseSelectorStringDictionary) { [specifier] = index };

        public static AttributeAccessBehavior GetAttributeAccessBehavior(AttributeAccess controllerModeAccess, AttributeAccess monitorModeAccess) =>
            new AttributeAccessBehavior();
    }
}

namespace NationalInstruments.InstrumentFramework.RF.Internal.Attributes
{
    using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

    /// <summary>Shows an attribute while the enum attribute with the given tag holds one of the values.</summary>
    public sealed class EnumValueBasedVisibilityStateChecker<T> : BaseEnabledStateChecker
    {
        private readonly string _attributeTag;
        private readonly IEnumerable<T> _values;

        public EnumValueBasedVisibilityStateChecker(string attributeTag, IEnumerable<T> values)
        {
            _attributeTag = attributeTag;
            _values = values;
        }

        public override void CheckState(IEnumerable<IDriverAttribute> attributes, IDeviceCapabilities deviceCapabilities, out bool visible, out bool enabled)
        {
            base.CheckState(attributes, deviceCapabilities, out visible, out enabled);
            visible = _values.Contains(((IEnumAttribute<T>)attributes.GetAttributeFromTag(_attributeTag)).CurrentValue);
        }
    }
}
