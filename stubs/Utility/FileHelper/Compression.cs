// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
using System;
using System.IO;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace TortaVia.Utility.FileHelper
{
    /// <summary>
    /// Extraction of archives.
    /// </summary>
    public static class Compression
    {
        /// <summary>
        /// Extracts every file of the rar or zip archive straight into <paramref name="destFolder"/> (folders inside the
        /// archive are not kept; a later file of the same name wins). Returns false when the archive cannot be read.
        /// </summary>
        /// <param name="archivePath">The archive.</param>
        /// <param name="unrarExePath">The path of unrar.exe, which the original used; not needed here.</param>
        /// <param name="destFolder">The folder to extract into; made when missing.</param>
        public static bool UnCompression(string archivePath, string unrarExePath, string destFolder)
        {
            try
            {
                Directory.CreateDirectory(destFolder);
                ArchiveFactory.WriteToDirectory(archivePath, destFolder, new ExtractionOptions { ExtractFullPath = false, Overwrite = true });
                return true;
            }
            catch (Exception ex) when (ex is SharpCompressException || ex is IOException || ex is UnauthorizedAccessException
                || ex is InvalidOperationException || ex is NotSupportedException)
            {
                return false;
            }
        }
    }
}
