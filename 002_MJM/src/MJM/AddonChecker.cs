/*
 * Records the size and MD5 of locally stored addon files in the play log when a matching file
 * finishes downloading or a matching file set finishes loading. Both entry points walk the same
 * static table of file set names and addon file types. They resolve each type to its configured
 * file name and hash the file under the addon base path. The log is flushed only when at least one
 * line was written.
 */
namespace MJM
{
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using Delivery;

    public class AddonChecker
    {
        /// <summary>
        /// Each entry pairs a file set name, matched on load, with an addon file type, whose
        /// configured file name is matched on download.
        /// </summary>
        private static AddonCheckInfo[] s_addonCheckInfo = new AddonCheckInfo[] { 
            new AddonCheckInfo("CASINO/CASINO_CMN", DeliveryFileSettings.AddonFileType.CasinoCmn), new AddonCheckInfo("CASINO/CASINO_MENU", DeliveryFileSettings.AddonFileType.CasinoMenu), new AddonCheckInfo("CASINO/CASINO_SLOT", DeliveryFileSettings.AddonFileType.CasinoSlot), new AddonCheckInfo("MENU/ITEM", DeliveryFileSettings.AddonFileType.Item), new AddonCheckInfo("TREASURE/TREASURE_DISP", DeliveryFileSettings.AddonFileType.TreasureDisp)
         };

        public AddonChecker()
        {
        }

        /// <summary>
        /// Only the file name part of localPath is compared, so "a/b/x.tar" matches a configured
        /// name "x.tar". The loop stops at the first matching entry, so each call writes at most
        /// one ADDON_DOWNLOAD line.
        /// </summary>
        public static void AddPlayLogOnDownloadEnd(string localPath)
        {
            string other = Path.GetFileName(localPath);
            bool needFlush = false;
            foreach (AddonCheckInfo info in s_addonCheckInfo)
            {
                string localFileName = getLocalFileName(info.FileType);
                if (!string.IsNullOrEmpty(localFileName) && (other == localFileName))
                {
                    outputAddonInfo("ADDON_DOWNLOAD", localFileName);
                    needFlush = true;
                    break;
                }
            }
            if (needFlush)
            {
                PlayLog.Flush();
            }
        }

        /// <summary>
        /// Unlike the download hook there is no break here, so every table entry with this set name
        /// writes its own ADDON_LOAD line. A set name absent from the table writes nothing and
        /// skips the flush.
        /// </summary>
        public static void AddPlayLogOnLoadEnd(AEAuthFileSet loadedFileSet)
        {
            bool needFlush = false;
            foreach (AddonCheckInfo info in s_addonCheckInfo)
            {
                if (loadedFileSet.name != info.FileSetName)
                {
                    continue;
                }
                string localFileName = getLocalFileName(info.FileType);
                if (!string.IsNullOrEmpty(localFileName))
                {
                    outputAddonInfo("ADDON_LOAD", localFileName);
                    needFlush = true;
                }
            }
            if (needFlush)
            {
                PlayLog.Flush();
            }
        }

        /// <summary>
        /// The out values are reset before the lookup, so a missing file yields size 0, an empty
        /// hash and false.
        /// </summary>
        public static bool GetAddonInfoOnStorage(DeliveryFileSettings.AddonFileType fileType, out long out_fileSize, out string out_md5Str)
        {
            out_fileSize = 0L;
            out_md5Str = string.Empty;
            string filename = DeliveryFileSettings.AddonFileDataTable[fileType].Name;
            return getAddonInfoOnStorage(filename, out out_fileSize, out out_md5Str);
        }

        /// <summary>
        /// An unknown type gives an empty string, which both play log hooks treat as "no match"
        /// rather than an error.
        /// </summary>
        private static string getLocalFileName(DeliveryFileSettings.AddonFileType fileType)
        {
            Delivery.DownloadFileData data;
            if (!DeliveryFileSettings.AddonFileDataTable.TryGetValue(fileType, out data))
            {
                return string.Empty;
            }
            return data.Name;
        }

        private static void outputAddonInfo(string playlog_tag, string filename)
        {
            long fileSize;
            string md5Str;
            string text = string.Empty;
            // The extension is dropped only for the log text: "x.tar" with size 120 logs "x
            // size:120 md5:…", and an absent file logs "x is not found.".
            string withoutExtension = Path.GetFileNameWithoutExtension(filename);
            if (getAddonInfoOnStorage(filename, out fileSize, out md5Str))
            {
                text = string.Format("{0} size:{1} md5:{2}", withoutExtension, fileSize, md5Str);
            }
            else
            {
                text = string.Format("{0} is not found.", withoutExtension);
            }
            PlayLog.AppendLine(playlog_tag, text);
        }

        private static bool getAddonInfoOnStorage(string filename, out long out_fileSize, out string out_md5Str)
        {
            out_fileSize = 0L;
            out_md5Str = string.Empty;
            // The file name is joined with "/" under the addon base path, so names are expected to
            // be relative to that directory.
            string path = string.Format("{0}/{1}", DeliveryFileSettings.Addon.BasePath, filename);
            if (File.Exists(path))
            {
                FileInfo info = new FileInfo(path);
                if (info != null)
                {
                    out_fileSize = info.Length;
                    // The whole file is streamed through MD5 with read-only access, and the stream
                    // is closed by the using block even if hashing throws.
                    using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read))
                    {
                        MD5 md = MD5.Create();
                        byte[] inputBuffer = md.ComputeHash(stream);
                        StringBuilder builder = new StringBuilder();
                        foreach (byte num in inputBuffer)
                        {
                            // Each hash byte becomes two uppercase hex digits (0x0A gives "0A"),
                            // so a 16-byte MD5 yields a 32-character string.
                            builder.Append(string.Format("{0:X2}", num));
                        }
                        out_md5Str = builder.ToString();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Immutable pairing used only by the static table above.
        /// </summary>
        private class AddonCheckInfo
        {
            public readonly string FileSetName;
            public readonly DeliveryFileSettings.AddonFileType FileType;

            public AddonCheckInfo(string fileSetName, DeliveryFileSettings.AddonFileType fileType)
            {
                this.FileSetName = fileSetName;
                this.FileType = fileType;
            }
        }
    }

 
}
