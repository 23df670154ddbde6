/*
 * Settings entry among a menu's fixed buttons: it wraps an Internal.ConfigButton for display and
 * sound, and its destination is a ConfigMenu built with the follow-on sequence passed in by the
 * creating menu.
 */
using MJM.Sequence;
using UnityEngine;
using DraveBex;
using AEWidget;
using MJM;

namespace Menu {
  /// <summary>
  /// 各種設定ボタン
  /// </summary>
  class ConfigButton : Internal.MenuButton {
    private Internal.ConfigButton button;
    private SequenceBase<MenuSequenceManager> dest;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ConfigButton(MenuSequenceManager manager, SequenceBase<MenuSequenceManager> nextSeq)
      : base(null, manager) {

      button = new Internal.ConfigButton();

      dest = new Config.ConfigMenu(manager, nextSeq);
    }

    public override SequenceBase<MenuSequenceManager> Destination {
      get { return dest; }
    }

    public override EventHandlerObject OnPush {
      get { return button.OnPushAnimEnded; }
    }

    public override void Dispose() {
      button.Dispose();
    }
  }

}
