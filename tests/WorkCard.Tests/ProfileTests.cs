/*
 * Writes an ini file through Profile and reads it back. A rewritten key keeps its place, a new key
 * goes to the end of its section, and sections stay in the order first written, with CRLF lines. A
 * missing key reads as "" or 0, and so does a value that is not a number.
 */
using System.IO;
using wyProfile;
using Xunit;

namespace WorkCard.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void WritesAndReadsBackIntsAndStrings()
        {
            string path = Path.Combine(Path.GetTempPath(), "WorkCardProfileTest.ini");
            // Deleting first gives every run an empty file; File.Delete does nothing if the file
            // is absent.
            File.Delete(path);
            Profile profile = new Profile();
            profile.WriteIntValue("VERSION", "UpgradeVerCode", 1, path);
            profile.WriteStringValue("OTHER", "UpgradeVerName", "other", path);
            profile.WriteStringValue("VERSION", "UpgradeVerName", "1.0.1", path);
            profile.WriteIntValue("VERSION", "UpgradeVerCode", 12, path);

            Assert.Equal(12, profile.ReadIntValue("VERSION", "UpgradeVerCode", path));
            Assert.Equal("1.0.1", profile.ReadStringValue("VERSION", "UpgradeVerName", path));
            Assert.Equal("other", profile.ReadStringValue("OTHER", "UpgradeVerName", path));
            Assert.Equal("", profile.ReadStringValue("VERSION", "AppVerCode", path));
            Assert.Equal(0, profile.ReadIntValue("VERSION", "AppVerCode", path));
            Assert.Equal(0, profile.ReadIntValue("VERSION", "UpgradeVerName", path));
            Assert.Equal("[VERSION]\r\nUpgradeVerCode=12\r\nUpgradeVerName=1.0.1\r\n[OTHER]\r\nUpgradeVerName=other\r\n",
                         File.ReadAllText(path));
        }
    }
}
