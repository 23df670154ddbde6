/*
 * Defines the serialized assets that describe ball trajectories, and the TrajectoryManager
 * singleton that draws from them. setupParts walks entry points from a start position and picks
 * one part per step by weighted random rates for the current area, building the chain of parts a
 * ball passes through. setupFrame then picks one frame sheet for a part, using rate columns chosen
 * by the area and by three values set from outside. updateFrame plays a frame's sound cue and
 * fires Animator triggers on the board and area-lamp objects; BallTrace calls both while playing.
 */
using UnityEngine;
using System.Collections.Generic;
#region entryRatesAsset
[System.Serializable]
public class EntryRateDatas
{
    public int[] mRates;
}

[System.Serializable]
public class EntryRates : ScriptableObject
{
    public EntryRateDatas[] mDatas;
}
#endregion

#region trajectoryEntryAsset
namespace Trajectory
{
    [System.Serializable]
    public class EntryDatas
    {
        /// <summary>
        /// mStart and mNums select mNums consecutive rows of a group table, starting at row mStart.
        /// </summary>
        public int mStart;
        public int mNums;
    }

    [System.Serializable]
    public class TrajectoryEntrys : ScriptableObject
    {
        public EntryDatas[] mDatas;
    }
    #endregion

    #region trajectoryFrameAsset
    [System.Serializable]
    public class FrameInfo
    {
        /// <summary>
        /// BallTrace uses x and y as the local position (y negated) and z as a scale factor.
        /// </summary>
        public Vector3 mPos;
        /// <summary>
        /// Index into TrajectoryManager.mBallOrderLayers.
        /// </summary>
        public int mPriorty;
        /// <summary>
        /// Index into TrajectoryFrames.mSeLabels; -1 means no sound.
        /// </summary>
        public int mSeName;
        /// <summary>
        /// FrameTriiger values to fire when this frame is reached; may be null or empty.
        /// </summary>
        public int[] mDisp;
    }

    [System.Serializable]
    public class FrameDatas
    {
        public FrameInfo[] mInfos;
        /// <summary>
        /// BallTrace handles only 30 and 60; any other value yields no frames.
        /// </summary>
        public int mFrameRates = 30;
    }

    public class TrajectoryFrames : ScriptableObject
    {
        /// <summary>
        /// Indexed by the same row number as TrajectoryManager.mTableDatas, which is how setupFrame
        /// maps its chosen row to a sheet.
        /// </summary>
        public FrameDatas[] mDatas;
        public string[] mSeLabels;
    }
    #endregion

    #region trajectoryGroupAsset
    [System.Serializable]
    public class GroupDatas
    {
        /// <summary>
        /// One-based index into TrajectoryParts.mDatas.
        /// </summary>
        public int mPartsNo;
        /// <summary>
        /// Selects which mValues slot (a TableType) chooses the rate column in setupFrame.
        /// </summary>
        public int mRateType;
        public int mZoomFlag;
        /// <summary>
        /// Weights per column: setupParts uses the zero-based area as the column, and setupFrame
        /// uses mValues[mRateType].
        /// </summary>
        public int[] mRates;
    }

    [System.Serializable]
    public class TrajectoryGroups : ScriptableObject
    {
        public GroupDatas[] mDatas;
    }
    #endregion

    #region trajectoryManagement
    //トラジェクトリ管理クラス
    public class TrajectoryManager : SingletonMonoBehaviour<TrajectoryManager>
    {
        public static readonly int sAreaMax = 7;
        public static readonly int sEntryMax = 16;
        /// <summary>
        /// Slots of mValues: Area holds the zero-based area written by setupFrame, and Parts1–3
        /// hold the values from the OnYakumono handlers.
        /// </summary>
        public enum TableType
        {
            Area = 0,
            Parts1,
            Parts2,
            Parts3,
            Num,
        }
        /// <summary>
        /// Sorting orders indexed by FrameInfo.mPriorty.
        /// </summary>
        public int[] mBallOrderLayers;
        public TrajectoryFrames mFrameDatas;
        public TrajectoryEntrys mEntryDatas;
        public TrajectoryParts mPartsDatas;
        public TrajectoryGroups mTableDatas;
        /// <summary>
        /// One table per group, chosen by the group argument of setupParts; setupFrame reads only
        /// mTableDatas.
        /// </summary>
        public TrajectoryGroups[] mGroupDatas;
        public GameObject mBoardObject;
        public GameObject mAreaLampObject;
        public float mBallScale = 0.6f;
        public int[] mValues = new int[4];
        public string mSeCueSheet = "Selnolix/Main"; // 演出SEを記述したCueSheet

