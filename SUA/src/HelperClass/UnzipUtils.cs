/*
 * Extracts an archive through SharpCompress and reports failure as a false result with a message
 * instead of an exception.
 */
using System;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace SUA.HelperClass
{
    public static class UnzipUtils
    {
        /// <summary>
        /// Unpacks a rar or zip archive into outDir, keeping its folders.
        /// </summary>
        public static bool UnpackFileRarOrZip(string file, string outDir, out string errMsg)
        {
            errMsg = "";
            try
            {
                // ExtractFullPath keeps the archive's folder structure, and Overwrite replaces
                // files already in outDir.
                ArchiveFactory.WriteToDirectory(file, outDir, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                return true;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log; the caller only gets its message.
                Log.E(ex);
                errMsg = ex.Message;
                return false;
            }
        }
    }
}
