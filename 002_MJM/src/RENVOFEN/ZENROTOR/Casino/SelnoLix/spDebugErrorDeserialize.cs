/*
 * Decodes spDebugError values from a DeserializeArgs reader. conv reads one Int32 error code and
 * wraps it. convList first reads an element count, then calls conv that many times on the same
 * reader.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spDebugErrorデコーダ
/// </summary>
public class spDebugErrorDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spDebugError conv(DeserializeArgs args)
  {
    int
    errorCode;

    errorCode = Int32Deserialize.conv (args);

    spDebugError
      data = new spDebugError (errorCode);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spDebugError > convList(DeserializeArgs args)
  {
    List < spDebugError > dataList = new List < spDebugError > ();
    int
    lenth = 0;
    args.Get(out lenth);
    // A count of zero or below skips the loop, so the result is an empty list, not null.
    for (int i = 0; i < lenth; ++i) {
      spDebugError
      data = spDebugErrorDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
