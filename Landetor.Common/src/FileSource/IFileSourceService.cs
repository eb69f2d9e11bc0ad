/*
 * File helpers: a registration key file name, a base directory and relative-path mapping, PDF to
 * JPEG conversion, and conversion between BitmapImage and byte arrays.
 */
namespace Landetor.Common.FileSource
{
    using System.Windows.Media.Imaging;
    public interface IFileSourceService
    {

        string RegistrationKeyFileName { get; }
        string BaseDirectory { get; }
        string MapPath(string relativePath);

        string PDF2JpegConverterPath { get; }
        BitmapImage ConvertPDF2Jpeg(string inputPdfFile);

        byte[] ConvertImageToBytes(BitmapImage src);
        BitmapImage ConvertBytesToImage(byte[] src);
    }
}
