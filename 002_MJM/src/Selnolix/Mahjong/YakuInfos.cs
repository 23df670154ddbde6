using System;
using UnityEngine;

namespace Selnolix.Mahjong
{
    /// <summary>
    /// 役（ﾔｸ）が書かれているScriptableObjectの雛型
    /// </summary>
    [Serializable]
    public class YakuData
    {

        /// <summary>
        /// 役の名称
        /// </summary>
        public string mName;
        /// <summary>
        /// 点数
        /// </summary>
        public int mScore;
        /// <summary>
        /// 役満であるか
        /// </summary>
        public bool mYakuman;
        /// <summary>
        /// 結果の表示位置
        /// </summary>
        public int mResultDisp = -1;
        /// <summary>
        /// プライオリティ（上がり役が複数個ある時は大きい方を使用する）
        /// </summary>
        public int mPriorty = -1;
    }

    /// <summary>
    /// 役（ﾔｸ）をポイント制にして専用のScriptableObjectファイルで保存するための雛形
    /// </summary>
    [CreateAssetMenu( menuName = "ScriptableObject/YakuInfos", fileName = "YakuInfoDatas", order = 1 )]
    public class YakuInfos : ScriptableObject
    {
        /// <summary>
        /// 役データ配列
        /// </summary>
        public YakuData[] mDatas;
    }

}
