using System.IO;
using Cybelor.EvraRen.Diagnostics;
using Xunit;

namespace PriroDor.Tests
{
    public class DebugLogTests
    {
        [Fact]
        public void WritesOnlyLinesAtOrAboveTheLevel()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "debug.txt");
            DebugLog.DebugFile = file;
            DebugLog.DebugLevel = DebugLevel.Warning;
            DebugLog.WriteInfo("quiet");
            DebugLog.WriteError("loud {0}", 1);
            var text = File.ReadAllText(file);
            Assert.Contains("loud 1", text);
            Assert.DoesNotContain("quiet", text);
            DebugLog.DebugFile = null;
        }
    }
}
