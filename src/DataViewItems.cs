/*
 * Wraps bitrate objects from Peak.Can.Bitrate so that grids and lists can bind to their values as
 * plain properties. SingleBitrateViewItem shows one classic CAN bit timing. CanFDBitrateViewItem
 * splits a CAN FD timing into its arbitration part, exposed as Nominal* properties, and its data
 * part, exposed as Data* properties. Each getter reads the wrapped object when it is called, and
 * the string properties add units and fixed formats for display.
 */
using Peak.Can.Bitrate;

namespace BitrateTool
{
    /// <summary>
    /// Display wrapper for one SingleBitrate, set once in the constructor; ToString gives the text
    /// a list shows for the item.
    /// </summary>
    public class SingleBitrateViewItem
    {
        private SingleBitrate m_Bitrate;

        public SingleBitrateViewItem(SingleBitrate br)
        {
            this.m_Bitrate = br;
        }

        /// <summary>
        /// The connection string is also what a list or combo box shows when it has no item
        /// template.
        /// </summary>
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
            // Two decimals and a percent sign, so a sample point of 87.5 is shown as "87.50 %".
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
                // Only SJA1000 timings have a BTR0/BTR1 register pair; every other type shows
                // "N/A".
                if (this.m_Bitrate.Type == BitrateType.SJA1000) 
                {
                    // X4 gives uppercase hex padded to at least four digits, so a value of 0x1C is
                    // shown as "001Ch".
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
            // The enum's numeric value is divided as an integer, so any fraction of a MHz is
            // dropped: 80000000 gives "80 MHz", 14745600 gives "14 MHz", and anything below
            // 1000000 gives "0 MHz".
            get { return ((int)this.m_Bitrate.Frequency / 1000000) + " MHz"; }
        }

        public string BitrateString
        {
            get { return this.m_Bitrate.ToString(); }
        }

        public string TqString
        {
            // Formatting of the time value is left to SingleBitrate.MillisecondsToString.
            get { return SingleBitrate.MillisecondsToString(this.m_Bitrate.Tq); }
        }

        public string TbitString
        {
            get { return SingleBitrate.MillisecondsToString(this.m_Bitrate.Tbit); }
        }

    }

    /// <summary>
    /// Display wrapper for one CanFDBitrate; each Nominal* property reads ArbitrationBitrate and
    /// each Data* property reads DataBitrate.
    /// </summary>
    public class CanFDBitrateViewItem
    {
        private readonly CanFDBitrate m_Bitrate;

        public CanFDBitrateViewItem(CanFDBitrate br)
        {
            this.m_Bitrate = br;
        }

        /// <summary>
        /// Unlike the single-bitrate item, this calls ToConnectionString with no argument.
        /// </summary>
        override public string ToString()
        {
            return this.m_Bitrate.ToConnectionString();
        }

        public ClockFrequency Frequency
        {
            get { return this.m_Bitrate.Frequency; }
        }

        public uint NominalBRP
        {
            // Nominal values are those of the arbitration phase, read from ArbitrationBitrate.
            get { return this.m_Bitrate.ArbitrationBitrate.BRP; }
        }

        public uint NominalTSEG1
        {
            get { return this.m_Bitrate.ArbitrationBitrate.TSEG1; }
        }

        public uint NominalTSEG2
        {
            get { return this.m_Bitrate.ArbitrationBitrate.TSEG2; }
        }

        public uint NominalSJW
        {
            get { return this.m_Bitrate.ArbitrationBitrate.SJW; }
        }

        public int NominalClocksPerBit
        {
            get { return this.m_Bitrate.ArbitrationBitrate.ClocksPerBit; }
        }

        public uint DataBRP
        {
            // Data-phase values come from DataBitrate, a separate SingleBitrate with its own
            // prescaler and segments.
            get { return this.m_Bitrate.DataBitrate.BRP; }
        }

        public uint DataTSEG1
        {
            get { return this.m_Bitrate.DataBitrate.TSEG1; }
        }

        public uint DataTSEG2
        {
            get { return this.m_Bitrate.DataBitrate.TSEG2; }
        }

        public uint DataSJW
        {
            get { return this.m_Bitrate.DataBitrate.SJW; }
        }

        public int DataClocksPerBit
        {
            get { return this.m_Bitrate.DataBitrate.ClocksPerBit; }
        }

        public string NominalSamplePoint
        {
            get { return this.m_Bitrate.ArbitrationBitrate.SamplePoint.ToString("F2") + " %"; }
        }

        public uint NominalTimeQuanta
        {
            get { return this.m_Bitrate.ArbitrationBitrate.TimeQuanta; }
        }

        public string DataSamplePoint
        {
            get { return this.m_Bitrate.DataBitrate.SamplePoint.ToString("F2") + " %"; }
        }

        public uint DataTimeQuanta
        {
            get { return this.m_Bitrate.DataBitrate.TimeQuanta; }
        }

        public string FrequencyString
        {
            get { return ((int)this.m_Bitrate.Frequency / 1000000) + " MHz"; }
        }

        public string BitrateString
        {
            get { return this.m_Bitrate.ToString(); }
        }

        public string NominalTqString
        {
            // The FD item has no formatter of its own and reuses the static one on SingleBitrate.
            get { return SingleBitrate.MillisecondsToString(this.m_Bitrate.ArbitrationBitrate.Tq); }
        }

        public string NominalTbitString
        {
            get { return SingleBitrate.MillisecondsToString(this.m_Bitrate.ArbitrationBitrate.Tbit); }
        }

        public string DataTqString
        {
            get { return SingleBitrate.MillisecondsToString(this.m_Bitrate.DataBitrate.Tq); }
        }

        public string DataTbitString
        {
            get { return SingleBitrate.MillisecondsToString(this.m_Bitrate.DataBitrate.Tbit); }
        }

        public bool IsValid
        {
            // Forwards the combined validity of the wrapped CAN FD timing, so a bound view can
            // mark or filter out invalid pairs.
            get { return this.m_Bitrate.IsValid; }
        }

    }
}
