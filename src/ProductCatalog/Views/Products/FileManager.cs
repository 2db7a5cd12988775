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
        static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        /// <summary>
        /// Downloads the document at pdfDocEntity.Url into the data folder as pdfDocEntity.FileName,
        /// replacing an older copy of that name.
        /// </summary>
        public static async Task DownloadDocumentsAsync(PdfDocEntity pdfDocEntity)
        {
            if (pdfDocEntity == null || string.IsNullOrWhiteSpace(pdfDocEntity.Url) || string.IsNullOrWhiteSpace(pdfDocEntity.FileName))
            {
                throw new ArgumentException("The document needs a file name and an address.", nameof(pdfDocEntity));
            }
            var filePath = GetFilePathFromRoot(pdfDocEntity.FileName);
            var tempPath = filePath + ".download";
            try
            {
                using (var response = await httpClient.GetAsync(pdfDocEntity.Url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using (var file = File.Create(tempPath))
                    {
                        await stream.CopyToAsync(file).ConfigureAwait(false);
                    }
                }
                File.Move(tempPath, filePath, true);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                throw;
            }
        }

        /// <summary>
        /// The full path of the file named fileName in the app's data folder (the folder is made if missing).
        /// </summary>
        public static string GetFilePathFromRoot(string fileName)
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(root))
            {
                root = Path.GetTempPath();
            }
            var folder = Path.Combine(root, "DorraLio");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }
    }
}
