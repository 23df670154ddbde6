/*
 * Displays a challenge card's info panel. The constructor stores the card data and derives
 * InfoType from it. Only for a valid challenge card does it set up the auth controller, whose base
 * component is named after InfoType and comes from the CARD.INFO file set. Start then starts the
 * controller, writes the title, mode and difficulty stars into layers of the resulting player, and
 * snaps it. SetRenewParam only swaps the stored data, and nothing in this class redraws the layers
 * afterwards except Start. Dispose releases the controller.
 */
using System;
using UnityEngine;
using AEU = DraveBex;
using CardItemHeaderClass = MJM.CardItem.CardItemHeader;

namespace MJM.CardItem
{
    /// <summary>チャレンジ情報スター画像管理クラス</summary>
    public class CardItemInfoChallenge : ICardItemInfo, IDisposable
    {
        /// <summary>表示順</summary>
        private enum Priority
        {
            Base = 0,   // 背景
        }

        /// <summary>AE上のタイトル位置距離</summary>
        private const int titleWidth = 180;

        /// <summary>カード種類</summary>
        public enum Type
        {
            UNKNOWN = 0,
            /// <summary>
            /// The name CHALLENGE is also the component name, because initCardAuth passes
            /// InfoType.ToString() as the base component.
            /// </summary>
            CHALLENGE,
        }

        /// <summary>表示順Start、作成時に指定</summary>
        private int basePriority;

        /// <summary>作成者クラス</summary>
        private MJM.SequenceAuthController.AuthController authController
            = new MJM.SequenceAuthController.AuthController();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cardParam">情報を表示するチャレンジ情報</param>
        /// <param name="priority">表示順Start</param>
        /// <param name="screenManager">AEスクリーンマネージャー</param>
        public CardItemInfoChallenge(
            CardItemHeader cardParam,
            int priority,
            AEAuthScreenManager screenManager = null
        )
        {
            // CardParam must be assigned before getInfoType runs, because the validity check reads
            // it; basePriority must be set before initCardAuth, which reads it.
            this.CardParam = cardParam;
            this.basePriority = priority;
            // challengeParam returns null unless the card is valid, and getInfoType then returns
            // UNKNOWN.
            this.InfoType = this.getInfoType(this.challengeParam);
            if (this.InfoType == Type.UNKNOWN)
            {
                // For an unknown type no auth is set up, and Start returns early because IsVaild
                // is false.
                return;
            }
            // initCardAuth reads InfoType, so it has to run after InfoType is assigned above.
            this.initCardAuth(screenManager);
        }

        /// <summary>
        /// リソース管理クラスにあるCardParamWrapperにアクセスするプロパティ
        /// </summary>
        public CardItemHeader CardParam { get; set; }

        /// <summary>
        /// 挑戦情報スター画像として表示しているプレイヤー
        /// </summary>
        public DraveBex.AEPlayer GetPlayer
        {
            get { return this.authController.authPlayer; }
        }

