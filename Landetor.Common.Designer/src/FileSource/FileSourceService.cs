/*
 * Loads page images from PDF files, turns images into byte arrays and back, and resolves paths
 * against the application's base folder. ConvertPDF2Jpeg runs an external converter from the utils
 * folder, waits for it, and loads the PNG it writes into that folder. ConvertBytesToImage builds
 * an image backed by a memory stream, so ConvertImageToBytes can later read the bytes back from
 * that stream. Images loaded from a file, such as the converted PDF, are read back from their file
 * path instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Landetor.Common.FileSource;
using System.ComponentModel.Composition;
using System.Windows;

namespace Landetor.Common.Designer.FileSource
{
    [Export(typeof(IFileSourceService))]
    public class FileSourceService : IFileSourceService
    {
        /// <summary>
        /// Relative to the converter's working directory, so the image lands in the utils folder;
        /// each conversion overwrites this same file.
        /// </summary>
        private const string tempImgFile = @"./temp.png";

        #region IFileSourceService Members

        public string RegistrationKeyFileName
        {
            get { return "key.dat"; }
        }

        public string BaseDirectory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public string PDF2JpegConverterDirectory
        {
            get { return "./utils/"; }
        }

        public string PDF2JpegConverterPath
        {
            get { return PDF2JpegConverterDirectory + @"convert.exe"; }
        }

        /// <summary>
        /// Plain string concatenation with no separator added, e.g. "./utils/convert.exe" becomes
        /// BaseDirectory + "./utils/convert.exe".
        /// </summary>
        public string MapPath(string relativePath)
        {
            return BaseDirectory + relativePath;
        }

        /// <summary>
        /// Returns null when the converter or the input file is missing, when conversion fails or
        /// times out, or when any exception is thrown.
        /// </summary>
        public BitmapImage ConvertPDF2Jpeg(string inputPdfFile)
        {
            try
            {
                string exePath = MapPath(PDF2JpegConverterPath);

                if (!File.Exists(exePath) || !File.Exists(inputPdfFile))
                {
                    return null;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = exePath;
                // For input C:\a.pdf this gives: -density 96 "C:\a.pdf" ./temp.png; only the input
                // path is quoted.
                startInfo.Arguments = string.Format("-density 96 \"{0}\" {1}", inputPdfFile, tempImgFile);
                startInfo.WorkingDirectory = MapPath(PDF2JpegConverterDirectory); ;
                startInfo.RedirectStandardOutput = true;
                // Output redirection only works when the shell is not used to start the process.
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;

                Process process = Process.Start(startInfo);
                
                // Reads all output before waiting, so this call blocks until the converter closes
                // its output stream.
                string output = process.StandardOutput.ReadToEnd();
                // The wait gives up after 10 seconds. Only a converter that finished and succeeded
                // has written the temp image; otherwise it may still hold an earlier PDF's image.
                bool converted = process.WaitForExit(10000) && process.ExitCode == 0;
                process.Dispose();

                if (!String.IsNullOrEmpty(output))
                {
                    // Written relative to the current directory and overwritten on every call that
                    // produces output.
                    File.WriteAllText("log.txt", output);
                }

                if (!converted)
                {
                    return null;
                }

                // Resolves to BaseDirectory + "./utils/./temp.png", matching where the converter
                // wrote its output given its working directory.
                BitmapImage src = new BitmapImage(new Uri(MapPath(PDF2JpegConverterDirectory + tempImgFile), UriKind.Absolute));
                return src;
                
            }
            catch (Exception ex)
            {
                File.WriteAllText("log_ex.txt", ex.Message + " " + ex.StackTrace);

                return null;
            }
        }

        /// <summary>
        /// Copies in 32 KB chunks from the source's current position until Read returns 0; neither
        /// stream is rewound afterwards.
        /// </summary>
        private void copyStreams(Stream src, Stream dst)
        {
            byte[] buffer = new byte[32768];
            int read;

            while ((read = src.Read(buffer, 0, buffer.Length)) > 0)
                dst.Write(buffer, 0, read);
        }

        /// <summary>
        /// Returns an empty array for a null image, null when the image has neither a stream nor a
        /// URI, and null when the file cannot be read.
        /// </summary>
        public byte[] ConvertImageToBytes(BitmapImage src)
        {
            if (src == null)
            {
                return new byte[0];
            }

            Stream s = src.StreamSource;

            if (s == null)
            {
                if (src.UriSource == null)
                {
                    return null;
                }

                string path = src.UriSource.LocalPath;
                try
                {
                    byte[] buf = File.ReadAllBytes(path);
                    return buf;
                }
                catch
                {
                    return null;
                }
            }
            else
            {
                MemoryStream m = new MemoryStream();
                byte[] buf = null;
                // Rewinds first because the decoder may already have read the stream to its end;
                // this needs a seekable stream.
                s.Position = 0;
                try
                {
                    copyStreams(s, m);
                    buf = m.ToArray();
                }
                finally
                {
                    m.Close();
                }
                return buf;
            }
        }

        /// <summary>
        /// Returns null for null or empty input; otherwise returns a frozen image that keeps its
        /// own copy of the bytes.
        /// </summary>
        public BitmapImage ConvertBytesToImage(byte[] src)
        {
            if (src == null || src.Length == 0)
            {
                return null;
            }

            using (MemoryStream ms = new MemoryStream(src))
            {
                // Not disposed: it stays as the image's StreamSource, which ConvertImageToBytes
                // later reads back.
                MemoryStream stream = new MemoryStream();
                
                try
                {
                    copyStreams(ms, stream);
                    stream.Position = 0;
                }
                catch
                {
                    stream.Close();
                    return null;
                }

                BitmapImage result = new BitmapImage();
                result.BeginInit();
                result.StreamSource = stream;
                // OnLoad decodes the whole image during EndInit, and Freeze then makes the image
                // read-only so it can be shared across threads.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.EndInit();
                result.Freeze();

                return result;
            }
        }

        #endregion
    }
}
