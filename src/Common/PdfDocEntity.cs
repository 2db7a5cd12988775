using System;

namespace DorraLio.Common
{
    /// <summary>
    /// A PDF document the app shows: where it is on the web and the name of its copy in the app's data folder.
    /// </summary>
    public class PdfDocEntity
    {
        /// <summary>The name of the local copy (see FileManager.GetFilePathFromRoot).</summary>
        public string FileName { get; set; }

        /// <summary>The address of the PDF on the web.</summary>
        public string Url { get; set; }
    }
}
