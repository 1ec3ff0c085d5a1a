/*
 * One-shot button that, when true at configure time, saves the current calibration set to the file
 * path held by another attribute. Success and failure become driver notifications rather than
 * exceptions, and the flag is reset to false afterwards.
 */
using System;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

using Strings = NationalInstruments.InstrumentFramework.RFmx.Vna.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

internal sealed class SaveCalsetAttribute : RFSigAn.BooleanAttribute
{
    /// <summary>
    /// Read only when the save runs, so the latest path value is used.
    /// </summary>
    private readonly IStringAttribute _calsetFilePathAttribute;

    /// <summary>
    /// Uses an empty selector string builder and starts as false.
    /// </summary>
    public SaveCalsetAttribute(string tag, IStateChecker stateChecker, IStringAttribute calsetFilePath)
        : base(
            AttributeAccess.Input,
            UpdateBehavior.DoNotUpdate,
            0,
            new EmptySelectorStringBuilder(),
            false,
            false,
            AttributeTag.SaveCalset.ToString(),
            tag,
            string.Empty,
            stateChecker,
            false,
            false)
    {
        _calsetFilePathAttribute = calsetFilePath;
    }

    public override void Configure(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        // A false value means nothing is saved.
        if (CurrentValue)
        {
            RFSigAn.IDriverOperations driver = (RFSigAn.IDriverOperations)driverOperations;
            try
            {
                ((IModeOperationsInternal)driver.ModeOperations).SaveCalsetToFile(_calsetFilePathAttribute.CurrentValue);
                driver.AddDriverMessageNotification(Strings.CalsetSaveSuccessfulTitle, string.Format(Strings.CalsetSaveSuccessfulMessage, Environment.NewLine, _calsetFilePathAttribute.CurrentValue));
            }
            catch (Exception e)
            {
                // The failure text is used as the title, and again as the details with a blank
                // line and the exception message appended.
                var details = Strings.CalsetSaveFailedMessage + Environment.NewLine + Environment.NewLine + e.Message;
                driver.AddDriverWarningNotification(Strings.CalsetSaveFailedMessage, details);
            }
            finally
            {
                // Reset even after a failure, so the button can be pressed again.
                CurrentValue = false;
            }
        }
    }

    /// <summary>
    /// Left empty so driver queries never set the button state.
    /// </summary>
    public override void Query(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
    }

    public override void QueryUnvalidated(IDriverOperations driverOperations)
    {
    }
}
