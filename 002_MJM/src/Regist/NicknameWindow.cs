/*
 * Builds the nickname entry window from an AE player, with a text field and an OK button placed on
 * layers of that player and an error label inside it. When the text field fires its detach event,
 * adjustNickname rewrites the text by substituting symbols, removing characters that do not encode
 * to Shift-JIS and trimming to the byte limit. It then writes the result back to the field and
 * recomputes whether the OK button is shown. Every text change toggles a blank-input notice. After
 * the OK push animation ends, OnOKButtonDown fires only while Nickname is non-empty, and listeners
 * read Nickname from the sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AE;
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEWidget;
using MJM.Network;
using UnityEngine;

namespace Regist
{
    /// <summary>
    /// プレイヤーの名前を決めるウインドウ
    /// </summary>
    public class NicknameWindow : IDisposable
    {
        /// <summary>
        /// The limit is counted in bytes of MJM.SJISEncoder output, not in characters. For example,
        /// if every full-width character encodes to two bytes, seven of them reach the limit. The
        /// same number is also given to the text field as its display length.
        /// </summary>
        private static readonly int MaxNicknameByteSize = 14;

        /// <summary>
        /// このインスタンスの認証画面用AEプレイヤー
        /// </summary>
        AEPlayer windowAuthPlayer = null;

        /// <summary>
        /// テキストフィールド用ウィジェット
        /// </summary>
        AEWidgetTextField textField = null;

        /// <summary>
        /// ボタン用ウィジェット
        /// </summary>
        LoopPushMarkerButton okButton = null;

        /// <summary>
        /// エラーメッセージラベル
        /// </summary>
        AEWidget.Footage.FontFootage messageLabel = null;

        /// <summary>
        /// OKボタンが押された際に通知されるイベント
        /// </summary>
        public EventHandlerObject OnOKButtonDown = new EventHandlerObject();

        /// <summary>
        /// ニックネームを取得する
        /// </summary>
        public string Nickname { get; private set; }

        /// <summary>
        /// ニックネーム選択ウインドウのインスタンスを生成する。
        /// </summary>
        /// <param name="nickname">ニックネーム</param>
        public NicknameWindow(string nickname, string errorMessage)
        {
            // A null nickname becomes empty, so the text field is given a string and the validity
            // check below sees an empty value.
            Nickname = (nickname == null ? string.Empty : nickname);

            windowAuthPlayer = AEItemCreator.CreateAEPlayar(
                FileSets.MENU.REGIST.CompList.WINDOW_NEWREG,
                RegistAEManager.Instance.RegistAeFileSet,
                RegistAEManager.Instance.UserScreenManager);
            // The window animation loops for as long as the window exists, and its priority is set
            // to 1.
            windowAuthPlayer.wrapMode = AEU.WrapMode.Loop;
            windowAuthPlayer.priority = 1;
            windowAuthPlayer.Play();

            // テキストフィールドウィジットの設定
            {
                textField = new AEWidgetTextField(RegistAEManager.Instance.RegistAeFileSet,
                    FileSets.MENU.REGIST.CompList.TEXTFIELD,
                    3,
                    RegistAEManager.Instance.UserScreenManager,
                    "MAIN__TEXT",
                    "LOOP",
                    "INPUT");
                // The field is prefilled with the current nickname, so a user sent back after a
                // rejected name sees what they typed before.
                textField.WriteTargetText = Nickname;
                textField.TargetKeyboardType = KeyboardWrapperLib.KeyboardType.Default;
                // Input is cleaned up only when the field fires its detach event, not on every
                // keystroke, so Nickname can lag behind the visible text until then.
                textField.OnDetach.AddEventListener(sender =>
                {
                    adjustNickname();
                });
                // The blank notice follows the live field text on every change, independent of the
                // cleanup above.
                textField.OnTextChange.AddEventListener(sender =>
                {
                    updateBlankNotice();
                });
                textField.MaxTextDispLength = MaxNicknameByteSize;
                // This first call makes the notice match the prefilled text before any edit
                // happens.
                updateBlankNotice();
            }

            // OKボタンの設定
            {
                okButton = new LoopPushMarkerButton(RegistAEManager.Instance.RegistAeFileSet,
                    FileSets.MENU.REGIST.CompList.BUTTON_OK,
                    2,
                    RegistAEManager.Instance.UserScreenManager);
                // Validity is checked again when the push animation finishes, so a push that ends
                // while Nickname is empty notifies nobody.
                okButton.OnPushAnimEnded.AddEventListener(sender =>
                {
                    if (isValidNickname(Nickname))
                    {
                        OnOKButtonDown.Exec(this);
                    }
                });
                okButton.OnPush.AddEventListener(sender =>
                {
                    SoundManager.requestSystemSE(global::Sound.SoundDefines.SYS_SE_TOUCH_DECIDE);
                });
                // The button starts hidden when the nickname is empty or an error message was
                // passed in. A user sent back with an error must therefore trigger the detach
                // event once, because adjustNickname re-evaluates visibility at its end even when
                // the text is unchanged.
                setOKButtonActive(isValidNickname(Nickname) && String.IsNullOrEmpty(errorMessage));
            }

            // The text field and the button are moved onto the position layers of the window
            // player.
            AEFunctions.SnapToAELayer(windowAuthPlayer, "TEXTFIELD_NICKNAME__POS", textField.transform);
            AEFunctions.SnapToAELayer(windowAuthPlayer, "BUTTON_OK__POS", okButton.transform);

            messageLabel = windowAuthPlayer.FindTextLayer("TEXTFIELD_NAME_ERROR__TEXT");
            // A null error message shows as an empty label.
            messageLabel.Text = errorMessage == null ? string.Empty : errorMessage;
        }
        /// <summary>
        /// Used where no error is to be shown, for example by the NG word check screen.
        /// </summary>
        public NicknameWindow(string nickname)
            : this(nickname, null)
        {
        }

        #region [NicknameContainerImpl.IDisposable]

        /// <summary>
        /// このインスタンスが保持するリソースの解放。
        /// </summary>
        public void Dispose()
        {
            // Widgets are released before the window player that they were placed on is destroyed.
            if (okButton != null)
            {
                okButton.Dispose();
            }
            if (textField != null)
            {
                textField.Dispose();
            }
            if (windowAuthPlayer != null)
            {
                AEItemCreator.DestroyAEPlayer(windowAuthPlayer);
                windowAuthPlayer = null;
            }
        }

        #endregion

        /// <summary>
        /// 入力チェック
        /// </summary>
        private void adjustNickname()
        {
            // Reprocessing happens only when the field text differs from the stored nickname.
            // Replacement runs first, removal second and trimming last, so the byte count includes
            // the full-width substitutes. For example, "a/b" becomes "a／b" before it is measured.
            if (this.Nickname != textField.WriteTargetText)
            {
                this.Nickname = textField.WriteTargetText;

                // 文字列置き換え処理
                RegistSettings.ReplaceNicknameStrings.Keys.ToList().
                    ForEach(key =>
                    {
                        // No replacement value is also a key, so the result does not depend on the
                        // order in which the dictionary keys are enumerated.
                        this.Nickname = this.Nickname.Replace(key, RegistSettings.ReplaceNicknameStrings[key]);
                    });

                // ShiftJISに変換できない文字を除く処理
                bool isRemoved;
                // Removal comes before trimming, so trimming measures only the characters that
                // will be kept.
                this.Nickname = removeInvalidSJISCode(this.Nickname, out isRemoved);

                // MaxNicknameByteSize で切る
                bool isTrimmed; 
                // The result can be shorter than the field text, so it is written back below to
                // keep the field and Nickname identical.
                this.Nickname = trimming(this.Nickname, MaxNicknameByteSize, out isTrimmed);

                // 整形後のニックネームを表示する
                textField.WriteTargetText = this.Nickname;

                // Any other outcome clears the label, which also removes an error message that the
                // constructor was given.
                if (isRemoved || isTrimmed) // 変換が必要な入力があった
                {
                    // メッセージに変換発生を表示する
                    messageLabel.Text = "削除された文字があります。";
                }
                else
                {
                    // メッセージを消す
                    messageLabel.Text = string.Empty;
                }
            }
            setOKButtonActive(isValidNickname(Nickname));
        }

        /// <summary>
        /// OKボタンの表示/非表示を切り替える
        /// </summary>
        /// <param name="active">表示させるか非表示にするか</param>
        private void setOKButtonActive(bool active)
        {
            if (okButton != null)
            {
                // Hiding the button is the only gating shown here; nothing disables it separately.
                okButton.Visible = active;
            }
        }

        /// <summary>
        /// 空白時のヘルプ表示の更新
        /// </summary>
        private void updateBlankNotice()
        {
            // The layer is looked up in the text field's own player on every call rather than
            // cached.
            var blannkNotice = textField.aePlayer.FindTextLayer("BLANK_NOTICE__TEXT");
            var blankNoticeLayer = blannkNotice.Layer;
            bool active = string.IsNullOrEmpty(textField.WriteTargetText);
            // Both video and audio are switched, so the notice layer is fully off whenever the
            // field holds any text.
            blannkNotice.Layer.videoActive = active;
            blankNoticeLayer.audioActive = active;
        }

        /// <summary>
        /// 指定ニックネームが正しいかどうのか判定する
        /// </summary>
        /// <param name="nickname">ニックネーム</param>
        /// <returns></returns>
        private static bool isValidNickname(string nickname)
        {
            // Only emptiness is checked here; inappropriate words are judged by the server in
            // CheckNGWordSequence.
            return (!string.IsNullOrEmpty(nickname));
        }

        /// <summary>
        /// SJISでエンコードしたバイト数が指定サイズ以下になるまで
        /// 文字列を刈り込む
        /// </summary>
        /// <param name="text"></param>
        /// <param name="byteSize"></param>
        /// <returns></returns>
        private static string trimming(string text, int byteSize, out bool isTrimmed)
        {
            isTrimmed = false;
            var trimText = text;
            // The text is re-encoded after each removal of its last UTF-16 character until the
            // encoded length is at most byteSize. For example, 8 two-byte characters (16 bytes)
            // lose one character and stop at 14. Empty text never enters the loop.
            while (MJM.SJISEncoder.Encode(trimText).Length > byteSize)
            {
                trimText = trimText.Remove(trimText.Length - 1);

                isTrimmed = true;
            }
            return trimText;
        }

        /// <summary>
        /// ShiftJISに置換できないコードを削除する
        /// </summary>
        /// <param name="text"></param>
        private static string removeInvalidSJISCode(string text, out bool isRemoved)
        {
            isRemoved = false;
            var result = string.Empty;
            // Each character is encoded on its own, so a character is judged without regard to its
            // neighbours.
            foreach (char c in text)
            {
                var str = c.ToString();

                try
                {
                    var encoded = MJM.SJISEncoder.Encode(str);

                    // A character other than a real space that comes back as the single byte of a
                    // space is treated as one the encoder could not map, and it is dropped.
                    if(str != " " && encoded.Length == 1 && encoded[0] == (byte)' ')
                    {
                        isRemoved = true;
                    }
                    else
                    {
                        // Kept characters are appended in their original order.
                        result += str;
                    }
                }
                catch(Exception e)
                {
                    // An encoding exception drops only that character; the exception is logged and
                    // the loop continues.
                    isRemoved = true;
                    Debug.LogException(e);
                }
            }
            return result;
        }
    }
}
