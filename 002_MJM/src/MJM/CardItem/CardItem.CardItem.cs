/*
 * Declares the contracts that card item views implement and the enums they use. ICardItemDisplay
 * shows a card at a given CardPosition and can attach an ICardItemInfo to it. Two internal
 * interfaces add bingo line and perfect effects, and challenge success, failure and box effects.
 * ICardItemIcon and ICardItemInfo are views that snap onto a layer of an AEPlayer. All three
 * public views carry a CardItemHeader and are IDisposable.
 */
using System;
using UnityEngine;
using AEWidget;
using DraveBex;

namespace MJM.CardItem
{
    /// <summary>
    /// Non is the zero value, so a default LineStatus reads as Non.
    /// </summary>
    public enum LineStatus
    {
        // 未達成
        Non,
        Reach,
        Bingo,
        NowBingoGame,
        NowBingoKyoku,
    }

    /// <summary>
    /// Extends IDisposable, so whoever holds a display is expected to dispose it.
    /// </summary>
    public interface ICardItemDisplay : IDisposable
    {
        CardItemHeader CardParam { get; set; }

        int GetBasePriority { get; }
        int GetMaxPriority { get; }

        AEPlayer GetPlayer { get; }

        bool IsVaild { get; }

        /// <summary>
        /// Both Start and SnapInfo default position to CardPosition.None, and SnapInfo also takes
        /// the ICardItemInfo to attach.
        /// </summary>
        void Start(MJM.CardItem.CardPosition position = MJM.CardItem.CardPosition.None);
        void SnapInfo(ICardItemInfo cardInfo, MJM.CardItem.CardPosition position = MJM.CardItem.CardPosition.None);

        void Disp(bool dispFlag);

        /// <summary>
        /// The start and end renew calls pass the new header, while UpdateRenewAction takes no
        /// argument.
        /// </summary>
        void StartRenewAction(CardItemHeader renewParam);
        void UpdateRenewAction();
        void EndRenewAction(CardItemHeader renewParam);

        void Resume(CardItemHeader cardParam);
    }

    /// <summary>
    /// The bingo and challenge extras are internal, so only this assembly can use them.
    /// </summary>
    internal interface ICardItemDisplayBingo
    {
        void SetNowBingoLineResult(int lineNo);
        void ResetNowBingoLine();

        MJM.Item.TreasureBoxKind GetTreasureBoxKind(int lineNo);

        /// <summary>
        /// RequestPerfect defaults to no delay with seFlag true, and IsPerfectEnd and CancelPerfect
        /// query and stop that request.
        /// </summary>
        void RequestPerfect(float delay = 0.0f, bool seFlag = true);
        bool IsPerfectEnd();
        void CancelPerfect();

        void SnapLayout(MJM.CardItem.CardPosition position = MJM.CardItem.CardPosition.None);
    }

    internal interface ICardItemDisplayChallenge
    {
        void RequestSuccess();
        void RequestFail();
        bool IsSuccessFailEnd();
        void RequestBoxUp(int no);
        bool IsBoxUpEnd();
    }

    /// <summary>
    /// カード自身にCardParamを所持してもらと、手作りカード、メインメニュー、スキャンなど
    /// カードアイテムを表現しなければならない状況下でシーン横断で参照可能になると考えた。
    /// </summary>
    public interface ICardItemIcon : IDisposable
    {
        /// <summary>
        /// 機能に必要なカードの情報
        /// </summary>
        CardItemHeader CardParam { get; set; }

        AEPlayer GetPlayer { get; }

        bool IsVaild { get; }

        void Start(AEPlayer snapPlayer = null, string snapLayerName = "");
        void Snap(AEPlayer snapPlayer, string snapLayerName);

        void Disp(bool dispFlag);

        /// <summary>
        /// Unlike ICardItemInfo.SetRenewParam, this one also takes a PopScene, declared in the
        /// CardItemIcon namespace below.
        /// </summary>
        void SetRenewParam(CardItemHeader renewParam, MJM.CardItem.CardItemIcon.PopScene popScene);

        // バインダーから選択して、選択先に残してエディットScene切り替え(エディット→バインダー選択→エディットシーンへ切り替えて複数回錬成したい場合)
        void Resume(CardItemHeader cardParam);
    }

    /// <summary>
    /// 各Position専用の表現を行うことが出来る
    /// </summary>
    public interface ICardItemInfo : IDisposable
    {
        /// <summary>
        /// 機能に必要なカードの情報
        /// </summary>
        CardItemHeader CardParam { get; set; }

        AEPlayer GetPlayer { get; }

        bool IsVaild { get; }

        void Start(AEPlayer snapPlayer = null, string snapLayerName = "");
        void Snap(AEPlayer snapPlayer, string snapLayerName);

        void Disp(bool dispFlag);

        void SetRenewParam(CardItemHeader renewParam);
    }

    /// <summary>
    /// Values are implicit, from 0 for Menu to 4 for ResultGray, in declaration order.
    /// </summary>
    public enum IconType
    {
        Menu,
        Game,
        GameGray,
        Result,				
        ResultGray,
    }

    /// <summary>
    /// Unknown is 0, so an unset TargetMode reads as Unknown.
    /// </summary>
    public enum TargetMode
    {
        Unknown = 0,
        OfficialTonpu = 1,  // 東風戦
        OfficialSanma = 2,  // 三麻
    }
}

namespace MJM.CardItem.CardItemIcon
{
    /// <summary>
    /// A pop message is started for a PopScene, checked with IsPopMessage, or cancelled.
    /// </summary>
    public interface ICardItemIconPopMessage
    {
        void StartPopMessage(PopScene popScene);
        bool IsPopMessage();
        void CancelPopMessage();
    }

    /// <summary>
    /// None is 0, the default for an unset PopScene.
    /// </summary>
    public enum PopScene
    {
        None = 0,
        Score = 1,
        Result = 2,
        Haipai = 3,
    }
}
