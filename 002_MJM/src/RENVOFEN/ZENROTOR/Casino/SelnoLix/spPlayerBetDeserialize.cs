/*
 * Decodes spPlayerBet values, each a single Int32 bet, from a DeserializeArgs reader. convList
 * reads an element count and calls conv that many times, giving an empty list when the count is
 * zero or negative.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spPlayerBetデコーダ
/// </summary>
public class spPlayerBetDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spPlayerBet conv(DeserializeArgs args)
  {
    int
    mBet;

    mBet = Int32Deserialize.conv (args);

    spPlayerBet
      data = new spPlayerBet (mBet);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spPlayerBet > convList(DeserializeArgs args)
  {
    List < spPlayerBet > dataList = new List < spPlayerBet > ();
    int
    lenth = 0;
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spPlayerBet
      data = spPlayerBetDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
