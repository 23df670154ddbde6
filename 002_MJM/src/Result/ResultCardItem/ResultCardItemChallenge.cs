/*
 * Plays the result-screen presentation for a challenge card event as a chain of timed steps run by
 * the base class's sequence manager, each queued with manager.SetNext as an entry/update/exit
 * trio. After the card is shown, the outcome read from the card's contents picks a success or
 * failure effect. Only success leads on to the treasure boxes, which open one per reward in
 * cardEvent.rewards, indexed by rewardNum. The box kind for each reward comes from the card's own
 * Rewards array at the same index. A closing wait shows a message naming the outcome, and onSkip
 * jumps ahead by calling the current step's exit.
 */
using UnityEngine;

using DraveBex; //AE再生用ユーティリティ
using MJM.CardItem;
using MJM.Item;
using MJM.Item.Treasure.TreasureBoxDisp;
using MJM.SequenceAuthController;

namespace Result.ResultCardItem
{
	// チャレンジカード
	internal class ResultCardItemChallenge : SequenceAuthController
	{
		public enum CardPriority : int{
			Window			= 2,
			Base			= 3,		// カードの背景
			PartsStart		= 4,		// カードのパーツ
		};
		// シーケンス
		public enum CardSequnce : int { START = 0, SUCCESSFAIL = 1, BOX_OPEN, WAIT, MAX };		// シーケンス
		/// <summary>
		/// None means the contents report neither success nor failure.
		/// </summary>
		public enum SuccessFailType : int{ None = 0, Success = 1, Fail = 2 };					// 成功失敗

		// 値
		private CardEvent						cardEvent = null;
		private CardItemDisplayChallenge		cardDisplayChallenge = null;
		private CardItemInfoChallenge			cardInfoChallenge = null;
		private	TreasureBoxDispManager			treasureBoxDispManager = null;				// 宝箱
		private MessageWindow					messageWindow = null;						// コメントウィンドウ
		/// <summary>
		/// Index shared by cardEvent.rewards and the card's Rewards array. It goes up by one after
		/// each box.
		/// </summary>
		private int								rewardNum = 0;

		private const float waitStartSec		=  5.000000f;	// 開始カード表示じかん
		private const float waitLastSec			= 10.000000f;	// 終了演出後の待ち時間
		/// <summary>
		/// waitSuccessSec and waitFailSec set how long the SUCCESSFAIL step lasts for each outcome.
		/// </summary>
		private const float waitSuccessSec		=  6.200000f;	// 成功演出時間
		private const float waitFailSec			=  6.000000f;	// 失敗演出時間


		/// <summary>
		/// A missing or non-challenge display or info disposes whatever was made and ends the
		/// controller at once. Here the info is created at PartsStart priority.
		/// </summary>
		public ResultCardItemChallenge(CardEvent cardEvent, bool skipEnable) : base(skipEnable){
			this.cardEvent = cardEvent;

			// 表示クラス作成
			ICardItemDisplay	cardDisplay = CardItemDisplayCreator.Create(this.cardEvent.cardItem, (int)CardPriority.Base, AEFunctions.GetAEManager(AEScreens.User), CardDisplayType.Result);
			if(cardDisplay == null){
				this.IsFinish = true;	
				return;
			}
			ICardItemInfo		cardInfo = CardItemInfoCreator.Create(cardEvent.cardItem, (int)CardPriority.PartsStart);
			if(cardInfo == null){
				cardDisplay.Dispose();
				this.IsFinish = true;	
				return;						// カード情報がないなら終了する
			}
			// チャレンジカードチェック
			if((cardDisplay is CardItemDisplayChallenge) && (cardInfo is CardItemInfoChallenge)){											// チャレンジカード
				this.cardDisplayChallenge = (cardDisplay as CardItemDisplayChallenge);
				this.cardInfoChallenge = (cardInfo as CardItemInfoChallenge);
			}
			else{
				cardDisplay.Dispose();
				cardInfo.Dispose();
				this.IsFinish = true;	
				return;
			}

			// 開始
			manager.SetNext(entryStart, updateStart, exitStart);
		}
		// プライオリティ
		public int TreasureBoxPriority{ get{ return (this.cardDisplayChallenge == null)?(int)CardPriority.PartsStart : (int)CardPriority.PartsStart + this.cardDisplayChallenge.GetMaxPriority; } }
		/// <summary>
		/// Example: with a display highest priority of 2, boxes use 4 + 2 = 6 and the message
		/// window 7.
		/// </summary>
		public int MessagePriority { get { return (this.cardDisplayChallenge == null) ? (int)CardPriority.PartsStart + 1 : (int)CardPriority.PartsStart + this.cardDisplayChallenge.GetMaxPriority + 1; } }

