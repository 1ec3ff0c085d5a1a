/*
 * Acts as a one-shot button: setting it true and configuring loads a calibration set from the file
 * path held by another attribute, then turns correction on. Success and failure are reported
 * through driver notifications instead of exceptions, and the value drops back to false
 * afterwards. Query and QueryUnvalidated are empty, so the driver never overwrites the flag.
 */
using System;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.RFmx.InstrMX;

using Strings = NationalInstruments.InstrumentFramework.RFmx.Vna.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes;

internal sealed class LoadCalsetAttribute : RFSigAn.BooleanAttribute
{
    /// <summary>
    /// Read at configure time, so the path in effect is whatever that attribute holds when the
    /// button fires.
    /// </summary>
    private readonly IStringAttribute _calsetFilePathAttribute;
    private readonly IBooleanAttribute _correctionEnabledAttribute;

    /// <summary>
    /// Built with an empty selector string builder and false as its initial value.
    /// </summary>
    public LoadCalsetAttribute(
        string tag,
        IStateChecker stateChecker,
        IStringAttribute calsetFilePath,
        IBooleanAttribute correctionEnabledAttribute)
        : base(
            AttributeAccess.Input,
            UpdateBehavior.DoNotUpdate,
            0,
            new EmptySelectorStringBuilder(),
            false,
            false,
            AttributeTag.LoadCalset.ToString(),
            tag,
            string.Empty,
            stateChecker,
            false,
            false)
    {
        _calsetFilePathAttribute = calsetFilePath;
        _correctionEnabledAttribute = correctionEnabledAttribute;
    }

    public override void Configure(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
        // A false value is a no-op, and nothing is loaded.
        if (CurrentValue)
        {
            RFSigAn.IDriverOperations driver = (RFSigAn.IDriverOperations)driverOperations;
            try
            {
                ((IModeOperationsInternal)driver.ModeOperations).LoadCalsetFromFile(_calsetFilePathAttribute.CurrentValue);

                // Correction is enabled and written to the driver immediately, but only after the
                // load returned without throwing.
                _correctionEnabledAttribute.CurrentValue = true;
                ((IDriverAttribute)_correctionEnabledAttribute).Configure(driverOperations, channelParameter);

                driver.AddDriverMessageNotification(Strings.CalsetLoadSuccessfulTitle, string.Format(Strings.CalsetLoadSuccessfulMessage, Environment.NewLine, _calsetFilePathAttribute.CurrentValue));
            }
            catch (Exception ex)
            {
                // Create an exception message that includes the driver's error message (which is the most helpful info).
                // Don't throw the exception, just display the error message.
                string message = Strings.CalsetLoadFailedMessage + Environment.NewLine + Environment.NewLine + ex.Message;
                // Any exception from the load or from enabling correction ends up here. It is
                // shown as a load failure warning, with the driver's message appended after a
                // blank line.
                driver.AddDriverWarningNotification(Strings.CalsetLoadFailedMessage, message);
            }
            finally
            {
                // always reset bool to false so that repeated clicks of the button will cause The
                // Update button now in the UI to become activated.
                CurrentValue = false;
            }
        }
    }

    /// <summary>
    /// Left empty so a query cannot replace the button state with a driver value.
    /// </summary>
    public override void Query(IDriverOperations driverOperations, IChannelParameters channelParameter = null)
    {
    }

    public override void QueryUnvalidated(IDriverOperations driverOperations)
    {
    }
}
