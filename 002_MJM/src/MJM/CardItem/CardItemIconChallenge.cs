/*
 * Draws one challenge card as an animated icon through an AuthController. The base composition is
 * chosen from the icon type and the card's rarity, and text, success/failure, "+1" and batsu
 * overlays are layered on top of it. Start runs the controller, fills in the text and overlay
 * state and positions the icon. SetRenewParam compares the old card with a new one through
 * PopMessage, queues any resulting message in PopMessageManager and then swaps in the new card.
 * StartPopMessage shows the queued overlay for a scene, and IsPopMessage hides the batsu once the
 * display time is over. Text and overlay updates take effect only for IconType.Game.
 */
using System;
using UnityEngine;
using AEU = DraveBex;
using SQAUTH = MJM.SequenceAuthController;
using CardItemHeaderClass = MJM.CardItem.CardItemHeader;

namespace MJM.CardItem
{
    /// <summary>
    /// 挑戦アイコン
    /// </summary>
    public class CardItemIconChallenge : ICardItemIcon, CardItemIcon.ICardItemIconPopMessage, IDisposable
    {
        /// <summary>表示順</summary>
        public enum Priority
        {
            Base = 0,    // 背景
            Parts,       // 演出パーツ
            PopBox,      // ポップメッセージ
        }

        /// <summary>表示順Start、作成時に指定</summary>
        private int basePriority;

        /// <summary>挑戦アイコンの種類</summary>
        private IconType iconType;

        /// <summary>作成者クラス</summary>
        private MJM.SequenceAuthController.AuthController authController
            = new MJM.SequenceAuthController.AuthController();

        /// <summary>ゲーム用挑戦アイコンのAEリソース名ベース</summary>
        private readonly string[] baseGameAuthNameList =
        {
            DraveBex.FileSets.CARD.USERCARD.CompList.NO_CARD,
            DraveBex.FileSets.CARD.USERCARD.CompList.GAME_CHALLENGE_NORMAL,
            DraveBex.FileSets.CARD.USERCARD.CompList.GAME_CHALLENGE_NORMAL,
            DraveBex.FileSets.CARD.USERCARD.CompList.GAME_CHALLENGE_SILVER,
            DraveBex.FileSets.CARD.USERCARD.CompList.GAME_CHALLENGE_GOLD,
        };

        /// <summary>メニュー用挑戦アイコンのAEリソース名ベース</summary>
        private readonly string[] baseMenuAuthNameList = 
        {
            DraveBex.FileSets.CARD.USERCARD.CompList.NO_CARD,
            DraveBex.FileSets.CARD.USERCARD.CompList.MENU_CHALLENGE_NORMAL,
            DraveBex.FileSets.CARD.USERCARD.CompList.MENU_CHALLENGE_NORMAL,
            DraveBex.FileSets.CARD.USERCARD.CompList.MENU_CHALLENGE_SILVER,
            DraveBex.FileSets.CARD.USERCARD.CompList.MENU_CHALLENGE_GOLD,
        };

        /// <summary>失敗成功以外の演出に使用するコンポーネント名</summary>
        private MJM.SequenceAuthController.AuthParam[] partsAuthParms =
        {
            new MJM.SequenceAuthController.AuthParam(
                DraveBex.FileSets.CARD.USERCARD.CompList.GAME_LAYOUT,
                AEU.WrapMode.Once,
                false, false
            ),
        };

        /// <summary>失敗成功以外の演出に使用するコンポーネント名</summary>
        private MJM.SequenceAuthController.AuthParam[] partsAuthParms_Result =
        {
            new MJM.SequenceAuthController.AuthParam(
                DraveBex.FileSets.CARD.USERCARD.CompList.RESULT_LAYOUT,
                AEU.WrapMode.Once,
                false, false
            ),
        };

        /// <summary>ポップメッセージの管理クラス</summary>
        private MJM.CardItem.CardItemIcon.PopMessageManager popManager
            = new MJM.CardItem.CardItemIcon.PopMessageManager();