        void Awake()
        {
            Debug.Log("TrajectoryManager.Awake");
            // Keeps the first manager found and destroys the whole GameObject of any duplicate.
            InstanceObjectOnAwake(this.gameObject);
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        void OnDestory()
        {
            Debug.Log("TrajectoryManager.OnDestory");
        }

        /// <summary>
        /// 分岐テーブル作成
        /// </summary>
        /// <param name="pos">で一番で待ち受けた分岐位置</param>
        /// <param name="group">演出グループ</param>
        /// <param name="area">今の当選<エリア値 aPos == area -1 == カウント開始ポケット値</param>
        /// <returns>分岐配列</returns>
        /// 
        public List<PartsDatas> setupParts(int pos, int group, int area)
        {
            List<GroupDatas> groups = new List<GroupDatas>();
            List<PartsDatas> parts = new List<PartsDatas>();

            // pos becomes one-based and area zero-based; pos 3 passed in means the first entry
            // read is mEntryDatas.mDatas[3].
            pos++;// 0始まりの計算のため++
            area--;// 0始まりの演出計算なので--
            TrajectoryGroups gtp = mGroupDatas[group];

            // Each pass draws one part for the current entry and jumps to that part's mStartEntry.
            // The walk stops when pos falls to 1 or below, when the rates sum to 0, or when a part
            // repeats.
            while (pos > 1)// １分岐( 0許容エラー)
            {
                EntryDatas entry = mEntryDatas.mDatas[pos - 1];
                groups.Clear();
                int totalRate = 0;
                for (int i = 0; i < entry.mNums; ++i)
                {
                    int index = entry.mStart + i;
                    GroupDatas gd = gtp.mDatas[index];
                    // area picks the column, so it must be within every candidate row's mRates.
                    totalRate += gd.mRates[area];
                    groups.Add(gd);
                }

                // 確率が定義されていない
                if (totalRate <= 0)
                {
                    Debug.Log("[setupRoute] 確率が定義されていない entry:" + pos);
                    break;
                }


                // 分岐を抽選
                int pick = UnityEngine.Random.Range(0, totalRate);
                foreach (GroupDatas gd in groups)
                {
                    pick -= gd.mRates[area];
                    if (pick < 0)
                    {
                        // 次へ
                        PartsDatas pd = mPartsDatas.mDatas[gd.mPartsNo - 1];
                        // A part already in the chain means the entries form a cycle; setting pos
                        // to 0 ends the walk.
                        if (parts.Contains(pd) == false)
                        {
                            parts.Add(pd);
                            pos = pd.mStartEntry;
                        }
                        else
                        {
                            // うしろ多すぎの設定ミス
                            pos = 0;
                        }
                        break;
                    }
                }

            }
            // pos is 0 after a repeated part, and also when a chosen part's mStartEntry is 0, so
            // both cases log this error.
            if (pos == 0)
            {
                Debug.LogError("[setupRoute] 分岐点がループしているので中断しました entry:" + pos);
            }
            groups = null;
            // Parts are in walk order, starting with the part picked at the first entry; BallTrace
            // loads them starting from the last element.
            return parts;
        }

        /// <summary>
        /// 指定のパーツから演出シートを抽選する
        /// </summary>
        /// <param name="part">IFから指定</param>
        /// <param name="area">　IFから指定</param>
        /// <param name="zoom">演出がリンク出来るズーム演出</param>
        /// <param name="route">演出の確率ルート</param>
        /// <returns>演出シート</returns>
        public FrameDatas setupFrame(PartsDatas part, int area, out int zoom, out int route)
        {
            //今のエリアでどのフレームを使用するか
            mValues[(int)TableType.Area] = area - 1;

            //確率Groupから確率を合算する
            int totalRate = 0;
            // Rows part.mStart through part.mStart + mNums - 1 of mTableDatas are this part's
            // candidates.
            for (int i = 0; i < part.mNums; ++i)
            {
                int index = part.mStart + i;
                GroupDatas gd = mTableDatas.mDatas[index];
                // 必要情報は確率テーブルそのまま  IBのタイプ or 役物1 or 役物2 or 役物3
                int tableIndex = mValues[gd.mRateType];
                totalRate += gd.mRates[tableIndex];
            }

            // 確率抽選
            int pick = UnityEngine.Random.Range(0, totalRate);
            // Repeats the first pass's weight lookup and returns the first row whose running total
            // exceeds the draw. That row number becomes route and also indexes mFrameDatas.
            for (int i = 0; i < part.mNums; ++i)
            {
                int index = part.mStart + i;
                GroupDatas gd = mTableDatas.mDatas[index];
                // 必要情報は確率テーブルそのまま  IBのタイプ or 役物1 or 役物2 or 役物3
                int tableIndex = mValues[gd.mRateType];
                pick -= gd.mRates[tableIndex];
                if (pick >= 0)
                {
                    continue;
                }
                zoom = gd.mZoomFlag;
                route = index;
                return mFrameDatas.mDatas[index];
            }

            // Fallback when no row was picked, such as when mNums is 0 or every weight is 0: the
            // part's first row.
            GroupDatas gds = mTableDatas.mDatas[part.mStart];
            zoom = gds.mZoomFlag;
            route = part.mStart;
            return mFrameDatas.mDatas[part.mStart];
        }

        #region updateFrame関位の関数群
        /// <summary>
        /// 指定した分岐点から出たら演出をさせる updateFrame
        /// </summary>
        /// <param name="info">演出のパーツ</param>
        /// <param name="zoom">ズーム判定</param>
        /// <param name="cri">音声を流すCriAtomSource</param>
        public void updateFrame(FrameInfo info, int zoom, CriAtomSource cri)
        {
            // を指定したらSeがなるようにしよう
            if (info.mSeName != -1 && cri != null)
            {
                // A new cue stops any cue already playing on this source, then plays the label at
                // mSeName from mSeCueSheet.
                if (cri.status == CriAtomSource.Status.Playing)
                {
                    cri.Stop();
                }
                cri.cueSheet = mSeCueSheet;
                cri.Play(mFrameDatas.mSeLabels[info.mSeName]);
            }

            // 必要なら演出オブジェクトを動かす
            if (info.mDisp != null && info.mDisp.Length > 0)
            {
                // Each value is cast to FrameTriiger; values with no case below, such as
                // KroonLampL or JustShot2, are ignored.
                foreach (int disp in info.mDisp)
                {
                    FrameTriiger trigger = (FrameTriiger)disp;

                    Animator anime;
                    switch (trigger)
                    {
                        case FrameTriiger.ArchLamp1:
                        case FrameTriiger.ArchLamp2:
                        case FrameTriiger.ArchLamp3:
                        case FrameTriiger.ArchLamp4:
                        case FrameTriiger.ArchLamp5:
                        case FrameTriiger.ArchLamp6:
                        case FrameTriiger.ArchLamp7:
                            {
                                anime = mAreaLampObject.GetComponent<Animator>();
                                // Maps ArchLamp1–7 (21–27) to the triggers Area1–Area7, so 24
                                // gives Area4.
                                int area = disp - (int)FrameTriiger.ArchLamp1 + 1;
                                anime.SetTrigger(Animator.StringToHash("Area" + area));
                            }
                            break;
                        case FrameTriiger.ArchLamp4B:
                            {
                                anime = mAreaLampObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Area4Bita"));
                            }
                            break;
                        // Windmill and dragon values fire on the Animator of mBoardObject; the
                        // dragon values use the YakumonoIn trigger names.
                        case FrameTriiger.Windmill_L_Fast_L:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Windmill_L_Fast_L"));
                            }
                            break;
                        case FrameTriiger.Windmill_L_Fast_R:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Windmill_L_Fast_R"));
                            }
                            break;
                        case FrameTriiger.Windmill_L_Slow_L:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Windmill_L_Slow_L"));
                            }
                            break;
                        case FrameTriiger.Windmill_L_Slow_R:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Windmill_L_Slow_R"));
                            }
                            break;
                        case FrameTriiger.Windmill_R_Fast_L:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Windmill_R_Fast_L"));
                            }
                            break;
                        case FrameTriiger.Windmill_R_Fast_R:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Windmill_R_Fast_R"));
                            }
                            break;
                        case FrameTriiger.Windmill_R_Slow_L:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Windmill_R_Slow_L"));
                            }
                            break;
                        case FrameTriiger.Windmill_R_Slow_R:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("Windmill_R_Slow_R"));
                            }
                            break;
                        case FrameTriiger.Dragon_Mouth_Open:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("YakumonoIn_C"));
                            }
                            break;
                        case FrameTriiger.Dragon_Mouth_Close:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("YakumonoIn_C_Out"));
                            }
                            break;
                        case FrameTriiger.Dragon_Eye_L:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("YakumonoIn_L"));
                            }
                            break;
                        case FrameTriiger.Dragon_Eye_R:
                            {
                                anime = mBoardObject.GetComponent<Animator>();
                                anime.SetTrigger(Animator.StringToHash("YakumonoIn_R"));
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 演出終了のタイミング updateFrame
        /// </summary>
        /// <param name="obj">玉の挙動</param>
        /// <param name="loop">今のループ数</param>
        /// <returns>実施終了のFlag</returns>
        public bool endFrame(GameObject obj, int loop)
        {
            // obj is not used: the result is false only for a negative loop count and true for any
            // other count.
            if (loop < 0)
            {
                return false;
            }
            return true;
        }

		public void CleaupBoardObject()
        {
        }




        /// <summary>
        /// These set the Parts1–3 slots that setupFrame uses as rate columns; after
        /// OnYakumono2Changed(2), a row with mRateType 2 is weighted by mRates[2].
        /// </summary>
        public void OnYakumono1Changed(int value) //1作成演出パターンNo
        {
            mValues[(int)TableType.Parts1] = value;
        }
        public void OnYakumono2Changed(int value)
        {
            mValues[(int)TableType.Parts2] = value;
        }

        public void OnYakumono3Changed(int value)
        {
            mValues[(int)TableType.Parts3] = value;
        }
        #endregion

        /// <summary>
        /// 演出先読み通知に設定されるべきTrigger定義
        /// </summary>
        public enum FrameTriiger
        {
            None = 0,
            KroonLampL = 10,
            KroonLampR = 11,
            StageLampL = 12,
            StageLampR = 13,
            SpRootLamp = 14,
            XLamp = 15,
            JustShot2 = 16,
            JustShot4 = 17,
            JustShot6 = 18,
            ArchLamp1 = 21,
            ArchLamp2 = 22,
            ArchLamp3 = 23,
            ArchLamp4 = 24,
            ArchLamp5 = 25,
            ArchLamp6 = 26,
            ArchLamp7 = 27,
            ArchLamp4B = 28,
            ZoomSpRootLanp = 30,

            /// <summary>
            /// The combined windmill values equal Windmill_L or Windmill_R plus a WindMill speed
            /// code, so 100 + 3 = 103 is Windmill_L_Slow_L; the dragon values likewise follow
            /// Dragon at 300.
            /// </summary>
            Windmill_L = 100,
            Windmill_R = 200,

            WindMill_Fast_L = 1,
            WindMill_Fast_R = 2,
            WindMill_Slow_L = 3,
            WindMill_Slow_R = 4,

            Windmill_L_Fast_L = 101,
            Windmill_L_Fast_R = 102,
            Windmill_L_Slow_L = 103,
            Windmill_L_Slow_R = 104,
            Windmill_R_Fast_L = 201,
            Windmill_R_Fast_R = 202,
            Windmill_R_Slow_L = 203,
            Windmill_R_Slow_R = 204,

            Dragon = 300,
            Dragon_Mouth_Open = 301,
            Dragon_Mouth_Close = 302,

            Dragon_Eye_L = 303,
            Dragon_Eye_R = 304,

            Num = 305,
        }

    }
    #endregion

    #region trajectoryParts
    //玉軌道のパーツを定義するクラス
    /// <summary>
    /// パーツ名データ
    /// </summary>
    [System.Serializable]
    public class TrajectoryNameLists : ScriptableObject
    {
        public string[] mNames;
    }

    /// <summary>
    /// パーツデータ
    /// </summary>
    [System.Serializable]
    public class PartsDatas
    {
        /// <summary>
        /// mStart and mNums select rows of mTableDatas and the matching mFrameDatas in setupFrame;
        /// mStartEntry is the one-based entry that setupParts moves to after choosing this part.
        /// </summary>
        public int mStart = 0;
        public int mNums = 0;
        public int mStartEntry = 0;
        public int mEndEntry = 0;
    }

    [System.Serializable]
    public class TrajectoryParts : ScriptableObject
    {
        /// <summary>
        /// Indexed by GroupDatas.mPartsNo minus one.
        /// </summary>
        public PartsDatas[] mDatas;
    }
    #endregion
}