        /// <summary>
        /// 操作前チェック
        /// </summary>
        public bool IsVaild
        {
            get
            {
                if (this.CardParam == null)
                {
                    return false;
                }
                if (this.CardParam.Type != CardType.Challenge)
                {
                    return false;
                }
                // A card whose type tag says Challenge but which is not a CardItemChallenge
                // instance is rejected here. As a result, challengeParam never yields null for a
                // card that passed.
                if (this.CardParam as CardItemChallenge == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 表示するチャレンジ情報
        /// </summary>
        private CardItemChallenge challengeParam
        {
            get
            {
                // Start dereferences this value without its own null check and relies on the
                // IsVaild guard at its top.
                if (this.IsVaild == false)
                {
                    return null;
                }
                return this.CardParam as CardItemChallenge;
            }
        }

        /// <summary>
        /// 情報タイプ
        /// </summary>
        public CardItemInfoChallenge.Type InfoType
        {
            get;
            // InfoType is fixed once in the constructor; SetRenewParam does not recompute it.
            private set;
        }

        /// <summary>
        /// 終了する前の処理
        /// </summary>
        public void Dispose()
        {
            this.authController.Dispose();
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

            // The controller is started first because the three setters below look up layers on
            // authController.authPlayer.
            this.authController.Start();

            // The title shown is the card's ShortName.
            this.setTitle(this.challengeParam.ShortName);
            this.setMode(this.challengeParam.Mode);
            this.setDifficulity(this.challengeParam.Difficulty);

            this.Snap(snapPlayer, snapLayerName);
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

            // With no snap target the method returns without moving the panel, unlike the
            // challenge icon, which falls back to a layout layer.
            if (snapPlayer == null || snapLayerName == string.Empty)
            {
                return;
            }

            DraveBex.AEFunctions.SnapToAELayer(snapPlayer, snapLayerName, this.authController.authPlayer.gameObject.transform);
        }
        
        /// <summary>
        /// 表示の切り替え
        /// </summary>
        /// <param name="dispFlag">表示の可否</param>
        public void Disp(bool dispFlag)
        {
            this.authController.Disp(dispFlag);
        }

        /// <summary>
        /// 挑戦データの更新
        /// </summary>
        /// <param name="renewParam">更新するチャレンジカード</param>
        public void SetRenewParam(CardItemHeader renewParam)
        {
            if (this.IsVaild == false)
            {
                return;
            }
            // renewParam must not be null, since its Type is read directly. A card of a different
            // type is ignored.
            if (this.CardParam.Type != renewParam.Type)
            {
                return;
            }
            // Only the data is replaced; InfoType and the title, mode and star layers keep showing
            // the old card.
            this.CardParam = renewParam;
        }

        /// <summary>
        /// 表示する情報を初期化
        /// </summary>
        /// <param name="challengeParam">表示する挑戦情報</param>
        /// <returns>情報種類</returns>
        private CardItemInfoChallenge.Type getInfoType(CardItemChallenge challengeParam)
        {
            // The result comes from IsVaild on CardParam, not from the argument: a valid challenge
            // card gives CHALLENGE and anything else gives UNKNOWN.
            if (this.IsVaild == false)
            {
                return Type.UNKNOWN;
            }
            return Type.CHALLENGE;
        }

        /// <summary>
        /// AEコンポーネント関連の初期化
        /// </summary>
        /// <param name="screenManager">AEスクリーンマネージャー</param>
        private void initCardAuth(
            AEAuthScreenManager screenManager
        )
        {
            var basePartsAuthParam = new MJM.SequenceAuthController.AuthParam(
                this.InfoType.ToString(),
                this.basePriority,
                AEU.WrapMode.Once, false, false
            );

            // No parts list is passed, and the parts priority is the same basePriority as the base
            // component.
            this.authController.setAuthParams(
                DraveBex.FileSets.CARD.INFO.FileSet,
                basePartsAuthParam,
                null,
                this.basePriority,
                screenManager,
                true,
                null
            );
        }

        /// <summary>
        /// タイトルの表示を更新
        /// </summary>
        /// <param name="title">カードのタイトル</param>
        private void setTitle(string title)
        {
            var textFoot = this.authController.authPlayer.FindTextLayerByPath("TITLE__TEXT");

            // If the TITLE__TEXT layer is not found, the title is left unchanged.
            if (textFoot == null)
            {
                return;
            }

            textFoot.Text = title;
            // The width is read after the new text is set, so it measures the new title.
            if (textFoot.Width > titleWidth)
            {
                // Wide titles are squeezed to 180 units; for example, a width of 360 gives scaleX
                // 0.5.
                var scale = titleWidth / textFoot.Width;
                textFoot.Layer.scaleX = scale;
            }
            else
            {
                // Titles at or under the limit reset scaleX to 1, so a squeeze from an earlier,
                // longer title does not carry over.
                textFoot.Layer.scaleX = 1.0f;
            }
        }

        /// <summary>
        /// ゲームモードの演出表示を更新
        /// </summary>
        /// <param name="mode">ゲームモード</param>
        private void setMode(TargetMode mode)
        {
            AE.ILayer layerTonpu = DraveBex.AEFunctions.FindLayerByPath(this.authController.authPlayer.composition, "GAMEMODE/MODE/TONPU");
            AE.ILayer layerSanma = DraveBex.AEFunctions.FindLayerByPath(this.authController.authPlayer.composition, "GAMEMODE/MODE/SANMA");

            // OfficialTonpu shows the TONPU layer and hides SANMA; OfficialSanma does the reverse.
            if (mode == TargetMode.OfficialTonpu)
            {
                this.authController.setVisibleLayer(layerTonpu, true);
                this.authController.setVisibleLayer(layerSanma, false);
            }
            else if (mode == TargetMode.OfficialSanma)
            {
                this.authController.setVisibleLayer(layerTonpu, false);
                this.authController.setVisibleLayer(layerSanma, true);
            }
            else
            {
                // For any other mode, visibility is set using an empty layer name instead of
                // choosing TONPU or SANMA.
                DraveBex.AEFunctions.SetVisibleLayer(this.authController.authPlayer, string.Empty, true);
            }
        }

        /// <summary>
        /// チャレンジの難易度表示をを更新。
        /// AEの合成演出である&1~5星&を表示するためのもの
        /// </summary>
        /// <param name="difficulity">難易度を示す数値</param>
        private void setDifficulity(CardDifficulty difficulity)
        {
            // The stars are filled up to the difficulty; for example, difficulty _3 shows stars 1
            // to 3 and hides 4 and 5.
            for (var i = CardDifficulty._1; i <= CardDifficulty._5; i++)
            {
                int iValue = (int)i;

                // The path is built from the enum's underlying integer, so the star layers must be
                // named by those integers.
                string layerName = "DIFFICULTY/NUM/" + iValue.ToString();

                AE.ILayer layerObj = DraveBex.AEFunctions.FindLayerByPath(this.authController.authPlayer.composition, layerName);

                // A star layer that is missing is skipped, and the loop moves on to the next star.
                if (layerObj != null)
                {
                    // The comparison uses the enum's underlying values. A difficulty below _1
                    // hides every star, and one above _5 shows all five.
                    if (i <= difficulity)
                    {
                        this.authController.setVisibleLayer(layerObj, true);
                    }
                    else
                    {
                        this.authController.setVisibleLayer(layerObj, false);
                    }
                }
            }
        }
    }
}
