/*
 * Builds a modal dialog on the system screen: a message box over a full-screen mask, with a row of
 * buttons laid out and centered by pack. Draw order comes from a static Priority counter. Each
 * default dialog takes a slot of 10 from it when created and gives the slot back on Dispose, so
 * later dialogs stack above earlier ones. Every dialog is kept in a static list until disposed, so
 * the safety-logout lock can hide and reshow them all. A button press raises OnPush with its
 * ButtonType and plays a system sound. Web views are hidden when a dialog is built and shown again
 * on Dispose, so each dialog must be disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using AEWidget;
using AEWidget.Generic;
using DraveBex;

namespace MJM.SystemUI
{
  public class MessageDialog : IDisposable
  {
    /// <summary>
    /// Next base priority for a default dialog. Example: the first dialog gets 200 (mask 200, box
    /// 201, buttons 203) and the next gets 210. The counter stays level only if every such dialog
    /// is disposed.
    /// </summary>
    private static int Priority = 200;
    private static readonly int PrioritySpan = 10;

    /// <summary>
    /// While true, existing dialogs are hidden and new ones are created hidden.
    /// </summary>
    private static bool lockForSafetyLogoutDialog = false;
    private static List<MessageDialog> instances = new List<MessageDialog>();
    
    public enum Usage : int
    {
      DEFAULT,
      APPLICATION_QUIT,
    }

    static readonly Dictionary<ButtonType, ButtonData> buttonText = new Dictionary<ButtonType,ButtonData>()
    {
      { ButtonType.OK, new ButtonData() { text="\u3000 ＯＫ \u3000", color=CommonButton.Color.Green } },
      { ButtonType.Cancel, new ButtonData() { text="キャンセル", color=CommonButton.Color.Red } },
      { ButtonType.Yes, new ButtonData() { text="\u3000 はい \u3000", color=CommonButton.Color.Green } },
      { ButtonType.No, new ButtonData() { text="\u3000いいえ\u3000", color=CommonButton.Color.Red } },
      { ButtonType.Offline, new ButtonData() { text="オフラインモード", color=CommonButton.Color.Red } },
      { ButtonType.BackToTitle, new ButtonData() { text=" タイトルへ戻る ", color=CommonButton.Color.Red } },
      { ButtonType.ForceLogin, new ButtonData() { text="\u3000 ＯＫ   ", color=CommonButton.Color.Green } },
      { ButtonType.WriteReview, new ButtonData() { text="\u3000書く！\u3000", color=CommonButton.Color.Green } },
      { ButtonType.RefuseReview, new ButtonData() { text=" 結構です ", color=CommonButton.Color.Red } },
      { ButtonType.PreviewSound, new ButtonData() { text="\u3000 試聴 \u3000", color=CommonButton.Color.Blue } },
      { ButtonType.MileageRank, new ButtonData() { text = "現在の会員ランク", color = CommonButton.Color.Blue } },
      { ButtonType.FinDaiuchi, new ButtonData() { text="代走解除", color=CommonButton.Color.Green } },
      { ButtonType.Back, new ButtonData() { text="\u3000 戻る \u3000", color=CommonButton.Color.Red } },
      { ButtonType.Regist, new ButtonData() { text = "登録画面へ", color=CommonButton.Color.Green } },
      { ButtonType.Retry, new ButtonData() { text="\u3000再試行\u3000", color=CommonButton.Color.Green } },
      { ButtonType.Exit, new ButtonData() { text="\u3000 終了 \u3000", color=CommonButton.Color.Red } },
      { ButtonType.StartDownload, new ButtonData() { text="ダウンロードを開始する", color=CommonButton.Color.Green } },
      { ButtonType.Quit, new ButtonData() { text="\u3000 中止\u3000 ", color=CommonButton.Color.Red } },
      { ButtonType.Custom, new ButtonData() { text=string.Empty, color=CommonButton.Color.Gray } }

    };

    public class ButtonData
    {
      public string text;
      public CommonButton.Color color;
    }

    private ButtonData   customButtonData;

    const int FontSize = 40;
    /// <summary>
    /// x is the gap between buttons and the padding on each side of the row; y is the space above
    /// and below the row.
    /// </summary>
    static readonly Vector2 ButtonMargin = new Vector2(25f, 25f);
    static readonly RectOffset WindowMargin = new RectOffset()
    {
      top = 35, bottom = 0,
      left = 20, right = 20
    };

    private MessageBox baseBox;
    private Texture baseBoxTexture;

    /// <summary>
    /// isDisposed is set only after the managed cleanup finishes without an exception, while
    /// disposed is set on every path, the finalizer's included.
    /// </summary>
    private bool isDisposed = false;

    private List<Button> buttons;
    private MaskSprite mask;

    private bool disposed;

    /// <summary>
    /// Lets Dispose hand back only a priority slot that this dialog actually took.
    /// </summary>
    private bool tookPrioritySlot = false;

    public EventHandlerObject<ButtonType> OnPush = new EventHandlerObject<ButtonType>();

    public MessageDialog(string message, Usage usage, ButtonData customButtonData, params ButtonType[] buttonTypes)
    {
      this.customButtonData = customButtonData;

      int priority;

      // Quit dialogs use a fixed 900 so they draw above stacked default dialogs without moving the
      // counter.
      if (usage == Usage.APPLICATION_QUIT)
      {
        priority = 900;
      }
      else
      {
        priority = Priority;

        Priority += PrioritySpan;
        tookPrioritySlot = true;
      }

      // ダイアログの土台
      baseBoxTexture = Resources.Load("Texture/GUI/WINDOW") as Texture;
      baseBox = new MessageBox(string.Empty, FontSize, baseBoxTexture, AEScreens.System);
      baseBox.IsPassThrough = true;
      baseBox.Priority = priority + 1;
      baseBox.Style.FontColor = Color.black;
      baseBox.Text = message;

      baseBox.MarginTop = WindowMargin.top;
      baseBox.MarginBottom = WindowMargin.bottom;
      baseBox.MarginLeft = WindowMargin.left;
      baseBox.MarginRight = WindowMargin.right;
      baseBox.transform.localScale *= ScreenUtil.getResolutionScale();

      // ボタン用意
      buttons = new List<Button>();

      if (buttonTypes != null && buttonTypes.Length > 0)
      {
        for (int i = 0; i < buttonTypes.Length; i++)
        {
          Button btn = null;
          if (buttonTypes[i] == ButtonType.None) continue;
          // Custom with null ButtonData falls back to the table entry, which gives a gray button
          // with an empty label.
          if (buttonTypes[i] == ButtonType.Custom && this.customButtonData != null)
          {
            btn = new Button(this.customButtonData, FontSize, baseBox.Priority + 2);
          }
          else
          {
            btn = new Button(buttonTypes[i], FontSize, baseBox.Priority + 2);
          }
          // btn is declared inside the loop, so each handler captures its own button and reports
          // that button's Type.
          btn.OnDown.AddEventListener((sender) =>
          {
            OnPush.Exec(btn.Type);
            requestButtonSE();
          });
          btn.transform.parent = baseBox.transform;
          btn.transform.localPosition = Vector3.zero;
          btn.Priority = baseBox.Priority + 2;
          btn.MarginLeft = btn.MarginRight = 20;
          btn.transform.localScale *= ScreenUtil.getResolutionScale();
          buttons.Add(btn);
        }
      }

      // 背景のマスク
      mask = new FullScreenMaskSprite(priority, AEScreens.System);

      // Layout needs the buttons created first, because the margins and positions depend on their
      // sizes.
      pack();

      instances.Add(this);

      // A dialog created during the lock starts hidden and becomes visible when
      // UnlockForSafetyLogoutDialog runs.
      if (lockForSafetyLogoutDialog)
      {
        this.setVisible(false);
      }

      WebView.HideAll();
      
    } // End of new ()

    public MessageDialog(string message, ButtonData customButtonData, params ButtonType[] buttonTypes)
      : this(message, Usage.DEFAULT, customButtonData, buttonTypes)
    {

    }

    public MessageDialog(string message, params ButtonType[] buttonTypes)
      : this(message, null, buttonTypes)
    {
    }

    /// <summary>
    /// Only subclasses can lock. Unlocking shows every tracked dialog, including ones created while
    /// the lock was held.
    /// </summary>
    protected static void LockForSafetyLogoutDialog()
    {
      lockForSafetyLogoutDialog = true;
      foreach(MessageDialog md in instances)
      {
        md.setVisible(false);
      }
    }
    protected static void UnlockForSafetyLogoutDialog()
    {
      lockForSafetyLogoutDialog = false;
      foreach (MessageDialog md in instances)
      {
        md.setVisible(true);
      }
    }

    /// <summary>
    /// Reports the lock flag, not a search for any particular dialog object.
    /// </summary>
    public static bool IsSafetyLogoutDialogExist
    {
      get { return lockForSafetyLogoutDialog; }
    }

    public string Message
    {
      get { return baseBox.Text; }
      // Re-packing after a text change keeps the margins and button positions matched to the new
      // text size.
      set { baseBox.Text = value; pack(); }
    }

    public bool UseMask
    {
      get { return mask != null; }
      set
      {
        if (mask == null && value)
        {
          // Box priority minus one is the same level the constructor's mask used. The new mask
          // starts hidden if the box is hidden, so a lock in force stays respected.
          mask = new FullScreenMaskSprite(baseBox.Priority - 1, AEScreens.System);
          if (!baseBox.gameObject.activeSelf)
          {
            mask.Visible = false;
          }
        }
        else if (mask != null && !value)
        {
          mask.Dispose();
          mask = null;
        }
      }
    }

    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// On the finalizer path (disposing false) nothing is released and no priority slot is
    /// returned; only the flag is set.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposed)
        return;

      if (disposing)
      {
        // Free any other managed objects here.
        WebView.ShowAll();
        // Any exception during cleanup is swallowed, but finally still removes the dialog from the
        // static list.
        try
        {
          //// バグ修正: Dispose が２回呼ばれる事があるので抑止
          if (!isDisposed)
          {
            if( baseBox != null )
            {
              baseBox.Dispose();
              baseBox = null;
            }

            if (buttons != null)
            {
              buttons.ForEach((btn) => { btn.Dispose(); });
              buttons.Clear();
              buttons = null;
            }

            this.baseBoxTexture = null;

            if (mask != null)
            {
              mask.Dispose();
              mask = null;
            }

            // Returns this dialog's priority slot. Quit dialogs never took one, so disposing one
            // leaves the counter alone.
            if (tookPrioritySlot)
            {
              Priority -= PrioritySpan;
            }

            isDisposed = true;
          }
        }
        catch
        {
        }
        finally
        {
          instances.Remove(this);
        }
      }

      disposed = true;
    }

    /// <summary>
    /// A dialog that is only finalized leaves Priority raised by 10 and stays in the static list.
    /// </summary>
    ~MessageDialog()
    {
      Dispose(false);
    }

    protected virtual void pack()
    {
      if (buttons.Count > 0)
      {
        // Reserves room for the button row. Example: a 60-high button gives 25*2+60+0 = 110; with
        // no buttons the margin is 25.
        baseBox.MarginBottom = (int)ButtonMargin.y * 2 + (int)buttons[0].Height + WindowMargin.bottom;
      }
      else
      {
        baseBox.MarginBottom = (int)ButtonMargin.y + WindowMargin.bottom;
      }

      // ボタンのサイズが決定したら初めて把握出来る要素
      float buttonTotalWidth = buttons.Aggregate(0, (float res, Button btn) => res = res + btn.Width) + ((buttons.Count - 1) * ButtonMargin.x);
      // Starts x at the row's left edge so the row is centered on the box origin; y is measured
      // down from the box height.
      Vector3 buttonPos = new Vector3(-(buttonTotalWidth * 0.5f), -(baseBox.Height - WindowMargin.bottom));
      for (int i = 0; i < buttons.Count; i++)
      {
        // Positions are centers: each button moves right by half its own width from the running
        // left edge.
        buttons[i].transform.localPosition
          = new Vector3(buttonPos.x + (buttons[i].Width * 0.5f),
                        buttonPos.y + buttons[i].Height + ButtonMargin.y);
        buttonPos.x += buttons[i].Width + ButtonMargin.x;
      }

      // 最低あるべき横幅は、ボタン外周＋左右余白ぐらいで
      float baseBoxNeedWidth = (buttonTotalWidth) + (ButtonMargin.x * 2);
      if (baseBox.Width < baseBoxNeedWidth)
      {
        float AddMarginLeftMargin = (baseBoxNeedWidth - baseBox.Width) * 0.5f;
        baseBox.MarginLeft += (int)AddMarginLeftMargin;
        baseBox.MarginRight += (int)AddMarginLeftMargin;
      }

      // x is the screen's horizontal center; y is offset from the vertical midpoint by half the
      // box's scaled height.
      baseBox.transform.localPosition
        = new Vector3(Screen.width * 0.5f,
          -Screen.height * 0.5f + baseBox.Height * ScreenUtil.getResolutionScale() * 0.5f);
    }

    /// <summary>
    /// Set this to true to stop a button press from playing the button sound.
    /// </summary>
    public bool DontRequestButtonSE {get;set;}

    private void requestButtonSE()
    {
      if( !this.DontRequestButtonSE )
      {
        SoundManager.requestSystemSE_StepOverScenes(
          Sound.SoundDefines.SYS_SE_BUTTON_TYPE2,
          false, 0f, null);
      }
    }

    /// <summary>
    /// The buttons are children of the box's transform, so they follow its active state; the mask
    /// is a separate object and needs its own toggle.
    /// </summary>
    protected virtual void setVisible(bool isVisible)
    {
      this.baseBox.gameObject.SetActive(isVisible);
      if( this.mask != null )
      {
        this.mask.Visible = isVisible;
      }
    }

    public enum ButtonType
    {
      OK,
      Cancel,
      Yes,
      No,
      Offline,
      BackToTitle,
      ForceLogin,
      WriteReview,
      RefuseReview,
      PreviewSound,
      MileageRank,
      FinDaiuchi,
      Back,
      Regist,
      Retry,
      Exit,
      StartDownload,
      Quit,
      Custom,
      /// <summary>No button: a dialog made with only None shows just its message.</summary>
      None
    }
    /// <summary>
    /// A CommonButton that remembers the ButtonType it reports. The ButtonType constructor reads
    /// its label and color from buttonText, and the ButtonData constructor always reports Custom.
    /// </summary>
    private class Button : CommonButton
    {
      public Button(ButtonType type, int fontSize, int priority)
        : base(buttonText[type].color, buttonText[type].text, fontSize, priority, AEScreens.System)
      {
        this.Type = type;
      }
      public Button(ButtonData data, int fontSize, int priority)
        : base(data.color, data.text, fontSize, priority, AEScreens.System)
      {
        this.Type = ButtonType.Custom;
      }

      public ButtonType Type { get; private set; }
    }
  }
}
