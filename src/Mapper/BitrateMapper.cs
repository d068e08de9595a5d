/*
 * Converts between the bitrate search and result types of Peak.Can.Bitrate and the model DTOs by
 * assigning properties one to one. The methods that produce DTOs feed FileHelper's JSON export. It
 * maps each result with SingleBitrateDtoMapper and the seeker settings with BitrateSeekerDtoMapper
 * or BitrateSeekerFDDtoMapper, then attaches the result list itself. The other two methods build
 * seekers from DTOs and set search settings only, because LastResults is not among the assigned
 * properties. No method checks for null input, so a null argument throws on its first property
 * read.
 */
using BitrateTool.Model;
using Peak.Can.Bitrate;

namespace BitrateTool.Mapper
{
    /// <summary>
    /// Contains all functions necessary for mapping classes from BitrateTool.Model to classes from Peak.Can.Bitrate
    /// </summary>
    public static class BitrateMapper
    {
        /// <summary>
        /// Maps <see cref="Peak.Can.Bitrate.SingleBitrate"/> to <see cref="BitrateTool.Model.SingleBitrateDto"/>
        /// </summary>
        /// <param name="singleBitrate">The <see cref="Peak.Can.Bitrate.SingleBitrate"/> that should be mapped</param>
        /// <returns>Mapped <see cref="Peak.Can.Bitrate.SingleBitrate"/></returns>
        public static SingleBitrateDto SingleBitrateDtoMapper(SingleBitrate singleBitrate)
        {
            // Each timing property goes to the DTO property of the same name. A property added to
            // SingleBitrateDto stays at its default until a line is added to this initializer.
            SingleBitrateDto singleBitrateDto = new SingleBitrateDto
            {
                BitsPerSecond = singleBitrate.BitsPerSecond,
                BRP = singleBitrate.BRP,
                ClocksPerBit = singleBitrate.ClocksPerBit,
                Frequency = singleBitrate.Frequency,
                SampleCount = singleBitrate.SampleCount,
                SamplePoint = singleBitrate.SamplePoint,
                SJW = singleBitrate.SJW,
                Tbit = singleBitrate.Tbit,
                TimeQuanta = singleBitrate.TimeQuanta,
                Tq = singleBitrate.Tq,
                TSEG1 = singleBitrate.TSEG1,
                TSEG2 = singleBitrate.TSEG2,
                Type = singleBitrate.Type
            };

            // BTR0BTR1 is set only for SJA1000 bitrates, for example one that BitrateStringHelper
            // built with ClockFrequency.Mhz_08. For ArbitrationPhase or DataPhase types the
            // property keeps the DTO's default.
            if (singleBitrate.Type.Equals(BitrateType.SJA1000))
            {
                singleBitrateDto.BTR0BTR1 = singleBitrate.BTR0BTR1;
            }

            return singleBitrateDto;
        }
        
        /// <summary>
        /// Builds a BitrateSeeker from stored settings. Of its ten assignments, only
        /// AllowBitrateTolerance maps to a differently named property, AllowTolerance.
        /// </summary>
        public static BitrateSeeker BitrateSeekerMapper(BitrateSeekerDto bitrateSeekerDto)
        {
            return new BitrateSeeker
            {
                BitrateTolerance = bitrateSeekerDto.BitrateTolerance,
                AllowTolerance = bitrateSeekerDto.AllowBitrateTolerance,
                FilterBy = bitrateSeekerDto.FilterBy,
                MaximumSamplePoint = bitrateSeekerDto.MaximumSamplePoint,
                MaximumTimeQuantumCount = bitrateSeekerDto.MaximumTimeQuantumCount,
                MinimumTimeQuantumCount = bitrateSeekerDto.MinimumTimeQuantumCount,
                MinimumSamplePoint = bitrateSeekerDto.MinimumSamplePoint,
                Mode = bitrateSeekerDto.Mode,
                RequiredFrequencies = bitrateSeekerDto.RequiredFrequencies,
                TargetedBitsPerSecond = bitrateSeekerDto.TargetedBitsPerSecond 
            };
        }

        /// <summary>
        /// Inverse of BitrateSeekerMapper over the same ten settings. GetCanJSONFile sets
        /// LastResults on the returned DTO afterwards, so that list is left unset here.
        /// </summary>
        public static BitrateSeekerDto BitrateSeekerDtoMapper(BitrateSeeker bitrateSeeker)
        {
            return new BitrateSeekerDto
            {
                AllowBitrateTolerance = bitrateSeeker.AllowTolerance,
                BitrateTolerance = bitrateSeeker.BitrateTolerance,
                FilterBy = bitrateSeeker.FilterBy,
                MaximumSamplePoint = bitrateSeeker.MaximumSamplePoint,
                MaximumTimeQuantumCount = bitrateSeeker.MaximumTimeQuantumCount,
                MinimumSamplePoint = bitrateSeeker.MinimumSamplePoint,
                MinimumTimeQuantumCount = bitrateSeeker.MinimumTimeQuantumCount,
                Mode = bitrateSeeker.Mode,
                RequiredFrequencies = bitrateSeeker.RequiredFrequencies,
                TargetedBitsPerSecond = bitrateSeeker.TargetedBitsPerSecond
            };
        }

