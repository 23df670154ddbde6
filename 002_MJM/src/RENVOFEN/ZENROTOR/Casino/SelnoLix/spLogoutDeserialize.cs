/*
 * Decodes spLogout records from a DeserializeArgs reader. conv reads five Int32 timing values in
 * order and passes them to the spLogout constructor in that same order. convList reads a count
 * first and then decodes that many records.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spLogoutデコーダ
/// </summary>
public class spLogoutDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spLogout conv(DeserializeArgs args)
  {
    int
    mSecDisconnect;
    int
    mSecWaitMaxTime;
    int
    mSecReconnect;
    int
    mSecReconnectMax;
    int
    mSecReconnectInit;

    // All five values share one type, so swapping two of these reads would compile but give each
    // value to the wrong constructor argument.
    mSecDisconnect = Int32Deserialize.conv (args);
    mSecWaitMaxTime = Int32Deserialize.conv (args);
    mSecReconnect = Int32Deserialize.conv (args);
    mSecReconnectMax = Int32Deserialize.conv (args);
    mSecReconnectInit = Int32Deserialize.conv (args);

    spLogout
      data = new spLogout (mSecDisconnect,
                           mSecWaitMaxTime,
                           mSecReconnect,
                           mSecReconnectMax,
                           mSecReconnectInit);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spLogout > convList(DeserializeArgs args)
  {
    List < spLogout > dataList = new List < spLogout > ();
    int
    lenth = 0;
    // A count of zero or less leaves the loop unrun and returns an empty list.
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spLogout
      data = spLogoutDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
