/*
 * Builds the end-of-round summary from per-seat inputs. For each of four seats it creates a
 * PlayerResult only when hands were supplied and that seat has an AgariResult with at least one
 * han; otherwise the slot stays null. For each winner it decides tsumo or ron, copies pao targets
 * when they pass a set of checks, and on a ron marks the atamahane winner. Round, honba and
 * kyoutaku values and per-seat noten flags are stored alongside, and IsAgari and IsTsumo summarize
 * the Results array.
 */
namespace Game {
using System.Collections.Generic;
using System.Linq;
using MJM;
using NORLATEC;
using static NORLATEC.MahjongDefine;

public class KyokuResultParam
{
	public bool isNoten;
	public Kaze playerKaze;
    public List<short> PaoTarget;
    public AgariResult agariResults;
    public PaiData ronAgariPai;
    public Bakyou bakyou;
    public int playerSeat;
}

public class KyokuResult
{
    /// <summary>
    /// currentPlayerID is the seat whose action ended the round: a winner at that seat counts as
    /// tsumo, and any other winner as ron off that seat. param needs at least four entries, and
    /// each winner's PaoTarget must be a non-null list.
    /// </summary>
    public KyokuResult(Tehai[] tehais, KyokuResultParam[] param, short currentPlayerID, int kyoku, int honba, int kyoutakuPoint)
    {
        this.Kyoku = kyoku;
        this.Honba = honba;
        this.KyoutakuPoint = kyoutakuPoint;
        this.Results = new PlayerResult[4];
        for (int ii = 0; ii < 4; ii++)
        {
            // In three-player games the seat holding the Pei wind is skipped, so its Results slot
            // keeps the array default of null.
            if (Rule.GetPlayers() == 3 && param[ii].playerKaze == Kaze.Pei) continue;
            if (param[ii].agariResults != null && param[ii].agariResults.han > 0 && tehais != null)
            {
                this.Results[ii] = new PlayerResult
                {
                    Tehai = tehais[ii],
                    AgariResult = param[ii].agariResults,
                    RonAgariPai = param[ii].ronAgariPai,
                    Bakyou = param[ii].bakyou,
                    PlayerSeat = param[ii].playerSeat
                };

                // The flag ends up true, and nothing is copied, when there are more than two
                // targets, when any target lies outside seats 0 to 3, or when the hand has none of
                // YN_DAI_3_GEN, YN_DAI_4_SHI or YN_4_KANTU. The targets are copied only when none
                // of these holds.
                if (param[ii].PaoTarget.Count > 0)
                {
                    bool valid = false;
                    if (param[ii].PaoTarget.Count > 2)
                    {
                        valid = true;
                    }
                    for (int j = 0; j < param[ii].PaoTarget.Count; j++)
                    {
                        if (param[ii].PaoTarget[j] < 0)
                        {
                            valid = true;
                        }
                        if (param[ii].PaoTarget[j] >= 4)
                        {
                            valid = true;
                        }
                    }
                    if (param[ii].agariResults.ChkYaku(YakuName.YN_DAI_3_GEN) ||
                        param[ii].agariResults.ChkYaku(YakuName.YN_DAI_4_SHI) ||
                        param[ii].agariResults.ChkYaku(YakuName.YN_4_KANTU))
                    {
                    }
                    else
                    {
                        valid = true;
                    }
                    if (!valid)
                    {
                        for (int j = 0; j < param[ii].PaoTarget.Count; j++)
                        {
                            this.Results[ii].PaoTarget.Add(param[ii].PaoTarget[j]);
                        }
                    }
                }

				if (param[ii].agariResults.ChkNagashiMangan())
                {
                    // flowmanganは自摸扱い
                    this.Results[ii].IsTsumo = true;
                }
                else
                {
                    if (ii == currentPlayerID)
                    {
                        this.Results[ii].IsTsumo = true;
                    }
                    else
                    {
                        this.Results[ii].RonTargetPlayerID = currentPlayerID;

                        // 頭ハネ計算 (自分から上家順に繰る)
                        for (int j = 1; j < 4; j++)
                        {
                            // Winds are walked from the discarder's wind plus 1 to plus 3, wrapped
                            // by modulo 4, and the first wind whose holder has won decides
                            // atamahane. For example, with the discarder on wind 0 and winners on
                            // winds 2 and 3, wind 1 is skipped and wind 2 is found, so only the
                            // wind 2 winner gets IsAtamahane.
                            int playerKaze = ((int)param[currentPlayerID].playerKaze + j) % 4;
                            int headerPlayerIndex = -1;
                            // 現局面で自分がいる風牌のプレイヤーの番号を探す
                            for (int k = 0; k < 4; k++)
                            {
                                if ((int)param[k].playerKaze != playerKaze) continue;

                                // 現局面で風牌のプレイヤーがあがってない場合は探索終了
                                if (param[k].agariResults != null && param[k].agariResults.han > 0)
                                {
                                    headerPlayerIndex = k;
                                    break;
                                }
                            }

                            // 風牌のプレイヤーがあがっていない場合は次の風へ
                            if (headerPlayerIndex == -1) continue;

                            if (headerPlayerIndex == ii)
                            {
                                this.Results[ii].IsAtamahane = true;
                            }
                            // The walk stops at the first winner found, so every other winner on
                            // the same ron keeps IsAtamahane false.
                            break;
                        }
                    }
                }
            }
            else
            {
                this.Results[ii] = null;
            }
        }

        // Noten flags are copied for every param entry, including a skipped Pei seat, whether or
        // not anyone won.
        this.IsNoten = new bool[param.Length];
        for (int i = 0; i < param.Length; i++)
        {
            this.IsNoten[i] = param[i].isNoten;
        }
    }

    public bool IsAgari
    {
        get
        {
            return this.Results.Any(x => x != null);
        }
    }

    public bool IsTsumo
    {
        get
        {
            // Nagashi mangan results count here too, because they are stored with IsTsumo set.
            return this.Results.Any(x => x != null && x.IsTsumo);
        }
    }

    public class PlayerResult
    {
        public AgariResult AgariResult { get; set; }
        public PaiData RonAgariPai { get; set; }
        public Tehai Tehai { get; set; }
        public bool IsTsumo { get; set; }
        public short RonTargetPlayerID { get; set; }
        public bool IsAtamahane { get; set; }
        public Bakyou Bakyou { get; set; }
        public int PlayerSeat { get; set; }
        public List<short> PaoTarget;

        public PlayerResult()
        {
            PaoTarget = new List<short>();
        }
    }

    public PlayerResult[] Results { get; private set; }
    public int Kyoku { get; private set; }
    public int Honba { get; private set; }
    public int KyoutakuPoint { get; private set; }
    public bool[] IsNoten { get; private set; }
}
}