        /// <summary>
        /// Maps the eighteen CAN FD settings. The two tolerance flags gain "Bitrate" in their DTO
        /// names, for example AllowArbitrationTolerance becomes AllowArbitrationBitrateTolerance.
        /// GetCanFDJSONFile fills LastResults after this method returns.
        /// </summary>
        public static BitrateSeekerFDDto BitrateSeekerFDDtoMapper(BitrateSeekerFD bitrateSeekerFd)
        { 
            return new BitrateSeekerFDDto
            {
                AllowArbitrationBitrateTolerance = bitrateSeekerFd.AllowArbitrationTolerance,
                ArbitrationBitrateTolerance = bitrateSeekerFd.ArbitrationBitrateTolerance,
                ArbitrationFilterBy = bitrateSeekerFd.ArbitrationFilterBy,
                ArbitrationMaximumQuantumCount = bitrateSeekerFd.ArbitrationMaximumQuantumCount,
                ArbitrationMaximumSamplePoint = bitrateSeekerFd.ArbitrationMaximumSamplePoint,
                ArbitrationMinimumQuantumCount = bitrateSeekerFd.ArbitrationMinimumQuantumCount,
                ArbitrationMinimumSamplePoint = bitrateSeekerFd.ArbitrationMinimumSamplePoint,
                AllowDataBitrateTolerance = bitrateSeekerFd.AllowDataTolerance,
                DataBitrateTolerance = bitrateSeekerFd.DataBitrateTolerance,
                DataFilterBy = bitrateSeekerFd.DataFilterBy,
                DataMaximumQuantumCount = bitrateSeekerFd.DataMaximumQuantumCount,
                DataMaximumSamplePoint = bitrateSeekerFd.DataMaximumSamplePoint,
                DataMinimumQuantumCount = bitrateSeekerFd.DataMinimumQuantumCount,
                DataMinimumSamplePoint = bitrateSeekerFd.DataMinimumSamplePoint,
                TargetedArbitrationBitsPerSecond = bitrateSeekerFd.TargetedArbitrationBitsPerSecond,
                TargetedDataBitsPerSecond = bitrateSeekerFd.TargetedDataBitsPerSecond,
                TargetedFrequencies = bitrateSeekerFd.TargetedFrequencies,
                UseArbitrationPrescalerAsDataPrescaler = bitrateSeekerFd.UseArbitrationPrescalerAsDataPrescaler
            };
        }

        /// <summary>
        /// Reverses BitrateSeekerFDDtoMapper property for property, assigning the same eighteen
        /// settings. A field added to one of these mappers must be added to the other, or a seeker
        /// read back from a DTO leaves it at its default.
        /// </summary>
        public static BitrateSeekerFD BitrateSeekerFDMapper(BitrateSeekerFDDto bitrateSeekerFDDto)
        {
            return new BitrateSeekerFD
            {
                AllowArbitrationTolerance = bitrateSeekerFDDto.AllowArbitrationBitrateTolerance,
                ArbitrationBitrateTolerance = bitrateSeekerFDDto.ArbitrationBitrateTolerance,
                ArbitrationFilterBy = bitrateSeekerFDDto.ArbitrationFilterBy,
                ArbitrationMaximumQuantumCount = bitrateSeekerFDDto.ArbitrationMaximumQuantumCount,
                ArbitrationMaximumSamplePoint = bitrateSeekerFDDto.ArbitrationMaximumSamplePoint,
                ArbitrationMinimumQuantumCount = bitrateSeekerFDDto.ArbitrationMinimumQuantumCount,
                ArbitrationMinimumSamplePoint = bitrateSeekerFDDto.ArbitrationMinimumSamplePoint,
                AllowDataTolerance = bitrateSeekerFDDto.AllowDataBitrateTolerance,
                DataBitrateTolerance = bitrateSeekerFDDto.DataBitrateTolerance,
                DataFilterBy = bitrateSeekerFDDto.DataFilterBy,
                DataMaximumQuantumCount = bitrateSeekerFDDto.DataMaximumQuantumCount,
                DataMaximumSamplePoint = bitrateSeekerFDDto.DataMaximumSamplePoint,
                DataMinimumQuantumCount = bitrateSeekerFDDto.DataMinimumQuantumCount,
                DataMinimumSamplePoint = bitrateSeekerFDDto.DataMinimumSamplePoint,
                TargetedArbitrationBitsPerSecond = bitrateSeekerFDDto.TargetedArbitrationBitsPerSecond,
                TargetedDataBitsPerSecond = bitrateSeekerFDDto.TargetedDataBitsPerSecond,
                TargetedFrequencies = bitrateSeekerFDDto.TargetedFrequencies,
                UseArbitrationPrescalerAsDataPrescaler = bitrateSeekerFDDto.UseArbitrationPrescalerAsDataPrescaler
            };
        }
    }
}
