/*
 * Runs a shop page where the player types a new nickname, sees its price and pays to change it.
 * The nested Display class owns the text field and price button. On entry the page fetches the
 * price. Display builds its button on the first update after Price is set. On every edit, input is
 * cleaned: table replacements, removal of characters Shift-JIS cannot encode (except space), then
 * trimming to 14 encoded bytes. A button press runs a coroutine chain: server check, confirm
 * dialog, server change, result dialog. Once OnExit sets display to null, each wait loop that
 * checks it stops waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using AEU = DraveBex;
using DLFileList;
using MJM;
using MJM.Network;
using MJM.OfficialInfo;
using MJM.Sequence;
using MJM.SystemUI;
using Prj.Coroutine;
using Regist;
using Sound;
using UnityEngine;

using My = Menu.Item;
using Net = MJM.Network;

namespace Menu.Item
{
    internal class ChangeNicknamePage : BackableSequenceBase<MenuSequenceManager>
    {
        #region exception
        /// <summary>
        /// Thrown from checkNicknameTask after the invalid-name dialog is dismissed, and from
        /// confirmNicknameTask on cancel or when the page has gone. It ends the chain at that
        /// point.
        /// </summary>
        class InturrptTaskException : Exception
        {
            public InturrptTaskException() : base() { }
        }
        #endregion
        #region Display
        class Display : MyItemMainWindowBase
        {
            #region ButtonImpl
            /// <summary>
            /// Wraps a CommonButton whose colour shows whether it is enabled. The colour is fixed
            /// when the button is built, so changing IsEnable builds a new button and copies over
            /// the old one's position, scale and OnDown listeners.
            /// </summary>
            class ButtonImpl : IDisposable
            {
                readonly static int FontSize = 40;

                CommonButton btn;

                bool isEnable;

                string text;

                public ButtonImpl(string text, bool enable)
                {
                    this.text = text;
                    this.IsEnable = enable;
                }

                public Transform Transform { private set; get; }
                public AEWidget.EventHandlerObject OnPush;

                public void Dispose()
                {
                    if (btn != null)
                    {
                        btn.Dispose();
                        btn = null;
                    }
                }

                public bool IsEnable
                {
                    get { return this.isEnable; }
                    set
                    {
                        // Also true when btn is null. This lets the constructor build the first
                        // button even when enable equals the default false.
                        var dirty = value != this.isEnable || btn == null;
                        this.isEnable = value;
                        if (dirty)
                        {
                            var old = btn;
                            btn = new CommonButton(
                                value ? CommonButton.Color.Blue : CommonButton.Color.Gray,
                                text, FontSize,
                                2);
                            btn.SetAnchorPoint(AEU.LayoutPivot.MiddleCenter);
                            if (old != null)
                            {
                                btn.transform.localPosition = old.transform.localPosition;
                                btn.transform.localScale = old.transform.localScale;
                                // Carrying OnDown over keeps listeners added through OnPush
                                // working after a rebuild, because OnPush is then set to this same
                                // object.
                                btn.OnDown = old.OnDown;
                                old.Dispose();
                            }

                            // Refreshed after every rebuild so callers always reach the live
                            // button.
                            Transform = btn.transform;
                            OnPush = btn.OnDown;
                        }
                    }
                }
            }
            #endregion

            public readonly AEWidget.EventHandlerObject OnButtonDown = new AEWidget.EventHandlerObject();

            /// <summary>
            /// Counted in Shift-JIS bytes, not characters: 14 single-byte characters fit, or 7
            /// double-byte ones.
            /// </summary>
            static readonly int MaxNicknameByteSize = 14;

            /// <summary>
            /// Set by the page while the change chain runs. OnUpdate then keeps the button
            /// disabled, so a second press cannot start a parallel chain.
            /// </summary>
            bool isBusy;
            AEWidget.AEWidgetTextField textField;
            AEWidget.Footage.FontFootage blankNotice;
            ButtonImpl button;

            public Display(string shopName, MenuSequenceManager manager, PlayerInfoWindow playerInfoWindow, Action onBack)
            {
                // Stays empty until the first text change, since only onTextChange assigns it.
                Nickname = string.Empty;

                //編集エリアのBG
                RequestBG(DraveBex.FileSets.MENU.ITEM.CompList.NICKNAME_MENU, 1);

                //項目名
                SetDirectoryText("ショップ", shopName);

                //戻るボタン
                RequestBackButton(sender => onBack());

                //入力フィールド
                textField = new AEWidget.AEWidgetTextField(
                    DraveBex.FileSets.MENU.ITEM.FileSet,
                    DraveBex.FileSets.MENU.ITEM.CompList.NICKNAME_TEXTFIELD,
                    3,
                    Internal.MenuAEManager.Instance.UserScreenManager,
                    "MAIN__TEXT",
                    "LOOP",
                    "INPUT");
                textField.WriteTargetText = string.Empty;
                textField.TargetKeyboardType = KeyboardWrapperLib.KeyboardType.Default;
                textField.OnTextChange.AddEventListener(onTextChange);
                
                // Made visible by onTextChange whenever the field is empty.
                blankNotice = textField.aePlayer.FindTextLayer("BLANK_NOTICE__TEXT");

                SnapToLayerInBG("TEXTFIELD__POS", textField.aeItem);
            }

            public string Nickname { private set; get; }

            /// <summary>
            /// Null until getPriceTask finishes. While it is null, OnUpdate creates no button.
            /// </summary>
            public int? Price
            {
                set;
                get;
            }

            public override void recalcStatus()
            {
            }

            public override void changePage(int in_page)
            {
            }

            public override void closeSubWindow()
            {
            }

            /// <summary>
            /// Must run every frame. It is the only place the button is created and its enabled
            /// state refreshed. The button is built once, on the first call where Price has a
            /// value. For Price 500 its label is "500G".
            /// </summary>
            public void OnUpdate()
            {
                this.Update();
                if (Price.HasValue)
                {
                    if (button == null)
                    {
                        button = new ButtonImpl(String.Format("{0}G", Price.Value), !isBusy && !String.IsNullOrEmpty(textField.WriteTargetText));
                        DraveBex.AEFunctions.SnapToAELayer(m_bg_auth, "PRICE_BTN__POS", button.Transform);

                        // Gives a decide sound on an enabled press and another sound otherwise.
                        // Only an enabled press closes the keyboard and raises OnButtonDown.
                        button.OnPush.AddEventListener(sender => {
                            SoundManager.requestSystemSE(
                                button.IsEnable ? SoundDefines.SYS_SE_TOUCH_DECIDE : SoundDefines.SYS_SE_BUTTON_TYPE1);

                            if (button.IsEnable)
                            {
                                KeyboardWrapper.Detach();
                                OnButtonDown.Exec(this);
                            }
                        });
                    }
                }

                if (button != null)
                {
                    // Checked again every frame. The IsEnable setter only rebuilds the button when
                    // the value actually changes.
                    button.IsEnable = !isBusy && !String.IsNullOrEmpty(textField.WriteTargetText);
                }
            }

            public void Dispose()
            {
                if (textField != null)
                {
                    textField.Dispose();
                    textField = null;
                }

                if (button != null)
                {
                    button.Dispose();
                    button = null;
                }

                base.Dispose();
            }

            public void SetBusy(bool isBusy)
            {
                this.isBusy = isBusy;
            }

            /// <summary>
            /// Cleans the field text into Nickname and writes it back only when cleaning changed
            /// it. Example: eight double-byte characters encode to 16 bytes, so trimming drops the
            /// last one, leaving 14.
            /// </summary>
            void onTextChange(object sender)
            {
                Nickname = textField.WriteTargetText;
                // Keys are copied with ToList and replaced one after another. A later key can
                // therefore match text produced by an earlier replacement.
                Regist.RegistSettings.ReplaceNicknameStrings.Keys.ToList().ForEach(key => Nickname = Nickname.Replace(key, Regist.RegistSettings.ReplaceNicknameStrings[key]));
                Nickname = trimming(removeInvalidSJISCode(Nickname), MaxNicknameByteSize);
                if (Nickname != textField.WriteTargetText)
                {
                    textField.WriteTargetText = Nickname;
                }
                blankNotice.Layer.videoActive = String.IsNullOrEmpty(textField.WriteTargetText);
            }

            static string removeInvalidSJISCode(string text)
            {
                // A character counts as unencodable when the encoder returns exactly one byte
                // equal to CodeMap.ErrorCode. Space is kept without this check.
                Func<byte[], bool> isErrorCode = code => code.Length == 1 && code[0] == CodeMap.ErrorCode;
                return text
                    .Select(ch => new { ch, encoded = SJISEncoder.Encode(ch.ToString()) })
                    .Where(x => x.ch == ' ' || !isErrorCode(x.encoded))
                    .Aggregate(string.Empty, (ret, x) => ret + x.ch);
            }

            /// <summary>
            /// Removes one character from the end at a time until the encoded length fits. Example:
            /// limit 14 and 15 bytes ending in a double-byte character gives 13 bytes after one
            /// step. An empty string is returned unchanged.
            /// </summary>
            static string trimming(string text, int byteSize)
            {
                var trimmed = text;
                while (SJISEncoder.Encode(trimmed).Length > byteSize)
                {
                    trimmed = trimmed.Remove(trimmed.Length - 1);
                }
                return trimmed;
            }
        }
        #endregion
        /// <summary>
        /// Supplies the shop name shown in the page's directory text.
        /// </summary>
        ShopLocation shopLocation;

        Display display;

        /// <summary>
        /// While null, IsFinish is false and the page keeps running. The back button sets it to
        /// prev.
        /// </summary>
        SequenceBase<MenuSequenceManager> next;
        SequenceBase<MenuSequenceManager> prev;

        /// <summary>
        /// Private, so pages are built through Create, which adds the decorators.
        /// </summary>
        private ChangeNicknamePage(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent, ShopLocation location)
            : base(parent)
        {
            this.prev = prev;
            this.shopLocation = location;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // The back callback only records prev as next. The sequence manager then leaves the
            // page through IsFinish and CreateNextSequence.
            display = new Display(shopLocation.m_shop.Name, parent, parent.playerInfoWindow, () => next = CreatePreviousSequence());

            // Each enabled press starts a new chain. SetBusy(true) disables the button until
            // OnComplete clears it.
            display.OnButtonDown.AddEventListener(sender => {
                if (display != null)
                {
                    display.SetBusy(true);
                }

                // checkNicknameTask gates the chain. confirmNicknameTask passes on the nickname.
                // changeNicknameTask turns it into a server message, which showResultTask
                // displays.
                var task = Task.Create(checkNicknameTask)
                    .ContinueWith<string>(confirmNicknameTask)
                    .ContinueWith<string>(changeNicknameTask)
                    .ContinueWith(showResultTask)
                    .OnComplete(() =>
                    {
                        if (display != null)
                        {
                            display.SetBusy(false);
                        }
                    });

                parent.StartCoroutine(task);
            });

            // Started on entry, alongside the page's normal updates. The button appears once it
            // sets Price.
            parent.StartCoroutine(getPriceTask());
        }

        public override void OnExit()
        {
            // Setting display to null is what lets the waiting loops in the coroutines end.
            display.Dispose();
            display = null;
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            display.OnUpdate();
        }


        /// <summary>
        /// Waits under BusyAuth for the price callback. If the request fails, price stays 0 and the
        /// button reads "0G". Price is only set if the page is still open.
        /// </summary>
        IEnumerator getPriceTask()
        {
            bool busy = true;
            int price = 0;
            using (new BusyAuth("ChangeNicknamePage.getPriceTask"))
            {
                ApplicationServerAPI.RequestGetChangeNicknameInfo(
                       (success, stat, priceToChange) =>
                       {
                           busy = false;
                           if (success)
                           {
                               price = priceToChange;
                           }
                       });

                // Stops waiting early if the page has exited.
                while (busy && display != null)
                {
                    yield return null;
                }
            }
            if (display != null)
            {
                display.Price = price;
            }
        }

        /// <summary>
        /// A failed request leaves isValid false, so it is treated like an invalid name: a dialog,
        /// a wait for OK, then the throw. If display is already null, no request or dialog happens
        /// and the task just ends.
        /// </summary>
        IEnumerator checkNicknameTask()
        {
            bool busy = true;
            bool isValid = false;
            if (display != null)
            {
                using (new BusyAuth("ChangeNicknamePage.checkNicknameTask"))
                {
                    ApplicationServerAPI.RequestCheckNickname(
                        display.Nickname,
                        (success_, stat_, valid_) => {
                            busy = false;
                            if (success_)
                            {
                                isValid = valid_;
                            }
                        });

                    while (busy && display != null)
                    {
                        yield return null;
                    }
                }
            }

            if (display != null && !isValid)
            {
                busy = true;
                using (var dialog = new MessageDialog("不適切な文字が含まれています", MessageDialog.ButtonType.OK))
                {
                    dialog.OnPush.AddEventListener(btn =>
                    {
                        busy = false;
                    });

                    while (display != null && busy)
                    {
                        yield return null;
                    }
                    // 元の改名ページに戻りたくない。
                    throw new InturrptTaskException();
                }
            }
        }

        /// <summary>
        /// Builds the confirm text from the stored profile nickname, the new nickname and the
        /// price. Cancel throws. The price button lets the task pass the current display.Nickname
        /// to the next step.
        /// </summary>
        IEnumerator confirmNicknameTask(Action<string> result)
        {
            if (display != null)
            {
                var prof = UserDataManager.GetNullableData<PlayerProfileData>(UserDataType.PlayerProfile);
                if (prof == null)
                {
                    // Needs the stored profile for the old nickname. Without it, the chain ends
                    // with this exception.
                    throw new ApplicationException("fail to get PlayerProfileData");
                }

                var message = string.Format("{0}\n↓\n{1}\n\nニックネームを変更します。よろしいですか？", prof.Value.Nickname, display.Nickname);
                // Ideographic spaces pad the price label on the dialog button.
                var price = string.Format("\u3000{0}G\u3000", display.Price.Value);
                using (var dialog = new MessageDialog(message, new MessageDialog.ButtonData() { color= CommonButton.Color.Blue, text=price }, MessageDialog.ButtonType.Custom, MessageDialog.ButtonType.Cancel))
                {
                    bool busy = true;
                    bool cancel = false;
                    dialog.OnPush.AddEventListener(btn =>
                    {
                        busy = false;
                        if (btn == MessageDialog.ButtonType.Cancel)
                        {
                            cancel = true;
                        }
                    });

                    while (display != null && busy)
                    {
                        yield return null;
                    }
                    // 元の改名ページに戻りたくない。
                    if (cancel)
                    {
                        throw new InturrptTaskException();
                    }
                }

                result(display.Nickname);
            }
            else
            {
                throw new InturrptTaskException();
            }
        }

        /// <summary>
        /// Sends the change and copies the message, new gold and changed flag, but only on success.
        /// If changed, the player window gets the new name and the returned gold, keeping the
        /// profile's MJChip. A null or empty message, including after a failed request, becomes a
        /// fixed fallback text.
        /// </summary>
        IEnumerator changeNicknameTask(string nickname, Action<string> result)
        {
            bool isChanged = false;
            bool busy = true;
            string message = null;
            int afterGold = 0;
            using (new BusyAuth("ChangeNicknamePage.changeNicknameTask"))
            {
                ApplicationServerAPI.RequestChangeNickname(
                    nickname,
                    (success_, stat_, message_, afterGold_, changed_) =>
                    {
                        busy = false;
                        if (success_)
                        {
                            message = message_;
                            afterGold = afterGold_;
                            isChanged = changed_;
                        }
                    });
                while (busy)
                {
                    yield return null;
                }
            }

            if (isChanged)
            {
                parent.playerInfoWindow.UpdateProfileNickname(nickname);
                var prof = UserDataManager.GetNullableData<PlayerProfileData>(UserDataType.PlayerProfile);
                if (prof != null)
                {
                    parent.playerInfoWindow.UpdatePlayerProfile_MJChipAndGold(prof.Value.MJChip, afterGold);
                }
            }

            // The fallback makes sure showResultTask always has text to display.
            message = String.IsNullOrEmpty(message) ? "サーバーに接続できませんでした。\n再ログインしてください。" : message;
            result(message);
        }

        /// <summary>
        /// Last step. It waits until OK is pressed or the page exits.
        /// </summary>
        IEnumerator showResultTask(string message)
        {
            using (var dialog = new MessageDialog(message, MessageDialog.ButtonType.OK))
            {
                bool busy = true;
                dialog.OnPush.AddEventListener( (btn)=>
                {
                    busy = false;
                });

                while (display != null && busy)
                {
                    yield return null;
                }
            }
        }

        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return next;
        }

        /// <summary>
        /// Turns true only after the back button has set next.
        /// </summary>
        public override bool IsFinish()
        {
            return next != null;
        }

        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return prev;
        }

        /// <summary>
        /// Builds the page inside three decorators, with OfficialInfoButtonDecorator outermost.
        /// Callers get the wrapped sequence, not the page itself.
        /// </summary>
        public static SequenceBase<MenuSequenceManager> Create(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent, ShopLocation location)
        {
            return new OfficialInfoButtonDecorator<MenuSequenceManager>(
                new MenuItemTabDecorator<ShopMenu>(
                    new MainMenuButtonDecorator(
                        new ChangeNicknamePage(prev, parent, location),
                        parent),
                    parent),
                parent);
        }
    }
}
