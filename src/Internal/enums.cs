namespace NationalInstruments.InstrumentFramework.RFmx.Vna.Internal
{
    /// <summary>
    /// Specifies the set of S-parameters as defined in the VNA specification.
    /// </summary>
    internal enum SParameter
    {
        /// <summary>
        /// S11
        /// </summary>
        S11 = 0,

        /// <summary>
        /// S21
        /// </summary>
        S21 = 1,

        /// <summary>
        /// S12
        /// </summary>
        S12 = 2,

        /// <summary>
        /// S22
        /// </summary>
        S22 = 3,
    }

    /// <summary>
    /// Specifies the set of waves as defined in the VNA specification.
    /// </summary>
    internal enum Wave
    {
        /// <summary>
        /// A11 wave.
        /// </summary>
        A11 = 0,

        /// <summary>
        /// A12
        /// </summary>
        A12 = 1,

        /// <summary>
        /// A21 wave.
        /// </summary>
        A21 = 2,

        /// <summary>
        /// A22
        /// </summary>
        A22 = 3,

        /// <summary>
        /// B11
        /// </summary>
        B11 = 4,

        /// <summary>
        /// B12 wave.
        /// </summary>
        B12 = 5,

        /// <summary>
        /// B21
        /// </summary>
        B21 = 6,

        /// <summary>
        /// B22 wave.
        /// </summary>
        B22 = 7,
    }

    /// <summary>
    /// Specifies the magnitude units of the waves trace. Where a name matches a value of the
    /// Waves_MagnitudeUnits attribute, it takes that value.
    /// </summary>
    internal enum WavesMagnitudeUnits
    {
        DBM = 0,
        DBmV = 1,
        DBuV = 2,
        DBPower = 3,
        UnsignedLinear = 4,
        Linear = 5,
        DBW = 6,
    }
}
