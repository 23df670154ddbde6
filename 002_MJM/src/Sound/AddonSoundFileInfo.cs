using ZENROTOR;
using UnityEngine;

namespace Sound
{
    /// <summary>
    /// Assetbundle経由で参照を持つことになる再生実態情報クラスです.
    /// </summary>
    public class AddonSoundFileInfo
    {
        /// <summary>
        /// soundファイル名
        /// </summary>
        public string FileName;

        /// <summary>
        /// 再生情報ファイル名
        /// </summary>
        public string InfoFileName;

        /// <summary>
        /// 追加音グループ
        /// </summary>
        public AddonSoundInfo.SoundGroup Group;

        /// <summary>
        /// サウンドカテゴリ
        /// </summary>
        public AddonSoundInfo.SoundCategory Category;

        /// <summary>
        /// コンストラクターです
        /// </summary>
        public AddonSoundFileInfo(string fileName, string infoFileName, AddonSoundInfo.SoundGroup group, AddonSoundInfo.SoundCategory category)
        {
            // FileName is compared to clip names without its extension when loading.
            FileName = fileName;
            // A null or empty value means the sound is registered with default play settings.
            InfoFileName = infoFileName;
            Group = group;
            Category = category;
        }
    }
}
