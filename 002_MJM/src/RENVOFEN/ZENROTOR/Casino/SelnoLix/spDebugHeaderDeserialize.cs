using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spDebugHeaderデコーダ
/// </summary>
public class spDebugHeaderDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spDebugHeader conv(DeserializeArgs args)
  {
    SelnolixDbgCmd
    debugCmd;

    // The Int32 is cast to SelnolixDbgCmd without checking that it names a defined command.
    debugCmd = (SelnolixDbgCmd)Int32Deserialize.conv (args);

    spDebugHeader
      data = new spDebugHeader (debugCmd);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spDebugHeader > convList(DeserializeArgs args)
  {
    List < spDebugHeader > dataList = new List < spDebugHeader > ();
    int
    lenth = 0;
    // Zero or a negative count yields an empty list.
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spDebugHeader
      data = spDebugHeaderDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
