using System.Linq;
using BitrateTool.Helpers;
using BitrateTool.Mapper;
using BitrateTool.Model;
using Newtonsoft.Json;
using Peak.Can.Bitrate;
using Xunit;

namespace BitrateTool.Tests
{
    public class StringAndFileTests
    {
        [Fact]
        public void CheckingAStringTellsItsKind()
        {
            var helper = new BitrateStringHelper { BitrateString = "f_clock=80000000,nom_brp=10,nom_tseg1=12,nom_tseg2=3,nom_sjw=1" };
            Assert.True(helper.BitrateValid);
            Assert.False(helper.IsFdBitrate);
            Assert.Equal("500 kbit/s", new SingleBitrateViewItem(helper.NonFdBitrate).BitrateString);

            helper.BitrateString = "f_clock=80000000,nom_brp=10,nom_tseg1=12,nom_tseg2=3,nom_sjw=1,data_brp=2,data_tseg1=15,data_tseg2=4,data_sjw=4";
            Assert.True(helper.BitrateValid);
            Assert.True(helper.IsFdBitrate);
            Assert.Equal("500 kbit/s / 2 Mbit/s", new CanFDBitrateViewItem(helper.FDBitrate).BitrateString);

            helper.BitrateString = "f_clock=80000000,nom_brp=10,nom_tseg1=12,nom_tseg2=3";
            Assert.False(helper.BitrateValid);
        }

        [Fact]
        public void An8MhzStringShowsItsSja1000Registers()
        {
            var helper = new BitrateStringHelper { BitrateString = "f_clock=8000000,nom_brp=1,nom_tseg1=13,nom_tseg2=2,nom_sjw=1" };
            var item = new SingleBitrateViewItem(helper.NonFdBitrate);

            Assert.True(helper.BitrateValid);
            Assert.Equal("001Ch", item.BtrsString);
            Assert.Equal("500 kbit/s", item.BitrateString);
        }

        [Fact]
        public void SavedCanResultsLoadBackWithTheirSettings()
        {
            BitrateSeeker seeker = SearchTests.ClassicSeeker();
            seeker.AllowTolerance = true;
            seeker.BitrateTolerance = 0.5;
            SearchTests.Search(seeker);

            BitrateSeekerDto loaded = JsonConvert.DeserializeObject<BitrateSeekerDto>(FileHelper.GetCanJSONFile(seeker));

            Assert.Equal(seeker.LastResults.Select(r => Row(new SingleBitrateViewItem(r))),
                         loaded.LastResults.Select((r, i) => Row(new SingleBitrateViewItemDto(r, i + 1))));

            BitrateSeeker back = BitrateMapper.BitrateSeekerMapper(loaded);
            Assert.Equal(seeker.Mode, back.Mode);
            Assert.Equal(seeker.TargetedBitsPerSecond, back.TargetedBitsPerSecond);
            Assert.Equal(seeker.AllowTolerance, back.AllowTolerance);
            Assert.Equal(seeker.BitrateTolerance, back.BitrateTolerance);
            Assert.Equal(seeker.FilterBy, back.FilterBy);
            Assert.Equal(seeker.RequiredFrequencies, back.RequiredFrequencies);
            Assert.Equal(seeker.MinimumSamplePoint, back.MinimumSamplePoint);
            Assert.Equal(seeker.MaximumSamplePoint, back.MaximumSamplePoint);
            Assert.Equal(seeker.MinimumTimeQuantumCount, back.MinimumTimeQuantumCount);
            Assert.Equal(seeker.MaximumTimeQuantumCount, back.MaximumTimeQuantumCount);
        }

        [Fact]
        public void SavedCanFDResultsLoadBackWithTheirSettings()
        {
            BitrateSeekerFD seeker = SearchTests.FDSeeker();
            SearchTests.Search(seeker);

            BitrateSeekerFDDto loaded = JsonConvert.DeserializeObject<BitrateSeekerFDDto>(FileHelper.GetCanFDJSONFile(seeker));

            Assert.NotEmpty(loaded.LastResults);
            Assert.Equal(seeker.LastResults.Select(r => Row(new CanFDBitrateViewItem(r))),
                         loaded.LastResults.Select((r, i) => Row(new CanFDBitrateViewItemDto(r, i + 1))));

            BitrateSeekerFD back = BitrateMapper.BitrateSeekerFDMapper(loaded);
            Assert.Equal(seeker.TargetedArbitrationBitsPerSecond, back.TargetedArbitrationBitsPerSecond);
            Assert.Equal(seeker.TargetedDataBitsPerSecond, back.TargetedDataBitsPerSecond);
            Assert.Equal(seeker.TargetedFrequencies, back.TargetedFrequencies);
            Assert.Equal(seeker.DataFilterBy, back.DataFilterBy);
            Assert.Equal(seeker.UseArbitrationPrescalerAsDataPrescaler, back.UseArbitrationPrescalerAsDataPrescaler);
        }

        private static string Row(SingleBitrateViewItem i) => string.Join("|", i, i.FrequencyString, i.SamplePoint, i.TbitString, i.TqString, i.BitrateString, i.BtrsString, i.SJW);
        private static string Row(SingleBitrateViewItemDto i) => string.Join("|", i, i.FrequencyString, i.SamplePoint, i.TbitString, i.TqString, i.BitrateString, i.BtrsString, i.SJW);
        private static string Row(CanFDBitrateViewItem i) => string.Join("|", i, i.FrequencyString, i.NominalSamplePoint, i.DataSamplePoint, i.NominalTbitString, i.DataTqString, i.BitrateString);
        private static string Row(CanFDBitrateViewItemDto i) => string.Join("|", i, i.FrequencyString, i.NominalSamplePoint, i.DataSamplePoint, i.NominalTbitString, i.DataTqString, i.BitrateString);
    }
}
