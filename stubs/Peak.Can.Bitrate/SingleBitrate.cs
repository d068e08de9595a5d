// Stand-in for the imported bit-rate search library, written from the program's calls.
namespace Peak.Can.Bitrate
{
    /// <summary>
    /// One bit timing: the register values and what follows from them.
    /// </summary>
    public class SingleBitrate
    {
        public static string StringNominalBRP = "nom_brp";
        public static string StringNominalTSEG1 = "nom_tseg1";
        public static string StringNominalTSEG2 = "nom_tseg2";
        public static string StringNominalSJW = "nom_sjw";

        public static string StringDataBRP = "data_brp";
        public static string StringDataTSEG1 = "data_tseg1";
        public static string StringDataTSEG2 = "data_tseg2";
        public static string StringDataSJW = "data_sjw";

        public static string StringClock = "f_clock";

        public SingleBitrate(BitrateType type, ClockFrequency frequency, uint brp, uint tseg1, uint tseg2, uint sjw, SampleMode samples)
        {
            Type = type;
            Frequency = frequency;
            BRP = brp;
            TSEG1 = tseg1;
            TSEG2 = tseg2;
            SJW = sjw;
            SampleCount = samples;
        }

        public BitrateType Type { get; }
        public ClockFrequency Frequency { get; }
        public uint BRP { get; }
        public uint TSEG1 { get; }
        public uint TSEG2 { get; }
        public uint SJW { get; }
        public SampleMode SampleCount { get; }

        public uint TimeQuanta => 1 + TSEG1 + TSEG2;
        public int ClocksPerBit => (int)(BRP * TimeQuanta);
        public double BitsPerSecond => (double)Frequency / ClocksPerBit;
        public double SamplePoint => 100.0 * (1 + TSEG1) / TimeQuanta;

        /// <summary>
        /// Durations in seconds.
        /// </summary>
        public double Tq => (double)BRP / (double)Frequency;
        public double Tbit => (double)ClocksPerBit / (double)Frequency;

        /// <summary>
        /// SJA1000 register pair: BTR0 holds SJW and BRP, BTR1 holds TSEG2 and TSEG1.
        /// </summary>
        public uint BTR0BTR1 => ((SJW - 1) * 64 + (BRP - 1)) * 256 + (TSEG2 - 1) * 16 + (TSEG1 - 1);

        public string ToConnectionString(bool asNominal = true)
        {
            if (Type == BitrateType.SJA1000 || Type == 0) return string.Empty;

            if (asNominal)
            {
                return StringClock + '=' + ((int)Frequency)
                    + ',' + StringNominalBRP + '=' + BRP
                    + ',' + StringNominalTSEG1 + '=' + TSEG1
                    + ',' + StringNominalTSEG2 + '=' + TSEG2
                    + ',' + StringNominalSJW + '=' + SJW;
            }

            return StringDataBRP + '=' + BRP
                + ',' + StringDataTSEG1 + '=' + TSEG1
                + ',' + StringDataTSEG2 + '=' + TSEG2
                + ',' + StringDataSJW + '=' + SJW;
        }

        /// <summary>
        /// Scales a duration given in seconds to ms, μs or ns.
        /// </summary>
        public static string MillisecondsToString(double millis)
        {
            if (millis * 1000 >= 1)
            {
                return (millis * 1000).ToString("F3") + " ms";
            }
            if (millis * 1e+6 < 1)
            {
                return (millis * 1e+9).ToString("F3") + " ns";
            }
            return (millis * 1e+6).ToString("F3") + " μs";
        }

        public override string ToString()
        {
            if (BitsPerSecond / 1000 < 1)
            {
                return BitsPerSecond.ToString() + " bit/s";
            }
            if (BitsPerSecond / 1e+6 < 1)
            {
                return (BitsPerSecond / 1000).ToString() + " kbit/s";
            }
            return (BitsPerSecond / 1e+6).ToString() + " Mbit/s";
        }
    }
}
