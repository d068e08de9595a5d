// Stand-in for the imported bit-rate search library, written from the program's calls.
namespace Peak.Can.Bitrate
{
    /// <summary>
    /// A CAN FD timing: the arbitration phase and the data phase on one clock.
    /// </summary>
    public class CanFDBitrate
    {
        public CanFDBitrate(SingleBitrate arbitration, SingleBitrate data)
        {
            ArbitrationBitrate = arbitration;
            DataBitrate = data;
        }

        public SingleBitrate ArbitrationBitrate { get; }
        public SingleBitrate DataBitrate { get; }

        public ClockFrequency Frequency => ArbitrationBitrate?.Frequency ?? ClockFrequency.Default;

        public bool IsValid => ArbitrationBitrate != null && DataBitrate != null && ArbitrationBitrate.Frequency == DataBitrate.Frequency;

        public string ToConnectionString()
        {
            if (!IsValid) return string.Empty;

            return ArbitrationBitrate.ToConnectionString(true) + "," + DataBitrate.ToConnectionString(false);
        }

        public override string ToString()
        {
            return IsValid ? ArbitrationBitrate + " / " + DataBitrate : "Invalid Bitrate!!!";
        }
    }
}