		// 終了処理
		public override void Dispose(){
			// Disposes each owned display object that was actually created.
			base.Dispose();

			// 破棄
			if(cardDisplayChallenge != null){ cardDisplayChallenge.Dispose(); }
			if(cardInfoChallenge != null){ cardInfoChallenge.Dispose(); }
			if(treasureBoxDispManager != null){ treasureBoxDispManager.Dispose(); }					// 宝箱
			if(messageWindow != null){ messageWindow.Dispose(); }									// コメントウィンドウ

			return;
		}

		// 入場処理
		public override void OnEntry(){
			base.OnEntry();
			return;
		}

		// 退出処理
		public override void OnExit(){
			base.OnExit();

			// 音停止
			SoundManager.stopAllSE(false);
			return;
		}

		// 更新処理
		public override void OnUpdate(){
			// マネージャー更新処理
			onUpdateSequenceManager();
			return;
		}

		// スキップ処理
		protected override void onSkip(object sender){
			// 待機処理中なら実行しない
			if(IsFinish || manager.Wait1stUpdate()){ return; }

			// On BOX_OPEN skip is only forwarded to the box display, so updateBoxOpen still waits
			// for it to end. The other steps run their exit directly, and WAIT also marks the
			// controller finished.
			switch((CardSequnce)sequence){
			case CardSequnce.START:				// 開始
				exitStart();
				break;
			case CardSequnce.SUCCESSFAIL:			// 成功失敗演出
				exitSuccessFail();
				break;
			case CardSequnce.BOX_OPEN:				// 箱演出
				this.treasureBoxDispManager.Skip();
				break;
			case CardSequnce.WAIT:				// 終了待機
				exitWait();
				this.IsFinish = true;
				break;
			}

			return;
		}

		// 開始処理
		private void entryStart(){
			this.sequence = (int)CardSequnce.START;
			this.manager.StartRestTime(waitStartSec);

			// 表示を開始
			this.cardDisplayChallenge.Start(CardPosition.Result);
			this.cardInfoChallenge.Start(null, string.Empty);
			this.cardDisplayChallenge.SnapInfo(this.cardInfoChallenge, CardPosition.Result);
			return;
		}

		// 更新
		private bool updateStart(){
			// 時間が過ぎたら終了
			if(this.manager.IsFinishRestTime()){ return true; }
			
			return false;
		}

		// 終了
		private bool exitStart(){
			// 次は成功失敗演出
			manager.SetNext(entrySuccessFail, updateSuccessFail, exitSuccessFail);
			return false;
		}

		// 開始処理
		private void entrySuccessFail(){
			this.sequence = (int)CardSequnce.SUCCESSFAIL;

			// 成功失敗を取得
			SuccessFailType	type = getSuccessFailType();

			// 演出を開始
			float	waitSec = 0.0f;
			// When the outcome is None no effect is requested and waitSec stays 0, so the step
			// ends as soon as the timer is checked.
			if(type == SuccessFailType.Success){
				this.cardDisplayChallenge.RequestSuccess();
				waitSec = waitSuccessSec;
			}
			else if(type == SuccessFailType.Fail){
				this.cardDisplayChallenge.RequestFail();
				waitSec = waitFailSec;
			}
			this.manager.StartRestTime(waitSec);
			return;
		}

		// 更新
		private bool updateSuccessFail(){
			// 時間が過ぎたら終了
			if(this.manager.IsFinishRestTime()){ return true; }
			
			return false;
		}

		// 終了
		private bool exitSuccessFail(){
			// 成功の場合
			if(getSuccessFailType() == SuccessFailType.Success){
				manager.SetNext(entryBoxOpen, updateBoxOpen, exitBoxOpen);
			}
			// 失敗の場合
			else{
				// Both failure and None go to the closing wait, so boxes open only on success.
				manager.SetNext(entryWait, updateWait, exitWait);
			}
			return false;
		}

		// 開始処理
		private void entryBoxOpen(){
			this.sequence = (int)CardSequnce.BOX_OPEN;

			// 宝箱表示の準備
			if(treasureBoxDispManager != null){
				// Drops a box display left from an earlier reward before a new one is requested.
				treasureBoxDispManager.Dispose();
				treasureBoxDispManager = null;
			}

			// 宝箱演出のリクエスト
			requestTreasureBox();

			// 宝箱を浮かせる演出を行う
			this.cardDisplayChallenge.RequestBoxUp(this.rewardNum);
			return;
		}

		// 更新
		private bool updateBoxOpen(){
			// 宝箱ないなら終了
			if(treasureBoxDispManager == null){ return true; }

			// 更新後に終了なら終了
			treasureBoxDispManager.Update();
			if(treasureBoxDispManager.IsEnd()){
				return true;
			}

			return false;
		}

