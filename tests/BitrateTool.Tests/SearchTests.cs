using System;
using System.Linq;
using System.Threading;
using BitrateTool.Helpers;
using Peak.Can.Bitrate;
using Xunit;

namespace BitrateTool.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Runs a search as the results pages do: the lookup, then the results once
        /// OnLookupFinished is raised.
        /// </summary>
        private static void RunToFinish(Action<LookUpFinishedEventHandler> subscribe, Action lookUp)
        {
            using (var finished = new ManualResetEventSlim())
            {
                subscribe((sender, args) => finished.Set());
                lookUp();
                Assert.True(finished.Wait(TimeSpan.FromSeconds(60)));
            }
        }

        internal static SingleBitrate[] Search(BitrateSeeker seeker)
        {
            RunToFinish(handler => seeker.OnLookupFinished += handler, () => seeker.LookUpAsync());
            return seeker.LastResults;
        }

        internal static CanFDBitrate[] Search(BitrateSeekerFD seeker)
        {
            RunToFinish(handler => seeker.OnLookupFinished += handler, () => seeker.LookUpBitratesAsync());
            return seeker.LastResults;
        }

        internal static BitrateSeeker ClassicSeeker()
        {
            BitrateSeeker seeker = Utility.GetDefaultBitrateSeekerValues();
            seeker.Mode = BitrateType.Both;
            return seeker;
        }

        internal static BitrateSeekerFD FDSeeker()
        {
            BitrateSeekerFD seeker = Utility.GetDefaultBitrateSeekerFDValues();
            seeker.TargetedFrequencies = new[] { ClockFrequency.Mhz_80 };
            seeker.UseArbitrationPrescalerAsDataPrescaler = true;
            seeker.TargetedArbitrationBitsPerSecond = 500000;
            seeker.TargetedDataBitsPerSecond = 2000000;
            return seeker;
        }

        [Fact]
        public void ClassicCanFindsTheTargetedBitrate()
        {
            SingleBitrate[] results = Search(ClassicSeeker());

            Assert.NotEmpty(results);
            Assert.All(results, r => Assert.Equal("500 kbit/s", new SingleBitrateViewItem(r).BitrateString));
            Assert.Contains(results, r => r.BRP == 10 && r.Frequency == ClockFrequency.Mhz_80);
        }

        [Fact]
        public void ToleranceAdmitsRatesThatNoDivisorMeets()
        {
            BitrateSeeker seeker = ClassicSeeker();
            seeker.TargetedBitsPerSecond = 499000;
            Assert.Empty(Search(seeker));

            seeker.AllowTolerance = true;
            seeker.BitrateTolerance = 1;
            SingleBitrate[] results = Search(seeker);
            Assert.NotEmpty(results);
            Assert.All(results, r => Assert.InRange(r.BitsPerSecond, 499000 * 0.99, 499000 * 1.01));
        }

        [Fact]
        public void CanFDResultsParseBackAsTheirOwnString()
        {
            CanFDBitrate[] results = Search(FDSeeker());

            Assert.NotEmpty(results);
            foreach (CanFDBitrate result in results)
            {
                Assert.Equal(result.ArbitrationBitrate.BRP, result.DataBitrate.BRP);
                var helper = new BitrateStringHelper { BitrateString = new CanFDBitrateViewItem(result).ToString() };
                Assert.True(helper.BitrateValid);
                Assert.True(helper.IsFdBitrate);
                Assert.Equal(result.ToString(), helper.FDBitrate.ToString());
                Assert.Equal("500 kbit/s / 2 Mbit/s", helper.FDBitrate.ToString());
                Assert.Equal(result.ToConnectionString(), helper.FDBitrate.ToConnectionString());
            }
        }

        [Fact]
        public void Sja1000ResultsShowTheirRegisters()
        {
            var seeker = new BitrateSeeker(500000, BitrateType.ClassicalController, 75, 85, 8, 385, uint.MaxValue,
                new[] { ClockFrequency.Mhz_08 }, FilterOptions.Frequency);
            SingleBitrate[] results = Search(seeker);

            Assert.NotEmpty(results);
            foreach (SingleBitrate r in results)
            {
                uint btr = ((r.SJW - 1) * 64 + r.BRP - 1) * 256 + (r.TSEG2 - 1) * 16 + r.TSEG1 - 1;
                Assert.Equal(btr.ToString("X4") + "h", new SingleBitrateViewItem(r).BtrsString);
            }
            Assert.Equal("SJA1000_500kbit", FileHelper.GetTemplateNameCan(seeker));
        }

        [Fact]
        public void GatewayResultsFitTheGatewayRegisters()
        {
            var seeker = new BitrateSeeker(500000, BitrateType.Generated, 75, 85, 8, 385, uint.MaxValue,
                new[] { ClockFrequency.Mhz_24 }, FilterOptions.Frequency);
            SingleBitrate[] results = Search(seeker);

            Assert.NotEmpty(results);
            Assert.All(results, r =>
            {
                Assert.InRange(r.TSEG1, 2u, 16u);
                Assert.InRange(r.TSEG2, 1u, 8u);
                Assert.InRange(r.SJW, 1u, 4u);
                Assert.InRange(r.BRP, 1u, 256u);
            });
        }

        [Fact]
        public void FiltersExcludeWhatLiesOutside()
        {
            int all = Search(ClassicSeeker()).Length;

            BitrateSeeker samplePoint = ClassicSeeker();
            samplePoint.FilterBy |= FilterOptions.SamplePoint;
            samplePoint.MinimumSamplePoint = 84;
            samplePoint.MaximumSamplePoint = 85;
            SingleBitrate[] results = Search(samplePoint);
            Assert.InRange(results.Length, 1, all - 1);
            Assert.All(results, r => Assert.InRange(r.SamplePoint, 84, 85));

            BitrateSeeker quanta = ClassicSeeker();
            quanta.FilterBy |= FilterOptions.TimeQuanta;
            quanta.MinimumTimeQuantumCount = 10;
            quanta.MaximumTimeQuantumCount = 20;
            results = Search(quanta);
            Assert.InRange(results.Length, 1, all - 1);
            Assert.All(results, r => Assert.InRange(r.TimeQuanta, 10u, 20u));

            BitrateSeeker sjw = ClassicSeeker();
            sjw.FilterBy |= FilterOptions.SynchronizationJumpWidth;
            sjw.SynchronizationJumpWidth = 128;
            results = Search(sjw);
            Assert.InRange(results.Length, 1, all - 1);
            Assert.All(results, r => Assert.Equal(128u, r.SJW));
            Assert.Contains(results, r => r.Frequency == ClockFrequency.Mhz_80 && r.BRP == 1 && r.TSEG1 == 31 && r.TSEG2 == 128);

            // The SJW the SJA1000 config page offers: only splits whose TSEG2 holds it are taken.
            var sja1000 = new BitrateSeeker(500000, BitrateType.SJA1000, 75, 85, 8, 385, 4,
                new[] { ClockFrequency.Mhz_08 }, FilterOptions.Frequency | FilterOptions.SynchronizationJumpWidth);
            Assert.Equal(new[] { "1 11 4 75.00 % C03Ah", "2 3 4 50.00 % C132h" },
                Search(sja1000).Select(r => new SingleBitrateViewItem(r))
                    .Select(i => $"{i.BRP} {i.TSEG1} {i.TSEG2} {i.SamplePoint} {i.BtrsString}"));
        }
    }
}
