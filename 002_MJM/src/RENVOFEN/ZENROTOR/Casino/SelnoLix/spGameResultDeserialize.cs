/*
 * Decodes spGameResult records from a DeserializeArgs reader. It reads a nested spUserData first,
 * then five Int32 fields and two Int32 lists in a fixed order. convList reads an element count and
 * then calls conv that many times, so each record's fields are fully consumed before the next
 * record starts.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spGameResultデコーダ
/// </summary>
public class spGameResultDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spGameResult conv(DeserializeArgs args)
  {
    spUserData
    userData;
    int
    resultState;
    int
    resultDetail;
    YakuLevel
    yakuLv;
    int
    point;
    int
    sum;
    List < int > yakuIDList;
    List < int > yakumanIDList;

    // spUserData is decoded by its own decoder, which advances the same reader before resultState
    // is read.
    userData = spUserDataDeserialize.conv (args);
    resultState = Int32Deserialize.conv (args);
    resultDetail = Int32Deserialize.conv (args);
    // yakuLv arrives as an Int32 and is cast straight to the YakuLevel enum.
    yakuLv = (YakuLevel)Int32Deserialize.conv (args);
    point = Int32Deserialize.conv (args);
    sum = Int32Deserialize.conv (args);
    yakuIDList = Int32Deserialize.convList (args);
    yakumanIDList = Int32Deserialize.convList (args);

    spGameResult
      data = new spGameResult (userData, resultState, resultDetail,
                               yakuLv, point, sum, yakuIDList, yakumanIDList);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spGameResult > convList(DeserializeArgs args)
  {
    List < spGameResult > dataList = new List < spGameResult > ();
    int
    lenth = 0;
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spGameResult
      data = spGameResultDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
