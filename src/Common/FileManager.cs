using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace DorraLio.Common
{
    /// <summary>
    /// Keeps copies of the documents the app shows (the product information sheets) in the app's data folder,
    /// where the PDF viewer reads them.
    /// </summary>
    public static class FileManager
    {
        /// <summary>
        /// One client reused for all downloads, since HttpClient is meant to be reused rather than
        /// created per request.
        /// </summary>
        static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Downloads the document at pdfDocEntity.Url into the data folder as pdfDocEntity.FileName.
        /// </summary>
        public static async Task DownloadDocumentsAsync(PdfDocEntity pdfDocEntity)
        {
            // GetByteArrayAsync throws on a non-success status, so no file is written then; the
            // whole document is held in memory.
            var bytes = await httpClient.GetByteArrayAsync(pdfDocEntity.Url);
            // Overwrites any earlier file with the same name.
            File.WriteAllBytes(GetFilePathFromRoot(pdfDocEntity.FileName), bytes);
        }

        /// <summary>
        /// The full path of the file named fileName in the app's data folder (the folder is made if missing).
        /// </summary>
        public static string GetFilePathFromRoot(string fileName)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DorraLio");
            Directory.CreateDirectory(folder);
            // A rooted fileName makes Path.Combine ignore folder.
            return Path.Combine(folder, fileName);
        }
    }
}
