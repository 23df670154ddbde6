/*
 * Puts chip-count indicators on the win-result and discard-list windows. Chips for fixed positions
 * (ippatsu, yakuman, total, honba) are requested as parts from the shared AuthController and
 * snapped onto layers of a given AEPlayer. Chips over individual tiles are created with
 * AEItemCreator, parented to the tile's GameObject and kept in akadoraChipPlayerList or
 * uradoraChipPlayerDic so they can be disposed later. A count of 1 or 2 can use its own
 * composition; any other count uses an X-style part with its number layers set. Ura-dora flash
 * counts build up in uradoraFlashCnt between UraDoraFlushStart and CreateFlashUraDora, while
 * CreateTotalUradora throws away the shown ura-dora chips and rebuilds them from the win result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using NORLATEC;
using MJM;
using ObjDisp;

using Game.Console;

using MJM.SequenceAuthController;
using AE;
using DraveBex;
using AEU = DraveBex;

namespace Game
{
    /// <summary>
    /// 役表示：チップ(リーチ棒や供託表示を含む)関連
    /// </summary>
    public class YakuChipDisp : System.IDisposable
    {
        /// <summary>
        /// Owned by this object: Dispose disposes it after destroying the chip parts.
        /// </summary>
        private AuthController yakuDispAuthController;

        /// <summary>
        /// The part names that ClearDispObject destroys at each of the four position tags.
        /// </summary>
        private string[] chipAuthName = new string[]{
			"CHIP_1",
			"CHIP_2",
			"CHIP_X",
			"CHIP_XX"
		};

        private List<AEPlayer> akadoraChipPlayerList = new List<AEPlayer>();
        /// <summary>
        /// Keyed by chip_auth_index. DispDoraChip uses Add, so a key must be free before a chip is
        /// stored under it.
        /// </summary>
        private Dictionary<int, AEPlayer> uradoraChipPlayerDic = new Dictionary<int, AEPlayer>();
        /// <summary>
        /// For each tile kind, how many times its ura-dora has been flashed so far. This count
        /// multiplies the UraDora chip value.
        /// </summary>
        private Dictionary<PaiNum, int> uradoraFlashCnt = new Dictionary<PaiNum, int>();

        public YakuChipDisp(AuthController yakuDispAuthController)
        {
            this.yakuDispAuthController = yakuDispAuthController;
        }

        public void RequestIppatsuChip(AEPlayer player, int chipDispNum)
        {
            AEPlayer chipPlayerObj = null;
            // A count of 1 or 2 uses its dedicated part, a larger count uses RequestChip_X, and
            // zero or a negative count creates nothing.
            if(chipDispNum == 1)
                chipPlayerObj = yakuDispAuthController.requestAuthParts("CHIP_1", "YAKU_CHIP__POS", SnapMode.None);
            else if(chipDispNum == 2)
                chipPlayerObj = yakuDispAuthController.requestAuthParts("CHIP_2", "YAKU_CHIP__POS", SnapMode.None);
            else if(chipDispNum > 0)
                chipPlayerObj = RequestChip_X("YAKU_CHIP__POS", chipDispNum);

            if(chipPlayerObj != null)
            {
                AEFunctions.SnapToAELayerPermanent(player, "YAKU_CHIP__POS", chipPlayerObj, false);
            }
        }
        public void RequestYakumanChip(AEPlayer player, int chipDispNum)
        {
            AE.ILayer snapParent = AEFunctions.FindLayerByPath(player.composition, "MN_YAKUMAN/YAKUMAN_CHIP__POS");
            // There is no count check here, so every value, including 0, 1 and 2, goes through the
            // X-style part.
            AEPlayer chipPlayerObj = RequestChip_X("YAKUMAN_CHIP__POS", chipDispNum);

            if(chipPlayerObj != null)
            {
                AEFunctions.SnapToAELayerPermanent(player, snapParent, chipPlayerObj);
            }
        }

        public void RequestTotalChip(AEPlayer player, int chipDispNum)
        {
            // The part is requested under the TOTAL_CHIP__POS tag but snapped onto the player's
            // CHIP__POS layer.
            AEPlayer chipPlayerObj = RequestChip_X("TOTAL_CHIP__POS", chipDispNum);

            if(chipPlayerObj != null)
            {
				AEFunctions.SnapToAELayerPermanent (player, "CHIP__POS", chipPlayerObj, false);
            }
        }

        public void RequestHonbaChip(AEPlayer player, int chipDispNum)
        {
            ILayer parentLayer = AEFunctions.FindLayerByPath(player.composition, "DORA_WINDOW/SIBA_WIN");
			// The honba window is shown only for a positive count, so zero hides the window and
			// creates no chip.
			yakuDispAuthController.setVisibleLayer (parentLayer, (chipDispNum > 0));
            if(chipDispNum > 0)
            {
                ILayer snapParent = AEFunctions.FindLayerByPath(player.composition, "DORA_WINDOW/SIBA_CHIP__POS");
                AEPlayer chipPlayerObj = RequestChip_X("SIBA_CHIP__POS", chipDispNum);

                if(chipPlayerObj != null)
                {
                    AEFunctions.SnapToAELayerPermanent(player, snapParent, chipPlayerObj);
                }
            }
        }


        // 上がり役一覧ウィンドウ生成時に呼び出す
        // 赤ドラ表示用
        public void CreateAkadoraChip(
            List<Pai2D> tehaiList,
            List<NakiSet2D> nakiSet2DList,
            NakihaiArea2D nakihai2D,
            int chipDispNum,
            bool isDoraMekuriAgari,
            List<PaiNum> ura_dora
        )
        {
            // 手牌(鳴きを除く)
            for(int i=0; i<tehaiList.Count; ++i)
            {
                Pai2D pai2D = tehaiList[i];

                if (isDoraMekuriAgari)
                {
                    // In a dora-mekuri win, a tile that matches any ura-dora (a red five counting
                    // as a plain five) is skipped. DispDoraChip already adds the red-dora value
                    // into that tile's chip, so drawing here would put two chips on one tile.
                    if (ura_dora.Any(it => PaiControlUtil.comparePaiNumWithoutRED5(it, pai2D.getPaiNum())))
                    {
                        // めくりあがりの場合、裏ドラで表示済みのものは除く
                        continue;
                    }
                }

                // Hand tiles are not kakan, so only red fives get a chip here and the sideways
                // value is ignored.
                DispAkadoraChip(pai2D, chipDispNum, false, false, chipDispNum);
            }

            // 鳴き牌
            for(int i=0; i<nakiSet2DList.Count; ++i)
            {
                NakiSet2D nakiSet = nakiSet2DList[i];
                // The index of the sideways tile in the meld. The later check for >= 0 allows for
                // a meld that has none.
                int sidewayLocation = nakihai2D.getSidewayLocation(nakiSet.m_naki_type, nakiSet.m_naki_dir);
                bool isKakan = (nakiSet.m_naki_type == NakiType.KAKAN);

                for(int j=nakiSet.m_pai.Length-1; j>=0; --j)
                {
                    // Empty slots in the meld carry no tile and are passed over.
                    if(nakiSet.m_pai[j] == null)
                    {
                        continue;
                    }

                    // 横向きのチップ枚数を決める
                    int tempSidewaysChip = 0;
                    // In a kakan, the sideways tile itself gets no chip. When the sideways tile is
                    // a red five, the last slot carries chipDispNum instead. Example: with
                    // chipDispNum 1, a plain tile in the last slot shows 1, and a red five there
                    // shows 1 + 1 = 2.
                    if(isKakan)
                    {
                        // 加槓の横牌以外は裏ドラチップを引き継ぐ
                        if(j == sidewayLocation)
                        {
                            // 横牌が裏ドラだった場合は通常チップを作成
                            continue;
                        }
                        else if(j == nakiSet.m_pai.Length-1 && sidewayLocation >= 0 && PaiControlUtil.checkPaiNumRED5(nakiSet.m_pai[sidewayLocation].getPaiNum()))
                        {
                            // 赤ドラを引き継いだものは、裏ドラチップ枚数ではなく赤ドラチップ枚数にする
                            tempSidewaysChip = chipDispNum;
                        }
                    }

                    if (isDoraMekuriAgari)
                    {
                        if (ura_dora.Any(it => PaiControlUtil.comparePaiNumWithoutRED5(it, nakiSet.m_pai[j].getPaiNum())))
                        {
                            // めくりあがりの場合、裏ドラで表示済みのものは除く
                            continue;
                        }
                    }

                    // isKakan is passed on, so kakan chips always use the X-style composition even
                    // for a count of 1 or 2.
                    DispAkadoraChip(nakiSet.m_pai[j], tempSidewaysChip, true, isKakan, chipDispNum);
                }
            }
        }

        private void DispAkadoraChip(Pai2D pai2D, int sidewayChip, bool isNakihai, bool isKakan, int akaDoraChip)
        {
            int chipDispNum = 0;
            // A red five starts from the red-dora value. A non-red tile gets a chip only in a
            // kakan with a positive sideways value.
            if(PaiControlUtil.checkPaiNumRED5(pai2D.getPaiNum()))
            {
                chipDispNum = akaDoraChip;
            }
            else if(!isKakan || sidewayChip <= 0)
            {
                return;
            }

            if(isKakan)
            {
                chipDispNum += sidewayChip;
            }

            // isKakan goes in as ignoreSingleAuth here.
            AEPlayer chipObj = CreateChip_Pai(chipDispNum, isKakan, pai2D, isNakihai);

            if(chipObj != null)
            {
                // Disposeするため保持しておく
                akadoraChipPlayerList.Add(chipObj);
            }
        }

        // 上がり役一覧ウィンドウ生成時に呼び出す
        private AEPlayer RequestChip_X(string authTagName, int chipDispNum)
        {
            AEPlayer chipPlayerObj;
            IComposition[] numComps;
            // A count below 10 uses CHIP_X with one number composition. Ten and above uses CHIP_XX
            // with the CHIP_NUM0 and CHIP_NUM00 compositions. The method returns null when the
            // part or its composition is missing.
            if(chipDispNum < 10)
            {
                chipPlayerObj = yakuDispAuthController.requestAuthParts(
                    "CHIP_X",
                    authTagName,
                    MJM.SequenceAuthController.SnapMode.None
                );
                if(chipPlayerObj == null || chipPlayerObj.composition == null)
                {
                    return null;
                }

                AE.ILayer chipNum = DraveBex.AEFunctions.FindLayerByPath(chipPlayerObj.composition, "CHIP_NUM");
                numComps = new IComposition[] { chipNum.sourceItem as IComposition };
            }
            else
            {
                chipPlayerObj = yakuDispAuthController.requestAuthParts(
                    "CHIP_XX",
                    authTagName,
                    MJM.SequenceAuthController.SnapMode.None
                );
                if(chipPlayerObj == null || chipPlayerObj.composition == null)
                {
                    return null;
                }

                AE.ILayer chipNum0 = DraveBex.AEFunctions.FindLayerByPath(chipPlayerObj.composition, "CHIP_NUM0");
                AE.ILayer chipNum00 = DraveBex.AEFunctions.FindLayerByPath(chipPlayerObj.composition, "CHIP_NUM00");
                numComps = new IComposition[] { chipNum0.sourceItem as IComposition, chipNum00.sourceItem as IComposition };
            }
            // Writes the count into the collected number compositions.
            AEFunctions.SetNumberLayer(chipDispNum, false, numComps);

            return chipPlayerObj;
        }

        // 上がり役一覧ウィンドウ生成時に赤ドラまたは裏ドラ牌上に重畳して呼び出す
        // 打牌一覧ウィンドウでも使用する
        // chipDispNum：表示チップ数
        // ignoreSingleAuth：表示チップ数1, 2の場合でも専用アニメを使わず、chipDispNum=Xとして表示させる
        // pai2D：チップを重ねる牌のPai2D
        // isNakihai：pai2Dが鳴き牌かどうか
        private AEPlayer CreateChip_Pai(int chipDispNum, bool ignoreSingleAuth, Pai2D pai2D, bool isNakihai)
        {
            AEPlayer chipObj = null;
            // Returns null for a count of zero or less. With ignoreSingleAuth set, 1 and 2 also
            // fall through to CHIP_PAIX.
            if (chipDispNum == 1 && !ignoreSingleAuth)
            {
                chipObj = AEItemCreator.CreateAEPlayar(
                    DraveBex.FileSets.GAME.YAKU.CompList.CHIP_PAI1,
                    AEScreens.User
                );
            }
            else if (chipDispNum == 2 && !ignoreSingleAuth)
            {
                chipObj = AEItemCreator.CreateAEPlayar(
                    DraveBex.FileSets.GAME.YAKU.CompList.CHIP_PAI2,
                    AEScreens.User
                );
            }
            else if (chipDispNum > 0)
            {
                chipObj = AEItemCreator.CreateAEPlayar(
                    DraveBex.FileSets.GAME.YAKU.CompList.CHIP_PAIX,
                    AEScreens.User
                );
                ILayer chipNum = DraveBex.AEFunctions.FindLayerByPath(chipObj.composition, "CHIP_X/CHIP_NUM");
                IComposition[] numComps = new IComposition[] { chipNum.sourceItem as IComposition };
                AEFunctions.SetNumberLayer(chipDispNum, false, numComps);
            }

            if(chipObj == null)
            {
                return null;
            }

            chipObj.videoActive = true;
            chipObj.wrapMode = AEU.WrapMode.Loop;
            chipObj.Play();
            // One above the tile sprite's priority, so the chip sorts above the tile. The tile's
            // Unity layer is copied onto the chip as well.
            chipObj.priority = pai2D.getAESpriteBase().priority + 1;

            GameObject chipObjGo = chipObj.gameObject;
            chipObjGo.layer = pai2D.getAESpriteBase().gameObject.layer;
            // Parented to the tile so it follows the tile. The scale is reset to one after
            // re-parenting.
            chipObjGo.transform.SetParent(pai2D.getGameObject().transform);
            chipObjGo.transform.localScale = Vector3.one;

            if(isNakihai)
            {
                AEFunctions.SetAnchorPoint(chipObjGo, AEU.LayoutPivot.BottomLeft);

                // 鳴き牌横向き
                if(pai2D.getGameObject().transform.localRotation.z == 0)
                {
                    // A quaternion z of 0 means no rotation about Z. In that case the chip sits at
                    // the tile's height minus a quarter of its content height, for example 40 tall
                    // gives 10. In the other case it sits at the tile's right edge.
                    float chipHeight = chipObj.contentSize.y / 2f / 2f;
                    chipObjGo.transform.localPosition = new Vector3(
                        0,
                        (pai2D.getAESpriteBase() as AESprite).height - chipHeight,
                        0
                    );
                }
                else
                {
                    chipObjGo.transform.localPosition = new Vector3(
                        (pai2D.getAESpriteBase() as AESprite).width,
                        0,
                        0
                    );
                }
            }
            else
            {
                AEFunctions.SetAnchorPoint(chipObjGo, AEU.LayoutPivot.BottomCenter);
                // A hand tile: the chip is anchored bottom-centre at half the tile width, and
                // above the tile by half of the chip's anchorPoint.y.
                chipObjGo.transform.localPosition = new Vector3(
                    (pai2D.getAESpriteBase() as AESprite).width / 2f,
                    (pai2D.getAESpriteBase() as AESprite).height + chipObj.anchorPoint.y / 2f,
                    0
                );
            }

            return chipObj;
        }

        public void UraDoraFlushStart()
        {
            // Resets the flash counts. Call this before a new series of UraDoraFlushCount calls.
            uradoraFlashCnt.Clear();
        }
        public void UraDoraFlushCount(PaiNum doraNum)
        {
            if(uradoraFlashCnt.ContainsKey(doraNum))
            {
                uradoraFlashCnt[doraNum]++;
            }
            else
            {
                uradoraFlashCnt.Add(doraNum, 1);
            }
        }
        // 打牌一覧ウィンドウ生成時に牌別に表示カウント後
        public void CreateFlashUraDora(Pai2D pai2D, PaiNum doraNum, int chip_auth_index, bool isNakihai, YakuDisplayParam.ChipParam chipParam)
        {
            // Disposes and removes any chip already stored under this index. A re-flash with a
            // higher count then replaces the old chip, and the Add in DispDoraChip finds the key
            // free.
            if(uradoraChipPlayerDic.ContainsKey(chip_auth_index) && uradoraChipPlayerDic[chip_auth_index] != null)
            {
                uradoraChipPlayerDic[chip_auth_index].Dispose();
                uradoraChipPlayerDic.Remove(chip_auth_index);
            }
            // UraDoraFlushCount must have been called for doraNum since the last clear, or the
            // indexer throws KeyNotFoundException.
            DispDoraChip(pai2D, doraNum, uradoraFlashCnt[doraNum], chip_auth_index, isNakihai, chipParam);
        }

        // 上がり役一覧ウィンドウ生成時に裏ドラ表示牌上に重畳して呼び出す(めくり上がりの時のみ)
        // 打牌一覧ウィンドウ生成時にシーケンス上での裏ドラ表示後に呼び出す
        private void DispDoraChip(Pai2D pai2D, PaiNum doraNum, int dispCnt, int chip_auth_index, bool isNakihai, YakuDisplayParam.ChipParam chipParam)
        {
            PaiNum pn = pai2D.getPaiNum();
            if (!PaiControlUtil.comparePaiNumWithoutRED5(pn, doraNum))
            {
                // 表示対象が同じでなければ打ち切り
                return;
            }

            // Example: with UraDora 1, dispCnt 2, and a red-five tile with AkaDora 1, the count is
            // 1*2 + 1 = 3, shown with CHIP_PAIX.
            int chipDispNum = chipParam.UraDora * dispCnt;
            if (PaiControlUtil.checkPaiNumRED5(pn) && chipParam.AkaDora > 0)
            {
                // 赤ドラ設定がされていて、赤々ドラが作れた場合
                chipDispNum += chipParam.AkaDora;
            }
            if (chipDispNum > 0)
            {
                AEPlayer chipObj = CreateChip_Pai(chipDispNum, false, pai2D, isNakihai);

                if(chipObj != null)
                {
                    // Add throws if the index is already taken.
                    uradoraChipPlayerDic.Add(chip_auth_index, chipObj);
                }
            }
        }

        //総合リザルト表示イベント発火時に呼び出す（めくり上がりの時のみ)
        public void CreateTotalUradora(List<Pai2D> tehaiList, List<Pai2D> nakihaiList, YakuDisplayParam.YakuAgariResult agariResult)
        {
            // Clears the flash counts and disposes every ura-dora chip shown so far before
            // recounting.
            uradoraFlashCnt.Clear();

            // 表示済みの裏ドラチップを一旦削除
            if(uradoraChipPlayerDic != null)
            {
                foreach(KeyValuePair<int, AEPlayer> p in uradoraChipPlayerDic)
                {
                    p.Value.Dispose();
                }
                uradoraChipPlayerDic.Clear();
            }

            // 裏ドラ集計
            Dictionary<PaiNum, int> uradoraCntDic = new Dictionary<PaiNum, int>();
            // Counts each ura-dora kind. For example, {X, X, Y} becomes X:2, Y:1.
            foreach(PaiNum dora in agariResult.ura_dora)
            {
                if (uradoraCntDic.ContainsKey(dora))
                {
                    uradoraCntDic[dora]++;
                }
                else
                {
                    uradoraCntDic.Add(dora, 1);
                }
            }

            // The index goes up for every tile checked, whether it matches or not. Each (kind,
            // tile) pair therefore gets its own key, and the Adds in this pass cannot collide. For
            // example, 2 kinds with 13 hand tiles and 3 meld tiles use indices 0 to 31.
            int chip_auth_index = 0;
            foreach(KeyValuePair<PaiNum, int> p in uradoraCntDic)
            {
                foreach(Pai2D pai2D in tehaiList)
                {
                    DispDoraChip(pai2D, p.Key, p.Value, chip_auth_index, false, agariResult.chipParam);

                    chip_auth_index++;
                }

                // 後ろから表示しないと、捨て牌が横向きの時にチップインデックスがおかしくなる
                for(int i=nakihaiList.Count-1; i>=0; --i)
                {
                    DispDoraChip(nakihaiList[i], p.Key, p.Value, chip_auth_index, true, agariResult.chipParam);

                    chip_auth_index++;
                }
            }
        }

        public void ClearDispObject()
        {
			// Destroys all four part names at all four tags, whether they were requested or not.
			for(int i=0; i<chipAuthName.Length; ++i)	
            {
                yakuDispAuthController.destroyAuthParts(chipAuthName[i], "SIBA_CHIP__POS");
                yakuDispAuthController.destroyAuthParts(chipAuthName[i], "YAKUMAN_CHIP__POS");
                yakuDispAuthController.destroyAuthParts(chipAuthName[i], "YAKU_CHIP__POS");
                yakuDispAuthController.destroyAuthParts(chipAuthName[i], "TOTAL_CHIP__POS");
		    }

            if(uradoraChipPlayerDic != null)
            {
                // Tile chips are disposed and the collections emptied, so later requests start
                // fresh.
                foreach(KeyValuePair<int, AEPlayer> p in uradoraChipPlayerDic)
                {
                    p.Value.Dispose();
                }
                uradoraChipPlayerDic.Clear();
            }

            if(akadoraChipPlayerList != null)
            {
                foreach(AEPlayer p in akadoraChipPlayerList)
                {
                    p.Dispose();
                }
                akadoraChipPlayerList.Clear();
            }
        }

        public void Dispose()
        {
            // Clears the chips first, while the controller they were requested from still exists,
            // then disposes that controller.
            ClearDispObject();
            yakuDispAuthController.Dispose();
        }
    }
}
