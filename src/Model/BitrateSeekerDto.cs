using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Security.Principal;
using Peak.Can.Bitrate;

namespace BitrateTool.Model
{
    /// <summary>
    /// The parameterless constructor and settable properties let a serializer rebuild this type.
    /// Nothing here checks that minimum is at most maximum. Both collections stay null until
    /// assigned.
    /// </summary>
    public class BitrateSeekerDto
    {
        // since nearly all members of the BitrateSeekerDto are directly encapsuled 
        // from the underlying BitrateSeeker class, please have a detailed look into the 
        // BitrateSeeker description for any explanations

        public BitrateSeekerDto()
        {

        }

        public BitrateType Mode { get; set; }

        public List<SingleBitrateDto> LastResults { get; set; }

        public int TargetedBitsPerSecond { get; set; }

        public bool AllowBitrateTolerance { get; set; }

        public double BitrateTolerance { get; set; }

        public FilterOptions FilterBy { get; set; }

        public ClockFrequency[] RequiredFrequencies { get; set; }

        public double MinimumSamplePoint { get; set; }

        public double MaximumSamplePoint { get; set; }

        public uint MinimumTimeQuantumCount { get; set; }

        public uint MaximumTimeQuantumCount { get; set; }

    }

}
