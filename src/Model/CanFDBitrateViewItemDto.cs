/*
 * Wraps one CanFDBitrateDto and exposes its nominal (arbitration) and data timing as flat,
 * read-only properties. Every property reads the wrapped object again on each access, so changes
 * to it show up at once. Sample points, times and the clock frequency are formatted into display
 * strings here.
 */
using System;

namespace BitrateTool.Model
{
    public class CanFDBitrateViewItemDto
    {

        private CanFDBitrateDto m_BitrateDto;

        /// <summary>
        /// Both br and its two bitrates must be non-null before any property is read, because the
        /// getters go straight through them. Index is simply stored and never checked against
        /// anything.
        /// </summary>
        public CanFDBitrateViewItemDto(CanFDBitrateDto br, int index)
        {
            m_BitrateDto = br;
            Index = index;
        }

        public override string ToString()
        {
            // Returns an empty string when the wrapped bitrate is invalid.
            return m_BitrateDto.ToConnectionString();
        }

        public int Index { get; private set; }


        public Peak.Can.Bitrate.ClockFrequency Frequency { get { return m_BitrateDto.Frequency; } }

        public uint NominalBRP { get { return m_BitrateDto.ArbitrationBitrate.BRP; } }
        public uint NominalTSEG1 { get { return m_BitrateDto.ArbitrationBitrate.TSEG1; } }
        public uint NominalTSEG2 { get { return m_BitrateDto.ArbitrationBitrate.TSEG2; } }
        public uint NominalSJW { get { return m_BitrateDto.ArbitrationBitrate.SJW; } }
        public int NominalClocksPerBit { get { return m_BitrateDto.ArbitrationBitrate.ClocksPerBit; } }

        public uint DataBRP { get { return m_BitrateDto.DataBitrate.BRP; } }
        public uint DataTSEG1 { get { return m_BitrateDto.DataBitrate.TSEG1; } }
        public uint DataTSEG2 { get { return m_BitrateDto.DataBitrate.TSEG2; } }
        public uint DataSJW { get { return m_BitrateDto.DataBitrate.SJW; } }
        public int DataClocksPerBit { get { return m_BitrateDto.DataBitrate.ClocksPerBit; } }

        /// <summary>
        /// Formats with two decimals and a percent suffix, so 87.5 shows as "87.50 %", using the
        /// current culture's decimal separator.
        /// </summary>
        public string NominalSamplePoint { get { return m_BitrateDto.ArbitrationBitrate.SamplePoint.ToString("F2") + " %"; } }
        public uint NominalTimeQuanta { get { return m_BitrateDto.ArbitrationBitrate.TimeQuanta; } }

        public string DataSamplePoint { get { return m_BitrateDto.DataBitrate.SamplePoint.ToString("F2") + " %"; } }
        public uint DataTimeQuanta { get { return m_BitrateDto.DataBitrate.TimeQuanta; } }

        /// <summary>
        /// This uses integer division on the enum's underlying value, which drops any fraction: an
        /// underlying value of 24,500,000 shows as "24 MHz".
        /// </summary>
        public string FrequencyString { get { return (((int)m_BitrateDto.Frequency) / 1000000).ToString() + " MHz"; } }
        public string BitrateString { get { return m_BitrateDto.ToString(); } }


        /// <summary>
        /// These delegate to SingleBitrateDto.MillisecondsToString, which picks the ms, μs or ns
        /// unit.
        /// </summary>
        public string NominalTqString { get { return SingleBitrateDto.MillisecondsToString(m_BitrateDto.ArbitrationBitrate.Tq); } }
        public string NominalTbitString { get { return SingleBitrateDto.MillisecondsToString(m_BitrateDto.ArbitrationBitrate.Tbit); } }
        public string DataTqString { get { return SingleBitrateDto.MillisecondsToString(m_BitrateDto.DataBitrate.Tq); } }
        public string DataTbitString { get { return SingleBitrateDto.MillisecondsToString(m_BitrateDto.DataBitrate.Tbit); } }

        public bool IsValid { get { return m_BitrateDto.IsValid; } }

    }
}
