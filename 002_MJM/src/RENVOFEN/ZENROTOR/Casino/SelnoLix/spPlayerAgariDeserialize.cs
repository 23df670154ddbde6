/*
 * Decodes spPlayerAgari records from a DeserializeArgs reader. Four Int32 values come first, then
 * an Int32 list, then a Mentsu list decoded by MentsuDeserialize, then a second Int32 list.
 * convList reads a count and decodes that many records back to back.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spPlayerAgariデコーダ
/// </summary>
public class spPlayerAgariDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spPlayerAgari conv(DeserializeArgs args)
  {
    int
    mHai;
    int
    winTile;
    int
    score;
    int
    waits;
    List < int > yakus;
    List < Mentsu > mentsus;
    List < int > yakuMans;

    // These reads must stay in this order because each call advances the same reader. The mentsus
    // list sits between the two Int32 lists, so moving it would misalign both.
    mHai = Int32Deserialize.conv (args);
    winTile = Int32Deserialize.conv (args);
    score = Int32Deserialize.conv (args);
    waits = Int32Deserialize.conv (args);
    yakus = Int32Deserialize.convList (args);
    mentsus = MentsuDeserialize.convList (args);
    yakuMans = Int32Deserialize.convList (args);

    spPlayerAgari
      data = new spPlayerAgari (mHai,
                                winTile,
                                score,
                                waits,
                                yakus,
                                mentsus,
                                yakuMans);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spPlayerAgari > convList(DeserializeArgs args)
  {
    List < spPlayerAgari > dataList = new List < spPlayerAgari > ();
    int
    lenth = 0;
    // With a count of three, conv runs three times, and each call picks up where the previous
    // record ended.
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spPlayerAgari
      data = spPlayerAgariDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
