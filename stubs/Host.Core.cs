// Stand-in for the host measurement framework that loads this plug-in (it cannot be had here):
// the core types and interfaces of its namespaces, with plain behaviour. Not the plug-in's code.
using System;
using System.Collections.Generic;

namespace NationalInstruments
{
    public struct ComplexSingle
    {
        public ComplexSingle(float real, float imaginary) { Real = real; Imaginary = imaginary; }
        public float Real { get; }
        public float Imaginary { get; }
        public override string ToString() => FormattableString.Invariant($"{Real:G6}{(Imaginary < 0 ? "-" : "+")}j{Math.Abs(Imaginary):G6}");
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }

        public static IEnumerable<T> ToEnumerable<T>(this T item) => new[] { item };
    }
}

namespace NationalInstruments.Controls
{
    public enum SmithDisplayModes { Impedance, Admittance }
}

namespace NationalInstruments.RFmx.InstrMX
{
    public enum RFmxInstrMXPersonalities { None = 0 }

    /// <summary>Who wrote a driver attribute's value last.</summary>
    public enum RFmxInstrMXAttributeAuthor { Driver, User }
}

namespace NationalInstruments.InstrumentFramework.Debug
{
    public enum InstrumentDebugState { None, Monitor, OnlineAdvanced }
}

namespace NationalInstruments.InstrumentFramework.RF
{
    public sealed class Port
    {
        public Port(string portName) { PortName = portName; }
        public string PortName { get; }
        public string DisplayAliasWithoutSite => PortName;
        public override string ToString() => PortName;
    }
}

namespace NationalInstruments.InstrumentFramework.RFSigAn.Resources
{
    public static class Strings
    {
        public static string SParameters => "S-Parameters";
        public static string Magnitude => "Magnitude";
        public static string Phase => "Phase";
        public static string SmithChart => "Smith Chart";
        public static string InverseSmithChart => "Inverse Smith Chart";
        public static string PolarChart => "Polar Chart";
    }
}

namespace NationalInstruments.InstrumentFramework
{
    public enum AttributeAccess { Input, Output, Read, ReadWrite, ReadOnly, Instrument, Settings, MeasurementReadWrite }

    public enum UpdateBehavior
    {
        DoNotUpdate, InvalidateSessionOnUpdate, CannotChange, Lazy, ForceUpdate, Immediate, ReconfigurationRequired, CanUpdateAnytime,
        Results, SettingsSupported, ResetBeforeMeasurement, Normal, ReconfigurableWhileMeasurementEnabled, ReconfigurableOnlyWhenMeasurementDisabled
    }

    public interface IChannelParameters { }

    public interface IEnumValueInformation
    {
        string DisplayName { get; }
    }

    public interface IDriverOperations
    {
        void SetStringAttribute(string selectorString, int attributeId, string value);
        void GetDesiredStringAttribute(string selectorString, int attributeId, out string value);
    }

    public interface IDriverAttribute
    {
        void Configure(IDriverOperations driverOperations, IChannelParameters channelParameter = null);
    }

    public interface IEnumAttribute<T>
    {
        T CurrentValue { get; }
        string CurrentValueAsString { get; }
        IDictionary<T, IEnumValueInformation> SupportedEnumValueInformationPairs { get; }
    }

    public interface IAttribute
    {
        void ResetValueToDefault();
    }

    public interface IBooleanAttribute
    {
        bool CurrentValue { get; set; }
    }

    public interface IStringAttribute
    {
        string CurrentValue { get; }
    }

    public interface IDoubleAttribute
    {
        double CurrentValue { get; }
    }

    public interface IIntegerAttribute
    {
        long CurrentValue { get; }
    }
}

namespace NationalInstruments.InstrumentFramework.RFSigAn
{
    public interface IDriverAttribute : InstrumentFramework.IDriverAttribute
    {
        string Tag { get; }
    }

    public interface IDriverOperations : InstrumentFramework.IDriverOperations { }

    public interface IEnumAttribute<T> : InstrumentFramework.IEnumAttribute<T> { }

    public enum AttributeResetReason { OpenSession, FileReload, Reset, DebugControl }

    public enum ActionBehavior { UseAsAction }

    public static class MonitorModeUtility
    {
        public static Debug.InstrumentDebugState GetInstrumentDebugState(bool monitorMode, bool debugStatus)
        {
            if (debugStatus) return Debug.InstrumentDebugState.OnlineAdvanced;
            return monitorMode ? Debug.InstrumentDebugState.Monitor : Debug.InstrumentDebugState.None;
        }
    }

    public sealed class AxisUnits
    {
        public AxisUnits(string unitsLabel) { UnitsLabel = unitsLabel; }
        public string UnitsLabel { get; }
    }

    public sealed class PointWaveform
    {
        public PointWaveform(double[] xValues, double[] yValues, AxisUnits yAxisUnits)
        {
            XValues = xValues;
            YValues = yValues;
            YAxisUnits = yAxisUnits;
        }

        public double[] XValues { get; }
        public double[] YValues { get; }
        public AxisUnits YAxisUnits { get; }
    }

    public sealed class GenericWaveform<T>
    {
        public GenericWaveform(T[] samples) { Samples = samples; }
        public T[] Samples { get; }
    }

    /// <summary>Names the ports that port attributes offer.</summary>
    public interface IPinMapService
    {
        IEnumerable<string> PortNames { get; }
    }

    public sealed class PinMapService : IPinMapService
    {
        public PinMapService(IEnumerable<string> portNames) { PortNames = portNames; }
        public IEnumerable<string> PortNames { get; }
    }

    public sealed class AttributeCreationInfo
    {
        public AttributeCreationInfo(IPinMapService pinMapService) { PinMapService = pinMapService; }
        public IPinMapService PinMapService { get; }
    }

    public interface IMarkerCollection { }

    public static class MarkerCollectionFactory
    {
        private sealed class MarkerCollection : IMarkerCollection { }

        public static IMarkerCollection CreateDefaultMarkerCollection() => new MarkerCollection();
    }
}
