/*
 * Runs the packager console program inside the test process by reflection. The program writes its
 * log file into the current directory, so each test gets a fresh temporary folder and makes it the
 * current directory, and Dispose restores the old one and deletes the folder. The current
 * directory and the exit code are process-wide. The tests share the CurrentDirectory collection so
 * they do not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Landetor.Tests
{
    [Collection("CurrentDirectory")]
    public class ProviderPackagerTests : IDisposable
    {
        private readonly string _root;
        private readonly string _oldDir;

        public ProviderPackagerTests()
        {
            // The "N" format gives 32 hex digits without dashes, which makes a unique folder name.
            _root = Path.Combine(Path.GetTempPath(), "packager-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_root);
            _oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _root;
        }

        public void Dispose()
        {
            // The old directory is put back first, so the process no longer sits in the folder
            // being deleted.
            Environment.CurrentDirectory = _oldDir;
            Directory.Delete(_root, true);
        }

        private static void RunMain(params string[] args)
        {
            // The assembly is loaded by name, so it must be resolvable from the test's output.
            var program = Assembly.Load("Landetor.ProviderPackager").GetType("Landetor.ProviderPackager.Program");
            // Each run of the console program starts with no log writer, as a new process does.
            program.GetField("sw", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The argument array is wrapped in an object array, so it reaches Main as its one
            // string[] parameter instead of being spread out as separate arguments.
            program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        private string Log()
        {
            return File.ReadAllText(Path.Combine(_root, "Landetor.ProviderPackager.log"));
        }

        [Fact]
        public void PackagesTheWholeTreeAndReplacesAnOldArchive()
        {
            string source = Path.Combine(_root, "src");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "a");
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "b");
            string outDir = Path.Combine(_root, "out");
            Directory.CreateDirectory(outDir);
            string archive = Path.Combine(outDir, "pkg.zip");
            var fz = new FastZip();
            string stale = Path.Combine(_root, "stale");
            Directory.CreateDirectory(stale);
            File.WriteAllText(Path.Combine(stale, "old.txt"), "old");
            // An archive holding only old.txt already exists where the program will write.
            fz.CreateZip(archive, stale, true, "");

            // The arguments are the source folder, the archive name and the output folder.
            RunMain(source, "pkg.zip", outDir);

            using (var zip = new ZipFile(archive))
            {
                // Directory entries are skipped and the names are sorted for a stable comparison.
                // Zip entry names use forward slashes. old.txt is gone, so the old archive was
                // replaced, not added to.
                var names = zip.Cast<ZipEntry>().Where(e => e.IsFile).Select(e => e.Name).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "a.txt", "sub/b.txt" }, names);
            }
            Assert.Contains("Package Name: pkg.zip", Log());
        }

        [Fact]
        public void AFailedPackagingEndsWithExitCodeOne()
        {
            // The package directory is a file, so it cannot be created.
            string source = Path.Combine(_root, "src");
            Directory.CreateDirectory(source);
            string notADir = Path.Combine(_root, "file");
            File.WriteAllText(notADir, "x");
            try
            {
                RunMain(source, "pkg.zip", notADir);

                // The failure reaches the test through Environment.ExitCode, since Main returned
                // without throwing.
                Assert.Equal(1, Environment.ExitCode);
            }
            finally
            {
                // The exit code is process-wide. Resetting it keeps this failure from becoming the
                // test runner's own exit code.
                Environment.ExitCode = 0;
            }
        }

        [Fact]
        public void WrongArgumentCountIsLoggedWithEachArgument()
        {
            // The other tests pass three arguments, so two counts as invalid. The log numbers each
            // argument from 1.
            RunMain("one", "two");

            string log = Log();
            Assert.Contains("Invalid number of parameters (2).", log);
            Assert.Contains("Parameter 1: one", log);
            Assert.Contains("Parameter 2: two", log);
        }
    }
}
