using System;
using System.Collections.Generic;
using System.Linq;
using Peak.Can.Bitrate;

namespace BitrateTool.Helpers
{
    /// <summary>
    /// Used to parse a baudrate string
    /// </summary>
    public class BitrateStringHelper
    {
        /// <summary>
        /// The bitrate string that should be parsed. Please use the string syntax described in the PCAN-Basic API Documentation
        /// </summary>
        public string BitrateString
        {
            // Parse results are refreshed only through the setter; this getter does no work.
            get { return m_bitrateString; }
            set
            {
                m_bitrateString = value;
                // Setting the string re-parses it at once, so BitrateValid and the parsed bitrates
                // always match the last value assigned.
                CheckBitrateString();
            }
        }
        private string m_bitrateString;
        /// <summary>
        /// Is true when the BitrateString is valid
        /// </summary>
        public bool BitrateValid { get; private set; }
        /// <summary>
        /// Is true when the parsed bitrate is an FD bitrate and false when the parsed bitrate is a non FD bitrate
        /// </summary>
        public bool IsFdBitrate { get; private set; }
        /// <summary>
        /// The parsed non FD bitrate, null when IsFDBitrate is true
        /// </summary>
        public SingleBitrate NonFdBitrate { get; private set; }
        /// <summary>
        /// The parsed FD bitrate, null when IsFDBitrate is false
        /// </summary>
        public CanFDBitrate FDBitrate { get; private set; }

        /// <summary>
        /// Matching is by substring, so "f_clock" also matches any part that merely contains it.
        /// </summary>
        private const string ClockIdentifier = "f_clock";
        private readonly string[] NominalBitrateParts = new []{ "nom_brp", "nom_tseg1", "nom_tseg2", "nom_sjw" };
        private readonly string[] DataBitrateParts = new []{ "data_brp", "data_tseg1", "data_tseg2", "data_sjw" };

        /// <summary>
        /// Checks the baudRateString for validness
        /// </summary>
        private void CheckBitrateString()
        {
            // Results of an earlier string are dropped, so only the current one can be read.
            NonFdBitrate = null;
            FDBitrate = null;
            if (m_bitrateString == null)
            {
                BitrateValid = false;
                return;
            }

            // Trailing and leading commas are trimmed first so "f_clock=80000000,...," does not
            // yield an empty final part.
            string[] bitrateParts = m_bitrateString.Trim(',').Split(',');
            // Exactly one clock part and exactly one of each nominal part are required; a
            // duplicate such as two "nom_brp" entries makes the string invalid.
            BitrateValid = bitrateParts.Count(s => s.Contains(ClockIdentifier)) == 1 && NominalBitrateParts.All(part => bitrateParts.Count(s => s.Contains(part)) == 1);
            
            if (!BitrateValid)
            {
                return;
            }
            
            // Any part that is not the clock, not nominal and not blank counts as an FD part. A
            // single one of these switches the string to FD.
            IEnumerable<string> fdBitrateParts = bitrateParts.Where(s => !s.Contains(ClockIdentifier) && !NominalBitrateParts.Any(identifier => s.Contains(identifier))  && s.Trim() != "");
            IsFdBitrate = fdBitrateParts.Count() > 0;
            
            if(IsFdBitrate)
            {
                // In FD mode every leftover part must be a data part, and each of the four data
                // identifiers must appear exactly once.
                BitrateValid = fdBitrateParts.Where(s => !DataBitrateParts.Any(identifier => s.Contains(identifier))).Count() == 0 && DataBitrateParts.All(identifier => fdBitrateParts.Count(s => s.Contains(identifier)) == 1);
            }
            else
                BitrateValid = true;

            if (BitrateValid)
            {
                if (IsFdBitrate)
                {
                    // Both phases must parse, otherwise FDBitrate is reset and the string is
                    // invalid.
                    SingleBitrate nominalBitrate, dataBitrate;

                    if (TryParseNominalBitrateFromString(out nominalBitrate) && TryParseDataBitrateFromString(out dataBitrate))
                    {
                        FDBitrate = new CanFDBitrate(nominalBitrate, dataBitrate);
                    }
                    else
                    {
                        BitrateValid = false;
                        FDBitrate = null;
                    }
                }
                else
                {
                    SingleBitrate singleBitrate;
                    
                    if (TryParseNominalBitrateFromString(out singleBitrate))
                    {
                        NonFdBitrate = singleBitrate;
                    }
                    else
                    {
                        BitrateValid = false;
                    }
                }
            }
        }

