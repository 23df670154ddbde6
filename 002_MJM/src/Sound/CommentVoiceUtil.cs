/*
 * Maps host and commentator choices to regular-expression patterns that match voice asset file
 * names, and turns a text asset listing voice files into decoded file entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Sound
{
    public static class CommentVoiceUtil
    {
        /// <summary>
        /// Each pattern matches any name that contains the tag; for example, the MISA host yields
        /// ".*_h_misa.*". A host value outside the three handled cases gives an empty string.
        /// </summary>
        public static string GetHostAssetFileMatchPatternString(Commentary.Defines.HostType host_type)
        {
            switch (host_type)
            {
                case Commentary.Defines.HostType.DEFAULT:
                    return ".*_h_default.*";
                case Commentary.Defines.HostType.MISA:
                    return ".*_h_misa.*";
                case Commentary.Defines.HostType.KOYAMA:
                    return ".*_h_koyama.*";
            }
            return string.Empty;
        }
        public static string GetCommentatorAssetFileMatchPatternString(Commentary.Defines.CommentatorType commentator_type)
        {
            switch (commentator_type)
            {
                case Commentary.Defines.CommentatorType.FEMALE_DEFAULT:
                    return ".*_c_f_default.*";
                case Commentary.Defines.CommentatorType.BABA:
                    return ".*_c_baba.*";
                case Commentary.Defines.CommentatorType.TSUCHIDA:
                    return ".*_c_tsuchida.*";
                case Commentary.Defines.CommentatorType.IDE:
                    return ".*_c_ide.*";
                default:
                    return string.Empty;
            }
        }

        public static List<MJM.AssetBundleUtil.DecodedFileInfo> DecodeVoiceList(TextAsset in_voice_list)
        {
            // Spaces and tabs are removed before decoding, so the list text can be laid out
            // freely. The "ka_sate" rewrite applies to every occurrence, including inside longer
            // names.
            var file_name_text = new StringBuilder(in_voice_list.ToString());
            file_name_text.Replace(" ", string.Empty);
            file_name_text.Replace("\t", string.Empty);
            file_name_text.Replace("ka_sate", "ka_sate_f");

            return MJM.AssetBundleUtil.Functions.DecodeFileList(file_name_text);
        }
    }
}