        /// <summary>ポップメッセージの生成クラス</summary>
        private MJM.CardItem.CardItemIcon.PopMessage popMessage
            = new MJM.CardItem.CardItemIcon.PopMessage();


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cardParam">挑戦データ</param>
        /// <param name="basePriority">表示順Start</param>
        /// <param name="iconType">挑戦アイコンの使用場所</param>
        /// <param name="screenManager">AEレイヤー限定スクリーンマネージャ</param>
        public CardItemIconChallenge(
            CardItemHeaderClass cardParam,
            int basePriority,
            IconType iconType,
            AEAuthScreenManager screenManager = null
        )
        {
            // The fields are assigned before initCardAuth because it reads CardParam, iconType and
            // basePriority through IsVaild and challengeParam.
            this.CardParam = cardParam;
            this.basePriority = basePriority;
            this.iconType = iconType;

            this.initCardAuth(screenManager);
        }

        /// <summary>
        /// リソース管理クラスにあるCardParamWrapperにアクセスするプロパティ
        /// </summary>
        public CardItemHeader CardParam { get; set; }


        /// <summary>
        /// 挑戦アイコンとして表示しているプレイヤー
        /// </summary>
        public DraveBex.AEPlayer GetPlayer
        {
            get
            {
                return this.authController.authPlayer;
            }
        }

