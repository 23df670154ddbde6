using System.Collections.Generic;
using ZENROTOR;

namespace Sound
{
    /// <summary>
    /// 追加音グループのダウンロード対象リストです.
    /// </summary>
    public class AddonSoundDownloadList
    {
        /// <summary>
        /// DLリスト
        /// </summary>
        public readonly List<AddonSoundInfo.SoundGroup> DLList;

        /// <summary>
        /// コンストラクターです
        /// </summary>
        /// <param name="dlList">DLリスト</param>
        public AddonSoundDownloadList(List<AddonSoundInfo.SoundGroup> dlList)
        {
            // The list is held by reference, not copied.
            DLList = dlList;
        }
    }
}
