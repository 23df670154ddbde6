/*
 * Decodes spRecovery records from a DeserializeArgs reader. Each is an Int32 player ID followed by
 * a nested spRoomAttribute handled by its own decoder. convList reads a count and decodes that
 * many records in sequence.
 */
using System.Collections.Generic;

namespace RENVOFEN.ZENROTOR.Casino.SelnoLix {
/// <summary>
///   spRecoveryデコーダ
/// </summary>
public class spRecoveryDeserialize
{
  /// <summary>
  ///   単体指定
  /// </summary>
  public static spRecovery conv(DeserializeArgs args)
  {
    int
    playerID;
    spRoomAttribute
    roomAttribute;

    playerID = Int32Deserialize.conv (args);
    // spRoomAttributeDeserialize reads from the same reader, so it must run after the player ID
    // has been consumed.
    roomAttribute = spRoomAttributeDeserialize.conv (args);

    spRecovery
      data = new spRecovery (playerID, roomAttribute);

    return data;
  }
  /// <summary>
  ///   リスト指定
  /// </summary>
  public static
  List < spRecovery > convList(DeserializeArgs args)
  {
    List < spRecovery > dataList = new List < spRecovery > ();
    int
    lenth = 0;
    args.Get(out lenth);
    for (int i = 0; i < lenth; ++i) {
      spRecovery
      data = spRecoveryDeserialize.conv(args);
      dataList.Add(data);
    }

    return dataList;
  }
}
}
