/*
 * Holds one bit-timing setting (prescaler, segments, sync jump width, clock, type) plus derived
 * figures such as bitrate, sample point and times. It turns this setting into text.
 * ToConnectionString builds comma-separated key=value pairs from the static key names, and the
 * display methods scale values into readable units.
 */
using Peak.Can.Bitrate;


namespace BitrateTool.Model
{
    public class SingleBitrateDto
    {
        private SampleMode m_SampleCount;

        /// <summary>
        /// These are public static fields, not constants, so an assignment anywhere changes the
        /// keys for every later connection string.
        /// </summary>
        public static string StringNominalBRP = "nom_brp";
        public static string StringNominalTSEG1 = "nom_tseg1";
        public static string StringNominalTSEG2 = "nom_tseg2";
        public static string StringNominalSJW = "nom_sjw";

        public static string StringDataBRP = "data_brp";
        public static string StringDataTSEG1 = "data_tseg1";
        public static string StringDataTSEG2 = "data_tseg2";
        public static string StringDataSJW = "data_sjw";

        public static string StringClock = "f_clock";
        public static string StringClockMhz = "f_clock_mhz";
        public static string StringNominalSample = "nom_sam";

        public SingleBitrateDto()
        {
        }

        public double SamplePoint { get; set; }

        public double Tq { get; set; }

        public uint TimeQuanta { get; set; }

        public double BitsPerSecond { get; set; }

        public uint BTR0BTR1 { get; set; }

        public uint SJW { get; set; }

        /// <summary>
        /// The getter is private, so the sample mode can only be read inside this class, as the
        /// copy constructor does.
        /// </summary>
        public SampleMode SampleCount { private get { return m_SampleCount; } set { m_SampleCount = value; } }

        public uint TSEG2 { get; set; }

        public uint TSEG1 { get; set; }

        public uint BRP { get; set; }
        public ClockFrequency Frequency { get; set; }

        public int ClocksPerBit { get; set; }

        public double Tbit { get; set; }
        public BitrateType Type { get; set; }

        /// <summary>
        /// Copies only the type, frequency, timing registers and sample mode. The derived figures
        /// keep their default of zero.
        /// </summary>
        public SingleBitrateDto(SingleBitrateDto values)
        {
            this.Type = values.Type;
            this.Frequency = values.Frequency;
            this.BRP = values.BRP;
            this.SJW = values.SJW;
            this.TSEG1 = values.TSEG1;
            this.TSEG2 = values.TSEG2;
            this.SampleCount = values.SampleCount;
        }

        /// <summary>
        /// Zero inputs are replaced with fallbacks: type SJA1000, 8 MHz clock, and 1 for BRP, TSEG1
        /// and TSEG2. A zero sjw falls back to the tseg2 argument as it was passed.
        /// </summary>
        public SingleBitrateDto(BitrateType mode = BitrateType.Default, ClockFrequency frequency = ClockFrequency.Default, uint brp = 0, uint tseg1 = 0, uint tseg2 = 0, uint sjw = 0, SampleMode samples = SampleMode.OneSample)
        {
            this.Type = (mode == 0 ? BitrateType.SJA1000 : mode);
            Frequency = frequency == 0 ? ClockFrequency.Mhz_08 : frequency;
            this.BRP = brp == 0 ? 1 : brp;
            this.TSEG1 = tseg1 == 0 ? 1 : tseg1;
            this.TSEG2 = tseg2 == 0 ? 1 : tseg2;
            this.SJW = sjw == 0 ? tseg2 : sjw;
            this.m_SampleCount = samples;
        }

        public string ToConnectionString(bool asNominal = true)
        {
            // SJA1000 and zero-type settings produce no connection string.
            if (Type == BitrateType.SJA1000 || Type == 0) return string.Empty;

            if (asNominal)
            {
                // Only the nominal form carries the clock, for example f_clock=<integer of
                // Frequency>,nom_brp=2,nom_tseg1=63,nom_tseg2=16,nom_sjw=16. This lets the data
                // form be appended after a comma.
                return StringClock + '=' + ((int)Frequency)
                    + ',' + StringNominalBRP + '=' + BRP
                    + ',' + StringNominalTSEG1 + '=' + TSEG1
                    + ',' + StringNominalTSEG2 + '=' + TSEG2
                    + ',' + StringNominalSJW + '=' + SJW;
            }
            else
            {
                return StringDataBRP + '=' + BRP
                    + ',' + StringDataTSEG1 + '=' + TSEG1
                    + ',' + StringDataTSEG2 + '=' + TSEG2
                    + ',' + StringDataSJW + '=' + SJW;
            }
        }

        public static string MillisecondsToString(double millis)
        {
            // Picks the unit by magnitude. With 0.002 the value times 1000 is 2, giving "2.000
            // ms". With 0.0000005 it gives 0.5 (not at least 1) and 0.5 micro-units (below 1), so
            // it falls to "500.000 ns".
            if ((millis * 1000) >= 1)
            {
                return (millis * 1000).ToString("F3") + " ms";
            }
            else if ((millis * 1e+6) < 1)
            {
                return (millis * 1e+9).ToString("F3") + " ns";
            }
            else
            {
                // Reached when the value times 1000 is below 1 but the value times 1e6 is at least
                // 1, for example 0.0005 gives "500.000 μs".
                return (millis * 1e+6).ToString("F3") + " μs";
            }
        }

        public override string ToString()
        {
            // A rate of 500000 gives 500000/1000 = 500, which is not below 1, and 500000/1e6 =
            // 0.5, which is below 1, so the result is "500 kbit/s". Values are not rounded.
            if (BitsPerSecond / 1000 < 1)
            {
                return BitsPerSecond.ToString() + " bit/s";
            }
            else if (BitsPerSecond / 1e+006 < 1)
            {
                return (BitsPerSecond / 1000).ToString() + " kbit/s";
            }
            else
            {
                return (BitsPerSecond / 1e+006).ToString() + " Mbit/s";

            }
        }
    }
}
