/*
 * Decodes spDebugHaipai records from a DeserializeArgs reader. Each record is a tile list followed
 * by yama, rinshanHai, kyoku and isOya. convList reads a count first, then decodes that many
 * records back to back from the same reader.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spDebugHaipaiデコーダ
/// </summary>
public class spDebugHaipaiDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spDebugHaipai conv(DeserializeArgs args)
  {
    List < int > hai;
    int
    yama;
    int
    rinshanHai;
    int
    kyoku;
    bool
    isOya;

    // The five fields come from one shared reader in this fixed order, so reordering these calls
    // would misalign every later read. hai is read as a list through Int32Deserialize.convList,
    // not as a single value.
    hai = Int32Deserialize.convList (args);
    yama = Int32Deserialize.conv (args);
    rinshanHai = Int32Deserialize.conv (args);
    kyoku = Int32Deserialize.conv (args);
    isOya = BooleanDeserialize.conv (args);

    spDebugHaipai
      data = new spDebugHaipai (hai, yama, rinshanHai,
                                kyoku, isOya);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spDebugHaipai > convList(DeserializeArgs args)
  {
    List < spDebugHaipai > dataList = new List < spDebugHaipai > ();
    int
    lenth = 0;
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spDebugHaipai
      data = spDebugHaipaiDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
