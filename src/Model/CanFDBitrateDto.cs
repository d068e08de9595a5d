using System.Linq;

namespace BitrateTool.Model
{
    /// <summary>
    /// DTO to encapsule any results of a bitrate calculation which is a combination of an arbitration and a data bitrate
    /// </summary>
    public class CanFDBitrateDto
    {

        // since nearly all members of the CanFDBitrateDto are directly encapsuled 
        // from the underlying SingleBitrateDto class, please have a detailed look into the 
        // SingleBitrateDto description for any explanations

        public CanFDBitrateDto()
        {

        }

        /// <summary>
        /// Frequency and IsValid are not set here. IsValid stays false, so the connection string is
        /// empty until it is set.
        /// </summary>
        public CanFDBitrateDto(SingleBitrateDto arbitrationBitrate, SingleBitrateDto dataBitrate)
        {
            this.ArbitrationBitrate = arbitrationBitrate;
            this.DataBitrate = dataBitrate;
        }

        public Peak.Can.Bitrate.ClockFrequency Frequency { get; set; }

        public bool IsValid { get; set; }

        public SingleBitrateDto ArbitrationBitrate { get; set; }

        public SingleBitrateDto DataBitrate { get; set; }

        public string ToConnectionString()
        {
            // The invalid state returns before any dereference. A valid instance must have both
            // bitrates non-null.
            if (!IsValid) return string.Empty;

            // Arbitration comes first because only the nominal form emits f_clock.
            return ArbitrationBitrate.ToConnectionString(true) + "," + DataBitrate.ToConnectionString(false);
        }

        public override string ToString()
        {
            if (IsValid)
            {
                return ArbitrationBitrate.ToString() + " / " + DataBitrate.ToString();
            }
            else
            {
                return "Invalid Bitrate!!!";
            }
        }

    }
}
