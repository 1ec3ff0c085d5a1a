/*
 * Names the three ways a measured result can be presented: magnitude, phase or complex.
 */
namespace NationalInstruments.InstrumentFramework.RFmx.Vna
{
    public enum Format
    {
        Magnitude = 0,
        Phase = 1,
        Complex = 2
    };
}
