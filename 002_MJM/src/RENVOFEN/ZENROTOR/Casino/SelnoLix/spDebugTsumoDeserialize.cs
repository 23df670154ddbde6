/*
 * Decodes spDebugTsumo values, each holding one Int32 tile value, from a DeserializeArgs reader.
 * convList reads a count and then decodes that many values in order, returning an empty list when
 * the count is zero or negative.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spDebugTsumoデコーダ
/// </summary>
public class spDebugTsumoDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spDebugTsumo conv(DeserializeArgs args)
  {
    int
    hai;

    hai = Int32Deserialize.conv (args);

    spDebugTsumo
      data = new spDebugTsumo (hai);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spDebugTsumo > convList(DeserializeArgs args)
  {
    List < spDebugTsumo > dataList = new List < spDebugTsumo > ();
    int
    lenth = 0;
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spDebugTsumo
      data = spDebugTsumoDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
