/*
 * Plain settings holder for a CAN FD bitrate search. Most limits come in a data and an arbitration
 * variant. A shared clock frequency array and a result list sit alongside them.
 */
using System.Collections.Generic;
using System.Linq;
using Peak.Can.Bitrate;

namespace BitrateTool.Model
{
    /// <summary>
    /// All members are auto-properties with no checks, so a new instance holds zero, false or null
    /// until each one is set.
    /// </summary>
    public class BitrateSeekerFDDto
    {
        // since nearly all members of the BitrateSeekerFDDto are directly encapsuled 
        // from the underlying BitrateSeekerFD class, please have a detailed look into the 
        // BitrateSeekerFD description for any explanations
        public BitrateSeekerFDDto()
        {

        }

        /// <summary>
        /// This list stays null until it is assigned, because the constructor does not create it.
        /// </summary>
        public List<CanFDBitrateDto> LastResults { get; set; }

        public bool UseArbitrationPrescalerAsDataPrescaler { get; set; }

        /// <summary>
        /// Minimum and maximum quantum counts are stored as given, and nothing here checks that a
        /// minimum stays at or below its maximum.
        /// </summary>
        public uint DataMaximumQuantumCount { get; set; }
        public uint DataMinimumQuantumCount { get; set; }        
        public uint ArbitrationMaximumQuantumCount { get; set; }        
        public uint ArbitrationMinimumQuantumCount { get; set; }       

        public double DataMaximumSamplePoint { get; set; }
        public double DataMinimumSamplePoint { get; set; }        
        public double ArbitrationMaximumSamplePoint { get; set; }        
        public double ArbitrationMinimumSamplePoint { get; set; }

        /// <summary>
        /// Each tolerance flag and its tolerance value are separate properties, so the value is
        /// kept even while the flag is false.
        /// </summary>
        public bool AllowDataBitrateTolerance { get; set; }
        public double DataBitrateTolerance { get; set; }        
        public bool AllowArbitrationBitrateTolerance { get; set; }        
        public double ArbitrationBitrateTolerance { get; set; }

        public FilterOptions DataFilterBy { get; set; }        
        public FilterOptions ArbitrationFilterBy { get; set; }

        public int TargetedDataBitsPerSecond { get; set; }       
        public int TargetedArbitrationBitsPerSecond { get; set; }

        /// <summary>
        /// This array stays null until it is assigned, like LastResults.
        /// </summary>
        public ClockFrequency[] TargetedFrequencies { get; set; }

    }
}
