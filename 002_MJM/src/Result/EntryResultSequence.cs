/*
 * Starts the result scene. On entry it releases the menu BGM, loads the result BGM and SE sets,
 * starts the result opening BGM with an intro loop and requests a black full-screen plane.
 * IsFinish is always true, so the sequence ends after entry and hands over to a new
 * RankResultSequence.
 */
using MJM;
using MJM.Sequence;
using UnityEngine;
using Sound;

namespace Result
{
    /// <summary>
    /// リザルト開始シーケンス
    /// </summary>
    class EntryResultSequence : SequenceBase<ResultSequenceManager>
    {
        /// <summary>ｺﾝｽﾄﾗｸﾀ</summary>
        /// <param name="parent">ﾘｻﾞﾙﾄｼｰｹﾝｽ管理ｸﾗｽ</param>
        public EntryResultSequence(ResultSequenceManager parent)
            : base(parent)
        {
        }

        /// <summary>次シーケンスの生成</summary>
        public override SequenceBase<ResultSequenceManager> CreateNextSequence()
        {
            return new RankResultSequence(parent);
        }

        /// <summary>終了判定</summary>
        /// <returns>true:終了</returns>
        public override bool IsFinish()
        {
            return true;
        }

        /// <summary>ｼｰｹﾝｽ開始時の処理</summary>
        public override void OnEntry()
        {
            base.OnEntry();

            SoundUtil.disposeMenuBGM();
            SoundManager.loadSceneBGM(SoundDefines.RESULT_BGM_PATH);
            SoundManager.loadSceneSE(SoundDefines.RESULT_SE_PATH);
            SoundManager.requestSceneBGM_IntroLoop(SoundDefines.RESULT_START_BGM, SoundManager.SourceCategory.BGM, 0, null, SoundDefines.RESULT_START_BGM_LOOP_SIZE);

            // Alpha 0.4 darkens the screen behind the result displays without hiding it.
            ObjDisp.ObjDispUtil.reqFullScreenBlackPlane(new Color(0, 0, 0, 0.4f));
        }
    }
}
