/*
 * Builds the casino status header and runs the coroutines that reveal a dealt hand with optional
 * presentation effects. MakeTopWindow registers the header, bet, loading and maintenance entries
 * that SetTopWindow, SetBetNum, StartLoading, ExitLoading and ActivateMaintenancePlate later
 * address. TehaiNormalIn scores four effects from the current hand mPais with random rolls, plays
 * the highest-scoring one around the hand intro animation, and lets a touch jump ahead.
 * TehaiParenIn and TehaiBonusIn instead choose a reach animation from the hand shape and play it
 * through EffectReach. The coroutines share mPais, mEffectSkip, mFirstMode and mIsHuoLiao, and
 * they run nested coroutines by calling MoveNext in a loop that yields null after each step.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using MJM;
using Selnolix.Mahjong;
using Image = Selnolix.Mahjong.Image;

namespace Selnolix{
public partial class GameManager : SingletonMonoBehaviour<GameManager> {

#region カジノ用データ
    /// <summary>
    /// カジノレベル
    /// </summary>
    public int mCurrentCasinoLevel {
        // Written only by SetTopWindow in this file, so it holds the level most recently shown in
        // the header; the private setter stops other classes from writing it.
        get;
        private set;
    }
#endregion

    /// <summary>
    /// ローディング終了トリガー
    /// </summary>
    private const int LoadingExitTrigger = 876292912;

    /// <summary>
    /// カジノ情報設定
    /// </summary>
    public void SetTopWindow(int gold, int mchip, int cchip, int level, int bet)
    {
        // Gold and both chip counts are clamped to 0..CASINO_MENU_FUNDAGE_ALL_MAX before display,
        // so a negative value shows as 0 and an oversized one shows as the maximum; bet and level
        // are shown unclamped.
        SetText(EntryId.Casino_Gold, Mathf.Clamp(gold, 0, StatusConstantDefines.CASINO_MENU_FUNDAGE_ALL_MAX).ToString());
        SetText(EntryId.Casino_Mj, Mathf.Clamp(mchip, 0, StatusConstantDefines.CASINO_MENU_FUNDAGE_ALL_MAX).ToString());
        SetText(EntryId.Casino_Cp, Mathf.Clamp(cchip, 0, StatusConstantDefines.CASINO_MENU_FUNDAGE_ALL_MAX).ToString());
        SetText(EntryId.BT_Bet_Num, bet.ToString());
        SetText(EntryId.Casino_Level, level.ToString());
        mCurrentCasinoLevel = level;
    }



    /// <summary>
    /// Each prefab is instantiated under a canvas entry, and its children are then looked up by
    /// path and registered as entries. A child must be registered after its parent entry, as
    /// Casino_Base is before the level and chip labels, because SetEntry resolves the path relative
    /// to that parent. The setters and loading methods below address these entries, so this method
    /// has to run before them.
    /// </summary>
    private void MakeTopWindow()
    {
        AssetBundle bundle_e000 = GetAssetBundle(AssetBundlePath.E000Common); 
        InstantiatePrefab(bundle_e000, DataLoadId.CasinoStatus, EntryId.TopCanvas, true);
        SetEntry(EntryId.Casino_Base, "CasinoStatus", EntryId.TopCanvas);
        SetEntry(EntryId.Casino_Level, "LayerDown/BgLevel/Num", EntryId.Casino_Base);
        SetEntry(EntryId.Casino_Mj, "LayerMiddle/Mj_XX", EntryId.Casino_Base);
        SetEntry(EntryId.Casino_Gold, "LayerMiddle/Gold_XX", EntryId.Casino_Base);
        SetEntry(EntryId.Casino_Cp, "LayerMiddle/Casino_XX", EntryId.Casino_Base);
        // Unlike the other prefabs, Maintenance is instantiated with false as its last argument;
        // ActivateMaintenancePlate later calls SetActive on this entry.
        InstantiatePrefab(bundle_e000, DataLoadId.Maintenance, EntryId.TopCanvas, false);
        SetEntry(EntryId.Maintenance, "Maintenance", EntryId.TopCanvas);
        InstantiatePrefab(bundle_e000, DataLoadId.Bet, EntryId.TopCanvas, true);
        SetEntry(EntryId.BT_Bet_Num, "Bet/LayerMiddle/num_XX", EntryId.TopCanvas);
        // Writes a fixed initial chip text, which SetTopWindow replaces with the clamped value.
        SetText(EntryId.Casino_Mj, "999");
   
        InstantiatePrefab(bundle_e000, DataLoadId.Loading, EntryId.TopCenterCanvas, true);
        SetEntry(EntryId.Now_Loading, "Loading", EntryId.TopCenterCanvas);
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText(EntryId obj_id, string text)
    {
        // Resolves the registered entry and hands it to the GameObject overload.
        SetText(GetEntry(obj_id), text);
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText(GameObject obj, string text)
    {
        // An object without a UI Text component is left as it is and raises no error, so an entry
        // path that points at a non-text object just keeps its old display.
        UnityEngine.UI.Text label = obj.GetComponent<UnityEngine.UI.Text>();
        if (label != null)
        {
            label.text = text;
        }
    }

    /// <summary>
    /// ベット数設定
    /// </summary>
    private void SetBetNum(int num)
    {
        SetText(EntryId.BT_Bet_Num, num.ToString());
    }

    /// <summary>
    /// ローディング開始
    /// </summary>
    private void StartLoading()
    {
        // StartLoading uses the shared CM_AniTrigger and ExitLoading uses LoadingExitTrigger, and
        // both act on the same Now_Loading entry.
        SetAnimeTrigger(EntryId.Now_Loading, (int)AnimeName.CM_AniTrigger, true, true);
    }

    /// <summary>
    /// ローディング終了
    /// </summary>
    private void ExitLoading()
    {
        SetAnimeTrigger(EntryId.Now_Loading, LoadingExitTrigger, true, true);
    }

    /// <summary>
    /// 手牌出現
    /// </summary>
    /// <returns>The tehai normal in.</returns>
    private IEnumerator TehaiNormalIn()
    {
        // Holds one score per EffectId slot. The slots are addressed through the EffectId casts
        // below, so those four values have to fit this size of 4.
        int[] checkList = new int[4];
        //火了フラグかどうか調べる
        mIsHuoLiao = JudgeHuoLiao.isHuoLiao(mPais);
        skipHuoLiao = true;
        AssetBundle bundle_e000 = GetAssetBundle(AssetBundlePath.E000Common);
        // The table prefab is read from slot 11 of mLoadNames. SetHaipai and ReleaseHaipai take
        // the same object, so it has to stay valid until the coroutine ends.
        GameObject table = bundle_e000.LoadAsset<GameObject>(mLoadNames.mNames[11]);
        SetActive(EntryId.Tehai, false);
        GameObject baseobj = GetEntry(EntryId.Tehai);
        SetHaipai(baseobj, table);
        GameObject effect_obj = InstantiatePrefab(bundle_e000, DataLoadId.TehaiAll, EntryId.UnderCanvas, true);
        effect_obj.name = "TehaiEff";
        SetEntry(EntryId.Tehai_Ef_Base, "TehaiEff", EntryId.UnderCanvas);
        // Registers the 14 anchors null_00..null_13 as consecutive EntryId values starting at
        // Tehai_Ef_01. The per-tile effects index these anchors by hand position, so EntryId has
        // to keep them contiguous.
        for(int i=0;i<14;++i)
        {
            SetEntry(EntryId.Tehai_Ef_01 + i, string.Format("null_{0:D2}", i), EntryId.Tehai_Ef_Base);
        }

        bool[] isChange = null;
        Image.TepaiBack imageNum = Image.TepaiBack.HaiColor_TileCloseRed;
        checkList[(int)EffectId.Yakuman] = GetPointRyukokuin();
        checkList[(int)EffectId.Back] = GetPointBackTile(ref imageNum);
        checkList[(int)EffectId.Crystal] = GetPointCrystal(ref isChange);
        checkList[(int)EffectId.Thunder] = GetPointThunder();
        int effectFlag = -1;
        int point = 0;
        // Picks the highest score. Because the comparison is strict, a tie keeps the earlier slot,
        // and a candidate wins only with a score above 0; when no score is above 0, effectFlag
        // stays -1. Example: scores of 25, 0, 32 and 48 in slot order select the slot holding 48.
        for (int i = 0; i < checkList.Length; i++)
        {
            if (point < checkList[i])
            {
                point = checkList[i];
                effectFlag = i;
            }
        }

        //一応玉8ならエフェクトスキップされないように
        mEffectSkip = mBalls != 8;

        if(mEffectSkip)
        {
            effectFlag = -1;
        }

            // The back and crystal effects only restyle the tile images of the first mPaiImages
            // entry before the intro starts, and isChange from GetPointCrystal marks the crystal
            // positions. The chance effect runs to its end here with no touch check.
            if (effectFlag != -1)
            {
                Image.PaiImage paiimg = mPaiImages[0];
                if (effectFlag == (int)EffectId.Back)
                {
                    SetBackTile(baseobj, paiimg, imageNum);
                }
                if (effectFlag == (int)EffectId.Crystal)
                {
                    SetCrystalTile(baseobj, paiimg, isChange);
                }
                if (isChance())
                {
                    // Any value the inner coroutine yields is dropped, and the inner coroutine
                    // advances one step for each outer frame.
                    IEnumerator controller = EffectChance();
                    while (controller.MoveNext())
                    {
                        yield return null;
                    }
                }                
            }
        // Fires the intro trigger and yields once before the state check. A touch during the intro
        // jumps straight to EXIT, which skips any remaining effect.
        SetAnimeTrigger(EntryId.Tehai, (int)AnimeName.Tehai_Normal_In_S, true, true);
        yield return null;
        while (!IsAnimeStateEnd(EntryId.Tehai, (int)AnimeHash.Tehai_Normal_IDLE_S, 0)) {
			if(IsTouch ()) {
				mEffectSkip = true;
				goto EXIT;
			}
            yield return null;
        }
        // Ryukokuin and thunder play only after the intro reaches its idle state. The Ryukokuin
        // loop checks for touch itself, while thunder checks inside EffectThunder and reports a
        // touch through mEffectSkip.
        if (effectFlag != -1)
        {
            if(effectFlag == (int)EffectId.Yakuman)
            {
                IEnumerator controller = EffectRyukokuin();
                while (controller.MoveNext())
                {
                    if (IsTouch())
                    {
                        mEffectSkip = true;
                        goto EXIT;
                    }
                    yield return null;
                }
            }
            else if(effectFlag == (int)EffectId.Thunder)
            {
                IEnumerator controller = EffectThunder();
                while (controller.MoveNext())
                {
                    yield return null;
                }
                if (mEffectSkip)
                {
                    goto EXIT;
                }
            }
        }
        // EffectThunder already fires the idle and loop triggers on Tehai and Tehai_Ef_Base, so
        // they are fired here only on the other paths.
        if (effectFlag != (int)EffectId.Thunder)
        {
            yield return null;
            SetAnimeTrigger(EntryId.Tehai, (int)AnimeName.Tehai_Normal_Idle_S, true, true);
            yield return null;
            SetAnimeTrigger(EntryId.Tehai, (int)AnimeName.Tehai_Normal_Loop_S, true, true);
            SetAnimeTrigger(EntryId.Tehai_Ef_Base, (int)AnimeName.Tehai_Normal_Loop_S, true, true);
        }
        while (!IsAnimeStateEnd(EntryId.Tehai, (int)AnimeHash.Tehai_Normal_IDLE_LOOP_S, 0)) {
            yield return null;
        }

        // Every jump ends here. The skip-in trigger fires whenever mEffectSkip is true, and
        // SetPaiWait runs on every path.
        EXIT:
        yield return null;

		//アニメーション中のスキップ
		if (mEffectSkip) {
			SetAnimeTrigger (EntryId.Tehai, (int)AnimeName.Tehai_Normal_Skip_In_S, true, true);
		}
		SetPaiWait ();

        yield return null;
        // Undoes SetHaipai with the same base and table objects.
        ReleaseHaipai(baseobj, table);  

        //最初だけ
        if(mFirstMode)
        {
            // While mFirstMode is set, the reach telop plays once after the deal, and a touch cuts
            // the wait short. Clearing mFirstMode keeps later deals from showing it, and the telop
            // is reset and unloaded right away.
            InstantiatePrefab(GetAssetBundle(AssetBundlePath.E000Common), DataLoadId.ReachStart_Telop, EntryId.EffectCanvas, true);
            SetEntry(EntryId.Tehai_Reach_Telop, "ReachStart_Telop", EntryId.EffectCanvas);         
            SetAnimeTrigger(EntryId.Tehai_Reach_Telop, (int)AnimeName.ReachStart_Telop_ReachNewEffect, true, true);
			while (!IsAnimeState (EntryId.Tehai_Reach_Telop, (int)AnimeHash.ReachStart_Telop_IDLE, 0)) {
				if (IsTouch ()) {
					mEffectSkip = true;
					break;
				}
				yield return null;
			}
            mFirstMode = false;
            ResetEntry(EntryId.Tehai_Reach_Telop, true);
            UnloadPrefab(DataLoadId.ReachStart_Telop);
        }


        // Removes the per-tile anchors; the Ryukokuin and thunder objects were instantiated under
        // them inside effect_obj. mEffectSkip is cleared last, so the next coroutine starts with
        // it false.
        ResetEntry(EntryId.Tehai_Ef_Base, true);
        Destroy(effect_obj);   
		mEffectSkip = false;
    }

    /// <summary>
    /// 手牌親出現
    /// </summary>
    private IEnumerator TehaiParenIn()
    {
        // Unlike TehaiNormalIn, this activates Tehai at once and scores no random effects. The
        // hand is sorted by mPaiId, and the sorted array replaces mPais for every later step and
        // caller.
        mIsHuoLiao = JudgeHuoLiao.isHuoLiao(mPais);
        skipHuoLiao = true;
        mEffectSkip = false;
        GameObject baseobj = GetEntry(EntryId.Tehai);
        SetActive(EntryId.Tehai, true);
        mPais = mPais.OrderBy(n => n.mPaiId).ToArray();
        Image.PaiImage paiimg = mPaiImages[0];
        paiimg.SetImages(baseobj, "null_{0:D2}/Tehai", mPais,"Zugara_XX");
        // A yakuman-shaped hand gets FullHouse_Lock_s. Otherwise, a hand for which SearchAgari
        // reports two or more winning kinds gets NewLine, and any other hand keeps
        // ReachStart_Parent. Example: a hand waiting on two kinds gives agariCnt 2 and picks
        // NewLine.
        int reachTrigger = (int)AnimeName.ReachStart_Parent;
        if (isYakumanReach())
        {
            reachTrigger = (int)AnimeName.ReachStart_FullHouse_Lock_s;
        }
        else
        {
            bool[] agari = SearchAgariPai.SearchAgari(mPais);
            int agariCnt = 0;
            foreach (bool a in agari)
            {
                if(a)
                {
                    agariCnt++;
                }
            }
            if(2 <= agariCnt)
            {
                reachTrigger = (int)AnimeName.ReachStart_NewLine;
            }
        }
        // EffectReach unloads its own prefabs before it returns, so the first-mode block below
        // instantiates ReachStart_Telop again.
        IEnumerator controller = EffectReach(reachTrigger);
        while (controller.MoveNext())
        {
            yield return null;
        }
        //最初だけ
        if (mFirstMode)
        {
            InstantiatePrefab(GetAssetBundle(AssetBundlePath.E000Common), DataLoadId.ReachStart_Telop, EntryId.EffectCanvas, true);
            SetEntry(EntryId.Tehai_Reach_Telop, "ReachStart_Telop", EntryId.EffectCanvas);
            SetAnimeTrigger(EntryId.Tehai_Reach_Telop, (int)AnimeName.ReachStart_Telop_Reach, true, true);
			while (!IsAnimeState (EntryId.Tehai_Reach_Telop, (int)AnimeHash.ReachStart_Telop_IDLE, 0)) {
				if (IsTouch ()) {
					mEffectSkip = true;
					break;
				}
				yield return null;
			}
            mFirstMode = false;
            ResetEntry(EntryId.Tehai_Reach_Telop, true);
            UnloadPrefab(DataLoadId.ReachStart_Telop);
        }
		// Clears any skip that EffectReach or the telop loop set after a touch.
		mEffectSkip = false;
		
        //親待機モーション
        SetAnimeTrigger(EntryId.Tehai_Hold, (int)AnimeName.Tehai_ShibariSet_Parent, true, true);
        yield return null;
    }


    /// <summary>
    /// 手牌ボーナス中
    /// </summary>
    private IEnumerator TehaiBonusIn()
    {
        mIsHuoLiao = JudgeHuoLiao.isHuoLiao(mPais);
        skipHuoLiao = true;
        mEffectSkip = false;
        SetActive(EntryId.Tehai, true);
        GameObject baseobj = GetEntry(EntryId.Tehai);
        mPais = mPais.OrderBy(n => n.mPaiId).ToArray();
        Image.PaiImage paiimg = mPaiImages[0];
        paiimg.SetImages(baseobj, "null_{0:D2}/Tehai", mPais, "Zugara_XX");
        // Bonus hands use FullHouse_Lock_s unless mIsHuoLiao is true, in which case Kaburase is
        // used and EffectReach waits on the Kaburase hold state instead.
        int reachTrigger = (int)AnimeName.ReachStart_FullHouse_Lock_s;
        if (mIsHuoLiao)
        {
            reachTrigger = (int)AnimeName.ReachStart_Kaburase;
        }
        IEnumerator controller = EffectReach(reachTrigger);
        while (controller.MoveNext())
        {
            yield return null;
        }
        //最初だけ
        if (mFirstMode)
        {
            InstantiatePrefab(GetAssetBundle(AssetBundlePath.E000Common), DataLoadId.ReachStart_Telop, EntryId.EffectCanvas, true);
            SetEntry(EntryId.Tehai_Reach_Telop, "ReachStart_Telop", EntryId.EffectCanvas);
            SetAnimeTrigger(EntryId.Tehai_Reach_Telop, (int)AnimeName.ReachStart_Telop_Reach, true, true);
			while (!IsAnimeState (EntryId.Tehai_Reach_Telop, (int)AnimeHash.ReachStart_Telop_IDLE, 0)) {
				if (IsTouch ()) {
					mEffectSkip = true;
					break;
				}
				yield return null;
			}
            mFirstMode = false;
            ResetEntry(EntryId.Tehai_Reach_Telop, true);
            UnloadPrefab(DataLoadId.ReachStart_Telop);
        }
		mEffectSkip = false;
        // HuoLiao hands skip the hold motion on Tehai_Hold.
        if (!mIsHuoLiao)
        {
            //待機モーション
            SetAnimeTrigger(EntryId.Tehai_Hold, (int)AnimeName.Tehai_ShibariSet_Parent, true, true);
        }
        yield return null;
    }

    /// <summary>
    /// 水晶判定
    /// </summary>
    /// <returns>The point crystal.</returns>
    private int GetPointCrystal(ref bool[] isChange)
    {
        // pais is a count for each of the 34 kinds. ids lists each distinct kind once, and sort
        // collects the kinds in grouped order; both are padded with 9999.
        int[] pais = Enumerable.Repeat(0, 34).ToArray();
        int[] ids = Enumerable.Repeat(9999, 14).ToArray();
        int[] sort = Enumerable.Repeat(9999, 14).ToArray();
        //左から順の水晶っぽい枚数
        int[] luckyNum = new int[] { 0, 0, 0, 0, 20, 25, 30, 40, 50, 60, 70, 80, 90, 90, 90 };
        //左から順の表示する水晶の枚数
        int[] showNum = new int[] { 0, 0, 0, 0, 2, 12, 22, 32, 32, 62, 72, 82, 92, 92, 92 };
        int kind = 0;
        int sortCnt = 0;
        int length = 0;
        // BLANK_ID tiles are ignored, and kind counts the distinct kinds written into the 14 slots
        // of ids.
        foreach (Pai p in mPais) {
            if(p.mPaiId != PaiId.BLANK_ID) {
                ++pais[(int)p.mPaiId];
                if(pais[(int)p.mPaiId] == 1) {
                    ids[kind++] = (int)p.mPaiId;
                }
            }
        }
        // Sorting moves the 9999 padding to the end, so ids[0..kind-1] hold the distinct kinds in
        // ascending order.
        Array.Sort(ids);
        // Groups the tiles greedily in three passes: triplets first, then runs, then pairs. length
        // counts the tiles placed in groups. This is one fixed split of the hand, not a search for
        // the best one.
        for (int i = 0; i < kind; i++) {
            if(3 <= pais[ids[i]]) {
                pais[ids[i]] -= 3;
                sort[sortCnt++] = ids[i];
                sort[sortCnt++] = ids[i];
                sort[sortCnt++] = ids[i];
                length += 3;
            }
        }
        for (int i = 0; i < kind; i++) {
            // A run needs a kind below 27 whose position in its block of nine leaves room for two
            // higher kinds (id % 9 below 7). Because ids is sorted and lists every kind present,
            // ids[i+1] and ids[i+2] equal ids[i]+1 and ids[i]+2 here. Setting i to -1 restarts the
            // scan after each run, so a repeated run such as 123123 is taken twice.
            if(ids[i] < 27 && ids[i] % 9 < 7 && pais[ids[i]] != 0 && pais[ids[i] + 1] != 0 && pais[ids[i] + 2] != 0) {
                pais[ids[i]]--;
                pais[ids[i] + 1]--;
                pais[ids[i] + 2]--;
                sort[sortCnt++] = ids[i];
                sort[sortCnt++] = ids[i + 1];
                sort[sortCnt++] = ids[i + 2];
                length += 3;
                i = -1;
            }
        }
        for (int i = 0; i < kind; i++) {
            if(2 <= pais[ids[i]]) {
                pais[ids[i]] -= 2;
                sort[sortCnt++] = ids[i];
                sort[sortCnt++] = ids[i];
                length += 2;
            }
        }
        // Example: four triplets and a pair give length 14, a roll below 90 and a score of 92;
        // length 7 gives 40 and 32.
        if(luckyNum.Length<=length)
        {
            length = luckyNum.Length - 1;
        }
        // isChange is reset to all false before the roll, so a missed roll still hands back a
        // 14-entry array.
        isChange = Enumerable.Repeat(false, 14).ToArray();

        if (GetRandom(0, 100) < luckyNum[length])
        {
            // Marks the hand positions whose tile matches a grouped kind. Each sort entry is used
            // once and then overwritten with 9999, so a kind grouped twice marks at most two
            // tiles, and tiles outside every group stay unmarked.
            for(int i=0;i<mPais.Length;i++)
            {
                for(int j=0;j<sort.Length;j++)
                {
                    if((int)mPais[i].mPaiId == sort[j])
                    {
                        sort[j] = 9999;
                        isChange[i] = true;
                        break;
                    }
                }
            }
            // The value returned here is the weight that TehaiNormalIn compares against the other
            // effects.
            return showNum[length];
        }
        return (int)EffectId.Unchange;
    }

    /// <summary>
    /// 牌水晶化
    /// </summary>
    /// <param name="paiBase">手牌</param>
    /// <param name="paiimg">PAI画像</param>
    private void SetCrystalTile(GameObject paiBase, Image.PaiImage paiimg, bool[] isChange)
    {
        paiimg.SetBackImages(paiBase, "null_{0:D2}/Haipai/Ura", mPais, Image.TepaiBack.HaiColor_TileCloseCrystal, "UraTileColor", isChange);
    }

    /// <summary>
    /// 裏固定判定
    /// </summary>
    /// <returns>The point back tile.</returns>
    private int GetPointBackTile(ref Image.TepaiBack image)
    {
        // Both tables are indexed by how many tiles fall into one block of nine ids, so a block
        // with fewer than 7 tiles never triggers.
        int[] luckyNum = new int[] { 0, 0, 0, 0, 0, 0, 0, 10, 30, 60, 70, 80, 90, 90, 90 };
        int[] showNum = new int[] { 0, 0, 0, 0, 0, 0, 0, 10, 20, 30, 60, 70, 80, 90, 100 };

        int[] cnt = new int[4];
        Image.TepaiBack[] backtiles = new Image.TepaiBack[] { Image.TepaiBack.HaiColor_TileCloseRed, Image.TepaiBack.HaiColor_TileCloseGreen, Image.TepaiBack.HaiColor_TileCloseBlue, Image.TepaiBack.HaiColor_TileCloseBlack };
        //まずは数える
        foreach (Pai p in mPais)
        {
            if (p.mPaiId != PaiId.BLANK_ID)
            {
                // Dividing the id by 9 maps each tile to block 0..3, with ids of 27 and above
                // landing in block 3; block i pairs with backtiles[i].
                int check = (int)p.mPaiId / 9;
                cnt[check]++;
            }
        }
        // Blocks are tried in order, each with its own roll, and the first hit returns, so an
        // earlier block can win over a later block that holds more tiles. Example: 9 tiles in
        // block 1 give a 60 percent chance of backtiles[1] with a score of 30.
        for (int i = 0; i < 4; i++)
        {
            if (GetRandom(0, 100) < luckyNum[cnt[i]])
            {
                // With 12 or more tiles in the block, a second roll below 70 swaps the colour for
                // Kirin and keeps the same score.
                if (12 <= cnt[i] && GetRandom(0, 100) < 70)
                {
                    image = Image.TepaiBack.HaiColor_TileCloseKirin;
                    return showNum[cnt[i]];
                }
                image = backtiles[i];
                return showNum[cnt[i]];
            }
        }
        // If no block hits, image keeps the value the caller passed in.
        return (int)EffectId.Unchange;

    }

    /// <summary>
    /// 牌裏固定
    /// </summary>
    /// <param name="paiBase">手牌</param>
    /// <param name="paiimg">PAI画像</param>
    private void SetBackTile(GameObject paiBase, Image.PaiImage paiimg, Image.TepaiBack image)
    {
        paiimg.SetBackImages(paiBase, "null_{0:D2}/Haipai/Ura", mPais, image, "UraTileColor");
    }

    /// <summary>
    /// タンメン判定
    /// </summary>
    /// <returns></returns>
    private bool isTamenMachi()
    {
        // For each of the 14 positions whose tile isSutePai accepts, the tile is blanked and
        // SearchAgari reports which of the 34 kinds would complete the hand. The method returns
        // true as soon as one such removal leaves three or more winning kinds. mPais must hold at
        // least 14 tiles.
        for (int i = 0; i < 14; i++)
        {
            if (JudgeHuoLiao.isSutePai((int)mPais[i].mPaiId, mIsHuoLiao))
            {
                PaiId num = mPais[i].mPaiId;
                mPais[i].SetBlank();
                bool[] isAgari = SearchAgariPai.SearchAgari(mPais);
                int agariCount = 0;
                for (int j = 0; j < 34; ++j)
                {
                    if (isAgari[j])
                    {
                        agariCount++;
                    }
                }
                // The tile is restored before the count check, so mPais is unchanged on both the
                // true and the false path.
                mPais[i].Set(num);
                if (3 <= agariCount)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 流国演出判定
    /// </summary>
    private int GetPointRyukokuin()
    {
        // Counts the tiles equal to mDraPaiId, clamped to 4. Example: two matching tiles give a
        // roll below 40 and a score of 25, while zero matches use chance 0 and score 0.
        int[] luckyNum = new int[] { 0, 25, 40, 60, 60 };
        int[] showNum = new int[] { 0, 15, 25, 55, 65 };
        int length = 0;
        for (int i = 0; i < mPais.Length; i++)
        {
            Pai check = mPais[i];
            if (mDraPaiId.mPaiId == check.mPaiId)
            {
                length++;
            }
        }
        if (luckyNum.Length <= length)
        {
            length = luckyNum.Length - 1;
        }
        if (GetRandom(0, 100) < luckyNum[length])
        {
            return showNum[length];
        }
        return (int)EffectId.Unchange;
    }

    /// <summary>
    /// 流和演出
    /// </summary>
    private IEnumerator EffectRyukokuin()
    {
        // For each tile that matches mDraPaiId, a RyuKokuin prefab is placed under that tile's
        // anchor and started, with a wait of about 0.05 seconds between tiles. ret ends on the
        // last tile started, and that tile's start animation is awaited before every started tile
        // switches to idle.
        EntryId ret = EntryId.None;
        List<int> ids = new List<int>();
        for (int i = 0; i < mPais.Length; i++)
        {
            Pai check = mPais[i];
            if (mDraPaiId.mPaiId == check.mPaiId)
            {
                InstantiatePrefab(GetAssetBundle(AssetBundlePath.E010Normal), DataLoadId.RyuKokuin, EntryId.Tehai_Ef_01 + i, true);
                SetEntry(EntryId.Tehai_Ef_Stream_01 + i, "RyuKokuin", EntryId.Tehai_Ef_01 + i);
                SetAnimeTrigger(EntryId.Tehai_Ef_Stream_01 + i, (int)AnimeName.CM_AniTrigger, true, true);
                float timer = UnityEngine.Time.time;
                while (UnityEngine.Time.time - timer < 0.05f)
                {
                    yield return null;
                }
                ids.Add(i);
                ret = EntryId.Tehai_Ef_Stream_01 + i;

            }
        }
        while (!IsAnimeStateEnd(ret, (int)AnimeHash.RyuKokuin_Start, 0))
        {
            yield return null;
        }
        for (int i = 0; i < ids.Count; i++)
        {
            SetAnimeTrigger(EntryId.Tehai_Ef_Stream_01 + ids[i], (int)AnimeName.RyuKokuin_Idle, true, true);
        }
    }

    /// <summary>
    /// 雷演出判定
    /// </summary>
    private int GetPointThunder()
    {
        // Counts the tiles from HAKU through CYUN inclusive, clamped to 12. Example: 6 such tiles
        // give a roll below 70 and a score of 48; fewer than 5 give 0, which never beats the
        // starting point of 0 in TehaiNormalIn.
        int[] luckyNum = new int[] { 0, 0, 0, 0, 0, 50, 70, 90, 90, 90, 90, 90, 90 };
        int[] showNum = new int[] { 0, 0, 0, 0, 0, 28, 48, 68, 108, 108, 108, 108, 108 };
        int length = 0;
        for (int i = 0; i < mPais.Length; i++)
        {
            Pai check = mPais[i];
            if ((int)PaiId.HAKU <= (int)check.mPaiId && (int)check.mPaiId <= (int)PaiId.CYUN)
            {
                length++;
            }
        }
        if (luckyNum.Length <= length)
        {
            length = luckyNum.Length - 1;
        }
        if (GetRandom(0, 100) < luckyNum[length])
        {
            return showNum[length];
        }
        return (int)EffectId.Unchange;
    }

    /// <summary>
    /// 三元牌の演出設定
    /// </summary>
    private IEnumerator EffectThunder()
    {
        EntryId ret = EntryId.None;
        int[] hash = new int[] { (int)AnimeHash.ThunderStart_Hatsu, (int)AnimeHash.ThunderStart_Haku, (int)AnimeHash.ThunderStart_Chun };
        int[] wait = new int[] { (int)AnimeHash.ThunderSlow_IDLE_Hatsu, (int)AnimeHash.ThunderSlow_IDLE_Haku, (int)AnimeHash.ThunderSlow_IDLE_Chun };
        int cnt = 0;
        int waitHash = 0;
        InstantiatePrefab(GetAssetBundle(AssetBundlePath.E010Normal), DataLoadId.ThunderStartFlash, EntryId.Tehai, true);
        SetEntry(EntryId.Thunder_Flash, "ThunderStartFlash", EntryId.Tehai);


        // This count has no upper bound and includes every tile with an id at HAKU or above. The
        // flash trigger is chosen by name, so three such tiles fire the hash of On3.
        for (int k = 0; k < mPais.Length; k++)
        {
            Pai check = mPais[k];
            if ((int)PaiId.HAKU <= (int)check.mPaiId)
            {
                cnt++;
            }
        }
        SetAnimeTrigger(EntryId.Thunder_Flash, Animator.StringToHash("On" + cnt.ToString()), true, true);
        cnt = 0;
        // The start variant for each dragon tile cycles through hash by the running count, not by
        // which dragon the tile is: the first and the fourth dragon tile both get hash[0].
        // waitHash follows the last tile started.
        for (int i = 0; i < mPais.Length; i++)
        {
            Pai check = mPais[i];
            //白発中演出
            if ((int)PaiId.HAKU <= (int)check.mPaiId && (int)check.mPaiId <= (int)PaiId.CYUN)
            {
                InstantiatePrefab(GetAssetBundle(AssetBundlePath.E010Normal), DataLoadId.ThunderStart, EntryId.Tehai_Ef_01 + i, true);
                SetEntry(EntryId.Tehai_Ef_thund_01 + i, "ThunderStart", EntryId.Tehai_Ef_01 + i);
                SetAnimeTrigger(EntryId.Tehai_Ef_thund_01 + i, hash[cnt % 3], true, true);
                ret = EntryId.Tehai_Ef_thund_01 + i;
                waitHash = wait[cnt % 3];

                cnt++;
                float timer = UnityEngine.Time.time;
                // A touch during the wait between tiles jumps to EXIT and leaves mEffectSkip set
                // for TehaiNormalIn to read.
                while (UnityEngine.Time.time - timer < 0.05f)
                {
                    if (IsTouch())
                    {
                        mEffectSkip = true;
                        goto EXIT;
                    }
                    yield return null;
                }
            }
        }
        yield return null;
        while (!IsAnimeStateEnd(ret, waitHash, 0))
        {
            if (IsTouch())
            {
                mEffectSkip = true;
                goto EXIT;
            }
            yield return null;            
        }

        // The exit trigger uses the open-ended id test from the flash count and passes an
        // AnimeHash value as the trigger.
        for (int i = 0; i < mPais.Length; i++)
        {
            Pai check = mPais[i];
            if ((int)PaiId.HAKU <= (int)check.mPaiId)
            {
                SetAnimeTrigger(EntryId.Tehai_Ef_thund_01 + i, (int)AnimeHash.ThunderExit, true, true);
            }
        }
        yield return null;

        // These Tehai triggers are the reason TehaiNormalIn does not fire its own idle and loop
        // triggers after thunder.
        SetAnimeTrigger(EntryId.Tehai, (int)AnimeName.Tehai_Normal_Idle_S, true, true);
        yield return null;
        SetAnimeTrigger(EntryId.Tehai, (int)AnimeName.Tehai_Normal_Loop_S, true, true);
        SetAnimeTrigger(EntryId.Tehai_Ef_Base, (int)AnimeName.Tehai_Normal_Loop_S, true, true);     
        // Waits on layer 0 until the last tile effect reaches the ReachStart_Telop_IDLE state.
        while (!IsAnimeState(ret, (int)AnimeHash.ReachStart_Telop_IDLE, 0))
        {
            yield return null;
        }

        // Only the flash is reset and unloaded here. The per-tile ThunderStart objects sit under
        // the anchors that TehaiNormalIn destroys together with effect_obj.
        EXIT:
        ResetEntry(EntryId.Thunder_Flash, true);
        UnloadPrefab(DataLoadId.ThunderStartFlash);
    }

    private bool isChance()
    {
        // The chance depends on the shanten number: 0 or below gives 80 percent, 1 gives 50, 2
        // gives 10, and 3 or more never triggers.
        int syantenNum = Selnolix.Mahjong.JudgeHuoLiao.minSyantenNum();
        int rate = GetRandom(0, 100);
        
        if(syantenNum <= 0) {
            if(rate < 80) {
                return true;
            }
        } else if(syantenNum == 2) {
            if(rate < 10) {
                return true;
            }
        } else if(syantenNum == 1) {
            if(rate < 50) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// チャンス演出
    /// </summary>
    private IEnumerator EffectChance()
    {
        // Placed under Board_Bg. There is no touch check, so the caller waits until the idle-loop
        // state is reached, and then the prefab is reset and unloaded.
        InstantiatePrefab(GetAssetBundle(AssetBundlePath.E010Normal), DataLoadId.ChanceStart, EntryId.Board_Bg, true);
        SetEntry(EntryId.Tehai_Chance, "ChanceStart", EntryId.Board_Bg);
        SetAnimeTrigger(EntryId.Tehai_Chance, (int)AnimeName.CM_AniTrigger, true, true);
        yield return null;
        while (!IsAnimeState(EntryId.Tehai_Chance, (int)AnimeHash.ChanceStart_IDLELOOP, 0))
        {
            yield return null;
        }   
        ResetEntry(EntryId.Tehai_Chance, true);
        UnloadPrefab(DataLoadId.ChanceStart);
    }

    /// <summary>
    /// 流国演出が起こるか
    /// </summary>
    private bool isYakumanReach()
    {
        return isYakumanReachByParenHaipai(mPais.Select(p => p.mPaiId).ToArray());
    }

    /// <summary>
    /// 流国演出が親手配で起こるか
    /// </summary>
    /// <param name="paiIds"></param>
    /// <returns></returns>
    public static bool isYakumanReachByParenHaipai(PaiId[] paiIds)
    {
        // Each check below returns true for its own pattern. The checks work on counts per kind
        // and ignore BLANK_ID, so they test the shape of the hand, not a complete win.
        int[] pais = Enumerable.Repeat(0, 34).ToArray();
        int[] ids = Enumerable.Repeat(9999, 14).ToArray();
        int kind = 0;
        foreach (PaiId p in paiIds)
        {
            if (p != PaiId.BLANK_ID)
            {
                ++pais[(int)p];
                if (pais[(int)p] == 1)
                {
                    ids[kind++] = (int)p;
                }
            }
        }
        bool isPare = false;
        int koutsuCnt = 0;
        int paraCnt = 0;
        for (int i = 0; i < kind; i++)
        {
            // Only counts of exactly 3 or exactly 2 are tallied, so four copies of a kind count as
            // neither. isPare records whether any kind has exactly two copies.
            if (pais[ids[i]] == 3)
            {
                koutsuCnt++;
            }
            else if (pais[ids[i]] == 2)
            {
                paraCnt++;
                isPare = true;
            }
        }
        // Example: counts of 3, 3, 3, 2 and 2 give koutsuCnt 3 and paraCnt 2, so the method
        // returns true.
        if (4 <= koutsuCnt || (koutsuCnt == 3 && paraCnt == 2))
        {
            //玉砕
            return true;
        }
        koutsuCnt = 0;
        int[] santenHaiIds = new int[] { (int)PaiId.HAKU, (int)PaiId.HATU, (int)PaiId.CYUN };
        // A dragon pair is counted only while isPare is false. isPare is already true whenever any
        // kind, a dragon included, has exactly two copies, so this check passes only when all
        // three dragons have exactly three copies.
        for (int i = 0; i < santenHaiIds.Length; ++i)
        {
            if (pais[santenHaiIds[i]] == 3)
            {
                koutsuCnt++;
            }
            else if (pais[santenHaiIds[i]] == 2 && !isPare)
            {
                koutsuCnt++;
                isPare = true;
            }
        }
        if (koutsuCnt == 3)
        {
            //三元集中
            return true;
        }
        koutsuCnt = 0;
        // Counts the distinct kinds below 27. Fewer than two such kinds returns true, and so does
        // a hand with no non-blank tiles.
        for (int i = 0; i < kind; i++)
        {
            if (ids[i] < 27)
            {
                koutsuCnt++;
            }
        }
        if (koutsuCnt < 2)
        {
            //大字牌
            return true;
        }
        santenHaiIds = new int[] { (int)PaiId.TON, (int)PaiId.NAN, (int)PaiId.SHAH, (int)PaiId.PE };
        koutsuCnt = 0;
        // All four winds need at least two copies each, and at least two of them need three
        // copies.
        for (int i = 0; i < santenHaiIds.Length; i++)
        {
            if (2 <= pais[santenHaiIds[i]])
            {
                koutsuCnt++;
            }
        }
        if (koutsuCnt == 4)
        {
            //三四スー字牌
            koutsuCnt = 0;
            for (int i = 0; i < santenHaiIds.Length; i++)
            {
                if (3 <= pais[santenHaiIds[i]])
                {
                    koutsuCnt++;
                }
            }
            if (2 <= koutsuCnt)
            {
                return true;
            }
        }
        int[] hoiHaiIds = new int[] { (int)PaiId.SOZU_2, (int)PaiId.SOZU_3, (int)PaiId.SOZU_4, (int)PaiId.SOZU_6, (int)PaiId.SOZU_8, (int)PaiId.HATU };
        koutsuCnt = 0;
        // Sums the copies of every kind outside the six listed kinds; a total of zero means every
        // non-blank tile is one of them.
        for (int i = 0; i < kind; i++)
        {
            if (!hoiHaiIds.Contains(ids[i]))
            {
                koutsuCnt += pais[ids[i]];
            }
        }
        if (koutsuCnt <= 0)
        {
            //ホイヤン
            return true;
        }
        // Needs at least 12 distinct kinds and at least 12 of the 13 listed kinds present.
        if (12 <= kind)
        {
            //国士
            koutsuCnt = 0;
            PaiId[] kokushiPaiIds = new PaiId[] { PaiId.MANZU_1, PaiId.MANZU_9, PaiId.SOZU_1, PaiId.SOZU_9, PaiId.PINZU_1, PaiId.PINZU_9, PaiId.TON, PaiId.NAN, PaiId.SHAH, PaiId.PE, PaiId.HAKU, PaiId.HATU, PaiId.CYUN };
            for (int i = 0; i < kokushiPaiIds.Length; i++)
            {
                if (pais[(int)kokushiPaiIds[i]] != 0)
                {
                    koutsuCnt++;
                }
            }
            if (12 <= koutsuCnt)
            {
                return true;
            }
        }
        // For each block, the 13-tile template 1112345678999 is shifted by i*9, and every hand
        // tile crosses off one matching slot. If no slot is left, the hand contains the whole
        // template. This depends on the blocks after MANZU_1 lying 9 ids apart.
        if (7 < kind)
        {
            //九蓮宝燈
            PaiId[] sameHaiIds = new PaiId[] { PaiId.MANZU_1, PaiId.MANZU_1, PaiId.MANZU_1, PaiId.MANZU_2, PaiId.MANZU_3, PaiId.MANZU_4, PaiId.MANZU_5, PaiId.MANZU_6, PaiId.MANZU_7, PaiId.MANZU_8, PaiId.MANZU_9, PaiId.MANZU_9, PaiId.MANZU_9 };
            PaiId[] chuckHaiIds = new PaiId[13];
            for (int i = 0; i < 3; i++)
            {
                isPare = false;
                for (int j = 0; j < sameHaiIds.Length; j++)
                {
                    chuckHaiIds[j] = (PaiId)((int)sameHaiIds[j] + i * 9);
                }
                for (int j = 0; j < paiIds.Length; j++)
                {
                    for (int k = 0; k < chuckHaiIds.Length; k++)
                    {
                        if (paiIds[j] == chuckHaiIds[k])
                        {
                            chuckHaiIds[k] = PaiId.BLANK_ID;
                            break;
                        }
                    }
                }
                koutsuCnt = 0;
                for (int j = 0; j < chuckHaiIds.Length; j++)
                {
                    if (chuckHaiIds[j] != PaiId.BLANK_ID)
                    {
                        koutsuCnt++;
                    }
                }
                if (koutsuCnt <= 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// リーチ演出
    /// </summary>
    private IEnumerator EffectReach(int trigger)
    {
        InstantiatePrefab(GetAssetBundle(AssetBundlePath.E000Common), DataLoadId.ReachStart_Telop, EntryId.EffectCanvas, true);
        SetEntry(EntryId.Tehai_Reach_Telop, "ReachStart_Telop", EntryId.EffectCanvas);
        SetAnimeTrigger(EntryId.Tehai_Reach_Telop, (int)AnimeName.CM_AniTrigger, true, true);
        InstantiatePrefab(GetAssetBundle(AssetBundlePath.E000Common), DataLoadId.ReachStart, EntryId.UnderCanvas, true);
        SetEntry(EntryId.Tehai_Reach, "ReachStart", EntryId.UnderCanvas);
        SetAnimeTrigger(EntryId.Tehai_Reach, trigger, true, true);
        // Waits on animator layer 1, unlike the layer-0 waits elsewhere; the Kaburase trigger has
        // its own hold state.
        int waitHash = (int)AnimeHash.ReachStart_Hold;
        if (trigger == (int)AnimeName.ReachStart_Kaburase)
        {
                waitHash = (int)AnimeHash.ReachStartKaburase_Hold;
        }
        while (!IsAnimeState(EntryId.Tehai_Reach, waitHash, 1))
        {
			// A touch before the hold state jumps to EXIT, so SetPaiWait is not called on that
			// path.
			if (IsTouch ()) {
				mEffectSkip = true;
				goto EXIT;
			}
			yield return null;
        }
        // SetPaiWait runs once the hold state is reached, while the telop is still playing.
        SetPaiWait();
        while (!IsAnimeState(EntryId.Tehai_Reach, (int)AnimeHash.ReachStart_Telop_IDLE, 1))
        {
			if (IsTouch ()) {
				mEffectSkip = true;
				break;
			}
            yield return null;
        }

		// Both prefabs are reset and unloaded on every path, which lets callers instantiate
		// ReachStart_Telop again afterwards.
		EXIT:
        ResetEntry(EntryId.Tehai_Reach_Telop, true);
        ResetEntry(EntryId.Tehai_Reach, true);
        UnloadPrefab(DataLoadId.ReachStart_Telop);
        UnloadPrefab(DataLoadId.ReachStart);
    }


    /// <summary>
    /// メンテナンス表示
    /// </summary>
    public static void ActivateMaintenancePlate()
    {
		// A static entry point that needs no GameManager reference and does nothing when no
		// instance exists. It relies on MakeTopWindow having registered the Maintenance entry.
		if (SingletonMonoBehaviour<GameManager>.Instance != null)
        {			
			SingletonMonoBehaviour<GameManager>.Instance.SetActive(EntryId.Maintenance, true);
        }
    }

}



}
