/*
 * Zips a directory into a package file named by three command-line arguments: the source
 * directory, the package file name and the output directory. Main validates the arguments in
 * order, creates the output directory if needed, deletes any earlier package of that name, then
 * has SharpZipLib's FastZip write the archive. Every status line goes through LogMessage, which
 * writes to the console and to a shared log writer that Main closes in its finally block.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace Landetor.ProviderPackager
{
    class Program
    {
        /// <summary>
        /// Created by the first LogMessage call and closed by Main's finally block; null means
        /// nothing has been logged yet.
        /// </summary>
        private static StreamWriter sw = null;

        static void Main(string[] args)
        {
            try
            {
                if (args.Length == 3)
                {
                    LogMessage("Getting arguments...");
                    string strDirToPackage = args[0];
                    LogMessage(string.Format("Directory to Package: {0}", strDirToPackage));
                    string strPackageName = args[1];
                    LogMessage(string.Format("Package Name: {0}", strPackageName));
                    string strPackageDir = args[2];
                    LogMessage(string.Format("Package Directory: {0}", strPackageDir));

                    if (!string.IsNullOrEmpty(strDirToPackage))
                    {
                        if (System.IO.Directory.Exists(strDirToPackage))
                        {
                            if (!string.IsNullOrEmpty(strPackageName))
                            {
                                if (!string.IsNullOrEmpty(strPackageDir))
                                {
                                    if (!System.IO.Directory.Exists(strPackageDir))
                                        System.IO.Directory.CreateDirectory(strPackageDir);
                                    // The path joins directory and name with a backslash, so "out"
                                    // and "p.zip" give out\p.zip; removing it first means the
                                    // archive is built fresh.
                                    if (System.IO.File.Exists(string.Format("{0}\\{1}", strPackageDir, strPackageName)))
                                        System.IO.File.Delete(string.Format("{0}\\{1}", strPackageDir, strPackageName));

                                    ICSharpCode.SharpZipLib.Zip.FastZip f = new FastZip();
                                    // The true argument makes the archive include subdirectories
                                    // of the source directory.
                                    f.CreateZip(string.Concat(strPackageDir, @"\", strPackageName), strDirToPackage, true, "");
                                }
                                else
                                    LogMessage("Package directory to specified.");
                            }
                            else
                                LogMessage("Package name not specified.");
                        }
                        else
                            LogMessage(string.Format("Directory to package ({0}) does not exist.", strDirToPackage));
                    }
                    else
                        LogMessage("Directory to package not specified.");
                }
                else
                {
                    // Logs the count, then each argument numbered from 1, so two arguments give
                    // "Parameter 1" and "Parameter 2".
                    LogMessage(string.Format("Invalid number of parameters ({0}).", args.Length.ToString()));
                    if (args.Length > 0)
                    {
                        for (int i = 0; i < args.Length; i++)
                        {
                            LogMessage(string.Format("Parameter {0}: {1}", (i + 1).ToString(), args[i]));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogMessage(e.Message);
                // Only an exception sets a failing exit code; validation failures are logged but
                // still end with exit code 0.
                Environment.ExitCode = 1;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Flush();
                    sw.Close();
                    sw.Dispose();
                }
            }
        }

        private static void LogMessage(string message)
        {
            Console.WriteLine(message);

            // The first call deletes any earlier log, so each run starts a new file, resolved
            // against the current working directory.
            if (sw == null)
            {
                string path = "Landetor.ProviderPackager.log";
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
                    
                sw = new StreamWriter(path);
            }
            
            sw.WriteLine(message);
        }
    }
}
