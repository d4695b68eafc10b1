using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Axiom.Tests
{
    /// <summary>
    /// The sample game that ships with the program, copied beside the tests.
    /// </summary>
    static class Sample
    {
        public static readonly string Path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "games", "sample", "sample.zrf");

        /// <summary>
        /// Writes a ZRF file of the given text into the temporary folder and gives its full path.
        /// </summary>
        public static string WriteZrf(string text)
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zrf");
            File.WriteAllText(path, text);
            return path;
        }
    }
}
