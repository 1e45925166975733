/*
 * Checks how version text is split into a float version and an integer build number, and how
 * FormMain.IsNewerVersion orders two versions.
 */
using Xunit;

namespace Diarium.Tests
{
    public class VersionTests
    {
        [Fact]
        public void VersionTextIsReadAndCompared()
        {
            Assert.Equal(1.12f, Util.GetVersionNumber("1.12.B113"));
            // The B before the build digits is skipped, and plain digits work too.
            Assert.Equal(113, Util.GetBuildNumber("1.12.B113"));
            Assert.Equal(7, Util.GetBuildNumber("1.0.7"));
            // Text with no version gives zero for both parts.
            Assert.Equal(0f, Util.GetVersionNumber("no version"));
            Assert.Equal(0, Util.GetBuildNumber("no version"));

            // The version number decides first, then the build number
            Assert.True(FormMain.IsNewerVersion("1.12.B113", "1.11.B200"));
            Assert.True(FormMain.IsNewerVersion("1.12.B113", "1.12.B112"));
            Assert.False(FormMain.IsNewerVersion("1.12.B113", "1.12.B113"));
            Assert.False(FormMain.IsNewerVersion("", "1.0.0"));
        }
    }
}