		// 終了
		private bool exitBoxOpen(){
			if(treasureBoxDispManager != null){
				treasureBoxDispManager.Dispose();
			}

			// Example: with two rewards, the first box leaves rewardNum at 1 and BOX_OPEN runs
			// again, and the second leaves it at 2, so the card moves to WAIT. With no rewards,
			// requestTreasureBox makes no box, updateBoxOpen ends at once and WAIT follows.
			this.rewardNum++;

			// 報酬がまだあるなら次へ
			if(existReward()){
				manager.SetNext(entryBoxOpen, updateBoxOpen, exitBoxOpen);
			}
			// 待機
			else{
				manager.SetNext(entryWait, updateWait, exitWait);
			}

			return false;
		}

		// 開始処理
		private void entryWait(){
			this.sequence = (int)CardSequnce.WAIT;

			// 終了するまでの時間
			this.manager.StartRestTime(waitLastSec);

			// 成功・失敗情報を取得
			string	message = string.Empty;
			// The outcome is read again here. None leaves the message empty so no window is shown,
			// though the full waitLastSec still runs.
			SuccessFailType	type = getSuccessFailType();
			if(type == SuccessFailType.Success){			// 成功
				message = "課題を達成したため\nこのカードは終了します";
			}
			if(type == SuccessFailType.Fail){				// 失敗
				message = "課題を失敗したため\nこのカードは終了します";
			}

			// コメントを表示
			if(message != string.Empty){
				this.messageWindow = new MessageWindow(message, MessagePriority);
			}
			return;
		}

		// 更新
		private bool updateWait(){
			// 時間が過ぎたら終了
			if(this.manager.IsFinishRestTime()){ return true; }
			
			return false;
		}

		// 終了
		private bool exitWait(){
			// 終了情報表示破棄
			if(this.messageWindow != null){ this.messageWindow.Dispose(); }
			// This is the only exit step that returns true, and it queues nothing after it.
			return true;
		}

		// 成功・失敗を判定する
		private SuccessFailType getSuccessFailType()
		{
			if (!(cardEvent.cardItem is CardItemChallenge)) {
				return SuccessFailType.None;
			}
			CardItemChallenge	card = (this.cardEvent.cardItem as CardItemChallenge);
			if(card == null){ return SuccessFailType.None; }
			// Success is tested before failure, so contents reporting both give Success.
			if(card.Contents.IsSuccess(card)){ return SuccessFailType.Success; }
			if(card.Contents.IsFailure(card)){ return SuccessFailType.Fail; }
			return SuccessFailType.None;
		}

		// 報酬があるか判定
		private bool existReward(){
			// 報酬テーブルがない
			if(this.cardEvent.rewards == null){ return false; }
			// カウント数がオーバー
			if(this.rewardNum >= this.cardEvent.rewards.Length){ return false; }
			// 報酬がある
			return true;
		}
		// 今回もらう報酬
		private RewardData	getNowReward(){
			// 報酬がなければ終了
			if(existReward() == false){ return null; }

			// 報酬のリストを渡す
			return this.cardEvent.rewards[this.rewardNum];
		}

		// 宝箱を開けるリクエスト
		private void requestTreasureBox(){
			// 報酬がなければ終了
			RewardData		reward = getNowReward();
			// Without a current reward the box display stays null, which updateBoxOpen treats as
			// finished.
			if(reward == null){ return; }

			// リクエスト
			TreasureBoxKind[]		kinds = new TreasureBoxKind[]{ getNowRewardBoxKind() };
			ITreasureData[]			datas = new ITreasureData[]{ reward.treasureData };
			// Each request holds one box, with the item location taken from the reward's own data.
			ItemLocationType[]		locations = new ItemLocationType[]{ reward.rewardData.Location.LocationType };
			this.treasureBoxDispManager = new TreasureBoxDispManager(this.TreasureBoxPriority, kinds, datas, true, locations);

			return;
		}

		// 今回の報酬の宝箱種類取得
		private TreasureBoxKind getNowRewardBoxKind(){
			// 報酬がなければ終了
			if(existReward() == false){ return TreasureBoxKind.Unknown; }
			if(this.cardEvent.cardItem is CardItemChallenge == false){ return TreasureBoxKind.Unknown; }
			CardItemChallenge	card = (this.cardEvent.cardItem as CardItemChallenge);
			// The index is checked against card.Rewards separately, because that array's length is
			// not tied to cardEvent.rewards here. An out-of-range index gives Unknown.
			if(card == null){ return TreasureBoxKind.Unknown; }

			// 範囲外
			if(this.rewardNum < 0 || this.rewardNum >= card.Rewards.Length){ return TreasureBoxKind.Unknown; }

			// 報酬のリストを渡す
			return card.Rewards[this.rewardNum];
		}
	}
} // namespace