        /// <summary>
        /// 操作前のチェック
        /// </summary>
        public bool IsVaild
        {
            get
            {
                // The same three checks as PopMessage.GetMessage apply here: the card is non-null,
                // is typed Challenge and is castable to CardItemChallenge.
                if (this.CardParam == null)
                {
                    return false;
                }

                if (this.CardParam.Type != CardType.Challenge)
                {
                    return false;
                }

                if (this.CardParam as CardItemChallenge == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 挑戦データ
        /// </summary>
        private CardItemChallenge challengeParam
        {
            get
            {
                // Returns null for an invalid card rather than a wrongly typed object.
                if (this.IsVaild == false)
                {
                    return null;
                }

                return this.CardParam as CardItemChallenge;
            }
        }


        /// <summary>
        /// 破棄前処理
        /// </summary>
        public void Dispose()
        {
            // Releases the animation controller and clears any pending or showing pop message.
            this.authController.Dispose();
            this.popManager.Dispose();
        }

        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="snapPlayer">揃えに使用するプレイヤー</param>
        /// <param name="snapLayerName">揃えに使用するレイヤー名</param>
        public void Start(DraveBex.AEPlayer snapPlayer = null, string snapLayerName = "")
        {
            if (this.IsVaild == false)
            {
                return;
            }

            // The controller is started before the layer updates and Snap, which all work on
            // authController.authPlayer.
            this.authController.Start();

            this.setTextLayert(this.authController.authPlayer, this.challengeParam);
            this.setSuccessOrFailByCurrentParam();
            // The "+1" overlay starts hidden; it is shown only through StartPopMessage.
            this.setPlusOne(this.authController.authPlayer, false);

            this.Snap(snapPlayer, snapLayerName);
        }

        /// <summary>
        /// 再表示時の処理
        /// </summary>
        /// <param name="cardParam">適用する挑戦データ</param>
        public void Resume(CardItemHeader cardParam)
        {
            if (this.IsVaild == false)
            {
                return;
            }

            // If the player has not been created yet, Resume returns without storing the new card.
            // Validity is checked on the old CardParam, not on the argument.
            if (this.authController.authPlayer == null)
            {
                return;
            }

            // Only the success/failure overlays are refreshed; the text layers keep the values set
            // in Start.
            this.CardParam = cardParam;
            this.setSuccessOrFailByCurrentParam();
        }

        /// <summary>
        /// スナップ設定
        /// </summary>
        /// <param name="snapPlayer">揃えに使用するプレイヤー</param>
        /// <param name="snapLayerName">揃えに使用するレイヤー名</param>
        public void Snap(DraveBex.AEPlayer snapPlayer, string snapLayerName)
        {
            if (this.IsVaild == false)
            {
                return;
            }

            // With no snap target, the icon is centred on its own anchor and then positioned from
            // a temporary layout part.
            if (snapPlayer == null || snapLayerName == string.Empty)
            {
                DraveBex.AEFunctions.SetAnchorPoint(this.authController.authPlayer.gameObject, AEU.LayoutPivot.MiddleCenter);

                DraveBex.AEPlayer player = null;
                // The Result and ResultGray types read their position from RESULT_LAYOUT; every
                // other type uses GAME_LAYOUT.
                if (this.iconType == IconType.Result || this.iconType == IconType.ResultGray)
                {
                    player = this.authController.requestAuthParts(DraveBex.FileSets.CARD.USERCARD.CompList.RESULT_LAYOUT, string.Empty, MJM.SequenceAuthController.SnapMode.None);
                }
                else
                {
                    player = this.authController.requestAuthParts(DraveBex.FileSets.CARD.USERCARD.CompList.GAME_LAYOUT, string.Empty, MJM.SequenceAuthController.SnapMode.None);
                }

                if(player != null)
                {
                    // The icon is moved onto the layout's "BINGOCARD__POS" layer, and then its X
                    // position is adjusted for the screen's safe area.
                    DraveBex.AEFunctions.SnapToAELayer(player, "BINGOCARD__POS", this.authController.authPlayer.gameObject.transform);
                    ScreenUtil.adjustForSafeArea_posX(this.authController.authPlayer.gameObject);
                }

                // The layout part is requested only to read the anchor position; destroyAuthParts
                // is then called with the GAME_LAYOUT name.
                this.authController.destroyAuthParts(DraveBex.FileSets.CARD.USERCARD.CompList.GAME_LAYOUT, string.Empty);
            }
            else
            {
                // With a target given, the icon snaps to the named layer of the caller's player.
                DraveBex.AEFunctions.SnapToAELayer(snapPlayer, snapLayerName, this.authController.authPlayer);
            }
        }

        /// <summary>
        /// 表示の切り替え
        /// </summary>
        /// <param name="dispFlag">表示の可否</param>
        public void Disp(bool dispFlag)
        {
            // Visibility is forwarded without a validity check.
            this.authController.Disp(dispFlag);
        }

        /// <summary>
        /// 挑戦データの更新
        /// </summary>
        /// <param name="renewParam">新しい挑戦データ</param>
        /// <param name="popScene">ポップメッセージを発生させる演出条件</param>
        public void SetRenewParam(CardItemHeader renewParam, CardItemIcon.PopScene popScene)
        {
            if (this.IsVaild == false)
            {
                return;
            }

            // When the types differ, neither a message is queued nor the card replaced.
            if (this.CardParam.Type != renewParam.Type)
            {
                return;
            }

            // The comparison needs the old CardParam, so it must run before CardParam is
            // reassigned at the end of this method.
            var message = this.popMessage.GetMessage(popScene, this.CardParam, renewParam);
            if (message != string.Empty)
            {
                this.popManager.RequestMessage(popScene, message);
            }

            // "+1" is hidden, and the success/failure overlays are refreshed from the old card
            // because the assignment comes after. The new card's state appears when
            // StartPopMessage reaches its final branch.
            this.setPlusOne(this.authController.authPlayer, false);
            this.setSuccessOrFailByCurrentParam();
            // The card is replaced last, after the old data has been used for the message and the
            // overlays.
            this.CardParam = renewParam;
        }

        /// <summary>
        /// ポップメッセージの演出開始
        /// </summary>
        /// <param name="popScene">ポップメッセージを発生させる演出条件</param>
        public void StartPopMessage(CardItemIcon.PopScene popScene)
        {
            // The message is empty when the scene does not match or nothing is queued; in that
            // case the overlays resync with the current card.
            var message = this.popManager.PopMessage(popScene);
            if (message == CardItemIcon.PopMessage.MessagePlusOne)
            {
                // "+1" stays visible until setPlusOne(false) runs in SetRenewParam, Start or
                // CancelPopMessage; IsPopMessage hides only the batsu.
                this.setPlusOne(this.authController.authPlayer, true);
            }
            else if (message == CardItemIcon.PopMessage.MessageBatsu)
            {
                this.setBatsu(this.authController.authPlayer, true);
            }
            else
            {
                this.setSuccessOrFailByCurrentParam();
            }
        }

        /// <summary>
        /// ポップメッセージの演出中か
        /// </summary>
        public bool IsPopMessage()
        {
            // While the display window is open this returns true. After it expires, the batsu
            // overlay is hidden, but "+1" is left as it is.
            if (this.popManager.IsPopBox())
            {
                return true;
            }

            this.setBatsu(this.authController.authPlayer, false);
            return false;
        }

        /// <summary>
        /// ポップメッセージのキャンセル。
        /// 終局時など強制的にポップメッセージを消したいときに使用する
        /// </summary>
        public void CancelPopMessage()
        {
            // Both overlays are hidden before the manager state is cleared, so nothing stays on
            // screen after cancelling.
            this.setPlusOne(this.authController.authPlayer, false);
            this.setBatsu(this.authController.authPlayer, false);

            this.popManager.CancelPopBox();
        }

        /// <summary>
        /// AEコンポーネント関連の初期化
        /// </summary>
        /// <param name="screenManager">AEレイヤー限定スクリーンマネージャ</param>
        private void initCardAuth(AEAuthScreenManager screenManager)
        {
            // An invalid card falls back to the literal "NO_CARD" composition name.
            string compName = "NO_CARD";
            if (this.IsVaild)
            {

                // The gray icon types use the gray game composition whatever the rarity.
                if (this.iconType == IconType.GameGray || this.iconType == IconType.ResultGray)
                {
                    compName = DraveBex.FileSets.CARD.USERCARD.CompList.GAME_CHALLENGE_GRAY;
                }
                else
                {
                    // Rarity cast to int indexes both five-entry lists, so it must stay within 0
                    // to 4. Indexes 1 and 2 both map to NORMAL; for example, rarity 3 picks
                    // SILVER.
                    var rarity = this.challengeParam.Rarity;

                    //メニュー用をベースに
                    compName = this.baseMenuAuthNameList[(int)rarity];

                    //メニュー用以外ならば
                    if (iconType != IconType.Menu)
                    {
                        // Every non-gray type other than Menu ends up with the game list entry.
                        compName = this.baseGameAuthNameList[(int)rarity];
                    }
                }
            }

            // The base composition is drawn at basePriority.
            var basePartsAuthParam = new MJM.SequenceAuthController.AuthParam(
                compName,
                this.basePriority, AEU.WrapMode.Once, false, false
            );

            SQAUTH.AuthParam[] paramList = null;
            // Result and ResultGray use the result layout parts list; every other type uses the
            // game layout list.
            if (this.iconType == IconType.Result || this.iconType == IconType.ResultGray)
            {
                paramList = this.partsAuthParms_Result;
            }
            else
            {
                paramList = this.partsAuthParms;
            }


            // Parts are given basePriority + 1, one step after the base composition.
            this.authController.setAuthParams(
                DraveBex.FileSets.CARD.USERCARD.FileSet,
                basePartsAuthParam,
                paramList,
                this.basePriority + 1,
                screenManager,
                true,
                null
            );
        }

        /// <summary>
        /// テキスト表示を更新。
        /// ゲーム用アイコンでのみ使用する
        /// </summary>
        /// <param name="player">対象プレイヤー</param>
        /// <param name="challengeParam">表示するチャレンジ情報</param>
        private void setTextLayert(DraveBex.AEPlayer player, CardItemChallenge challengeParam)
        {
            // Text layers are filled only for IconType.Game.
            if (this.iconType != IconType.Game)
            {
                return;
            }


            // For example, UsedGameNum 3 and BaseGameNum 10 give "試合数3/10".
            var strOfProgress = string.Format("試合数{0}/{1}", challengeParam.UsedGameNum, challengeParam.BaseGameNum);

            string[] strign = { string.Empty, "公式東風", "公式三麻" };
            // Mode cast to int indexes a three-entry table, so it must be 0 to 2; index 0 gives
            // empty mode text.
            var mode = strign[(int)challengeParam.Mode];

            // Each text layer is made video-active after its text is set.
            var textObj1 = player.FindTextLayer("MODE__TEXT");
            textObj1.Text = mode;
            textObj1.Layer.videoActive = true;

            var textObj2 = player.FindTextLayer("PROGRESS__TEXT");
            textObj2.Text = strOfProgress;
            textObj2.Layer.videoActive = true;
        }

        /// <summary>
        /// 成功失敗の判定
        /// </summary>
        /// <param name="challengeParam">判定する挑戦データ</param>
        /// <returns>成功失敗</returns>
        private SuccessFailStatus getChallangeSuccessFail(CardItemChallenge challengeParam)
        {
            // Success is checked before failure, so a card that meets both reports Success. Null
            // Contents gives None.
            if (challengeParam.Contents != null)
            {
                if (challengeParam.Contents.IsSuccess(challengeParam))
                {
                    return SuccessFailStatus.Success;
                }
                else if (challengeParam.Contents.IsFailure(challengeParam))
                {
                    return SuccessFailStatus.Fail;
                }
            }
            return SuccessFailStatus.None;
        }

        /// <summary>
        /// 成功失敗の演出を現在のパラメータに合わせて表示
        /// </summary>
        private void setSuccessOrFailByCurrentParam()
        {
            var status = this.getChallangeSuccessFail(this.challengeParam);
            this.setSuccessOrFail(this.authController.authPlayer, status);
        }

        /// <summary>成功演出終了失敗演出</summary>
        /// <param name="player">対象プレイヤー</param>
        /// <param name="status">成功or失敗かどうか</param>
        private void setSuccessOrFail(DraveBex.AEPlayer player, SuccessFailStatus status)
        {
            // Only Game icons carry the SUCCESS and FAILURE layers that are toggled here.
            if (this.iconType != IconType.Game)
            {
                return;
            }

            AE.ILayer sLayer = DraveBex.AEFunctions.FindLayer(player, "SUCCESS");
            AE.ILayer fLayer = DraveBex.AEFunctions.FindLayer(player, "FAILURE");

            bool sVisible = false;
            bool fVisible = false;


            // For None, both layers end up hidden.
            switch (status)
            {
                case SuccessFailStatus.Success:
                    sVisible = true;
                    fVisible = false;
                    break;
                case SuccessFailStatus.Fail:
                    sVisible = false;
                    fVisible = true;
                    break;
                default:
                    break;
            }

            // A layer missing from the composition is skipped instead of being toggled.
            if (sLayer != null)
            {
                this.authController.setVisibleLayer(sLayer, sVisible);
            }

            if (fLayer != null)
            {
                this.authController.setVisibleLayer(fLayer, fVisible);
            }
        }

        /// <summary>
        /// プラス1の演出を表示/非表示
        /// </summary>
        /// <param name="player">対象プレイヤー</param>
        /// <param name="dispFlag">表示の可否</param>
        private void setPlusOne(DraveBex.AEPlayer player, bool dispFlag)
        {
            if (this.iconType != IconType.Game)
            {
                return;
            }

            // The "PLUS_ONE" layer is toggled only when the composition contains it.
            AE.ILayer layer = DraveBex.AEFunctions.FindLayer(player, "PLUS_ONE");

            if (layer != null)
            {
                this.authController.setVisibleLayer(layer, dispFlag);
            }
        }

        /// <summary>
        /// バツの演出を表示/非表示
        /// </summary>
        /// <param name="player">対象プレイヤー</param>
        /// <param name="dispFlag">表示の可否</param>
        private void setBatsu(DraveBex.AEPlayer player, bool dispFlag)
        {
            if (this.iconType != IconType.Game)
            {
                return;
            }

            // The "BATSU" layer is toggled only when the composition contains it.
            AE.ILayer layer = DraveBex.AEFunctions.FindLayer(player, "BATSU");

            if (layer != null)
            {
                this.authController.setVisibleLayer(layer, dispFlag);
            }
        }

        /// <summary>成功失敗</summary>
        private enum SuccessFailStatus
        {
            /// <summary>
            /// None covers an undecided challenge as well as null Contents.
            /// </summary>
            None,
            Success,
            Fail,
        }
    }
}
