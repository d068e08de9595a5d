using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace BitrateTool.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EveryTextThePagesReadIsThere()
        {
            var texts = typeof(Properties.Resources).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.Name.StartsWith("EN_")).ToList();

            Assert.NotEmpty(texts);
            Assert.All(texts, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));
        }

        [Fact]
        public void ThePicturesAndTheAgreementAreBuiltIn()
        {
            Assembly program = typeof(Utility).Assembly;
            using (var reader = new ResourceReader(program.GetManifestResourceStream("BitrateTool.g.resources")))
            {
                var names = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();

                Assert.Contains("licenseagreement/eula_eng.rtf", names);
                foreach (string picture in new[] { "PCAN-miniPCIe.jpg", "PCAN-PCI-Express-FD.jpg", "PCAN-USB.jpg",
                                                   "PCAN-Ethernet-Gateway.jpg", "info.png", "warning.png", "error.png" })
                {
                    Assert.Contains("pics/" + picture.ToLowerInvariant(), names);
                }
            }
        }
    }
}
