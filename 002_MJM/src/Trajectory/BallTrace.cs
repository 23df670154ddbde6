/*
 * Plays one ball's trajectory as a list of per-frame positions. setPartsList supplies a chain of
 * parts and an area. play fills the frame list from the last part, asking
 * TrajectoryManager.setupFrame to pick a frame sheet for it. Update advances a time counter at 60
 * frames per second and appends the next part whenever playback runs past the end of the list.
 * Each frame reached goes to TrajectoryManager.updateFrame for sound and board triggers, and the
 * current frame sets the sprite's position, scale and sorting order. The loop count decides
 * whether playback holds on the last frame or wraps around.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 玉軌道管理クラス
/// </summary>
namespace Trajectory
{
    /// <summary>
    /// 玉軌道クラス
    /// </summary>
    public class BallTrace : MonoBehaviour
    {
        //1秒間のフレーム数
        private static readonly float sFrameRate = 60f;
        private List<FrameInfo> mFrameLists = new List<FrameInfo>(); // フレーム毎のデータ
        /// <summary>
        /// Kept parallel to mFrameLists: entry i of both lists describes the same frame, so they
        /// are always added to and trimmed together.
        /// </summary>
        private List<int> mFrameZoomLists = new List<int>();//フレーム毎のズーム
        /// <summary>
        /// Counts down to 0 as parts are appended from the last entry of mPartsLists toward the
        /// first; at 0 there is nothing left to append.
        /// </summary>
        private int mPlayPartsIndex = -1; // パーツの何番目を停止しようとしているかのindex
        /// <summary>
        /// Elapsed time in seconds scaled by mSpeedScale; multiplied by 60 it gives the frame
        /// index, so 0.5 s is frame 30.
        /// </summary>
        private float mPlayFrame = 0f;//経過時間
        private int mPlayLoop;//ループ回数
        /// <summary>
        /// -1 means nothing has been drawn yet since play or ClearAll.
        /// </summary>
        private int mPlayIndex = -1; //今どのフレームを描画しているか（パーツ通知）
        int mPlayArea;
        List<PartsDatas> mPartsLists;
        CriAtomSource mCriSource;
        public bool mPlay = false;
        public bool mPlayEnd = false;
        float mSpeedScale = 1.0f;
        Transform mTransform; // 玉の描画物のtransform autoGet
        SpriteRenderer mRenderer;


        void Start()
        {
            mTransform = this.transform;
            mRenderer = GetComponent<SpriteRenderer>();
            mCriSource = GetComponent<CriAtomSource>();
            if (mCriSource == null)
            {
                mCriSource = gameObject.AddComponent<CriAtomSource>();
            }
        }

        void Update()
        {
            if (mPlay == false || mPlayEnd == true)
            {
                return;
            }
            if (mFrameLists.Count <= 0)
            {
                return;
            }

            int prevIndex = mPlayIndex;
            // prevDrawn stops the catch-up loops from replaying the frame handled last Update; on
            // the first Update it is false, so frame 0 is included.
            bool prevDrawn = prevIndex >= 0;
            if (prevIndex < 0)
            {
                prevIndex = 0;
            }
            mPlayFrame += mSpeedScale * Time.deltaTime;
            TrajectoryManager tm = TrajectoryManager.Instance;
            mPlayIndex = (int)(mPlayFrame * sFrameRate);
            // Repeats until the index lies inside the list: it appends the next part if one
            // remains, otherwise it finishes or wraps according to the loop count.
            while (mPlayIndex >= mFrameLists.Count)
            {
                // 継続出来るならデータを補充する
                if (mPlayPartsIndex > 0)
                {
                    mPlayPartsIndex--;
                    addFrameData();
                    continue;
                }
                if (mPlayLoop > 0)
                {
                    mPlayLoop--;
                }
                // endFrame returns true for any count of 0 or more, so mPlayEnd is set here
                // whenever the count is not negative, and Update returns early from then on.
                mPlayEnd = tm.endFrame(gameObject, mPlayLoop);
                // ループしないので最後のフレーム
                if (mPlayLoop == 0)
                {
                    // Clamps to the last frame so that it is still drawn during this Update.
                    mPlayIndex = mFrameLists.Count - 1;
                    break;
                }
                //
                mPlayIndex -= mFrameLists.Count;
                // partsを入れ直す
                if (mPartsLists != null && mPartsLists.Count > 0)
                {
                    // Drops frames already played and keeps the unplayed tail. With 120 frames,
                    // prevIndex 115 and a wrapped index of 10, frames 115–119 become 0–4 and the
                    // index becomes 15. The reloaded parts are appended from position 5, so the
                    // catch-up loop still sends the old tail frames 1–4 to updateFrame.
                    if (prevIndex > 0)
                    {
                        // forで動かしていると最後のframeと最初のframeの間のfor更新がはぶかれてしまう
                        mFrameZoomLists.RemoveRange(0, prevIndex);
                        mFrameLists.RemoveRange(0, prevIndex);
                        mPlayIndex += mFrameLists.Count;
                        prevIndex = 0;
                    }
                    else
                    {
                        // Nothing is worth keeping, so the list restarts empty and frame 0 of the
                        // new data is treated as not yet drawn.
                        mFrameZoomLists.Clear();
                        mFrameLists.Clear();
                        prevDrawn = false;
                    }
                    // index
                    mPlayPartsIndex = mPartsLists.Count - 1;
                    // データをpartsの末端から入れる
                    addFrameData();
                }
                //
                mPlayFrame = mPlayIndex / sFrameRate;           
                continue;
            }

            // Catch-up sends every frame skipped between the last drawn index and the current one
            // to updateFrame, so sounds and triggers are not lost when one Update covers several
            // frames; a speed of 0 or below skips it.
            if (mSpeedScale > 0.0f && prevIndex != -1)
            {
                if (prevIndex <= mPlayIndex)
                {
                    for (int i = prevDrawn ? prevIndex + 1 : prevIndex; i < mPlayIndex; ++i)
                    {
                        tm.updateFrame(mFrameLists[i], mFrameZoomLists[i], mCriSource);
                    }
                }
                else
                {
                    for (int i = prevIndex + 1; i < mFrameLists.Count; ++i)
                    {
                        tm.updateFrame(mFrameLists[i], mFrameZoomLists[i], mCriSource);
                    }
                    for (int i = 0; i < mPlayIndex; ++i)
                    {
                        tm.updateFrame(mFrameLists[i], mFrameZoomLists[i], mCriSource);
                    }
                }
            }

            // The current frame is left out of the catch-up loops and handled here. It positions
            // the sprite and also gets its own updateFrame call.
            FrameInfo touchFrame = mFrameLists[mPlayIndex];
            if (mTransform != null)
            {
                // z is not a depth but a scale factor: z 1.5 with mBallScale 0.6 gives a scale of
                // 0.9; y is negated when placed.
                float scale = touchFrame.mPos.z * tm.mBallScale;
                mTransform.localPosition = new Vector3(touchFrame.mPos.x, -touchFrame.mPos.y, 0.0f);
                mTransform.localScale = new Vector3(scale, scale, 1.0f);
            }
            if (mRenderer != null)
            {
                // mPriorty indexes the manager's layer table, so it must be within
                // mBallOrderLayers.
                int order = tm.mBallOrderLayers[touchFrame.mPriorty];
                mRenderer.sortingOrder = order;
            }
        
            tm.updateFrame(touchFrame, mFrameZoomLists[mPlayIndex], mCriSource);
        }

        /// <summary>
        /// 演出開始
        /// </summary>
        /// <param name="loop">演出ループ回数</param>
        public void play(int loop = 0)
        {
            // Resets playback. When parts are set, it clears both lists and loads the last part;
            // otherwise it leaves mPlayPartsIndex at 0 and replays the existing frame list as it
            // is.
            mPlayLoop = loop;
            mPlayFrame = 0.0f;
            mPlayIndex = -1;
            mPlayEnd = false;
            mPlay = true;
            //
            TrajectoryManager.Instance.CleaupBoardObject();

            if (mCriSource != null && mCriSource.status == CriAtomSource.Status.Playing)
            {
                mCriSource.Stop();
            }

            // データをpartsの末端から入れる
            if (mPartsLists != null && mPartsLists.Count > 0)
            {
                mPlayPartsIndex = mPartsLists.Count - 1;
                mFrameZoomLists.Clear();
                mFrameLists.Clear();
                addFrameData();
            }
            else
            {
                mPlayPartsIndex = 0;
            }
        }

        /// <summary>
        /// 演出停止
        /// </summary>
        public void stop()
        {
            mPlay = false;
            if (mCriSource != null && mCriSource.status == CriAtomSource.Status.Playing)
            {
                mCriSource.Stop();
            }
        }
        /// <summary>
        /// 演出が使う分岐点リストをセットする
        /// </summary>
        /// <param name="parts"></param>
        public void setPartsList(List<PartsDatas> parts, int area)
        {
            mPartsLists = parts;
            mPlayArea = area;
        }

        /// <summary>
        /// 演出のスピードを変える
        /// </summary>
        /// <param name="speed">動かす速度のスケール(1.0からセットしてください)</param>
        public void setSpeed(float speed)
        {
            mSpeedScale = speed;
        }

        /// <summary>
        /// Unlike stop, this also drops the frame data and parts. Calling play alone afterwards
        /// shows nothing, because Update returns on an empty list until setPartsList supplies parts
        /// again.
        /// </summary>
        public void ClearAll()
        {
            mPlayFrame = 0.0f;
            mPlayIndex = -1;
            mPlayEnd = false;
            mPlay = false;

            if (mCriSource != null && mCriSource.status == CriAtomSource.Status.Playing)
            {
                mCriSource.Stop();
            }
            mFrameZoomLists.Clear();
            mFrameLists.Clear();
            mPartsLists = null;
        }


        /// <summary>
        /// 次のAreaの分岐点で止まる演出のデータをパーツを申請して追加する
        /// </summary>
        public void addFrameData()
        {
            // Needs mPartsLists set and mPlayPartsIndex inside it; setupFrame picks the sheet and
            // zoom, and the route result is discarded.
            int zoom = -1;
            int route = -1;
            FrameDatas data = TrajectoryManager.Instance.setupFrame(mPartsLists[mPlayPartsIndex], mPlayArea, out zoom,out route);
            addFrameData(data, zoom);
        }
        /// <summary>
        /// 任意のframeDataを追加する
        /// </summary>
        /// <param name="data">篩の情報(外部データ)</param>
        /// <param name="zoom">ズームの指示(zoom,out Route,out FrameDataから引く)</param>
        private void addFrameData(FrameDatas data, int zoom)
        {
            // Sheets keyed at 30 per second are doubled to the 60-per-second playback rate, so 10
            // keyframes become 20 entries. Each copy repeats position, priority and sound index
            // but leaves mDisp null, so board triggers fire only once. Rates other than 30 and 60
            // add nothing.
            switch (data.mFrameRates)
            {
                case 30:// 30FPSでキーフレーム打ち
                    foreach (FrameInfo fi in data.mInfos)
                    {
                        mFrameZoomLists.Add(zoom);
                        mFrameZoomLists.Add(zoom);
                        mFrameLists.Add(fi);
                        FrameInfo ii = new FrameInfo();
                        ii.mPos = fi.mPos;
                        ii.mPriorty = fi.mPriorty;
                        ii.mSeName = fi.mSeName;
                        // 小数点扱いなのでmDispは参照して大丈夫完全複製させない
                        mFrameLists.Add(ii);
                    }
                    break;
                case 60:// 60FPS　でキーフレーム打ち
                    foreach (FrameInfo fi in data.mInfos)
                    {
                        mFrameZoomLists.Add(zoom);
                        mFrameLists.Add(fi);
                    }
                    break;
            }
        }
    };
} // Trajectory
