/*
 * Defines the vCal port specification input attribute as a long-valued enum with two values,
 * Coupled and Uncoupled, whose display names are turned into information pairs for the base
 * constructor; Coupled is the default.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

/// <summary>
/// Chooses whether the calibration ports share one vCal resource (Coupled) or not (Uncoupled).
/// </summary>
internal sealed class CalibrationPortSpecificationAttribute : RFSigAn.EnumAttribute<long>
{
    public static readonly long Coupled = 0;
    public static readonly long Uncoupled = 1;

    /// <summary>
    /// Static initializers run in textual order, so this map must come after Coupled and Uncoupled;
    /// placed earlier, both keys would still read 0 and the duplicate key would throw.
    /// </summary>
    private static readonly Dictionary<long, string> _supportedEnumValuePairs = new Dictionary<long, string>
    {
        { Coupled, "Coupled" },
        { Uncoupled, "Uncoupled" },
    };

    /// <summary>
    /// Coupled is passed both as the default and as one of the allowed values.
    /// </summary>
    public CalibrationPortSpecificationAttribute()
        : base(
            AttributeAccess.Input,
            UpdateBehavior.InvalidateSessionOnUpdate,
            0,
            new EmptySelectorStringBuilder(),
            false,
            false,
            "vCal Port Specification",
            AttributeTag.Calibration_PortSpecification.ToString(),
            "VNA Personality",
            new DefaultStateChecker(),
            EnumAttribute<long>.ConvertEnumStringPairsToInformationPairs(_supportedEnumValuePairs),
            Coupled,
            false,
            false)
    {
        // Keeps the default value from counting as a user change.
        MarkClean();
    }
}
