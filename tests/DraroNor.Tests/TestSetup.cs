using System.IO;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraroNor.Tests
{
    public static class TestSetup
    {
        /// <summary>A new empty folder for Application.persistentDataPath.</summary>
        public static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "draronor-tests", Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