        /// <summary>
        /// Parses a <see cref="SingleBitrate"/> from m_bitrateString
        /// </summary>
        /// <param name="bitrate">The parsed bitrate, if the method returns true</param>
        /// <returns>True when the parsing succeeds</returns>
        private bool TryParseNominalBitrateFromString(out SingleBitrate bitrate)
        {
            bitrate = null;
            // Parts are trimmed here, unlike the Trim(',') split in CheckBitrateString, so spaces
            // after commas are tolerated.
            string[] parts = m_bitrateString.Split(',').Select(s => s.Trim()).ToArray();

            uint clock, brp, tseg1, tseg2, sjw;

            if (!ExtractNumber(parts, SingleBitrate.StringClock, out clock) ||
                !ExtractNumber(parts, SingleBitrate.StringNominalBRP, out brp) || 
                !ExtractNumber(parts, SingleBitrate.StringNominalTSEG1, out tseg1) || 
                !ExtractNumber(parts, SingleBitrate.StringNominalTSEG2, out tseg2) || 
                !ExtractNumber(parts, SingleBitrate.StringNominalSJW, out sjw))
            {
                return false;
            }

            // The clock value in Hz is cast directly to the enum. Values with no matching member
            // still cast without error.
            var clockFrequency = (ClockFrequency) clock;
            
            // An 8 MHz clock is treated as SJA1000 timing; every other clock yields an
            // arbitration-phase bitrate.
            BitrateType type = clockFrequency == ClockFrequency.Mhz_08 ? BitrateType.SJA1000 : BitrateType.ArbitrationPhase;
                    
            bitrate = new SingleBitrate(type, clockFrequency, brp, tseg1, tseg2, sjw, SampleMode.Sample);
            return true;
        }
        
        private bool TryParseDataBitrateFromString(out SingleBitrate bitrate)
        {
            bitrate = null;
            string[] parts = m_bitrateString.Split(',').Select(s => s.Trim()).ToArray();

            uint clock, brp, tseg1, tseg2, sjw;

            if (!ExtractNumber(parts, SingleBitrate.StringClock, out clock) ||
                !ExtractNumber(parts, SingleBitrate.StringDataBRP, out brp) || 
                !ExtractNumber(parts, SingleBitrate.StringDataTSEG1, out tseg1) || 
                !ExtractNumber(parts, SingleBitrate.StringDataTSEG2, out tseg2) || 
                !ExtractNumber(parts, SingleBitrate.StringDataSJW, out sjw))
            {
                return false;
            }

            var clockFrequency = (ClockFrequency)clock;

            bitrate = new SingleBitrate(BitrateType.DataPhase, clockFrequency, brp, tseg1, tseg2, sjw, SampleMode.Sample);
            return true;
        }

        private bool ExtractNumber(string[] values, string identifier, out uint number)
        {
            number = 0;
            // StartsWith picks the first matching part. The check below then requires the key to
            // match exactly, so a longer key with the same prefix is rejected.
            string s = values.Where(val => val.StartsWith(identifier)).FirstOrDefault();
            
            if (s != null)
            {
                string[] parts = s.Split('=');
                
                // Exactly one '=' is allowed. "nom_brp=2" gives 2, while "nom_brp=2=3" fails.
                if (parts.Length == 2 && parts[0].Trim() == identifier)
                {
                    // uint parsing rejects negatives and values above 4294967295.
                    return uint.TryParse(parts[1], out number);
                }
            }

            return false;
        }
    }
}
