// Stand-in for the imported bit-rate search library, written from the program's calls.
using System;
using System.Threading.Tasks;

namespace Peak.Can.Bitrate
{
    public class LookUpFinishedEventArgs : EventArgs
    {
    }

    public delegate void LookUpFinishedEventHandler(object sender, LookUpFinishedEventArgs args);

    /// <summary>
    /// Searches the classic CAN, SJA1000 or gateway timings that give the targeted bit rate.
    /// </summary>
    public class BitrateSeeker
    {
        /// <summary>
        /// No SJW limit, as the pages pass it.
        /// </summary>
        public BitrateSeeker() : this(0, BitrateType.Default, 0, 0, 0, 0, uint.MaxValue, null, FilterOptions.None)
        {
        }

        public BitrateSeeker(int targetedBitsPerSecond, BitrateType mode, double minimumSamplePoint, double maximumSamplePoint,
            uint minimumTimeQuantumCount, uint maximumTimeQuantumCount, uint synchronizationJumpWidth,
            ClockFrequency[] requiredFrequencies, FilterOptions filterBy)
        {
            TargetedBitsPerSecond = targetedBitsPerSecond;
            Mode = mode;
            MinimumSamplePoint = minimumSamplePoint;
            MaximumSamplePoint = maximumSamplePoint;
            MinimumTimeQuantumCount = minimumTimeQuantumCount;
            MaximumTimeQuantumCount = maximumTimeQuantumCount;
            SynchronizationJumpWidth = synchronizationJumpWidth;
            RequiredFrequencies = requiredFrequencies;
            FilterBy = filterBy;
        }

        public event LookUpFinishedEventHandler OnLookupFinished;

        public int TargetedBitsPerSecond { get; set; }
        public BitrateType Mode { get; set; }
        public double MinimumSamplePoint { get; set; }
        public double MaximumSamplePoint { get; set; }
        public uint MinimumTimeQuantumCount { get; set; }
        public uint MaximumTimeQuantumCount { get; set; }
        public uint SynchronizationJumpWidth { get; set; }
        public ClockFrequency[] RequiredFrequencies { get; set; }
        public FilterOptions FilterBy { get; set; }
        public bool AllowTolerance { get; set; }
        public double BitrateTolerance { get; set; }

        public SingleBitrate[] LastResults { get; private set; } = new SingleBitrate[0];

        public Task LookUpAsync()
        {
            return Task.Run(() =>
            {
                BitrateType resultType = Mode == BitrateType.SJA1000 || Mode == BitrateType.Gateway ? Mode : BitrateType.ArbitrationPhase;
                LastResults = PhaseSearch.Run(resultType, RequiredFrequencies, TargetedBitsPerSecond, AllowTolerance, BitrateTolerance,
                    FilterBy, MinimumSamplePoint, MaximumSamplePoint, MinimumTimeQuantumCount, MaximumTimeQuantumCount, SynchronizationJumpWidth);
                OnLookupFinished?.Invoke(this, new LookUpFinishedEventArgs());
            });
        }
    }
}
