/*
 * Wraps a Model.SingleBitrateDto, a bitrate read back from a saved result, so that views can bind
 * to it with the same properties as SingleBitrateViewItem. Each getter reads the wrapped DTO when
 * it is called.
 */
using Peak.Can.Bitrate;

namespace BitrateTool
{
    public class SingleBitrateViewItemDto
    {
        private Model.SingleBitrateDto m_Bitrate;

        public SingleBitrateViewItemDto(Model.SingleBitrateDto br, int index)
        {
            this.m_Bitrate = br;
        }

        override public string ToString()
        {
            return this.m_Bitrate.ToConnectionString(true);
        }

        public ClockFrequency Frequency
        {
            get { return this.m_Bitrate.Frequency; }
        }

        public uint BRP
        {
            get { return this.m_Bitrate.BRP; }
        }

        public uint TSEG1
        {
            get { return this.m_Bitrate.TSEG1; }
        }

        public uint TSEG2
        {
            get { return this.m_Bitrate.TSEG2; }
        }

        public uint SJW
        {
            get { return this.m_Bitrate.SJW; }
        }

        public int ClocksPerBit
        {
            get { return this.m_Bitrate.ClocksPerBit; }
        }

        public string SamplePoint
        {
            // Same formatting as the live item: 87.5 is shown as "87.50 %".
            get { return this.m_Bitrate.SamplePoint.ToString("F2") + " %"; }
        }

        public uint TimeQuanta
        {
            get { return this.m_Bitrate.TimeQuanta; }
        }

        public string BtrsString
        {
            get
            {
                // The BTR0/BTR1 value is shown only for SJA1000 entries, as hex padded to four
                // digits with an "h" suffix.
                if (this.m_Bitrate.Type == BitrateType.SJA1000)
                {
                    return this.m_Bitrate.BTR0BTR1.ToString("X4") + "h";
                }
                else
                {
                    return "N/A";
                }
            }
        }

        public string FrequencyString
        {
            // Integer division truncates, so 14745600 is shown as "14 MHz" and values under
            // 1000000 as "0 MHz".
            get { return ((int)this.m_Bitrate.Frequency / 1000000) + " MHz"; }
        }

        public string BitrateString
        {
            get { return this.m_Bitrate.ToString(); }
        }

        public string TqString
        {
            // Uses the DTO's own static formatter rather than the one on SingleBitrate.
            get { return Model.SingleBitrateDto.MillisecondsToString(this.m_Bitrate.Tq); }
        }

        public string TbitString
        {
            get { return Model.SingleBitrateDto.MillisecondsToString(this.m_Bitrate.Tbit); }
        }

    }
}
