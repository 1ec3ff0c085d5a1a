/*
 * Acts as a Boolean trigger that runs a calibration when configured with a true value. Configure
 * clears the flag and runs initiate, acquire and save calibration through the mode operations. It
 * then asks the user to connect the DUT, and turns on and immediately configures the
 * correction-enabled attribute it was given. Both query overrides do nothing, so driver reads
 * never change the value.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFmx.Vna.Resources;

namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal.Attributes
{
    public class CalibrateAttribute : BooleanAttribute
    {
        private readonly IBooleanAttribute _correctionEnabledAttribute;

#pragma warning disable CA1502
        /// <summary>
        /// The base constructor receives identifier 0, an empty selector builder and false as the
        /// starting value.
        /// </summary>
        public CalibrateAttribute(string tag, IStateChecker stateChecker, IBooleanAttribute correctionEnabledAttribute)
#pragma warning restore CA1502
            : base(NationalInstruments.InstrumentFramework.AttributeAccess.ReadWrite,
                   NationalInstruments.InstrumentFramework.UpdateBehavior.Lazy,
                   0,
                   new EmptySelectorStringBuilder(),
                   false,
                   false,
                   Strings.Calibrate,
                   tag,
                   string.Empty,
                   stateChecker,
                   false,
                   false)
        {
            _correctionEnabledAttribute = correctionEnabledAttribute;
        }

        public override void Configure(IDriverOperations driverOperations, IChannelParameters? channelParameter = null)
        {
            if (CurrentValue)
            {
                var rfmxDriverOperations = (RFSigAn.IDriverOperations)driverOperations;
                var modeOperationsInternal = (IModeOperationsInternal)rfmxDriverOperations.ModeOperations;
                // The flag is cleared before the calibration steps, so the trigger does not fire
                // again on the next Configure, even when a later step throws.
                CurrentValue = false;
                modeOperationsInternal.InitiateCalibration();
                modeOperationsInternal.AcquireCalibration();
                modeOperationsInternal.SaveCalibration();
                rfmxDriverOperations.AddDriverMessageNotification(Strings.ConnectDUTTitle, Strings.ConnectDUTMessage);
                // Correction is switched on and pushed to the driver right here, rather than
                // waiting for that attribute's own configure pass.
                _correctionEnabledAttribute.CurrentValue = true;
                ((IDriverAttribute)_correctionEnabledAttribute).Configure(driverOperations, channelParameter);
            }

            base.Configure(driverOperations, channelParameter);
        }

        public override void Query(IDriverOperations driverOperations, IChannelParameters? channelParameter = null)
        {
        }

        public override void QueryUnvalidated(IDriverOperations driverOperations)
        {
        }
    }
}
