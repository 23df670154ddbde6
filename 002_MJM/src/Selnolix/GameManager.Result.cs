/*
 * Builds the end-of-hand result screen of a mahjong-style game and computes the hand's result
 * data. MakeResult resets the result fields and, when JudgeHuoLiao.isHuoLiao holds, scores the
 * hand through JudgeYaku into mYakuLists, mAgariYakuList, han and yakuman counts before calling
 * SetBonusCoin or SetNormalCoin; otherwise it refreshes the navigation arrays. ResultOpen reads
 * fields such as mIsBonus, mGetCoins and mResultScore and picks the yakuman or normal prefab. It
 * registers the prefab's children as entries, fills digit and yaku sprites, and polls animator
 * states, where a touch sets mEffectSkip to shorten every later wait. A parallel coroutine updates
 * the top status window, and teardown plus side-panel, shanten and starting-hand helpers follow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using RENVOFEN.ZENROTOR.Casino.SelnoLix;
using BribeVex;
using Selnolix.Mahjong;
using Selnolix.Mahjong.Image;

namespace Selnolix
{
    public partial class GameManager : SingletonMonoBehaviour<GameManager>
    {
        /// <summary>
        /// 結果表示（インスタンスの生成と役のセット）
        /// </summary>
        /// <param name="yakulist">役リスト</param>
        /// <param name="scoretype">符数(0:30符台,1:40符台,2:50符台)</param>
        /// <returns></returns>
        IEnumerator ResultOpen(int[] yakulist, int scoretype)
        {
            // Both result prefabs, the ura dora effect and every NumImage sprite set below are
            // loaded from this one common bundle.
            AssetBundle common_asset = GetAssetBundle(AssetBundlePath.E000Common);

            //リーチかつ役満以外の場合裏ドライベント
            if (mIsReach == true && mIsBonus == false)
            {
                // The ura dora is revealed only after a reach without a yakuman result. DraOpen
                // picks the ura-specific UI_Dora trigger because the target here is WS_uradra.
                DraOpen(EntryId.WS_uradra, mUraDraPaiId.mPaiId, PaiGrafic.Normal);

                // The effect instance is kept in a local so it can be destroyed once the highlight
                // enumerator below has run to completion.
                var dora_effect = InstantiatePrefab(common_asset, DataLoadId.DoraEff, EntryId.UI_Ura_Dora_Obj, true);
                SetEntry(EntryId.Tehai_Effect_End, "DoraEff", EntryId.UI_Ura_Dora_Obj);
                // mPais and mButtons are paired by index, so this relies on both arrays being in
                // the same order. Every copy of the matching tile is coloured, not just the first.
                for (int i = 0; i < mPais.Length; i++)
                {
                    if (mPais[i].mPaiId == mUraDraPaiId.mPaiId)
                    {
                        mButtons[i].SetDoraColor(true);
                    }
                }
                // The enumerator is stepped by hand, one MoveNext per frame, so the result window
                // does not open until the dora effect has finished.
                var controller = SetDoraEffectAll(true);
                while (controller.MoveNext()) { yield return null; }
                DestroyPrefab(dora_effect);
            }

            //役満の場合
            if (mIsBonus == true)
            {
                // mResultLoad records which prefab was loaded so that ResultClose later unloads
                // the matching one.
                mResultLoad = DataLoadId.ResultYakuman;
                InstantiatePrefab(common_asset, DataLoadId.ResultYakuman, EntryId.MainCanvas, true);
                // The later entries are looked up relative to Result_Window, so this registration
                // must come first.
                SetEntry(EntryId.Result_Window, "ResultYakuman", EntryId.MainCanvas);
                SetEntry(EntryId.Result_Yaku, "LayerMiddle/YakuAll", EntryId.Result_Window);
                SetEntry(EntryId.Result_Score, "LayerMiddle/Total/Num", EntryId.Result_Window);
                SetEntry(EntryId.Result_Han, "LayerMiddle/Point", EntryId.Result_Window);
                SetEntry(EntryId.Result_Get_Score, "LayerMiddle/Get/PointNum", EntryId.Result_Window);
                SetEntry(EntryId.Result_Get_Yaku, "LayerMiddle/Get/Num", EntryId.Result_Window);
                // The yakuman window has 4 yaku slots, against 12 in the normal window. Yaku past
                // the slot count get no image but still receive a name trigger in the loop below.
                SetResultYakuList(common_asset, GetEntry(EntryId.Result_Yaku), yakulist, 4, "Null{0:D2}/Yakuman/YakumanTelop", "ResultYakuman", "ResultYakuman_{0:D1}");

                // WindowView is the trigger sent to the window, and WindowViewWait is the state
                // whose end the loop below waits for. The pair depends only on the current mode
                // here.
                int WindowView = 0;
                int WindowViewWait = 0;
                if (mGameMode == GameMode.Normal)
                {
                    WindowView = -1872581166;
                    WindowViewWait = -775908737;
                }
                else if (mGameMode == GameMode.ParenChallenge)
                {
                    WindowView = -944283845;
                    WindowViewWait = -352611227;
                }
                else
                {
                    // For modes other than Normal and ParenChallenge, the total entry is reset and
                    // then re-pointed at TotalBonus/Num, so the score digits below land in the
                    // bonus total instead.
                    ResetEntry(EntryId.Result_Score, true);
                    SetEntry(EntryId.Result_Score, "LayerMiddle/TotalBonus/Num", EntryId.Result_Window);
                    WindowView = 1582911614;
                    WindowViewWait = 392171411;
                }
                SetAnimeTrigger(EntryId.Result_Window, WindowView, true, true);

                // The handle is stored so that the end of this method can tell whether the status
                // update is still pending.
                mApplyResultPlayerStatus = ApplyResultPlayerStatus();
                CoroutineBeh.StartCoroutine(mApplyResultPlayerStatus);

                //演出完了待ち
                yield return null;

                // The single yield above gives the animator one frame to take the trigger before
                // its state is polled. A touch sets mEffectSkip, which stays set and also shortens
                // every later wait in this method.
                while (!IsAnimeStateEnd(EntryId.Result_Window, WindowViewWait) && !mEffectSkip)
                {
                    if (IsTouch())
                    {
                        mEffectSkip = true;
                    }
                    yield return null;
                }

                //parenの演出が終わったら役満演出へ
                //役名表示
                for (int i = 0; i < yakulist.Length; i++)
                {
                    // Trigger names are built from the slot index with two digits: for example,
                    // three yaku fire Yaku00, Yaku01 and Yaku02 in turn.
                    SetAnimeTrigger(EntryId.Result_Window, Animator.StringToHash("Yaku" + i.ToString("D2")), true, true); //銀エフェクト再生

                    //yakuelementの表示待ち
                    if (mEffectSkip == false)
                    {
                        // Without a skip, each name is held for at least 0.1 seconds of game time.
                        // After a skip, each name takes one frame.
                        float time = Time.time;
                        while (Time.time - time < 0.1f)
                        {
                            yield return null;
                        }
                    }
                    else { yield return null; }
                }

                // One sprite set serves both the yakuman count and the per-yakuman score.
                NumImage get_num = new NumImage(common_asset, "ResultYakumanGet", "ResultYakumanGet_", "D1");
                string[] get_child_name1 = {"Num_X", "Num_X0" };
                // With two digit objects, SetPoint caps the count at 99.
                SetPoint(GetEntry(EntryId.Result_Get_Yaku), get_child_name1, get_num, mYakumanCount, false);

                //獲得点数計算を補正
                var yakuman_odds = (0 != mYakumanCount) ? mGetCoins / mYakumanCount : 0;
                string[] get_child_name2 = { "Num_X", "Num_X0", "Num_X00", "Num_X000" };
                // Four digit objects cap this value at 9999.
                SetPoint(GetEntry(EntryId.Result_Get_Score), get_child_name2, get_num, yakuman_odds, false);

                NumImage num = new NumImage(common_asset, "ResultTotal", "ResultTotal_Num", "D1");
                string[] child_name1 = { "Num_X", "Num_X0", "Num_X00", "Num_X000", "Num_X0000"};
                // Five digit objects cap the total at 99999.
                SetPoint(GetEntry(EntryId.Result_Score), child_name1, num, mGetCoins, false);

                //スコアに応じて点数表示
                num = new NumImage(common_asset, "ResultPointYaku", "ResultPointYaku_", "D1", 6, 10);
                GameObject obj = GetEntry(EntryId.Result_Han);
                // mResultScore is offset by 6 here, so the yakuman path picks a different image
                // from the ResultPointYaku set than the normal path, which uses mResultScore
                // unshifted.
                SetImage(obj.transform.Find("Yaku").gameObject, num.getImage(mResultScore + 6));
                SetAnimeTrigger(EntryId.Result_Window, 764254146, true, true);

                // The music follows the mode that comes next, not the current one.
                if (mGameModeNext == GameMode.ParenChallenge)
                {
                    BgmChange("JG_PAREN_TRANSITION");
                }
                else if (mGameModeNext == GameMode.YakumanBonus)
                {
                    BgmChange("JG_YAKUMAN_TRANSITION");
                }

                // Only the yakuman path clears the win telop entry and unloads its prefab here.
                ResetEntry(EntryId.Telop_Win, true);
                UnloadPrefab(DataLoadId.ResultTelop);
            }
            else//それ以外
            {
                // In the normal path, the window prefab, slot layout and trigger choice differ,
                // and Result_Paren is registered for the continuation display.
                mResultLoad = DataLoadId.ResultYaku;
                InstantiatePrefab(common_asset, DataLoadId.ResultYaku, EntryId.MainCanvas, true);
                SetEntry(EntryId.Result_Window, "ResultYaku", EntryId.MainCanvas);
                SetEntry(EntryId.Result_Yaku, "LayerMiddle/YakuAll", EntryId.Result_Window);
                SetEntry(EntryId.Result_Score, "LayerMiddle/Total/Num", EntryId.Result_Window);
                SetEntry(EntryId.Result_Han, "LayerMiddle/Point/HanNum", EntryId.Result_Window);
                SetEntry(EntryId.Result_Get_Score, "LayerMiddle/Get/PointNum", EntryId.Result_Window);
                SetEntry(EntryId.Result_Get_Yaku, "LayerMiddle/Get/Num", EntryId.Result_Window);
                SetEntry(EntryId.Result_Paren, "LayerMiddle/Next/KeizokuChallenge", EntryId.Result_Window);
                // The normal window offers 12 yaku slots. Codes are decoded by SetResultYakuList
                // using the display-times-16 packing that MakeResult builds.
                SetResultYakuList(common_asset, GetEntry(EntryId.Result_Yaku), yakulist, 12, "Null{0:D2}/Yaku/YakuTelop", "ResultYaku", "ResultYaku_{0:D1}");

                NumImage get_num = new NumImage(common_asset, "ResultYakumanGet", "ResultYakumanGet_", "D1");
                string[] get_child_name1 = { "Num_X", "Num_X0" };
                // In this path, the two-digit field shows mGetCoinOdds rather than a yaku count,
                // and the four-digit field shows mGetCoins.
                SetPoint(GetEntry(EntryId.Result_Get_Yaku), get_child_name1, get_num, mGetCoinOdds, false);

                string[] get_child_name2 = { "Num_X", "Num_X0", "Num_X00", "Num_X000" };
                SetPoint(GetEntry(EntryId.Result_Get_Score), get_child_name2, get_num, mGetCoins, false);

                int WindowView = 0;
                int WindowViewWait = 0;
                // The window pair is chosen first by the current mode and then by the next mode.
                // Every ParenChallenge case also triggers Result_Paren with mParenCount in two
                // digits, for example 3 becomes "03".
                if (mGameMode == GameMode.Normal)
                {
                    if (mGameModeNext == GameMode.ParenChallenge)
                    {
                        WindowView = -1355330237;
                        WindowViewWait = 1685450886;
                        SetAnimeTrigger(EntryId.Result_Paren, Animator.StringToHash(mParenCount.ToString("D2")), true, true);
                    }
                    else if (mGameModeNext == GameMode.YakumanBonus)
                    {
                        WindowView = -1872581166;
                        WindowViewWait = 1475684852;
                    }
                    else
                    {
                        WindowView = 640249298;
                        WindowViewWait = -188446151;
                    }
                }
                else
                {
                    if (mGameModeNext == GameMode.ParenChallenge)
                    {
                        WindowView = 1442319346;
                        WindowViewWait = -1080247377;
                        SetAnimeTrigger(EntryId.Result_Paren, Animator.StringToHash(mParenCount.ToString("D2")), true, true);
                    }
                    else if (mGameModeNext == GameMode.YakumanBonus)
                    {
                        if (mGameMode == GameMode.ParenChallenge)
                        {
                            // When ParenChallenge moves on to YakumanBonus with mParenCount at 7,
                            // Result_Paren gets "08" and a window value that is used below as the
                            // marker for this case.
                            if (mGameModeNext == GameMode.YakumanBonus && mParenCount == 7)
                            {
                                WindowView = 78086111;
                                WindowViewWait = -773595328;
                                SetAnimeTrigger(EntryId.Result_Paren, Animator.StringToHash("08"), true, true);
                            }
                            else
                            {
                                WindowView = -944283845;
                                WindowViewWait = 805735750;
                            }
                        }
                        else
                        {
                            WindowView = 1582911614;
                            WindowViewWait = -1514824500;
                        }
                    }
                    else
                    {
                        WindowView = 640249298;
                        WindowViewWait = -188446151;
                    }
                }
                // The trigger is sent only after the table above has settled on one pair, so
                // exactly one window animation starts.
                SetAnimeTrigger(EntryId.Result_Window, WindowView, true, true);

                // The status coroutine is started after the window trigger, so it can wait for the
                // score panel that this animation reveals.
                mApplyResultPlayerStatus = ApplyResultPlayerStatus();
                CoroutineBeh.StartCoroutine(mApplyResultPlayerStatus);

                //演出完了待ち
                yield return null;
                // The wait ends when the chosen wait state ends or when a touch sets mEffectSkip.
                // The frame yielded just before gives the animator time to take the trigger.
                while (!IsAnimeStateEnd(EntryId.Result_Window, WindowViewWait) && !mEffectSkip)
                {
                    if (IsTouch())
                    {
                        mEffectSkip = true;
                    }
                    yield return null;
                }

                //役名表示
                if (WindowView != 78086111)
                {
                    // In the paren-count-7 case, the per-yaku name animations are not played at
                    // all. Every other case plays them in slot order.
                    for (int i = 0; i < yakulist.Length; i++)
                    {
                        SetAnimeTrigger(EntryId.Result_Window, Animator.StringToHash("Yaku" + i.ToString("D2")), true, true); //銀エフェクト再生

                        //yakuelementの表示待ち
                        if (mEffectSkip == false)
                        {
                            float time = Time.time;
                            while (Time.time - time < 0.1f)
                            {
                                yield return null;
                            }
                        }
                        else { yield return null; }
                    }
                }

                NumImage num = new NumImage(common_asset, "ResultTotal", "ResultTotal_Num", "D1");
                string[] child_name0 = { "HanNum_X", "HanNum_X0" };
                string[] child_name1 = { "Num_X", "Num_X0", "Num_X00", "Num_X000", "Num_X0000"};
                // Five digit objects cap the total at 99999, and leading zeros are hidden.
                SetPoint(GetEntry(EntryId.Result_Score), child_name1, num, mGetCoins, false);

                num = new NumImage(common_asset, "ResultPointYaku", "ResultPointYaku_Num", "D1");
                // Han uses the HanNum digit objects, so it is capped at 99.
                SetPoint(GetEntry(EntryId.Result_Han), child_name0, num, mResultHan, false);

                //スコアに応じて点数表示
                num = new NumImage(common_asset, "ResultPointYaku", "ResultPointYaku_", "D1", 0, 5);
                // The rank image lives beside HanNum under its parent (LayerMiddle/Point), so it
                // is reached through the parent transform.
                Transform transform = GetEntry(EntryId.Result_Han).transform.parent;
                SetImage(transform.transform.Find("Yaku").gameObject, num.getImage(mResultScore));

                SetAnimeTrigger(EntryId.Result_Window, 764254146, true, true);

                if (mGameModeNext == GameMode.ParenChallenge)
                {
                    BgmChange("JG_PAREN_TRANSITION");
                }
                else if (mGameModeNext == GameMode.YakumanBonus)
                {
                    BgmChange("JG_YAKUMAN_TRANSITION");
                }

                // Only in the paren-count-7 case: the method waits until the window enters a
                // state, fires Keizoku08 on the paren display, waits for that state to end, and
                // then advances the window. A skip shortens each of these waits.
                if ((mGameMode == GameMode.ParenChallenge) && (mGameModeNext == GameMode.YakumanBonus) && (WindowView == 78086111))
                {
                    while (!IsAnimeState(EntryId.Result_Window, 1223331578) && !mEffectSkip)
                    {
                        if (IsTouch())
                        {
                            mEffectSkip = true;
                        }
                        yield return null;
                    }
                    SetAnimeTrigger(EntryId.Result_Paren, Animator.StringToHash("Keizoku08"), true, true);
                    yield return null;
                    while (!IsAnimeStateEnd(EntryId.Result_Paren, 1313929563) && !mEffectSkip)
                    {
                        if (IsTouch())
                        {
                            mEffectSkip = true;
                        }
                        yield return null;
                    }
                    SetAnimeTrigger(EntryId.Result_Window, -1632841467, true, true);
                }
                // This wait ends once the window has entered the state, which IsAnimeState checks,
                // rather than when it has finished.
                while (!IsAnimeState(EntryId.Result_Window, 82405110) && !mEffectSkip)
                {
                    if (IsTouch())
                    {
                        mEffectSkip = true;
                    }
                    yield return null;
                }

                //演出飛ばし時はスキップのアニメーションを再生
                if (mGameMode != GameMode.YakumanBonus && mGameModeNext == GameMode.ParenChallenge)
                {
                    // A skipped sequence plays SkipNN instead of KeizokuNN, where NN is
                    // mParenCount in two digits. Neither is played when the current mode is
                    // YakumanBonus.
                    if (mEffectSkip == true)
                    {
                        SetAnimeTrigger(EntryId.Result_Paren, Animator.StringToHash("Skip" + mParenCount.ToString("D2")), true, true);
                    }
                    else
                    {
                        SetAnimeTrigger(EntryId.Result_Paren, Animator.StringToHash("Keizoku" + mParenCount.ToString("D2")), true, true);
                    }
                }
            }

            // ApplyResultPlayerStatus clears this handle when it finishes. A non-null handle
            // therefore means it is still waiting, so it is stopped and the same status is applied
            // here, and the top window is updated either way.
            if (mApplyResultPlayerStatus != null)
            {
                CoroutineBeh.StopCoroutine(mApplyResultPlayerStatus);
                mApplyResultPlayerStatus = null;
                SetTopWindow(mResultPlayerStatus.mGold, mResultPlayerStatus.mMjChip, mResultPlayerStatus.mCChip, mResultPlayerStatus.mLevel, mResultPlayerStatus.mBetRate);
            }
            yield return null;
        }

        /// <summary>
        /// 結果ウィンドウ表示後、上部ステータスをセットします
        /// </summary>
        /// <returns></returns>
        IEnumerator ApplyResultPlayerStatus()
        {
            // The score panel is the parent of the Result_Score entry, and its CanvasGroup alpha
            // shows when the fade-in is complete.
            var go = GetEntry(EntryId.Result_Score).transform.parent.gameObject;
            var cg = go.GetComponent<CanvasGroup>();

            // The loop ends on a skip, or once the panel is active in the hierarchy and fully
            // opaque.
            while (true)
            {
                if (mEffectSkip)
                {
                    break;
                }
                else if (go.activeInHierarchy == true && cg.alpha >= 1.0f)
                {
                    break;
                }
                yield return null;
            }

            SetTopWindow(mResultPlayerStatus.mGold, mResultPlayerStatus.mMjChip, mResultPlayerStatus.mCChip, mResultPlayerStatus.mLevel, mResultPlayerStatus.mBetRate);
            // Clearing the handle tells ResultOpen that the status has already been applied, so it
            // is not applied a second time.
            mApplyResultPlayerStatus = null;
        }

        /// <summary>
        /// 結果ウィンドウの削除
        /// </summary>
        void ResultClose()
        {
            // Nothing is torn down unless a result window entry exists.
            if (GetEntry(EntryId.Result_Window) != null)
            {
                ResetEntry(EntryId.Result_Window, true);
                ResetEntry(EntryId.Result_Han, true);
                ResetEntry(EntryId.Result_Yaku, true);
                ResetEntry(EntryId.Result_Score, true);
                // mResultLoad selects whichever prefab ResultOpen loaded, yakuman or normal. The
                // GC run and UnloadUnusedAssets then release what the unloaded prefab no longer
                // references.
                UnloadPrefab(mResultLoad);
                System.GC.Collect();
                Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// 結果演出の非表示
        /// </summary>
        void ResultOff()
        {
            // Unlike ResultClose, this only deactivates the result entries and does not destroy or
            // unload anything.
            SetActive(EntryId.Result_Window, false);
            SetActive(EntryId.Result_Tehai, false);
            SetActive(EntryId.Result_Yaku, false);
            SetActive(EntryId.Result_Score, false);
            SetActive(EntryId.Result_Score_add, false);
            SetActive(EntryId.Result_Dora, false);
            SetActive(EntryId.Result_Uradora, false);
            SetActive(EntryId.Result_Telop, false);
        }

        /// <summary>
        /// 数値を指定した桁オブジェクトに表示する
        /// </summary>
        /// <param name="baseObj"></param>
        /// <param name="childNames"></param>
        /// <param name="image"></param>
        /// <param name="num"></param>
        /// <param name="zero_visble"></param>
        void SetPoint(GameObject baseObj, string[] childNames, NumImage image, int num, bool zero_visble = true)
        {
            // digitNum is 10 to the number of digit objects, and larger values are clamped: for
            // example, 150 with two digits shows 99.
            int digitNum = (int)Mathf.Pow(10.0f, childNames.Length);
            if (digitNum - 1 < num)
            {
                num = digitNum - 1;
            }

            // Digits are written least significant first, so childNames[0] holds the ones digit.
            var index = 0;
            foreach(var childName in childNames)
            {
                Transform obj = baseObj.transform.Find(childName);

                var wk_num = num % 10;

                if (zero_visble == false)
                {
                    // Once the remaining value reaches 0, higher digits are hidden, but index 0
                    // always shows. For example, 205 over four digits shows 5, 0 and 2, and hides
                    // the fourth; 0 shows a single "0".
                    if (num == 0 && index != 0) //numが0かつ先頭以外
                    {
                        obj.gameObject.SetActive(false);//桁ごと消す
                        continue;
                    }
                    // When zero_visble is true, no SetActive call is made, so each digit keeps
                    // whatever active state it already had.
                    obj.gameObject.SetActive(true);
                }

                Sprite sprite = image.getImage(wk_num);
                SetImage(obj.gameObject, sprite);
                num /= 10;

                index++;
            }
        }

        /// <summary>
        /// リザルトテロップの削除演出と削除処理
        /// </summary>
        /// <param name="waitstate">リザルトテロップ削除アニメーション演出出力優先度競合防止Window</param>
        /// <returns></returns>
        IEnumerator ResultTelopClose(int waitstate = 1654332999)//0ステート防止
        {
            // Passing 0 skips the close animation and resets the telop at once. The default value
            // is nonzero, so a call without arguments plays the animation.
            if(waitstate != 0)
            {
                SetAnimeTrigger(EntryId.Result_Telop, -1175818855, true, true);
                yield return null;
                // There is no skip check in this wait, so it lasts until the given state ends.
                while (!IsAnimeStateEnd(EntryId.Result_Telop, waitstate))
                {
                    yield return null;
                }
            }
            ResetEntry(EntryId.Result_Telop, true);
            yield return null;
            // The telop is reset one frame before the GC run and UnloadUnusedAssets, which then
            // release assets that are no longer referenced.
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// リザルト和了役表示
        /// </summary>
        /// <param name="asset"></param>
        /// <param name="root"></param>
        /// <param name="yakulist"></param>
        /// <param name="count"></param>
        /// <param name="pathformatobj"></param>
        /// <param name="pathformatpng"></param>
        /// <param name="png"></param>
        void SetResultYakuList(AssetBundle asset, GameObject root, int[] yakulist, int count, string pathformatobj, string pathformatpng, string png)
        {
            // Slots are named from pathformatobj and indexed 0 to count-1. Slots that are missing
            // are skipped, and slots past the end of yakulist are hidden.
            int end = yakulist.Length;
            // All sprites inside the png asset are loaded once and then searched by name for each
            // slot.
            Sprite[] sprites = asset.LoadAssetWithSubAssets<Sprite>(pathformatpng);

            for (int i = 0; i < count; i++)
            {
                // mNameBuilder is a shared builder, so setting Length to 0 clears the previous
                // name before each reuse.
                mNameBuilder.Length = 0;
                mNameBuilder.AppendFormat(pathformatobj, i);
                Transform transform = root.transform.Find(mNameBuilder.ToString());
                if (transform == null)
                {
                    continue;
                }

                if (end <= i)
                {
                    transform.gameObject.SetActive(false);
                    continue;
                }

                // Each code packs a sprite index and a sub number. For example, 50 gives 50/16 = 3
                // and 50%16 = 2, so the name is "ResultYaku_3_2"; 48 gives just "ResultYaku_3".
                int subNo = yakulist[i] % 16;
                mNameBuilder.Length = 0;
                mNameBuilder.AppendFormat(png, yakulist[i] / 16);
                if (subNo != 0)
                {
                    mNameBuilder.Append("_" + subNo.ToString("D1"));
                }

                // Array.Find returns null when no sprite carries the built name.
                Sprite here = System.Array.Find(sprites, sprite => sprite.name.Equals(mNameBuilder.ToString()));
                SetImage(transform.gameObject, here);
                transform.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// リザルト用の情報作成
        /// </summary>
        public void MakeResult()
        {
            // Every result field is reset first, so a call never carries over lists or scores from
            // the previous hand.
            mYakuLists.Clear();

            mResultYaku = new ResultState();
            mChallengeBouns = -1;
            mIsBonus = false;
            mIsBonusUp = false;

            //得点を0で初期化
            mResultScore = 0;
            mGetCoins = 0;

            mAgariYakuList = new List<YAKU>();

            //フリョウ判定
            if (skipHuoLiao == false)
            {
                mIsHuoLiao = Selnolix.Mahjong.JudgeHuoLiao.isHuoLiao(mPais);
            }
            skipHuoLiao = false;
            
            if (mIsHuoLiao == false)
            {
                //フリョウでなければ聴牌処理

                for (int i = 0; i < 14; i++)
                {
                    // mNaviValue is cleared for 14 entries and mNaviWant for 20, before
                    // YakuNavi.churen fills them in.
                    mNaviValue[i] = 0;
                    mNaviWant[i] = 0;
                }
                for (int i = 14; i < 20; i++)
                {
                    mNaviWant[i] = 0;
                }
                YakuNavi.churen(mPais, mNaviValue, mNaviWant, ChurenNaviType());
            }
            else
            {
                //フリョウの場合は役判定
                List<int> paiid_list = new List<int>();//役判定データ作成用

                // The order is mDraPaiId first, then mUraDraPaiId only after a reach. This list is
                // the tile id array given to checkYaku.
                paiid_list.Add((int)mDraPaiId.mPaiId);//ツモ牌情報追加

                //リーチしている場合
                if (mIsReach == true)
                {
                    paiid_list.Add((int)mUraDraPaiId.mPaiId);//裏ドラ追加
                }

                var api = GlobalSceneManager.GetJanQAPI();
                var response = api.GetSpCommonObject();

                // ダブルリーチフラグを取得
                bool wDoubleReach = false;
                // The flag comes from the discard count in Normal mode and from the response's
                // tenhou status in YakumanBonus. It stays false in every other mode.
                if (mGameMode == GameMode.Normal)
                {
                    if (api.GetNbSutehai() == 0)
                    {
                        wDoubleReach = true;
                    }
                }
                else if (mGameMode == GameMode.YakumanBonus)
                {
                    if (response.status.tenhou == true)
                    {
                        wDoubleReach = true;
                    }
                }

                //API側で役カウントを行う
                AgariPattern pattern;
                // The returned flags are bit words: yaku index i is bit i%32 of word i/32. For
                // example, index 35 is bit 3 of flag[1].
                int[] flag = JudgeYaku.checkYaku(mYakuDatas, mPais, paiid_list.ToArray(), wDoubleReach, out pattern, PaiId.TON, PaiId.TON);

                // 結果演出用のデータを作る
                mResultYaku.mPais = new int[14];
                for (int i = 0; i < 14; i++)
                {
                    mResultYaku.mPais[i] = (int)mPais[i].mPaiId;
                }
                var isIppatsu = api.IsIppatsu();
                // The hand ids are sorted ascending for the result display.
                mResultYaku.mPais = mResultYaku.mPais.OrderBy(n => n).ToArray();

                mAgariHan = 0;
                mAgariYakuman = 0;
                // Yakuman entries go into mYakuLists as display index times 16 and raise
                // mAgariYakuman, and only they compete for priority in this loop. Other yaku add
                // han, with DORA using getDoraCount. Every set yaku is added to mAgariYakuList.
                for (int i = 0; i < mYakuDatas.mDatas.Length; i++)
                {
                    if ((flag[i / 32] & (1 << (i % 32))) != 0)//2進数32桁のうち、上からi桁目が1まで見る
                    {
                        YakuData data = mYakuDatas.mDatas[i];

                        //和了役リストに格納
                        if (data.mYakuman == true)
                        {
                            mYakuLists.Add(data.mResultDisp * 16);

                            //和了役のうち、一番優先度高い役を切り取る
                            if (data.mPriorty > mResultYaku.mPriorty)
                            {
                                mResultYaku.mYaku = (YAKU)i;
                                mResultYaku.mPriorty = data.mPriorty;
                            }

                            mAgariYakuman++;//役満数を加算
                        }
                        else if (i == (int)YAKU.DORA)//ドラの場合はタイミングで枚数を取る
                        {
                            mAgariHan += JudgeYaku.getDoraCount();
                        }
                        else
                        {
                            mAgariHan += data.mScore;
                        }

                        mAgariYakuList.Add((YAKU)i);//和了役リスト(演出用）に役情報追加
                    }
                }

                //リーチによる翻の加算はAPIでやってくれないようなので自軍で見ています
                //リーチ役　⇒　リーチ：1翻・ダブルリーチ：2翻）
                if (mIsReach == true && mAgariYakuman == 0)
                {
                    if (mIsDoubleReach == true)
                    {
                        mAgariYakuList.Add(YAKU.DOUBLEREACH);                //和了役リスト(演出用）に役情報追加
                        mAgariHan += 1;
                    }
                    else
                    {
                        mAgariYakuList.Add(YAKU.REACH);                //和了役リスト(演出用）に役情報追加
                    }
                    mAgariHan += 1;

                    //一発役
                    if (isIppatsu == true)
                    {
                        mAgariYakuList.Add(YAKU.IPPATSU);    //和了役リスト(演出用）に役情報追加
                        mAgariHan += 1;
                    }
                }

                //各設定結果処理の仕分け
                int scoretype = JudgeYaku.getMaxPoint();
                if (mYakuLists.Count > 0)
                {
                    SetBonusCoin(scoretype / 32);
                    mIsBonus = true;
                    mIsBonusUp = true;
                }
                else
                {
                    //リーチ役追加（役満以外のリーチの場合）
                    if (mIsReach == true && mAgariYakuman == 0)
                    {
                        //ダブル判定
                        if (mIsDoubleReach == true)
                        {
                            // The reach yaku are set in flag here, so the loop below lists them
                            // too. Each setFlag return value is added to scoretype.
                            scoretype += JudgeYaku.setFlag(mYakuDatas, flag, YAKU.DOUBLEREACH);
                        }
                        else
                        {
                            scoretype += JudgeYaku.setFlag(mYakuDatas, flag, YAKU.REACH);
                        }

                        //一発役
                        if (isIppatsu == true)
                        {
                            scoretype += JudgeYaku.setFlag(mYakuDatas, flag, YAKU.IPPATSU);
                        }
                    }

                    //最優先役を取り出す
                    for (int i = 0; i < mYakuDatas.mDatas.Length; i++)
                    {
                        if ((flag[i / 32] & (1 << (i % 32))) != 0)//2進数32桁のうち、上からi桁目が1まで見る
                        {
                            YakuData data = mYakuDatas.mDatas[i];
                            if (data.mPriorty > mResultYaku.mPriorty)
                            {
                                mResultYaku.mYaku = (YAKU)i;
                                mResultYaku.mPriorty = data.mPriorty;
                            }

                            //和了役リストに格納
                            if (i == (int)YAKU.DORA)//ドラの場合のみ追加でカウント数も入れる
                            {
                                mYakuLists.Add(data.mResultDisp * 16 + JudgeYaku.getDoraCount());
                            }
                            else
                            {
                                mYakuLists.Add(data.mResultDisp * 16);
                            }
                        }
                    }

                    //各パラメーターを反映
                    SetNormalCoin(scoretype);

                    //13翻数以上はすべて数え
                    if (13 <= mResultHan)
                    {
                        // At 13 han or more, KAZOE takes over as the result yaku if its priority
                        // is higher. mIsBonusUp is set even though mIsBonus stays false.
                        YakuData data = mYakuDatas.mDatas[(int)YAKU.KAZOE];
                        //和了役のうち、一番優先度高い役を切り取る
                        if (data.mPriorty > mResultYaku.mPriorty)
                        {
                            mResultYaku.mYaku = YAKU.KAZOE;
                            mResultYaku.mPriorty = data.mPriorty;
                            mResultYaku.mState = 0;
                        }

                        //Level表示のため
                        if (mAgariYakuman == 0)
                        {
                            mAgariYakuman = 1;
                        }
                        mIsBonusUp = true;
                    }
                }
                
            }
        }

        /// <summary>
        /// 初期配置以外のサイド情報作成
        /// </summary>
        void MakeSideWindow()
        {
            // RightAll must be registered as UI_Right before the Dora and ReachButton prefabs are
            // placed under it, and UI_Dora must be registered before its children are looked up.
            AssetBundle common_asset = GetAssetBundle(AssetBundlePath.E000Common);
            InstantiatePrefab(common_asset, DataLoadId.RightAll, EntryId.RightCanvas, true);
            SetEntry(EntryId.UI_Right, "RightAll", EntryId.RightCanvas);
            InstantiatePrefab(common_asset, DataLoadId.Dora, EntryId.UI_Right, true);
            InstantiatePrefab(common_asset, DataLoadId.ReachButton, EntryId.UI_Right, true);
            SetEntry(EntryId.UI_Reach, "ReachButton", EntryId.UI_Right);
            SetEntry(EntryId.UI_Dora, "Dora", EntryId.UI_Right);
            SetEntry(EntryId.UI_Ura_Dora_Obj, "LayerMiddle/DoraUra", EntryId.UI_Dora);
            SetAnimeTrigger(EntryId.UI_Dora, -1073631086, true, true);
            // The array is sized by SideNumGrafic.Num and indexed by that enum, one NumImage per
            // side counter.
            mSideNumImages = new NumImage[(int)SideNumGrafic.Num];
            mSideNumImages[(int)SideNumGrafic.BallCount] = new NumImage(common_asset, "UI", "UI_Tumo", "D1");
            mSideNumImages[(int)SideNumGrafic.Syanten] = new NumImage(common_asset, "UI", "UI_Reach", "D1", 0, 8);
            SetEntry(EntryId.BT_reach, "LayerMiddle/ReachWaku", EntryId.UI_Reach);
            SetEntry(EntryId.BT_shanten, "LayerMiddle/Reach_XX", EntryId.UI_Reach);
            SetEntry(EntryId.WS_WD_ball, "LayerMiddle/Tumo_XX", EntryId.UI_Tumo);
            SetEntry(EntryId.WS_dora, "LayerMiddle/DoraOmote", EntryId.UI_Dora);
            SetEntry(EntryId.WS_uradra, "LayerMiddle/DoraUra", EntryId.UI_Dora);

            ReachButtonInit();
            // 99 hides the shanten counter until a real count is set.
            SetSyantenCount(99);

            DraClose();
        }

        /// <summary>
        /// ツモ牌演出（Aボタン周辺演出）
        /// </summary>
        void DraClose()
        {
            // This sends the same UI_Dora trigger that MakeSideWindow fires when it builds the
            // panel.
            SetAnimeTrigger(EntryId.UI_Dora, -1073631086, true, true);
        }

        /// <summary>
        /// ツモ牌演出表示
        /// </summary>
        /// <param name="entry">表示対象のオブジェクト</param>
        /// <param name="pai_id">表示する牌のイメージ</param>
        /// <param name="pai_type">牌タイプ(難読牌用の入口)</param>
        void DraOpen(EntryId entry, PaiId pai_id, PaiGrafic pai_type = PaiGrafic.Normal)
        {
            // pai_type picks the tile sprite set. The ura target then gets its own trigger, and
            // every other entry gets the normal one.
            mPaiImages[(int)pai_type].SetImage(GetEntry(entry), pai_id, "Zugara_XX");

            if (entry == EntryId.WS_uradra)
            {
                SetAnimeTrigger(EntryId.UI_Dora, 1505560747, true, true);
            }
            else
            {
                SetAnimeTrigger(EntryId.UI_Dora, 1672596326, true, true);
            }
        }

        /// <summary>
        /// シャンテン数の設定
        /// 0以下が聴牌、9以上が非表示
        /// </summary>
        /// <param name="num"></param>
        void SetSyantenCount(int num = 99)
        {
            GameObject wk_BT_shanten = GetEntry(EntryId.BT_shanten);
            // Values 1 to 8 show that digit, 0 and below show the 0 image, and 9 or more hide the
            // counter. For example, 3 shows 3, and -1 shows 0.
            if (0 < num && num < 9)
            {
                NumImage num_image = mSideNumImages[((int)SideNumGrafic.Syanten)];
                SetImage(wk_BT_shanten, num_image.getImage(num % 10));
                wk_BT_shanten.SetActive(true);
                SyantenOn();
            }
            else if ( num <= 0)
            {
                NumImage num_image = mSideNumImages[((int)SideNumGrafic.Syanten)];
                SetImage(wk_BT_shanten, num_image.getImage(0));
                wk_BT_shanten.SetActive(true);
                SyantenOn();

            }
            else
            {
                wk_BT_shanten.SetActive(false);
            }
        }

        /// <summary>
        /// シャンテン数表示
        /// </summary>
        void SyantenOn()
        {
            SetAnimeTrigger(EntryId.UI_Reach, -1803889713, true, true);
        }

        /// <summary>
        /// シャンテン数演出
        /// </summary>
        void SyantenEffect()
        {
            SetAnimeTrigger(EntryId.UI_Reach, -723733020, true, true);
        }

        /// <summary>
        /// 配牌の設定画像設定
        /// </summary>
        /// <param name="baseObj"></param>
        /// <param name="haipai"></param>
        void SetHaipai(GameObject baseObj, GameObject haipai)
        {
            // Thirteen slots, null_00 to null_12, receive the hand object. Tehai_1 to Tehai_13 are
            // then registered on each slot's Haipai child.
            SetChilds(baseObj.transform, haipai, "null_", "D2", 0, 13);
            SetActive(EntryId.Tehai, true);

            for (int i = 0; i < 13; i++)
            {
                SetEntry((EntryId.Tehai_1 + i), "Haipai", (EntryId.Null_1 + i));
            }

            // mPais is replaced by a copy sorted by tile id, so later index-based pairing with
            // mButtons follows that sorted order.
            mPais = mPais.OrderBy(n => n.mPaiId).ToArray();

            PaiImage image = mPaiImages[0];
            // Each slot gets the back face from the UraZugara sprites and the face from the Zugara
            // sprites, both in sorted order.
            image.SetImages(baseObj, "null_{0:D2}/Haipai/Ura", mPais, "UraZugara_XX");
            image.SetImages(baseObj, "null_{0:D2}/Tehai", mPais, "Zugara_XX");
        }

        /// <summary>
        /// 配牌の解除（同様の画像を重複させないために使う予定）
        /// </summary>
        /// <param name="baseObj"></param>
        /// <param name="haipai"></param>
        void ReleaseHaipai(GameObject baseObj, GameObject haipai)
        {
            // The thirteen slot children are removed, and fourteen Tehai entries starting at
            // Tehai_1 are reset.
            RemoveChilds(baseObj.transform, haipai.name, "null_", "D2", 0, 13);

            for (int i = 0; i < 14; i++)
            {
                ResetEntry((EntryId.Tehai_1 + i));
            }
        }
    }
}
