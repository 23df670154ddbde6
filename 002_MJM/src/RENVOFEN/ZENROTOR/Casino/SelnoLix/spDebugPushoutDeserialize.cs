/*
 * Decodes spDebugPushout records, each made of two strings, from a DeserializeArgs reader.
 * convList reads an element count and then calls conv once per element on the same reader.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spDebugPushoutデコーダ
/// </summary>
public class spDebugPushoutDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spDebugPushout conv(DeserializeArgs args)
  {
    string
    csvPath;
    string
    version;

    // csvPath must be read before version, because both come from the same sequential reader and
    // share the same type, so swapping them would still compile.
    csvPath = StringDeserialize.conv (args);
    version = StringDeserialize.conv (args);

    spDebugPushout
      data = new spDebugPushout (csvPath, version);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spDebugPushout > convList(DeserializeArgs args)
  {
    List < spDebugPushout > dataList = new List < spDebugPushout > ();
    int
    lenth = 0;
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spDebugPushout
      data = spDebugPushoutDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
