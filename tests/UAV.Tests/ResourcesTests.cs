/*
 * Checks that under a Chinese culture the string resources come back as the neutral English texts,
 * except the configuration-file label, and that embedded images are looked up by base name and
 * extension.
 */
using System.Globalization;
using UAV.Resources;
using Xunit;

namespace UAV.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void ChineseCultureFallsBackToTheNeutralStrings()
        {
            // Culture is set on the class, so it stays in force for later lookups in the same
            // process.
            UAV.Properties.Resources.Culture = new CultureInfo("zh-Hans");
            Assert.Equal("Link to the vehicle lost", UAV.Properties.Resources.TextProphetSignalLost);
            // The settings window finds the configuration-file tab by this text in its name.
            Assert.Contains("配置文件", UAV.Properties.Resources.TextConfigurationFile);
            // The format puts its first argument in as the ground-station version and its second
            // as the firmware version.
            Assert.Equal("Ground station version 1 is not compatible with firmware version 2",
                string.Format(UAV.Properties.Resources.TextVersionNotCompatibleFmt, 1, 2));
        }

        [Fact]
        public void EmbeddedImageIsFoundByNameAndAMissingOneIsNull()
        {
            // A width of 16 shows the real image was loaded; an unknown name gives null rather
            // than an exception.
            Assert.Equal(16, CStaticResources.ImageFormName("Message_close_nor", ".png").Width);
            Assert.Null(CStaticResources.ImageFormName("no_such_image", ".png"));
        }
    }
}
