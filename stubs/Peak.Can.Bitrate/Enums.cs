// Stand-in for the imported bit-rate search library, written from the program's calls.
using System;

namespace Peak.Can.Bitrate
{
    /// <summary>
    /// Controller clocks; each value is the clock in Hz.
    /// </summary>
    public enum ClockFrequency
    {
        Default = 0,
        Mhz_08 = 8000000,
        Mhz_20 = 20000000,
        Mhz_24 = 24000000,
        Mhz_30 = 30000000,
        Mhz_40 = 40000000,
        Mhz_60 = 60000000,
        Mhz_80 = 80000000
    }

    [Flags]
    public enum FilterOptions
    {
        None = 0,
        Frequency = 1,
        SamplePoint = 2,
        TimeQuanta = 4,
        SynchronizationJumpWidth = 8
    }

    public enum SampleMode
    {
        OneSample,
        Sample
    }

    /// <summary>
    /// The kind of controller or bit phase a timing is meant for; several names share one value.
    /// </summary>
    public enum BitrateType
    {
        Default = 0,
        SJA1000 = 1,
        Sja1000 = SJA1000,
        ClassicalController = SJA1000,
        ArbitrationPhase = 2,
        Both = ArbitrationPhase,
        Standard1 = ArbitrationPhase,
        FlexibleDateRateController = ArbitrationPhase,
        DataPhase = 3,
        FromBitrateSeekerFD = DataPhase,
        Gateway = 4,
        Generated = Gateway
    }
}
