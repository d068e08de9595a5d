// Stand-in for the imported bit-rate search library, written from the program's calls.
namespace Peak.Can.Bitrate
{
    /// <summary>
    /// Register ranges of each bitrate type.
    /// </summary>
    public static class CalculationLimits
    {
        public class DataRanges
        {
            internal DataRanges(uint maximumPrescaler, uint minimumTseg1, uint maximumTseg1, uint maximumTseg2, uint maximumSjw)
            {
                MaximumPrescaler = maximumPrescaler;
                MinimumTseg1 = minimumTseg1;
                MaximumTseg1 = maximumTseg1;
                MaximumTseg2 = maximumTseg2;
                MaximumSynchronizationJumpWidth = maximumSjw;
            }

            public uint MinimumTimeQuanta => 8;
            public uint MaximumTimeQuanta => 1 + MaximumTseg1 + MaximumTseg2;
            public uint MaximumSynchronizationJumpWidth { get; }

            internal uint MaximumPrescaler { get; }
            internal uint MinimumTseg1 { get; }
            internal uint MaximumTseg1 { get; }
            internal uint MaximumTseg2 { get; }
        }

        public static DataRanges GetLimits(BitrateType type)
        {
            switch (type)
            {
                case BitrateType.DataPhase:
                    return new DataRanges(1024, 1, 32, 16, 16);
                case BitrateType.SJA1000:
                    return new DataRanges(64, 1, 16, 8, 4);
                case BitrateType.Gateway:
                    return new DataRanges(256, 2, 16, 8, 4);
                default:
                    return new DataRanges(1024, 1, 256, 128, 128);
            }
        }
    }
}
