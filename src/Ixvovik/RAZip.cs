/*
 * Extracts every file entry of a zip archive into a target folder using SharpZipLib. Subfolders
 * are created as needed and existing files are overwritten. An entry whose resolved path falls
 * outside the target folder is skipped. Empty arguments return false. Otherwise true is returned
 * once all entries are written, and exceptions propagate after the archive is closed, since there
 * is no catch.
 */
using System;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace Ixvovik
{
    public class RAZip
    {
        public RAZip()
        {

        }

        public static bool UnZip(string zipFileWithPath, string toPath)
        {
            Debug.Log("UnZip Start ..." + zipFileWithPath);

            if (zipFileWithPath == null || zipFileWithPath == string.Empty ||
                toPath == null || toPath == string.Empty)
            {
                return false;
            }

            Debug.Log("UnZip Try ...");
            bool success = false;
            ZipFile zipFile = null;
            try
            {
                FileStream fs = File.OpenRead(zipFileWithPath);
                zipFile = new ZipFile(fs);

                foreach (ZipEntry zipEntry in zipFile)
                {
                    // Directory entries are skipped. Folders are created from each file's own path
                    // instead.
                    if (!zipEntry.IsFile)
                        continue;

                    string entryFileName = zipEntry.Name;

                    string fullZipToPath = Path.Combine(toPath, entryFileName);
                    // For example, toPath "/d/lang" and entry "../x.txt" resolve to "/d/x.txt",
                    // which is outside "/d/lang/" and is skipped. An absolute entry name also
                    // fails this check, because Path.Combine returns it unchanged.
                    if (!IsInsideFolder(toPath, fullZipToPath))
                    {
                        Debug.LogError("UnZip skip entry outside target folder: " + entryFileName);
                        continue;
                    }

                    byte[] buffer = new byte[4096];     //4K is optimum
                    Stream zipStream = zipFile.GetInputStream(zipEntry);

                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (directoryName.Length > 0)
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    // File.Create truncates any existing file, so entries replace earlier
                    // extracted copies.
                    using (FileStream fsWrite = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, fsWrite, buffer);
                    }
                }

                Debug.Log("UnZip Successed ...");
                success = true;
            }
            finally
            {
                if (zipFile != null)
                {
                    // Making the ZipFile own the stream means Close also closes the FileStream
                    // opened above.
                    zipFile.IsStreamOwner = true;
                    zipFile.Close();
                }
            }


            return success;
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string basePath = Path.GetFullPath(baseFolder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops a sibling such as "/d/language" from matching base
                // "/d/lang".
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            // Ordinal comparison is case-sensitive, so paths differing only in letter case count
            // as outside.
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
    }
}
