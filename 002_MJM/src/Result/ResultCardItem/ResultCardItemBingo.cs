/*
 * Plays the result-screen presentation for a bingo card event as a chain of timed steps run by the
 * base class's sequence manager. Each step is an entry/update/exit trio queued with
 * manager.SetNext. An update that returns true ends its step, and that step's exit queues the next
 * one. The rewards in cardEvent.rewards are used in order through rewardNum: each one shows its
 * bingo line and then opens one treasure box. After the last reward the card may show a perfect
 * effect, then ends with a timed wait and an optional closing message, while onSkip jumps ahead by
 * calling the current step's exit directly.
 */
using UnityEngine;

using DraveBex; //AE再生用ユーティリティ
using MJM.CardItem;
using MJM.Item;
using MJM.Item.Treasure.TreasureBoxDisp;
using MJM.SequenceAuthController;

namespace Result.ResultCardItem
{
	// ビンゴカード
	internal class ResultCardItemBingo : SequenceAuthController
	{
		private CardEvent						cardEvent = null;
		private CardItemDisplayBingo			cardDisplayBingo = null;
		private CardItemInfoBingo				cardInfoBingo = null;
		/// <summary>
		/// Index of the reward now being shown in cardEvent.rewards. It goes up by one after each
		/// box opening, so with two rewards it runs 0, 1 and then 2, where existReward turns false.
		/// </summary>
		private int								rewardNum = 0;
		private	TreasureBoxDispManager			treasureBoxDispManager = null;								// 宝箱
		private MessageWindow					messageWindow = null;										// コメントウィンドウ
		// デバッグ
		private	CardItemHeader					debugCardHeader = null;
		/// <summary>
		/// Used only by debugDisp. Both are copied from the event at the end of the constructor, so
		/// they stay null if construction stops early.
		/// </summary>
		private RewardData[]					debugRewards = null;
		/// <summary>
		/// Drawing priorities. The card background uses Base, and the treasure box and message
		/// window are placed from PartsStart plus the card display's highest priority.
		/// </summary>
		public enum CardPriority : int{
			Window			= 2,
			Base			= 3,		// カードの背景
			PartsStart		= 4,		// カードのパーツ
		};
		// シーケンス
		public enum CardSequnce : int { START = 0, LINE_GET = 1, BOX_OPEN, PERFECT, WAIT, MAX };		// シーケンス

		// 値
		private const float waitStartSec		=  1.3333334f;	// 開始カード表示じかん
		private const float waitLineGet			=  1.3333334f;	// 完成ビンゴ表示時間
		/// <summary>
		/// waitMessageSec, waitPerfectSec and waitLastWaitSec are the three closing waits entryWait
		/// chooses from: for the game-count message, for the perfect message, and for no message.
		/// </summary>
		private const float waitMessageSec		= 10.000000f;	// 終了メッセージ表示時間
		private const float waitPerfectSec		= 10.000000f;	// パーフェクト表示時間
		private const float waitLastWaitSec		= 10.000000f;	// 終了演出後の待ち時間

		// 終了ウィンドウメッセージ
		private const string messageGameClear	= "規定試合数に達したため\nこのカードは終了します。";
		private const string messagePerfect		= "パーフェクト達成のため\nこのカードは終了します。";

		/// <summary>
		/// Builds the bingo display and info. If either cannot be created, or either is not the
		/// bingo kind, whatever was created is disposed and IsFinish is set, so no step is ever
		/// queued.
		/// </summary>
		public ResultCardItemBingo(CardEvent cardEvent, bool skipEnable) : base(skipEnable){
			this.cardEvent = cardEvent;

			// 表示クラス作成
			ICardItemDisplay	cardDisplay = CardItemDisplayCreator.Create(cardEvent.cardItem, (int)CardPriority.Base, AEFunctions.GetAEManager(AEScreens.User), CardDisplayType.Result);
			if(cardDisplay == null){
				this.IsFinish = true;	
				return;
			}
			ICardItemInfo		cardInfo = CardItemInfoCreator.Create(this.cardEvent.cardItem, (int)CardPriority.Base);
			if(cardInfo == null){
				cardDisplay.Dispose();
				this.IsFinish = true;	
				return;						// カード情報がないなら終了する
			}
			// ビンゴカードチェック
			if((cardDisplay is CardItemDisplayBingo) && (cardInfo is CardItemInfoBingo)){											// ビンゴカード
				this.cardDisplayBingo = (cardDisplay as CardItemDisplayBingo);
				this.cardInfoBingo = (cardInfo as CardItemInfoBingo);
			}
			else{
				cardDisplay.Dispose();
				cardInfo.Dispose();
				this.IsFinish = true;	
				return;
			}

			// 開始
			manager.SetNext(entryStart, updateStart, exitStart);

			// デバッグ
			debugCardHeader = cardEvent.cardItem;
			debugRewards = cardEvent.rewards;
		}
		// プライオリティ
		public int TreasureBoxPriority{ get{ return (this.cardDisplayBingo == null)?(int)CardPriority.PartsStart : (int)CardPriority.PartsStart + this.cardDisplayBingo.GetMaxPriority; } }
		/// <summary>
		/// Example: if the display's highest priority is 3, the treasure box gets 4 + 3 = 7 and the
		/// message window 8. Without a display they fall back to 4 and 5.
		/// </summary>
		public int MessagePriority { get { return (this.cardDisplayBingo == null) ? (int)CardPriority.PartsStart + 1: (int)CardPriority.PartsStart + this.cardDisplayBingo.GetMaxPriority + 1; } }

		// 終了処理
		public override void Dispose(){
			// Each owned display object is checked for null because construction or the sequence
			// may have stopped before it was created.
			base.Dispose();

			// 破棄
			if(cardDisplayBingo != null){ cardDisplayBingo.Dispose(); }
			if(cardInfoBingo != null){ cardInfoBingo.Dispose(); }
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

			// What skip does depends on the current step. START and PERFECT run their exit at
			// once, and LINE_GET first clears the shown line. BOX_OPEN only tells the box display
			// to skip, so updateBoxOpen still waits for it to end. WAIT closes the message and
			// marks the controller finished.
			switch((CardSequnce)sequence){
			case CardSequnce.START:				// 開始
				exitStart();
				break;
			case CardSequnce.LINE_GET:			// 完成表示
				this.cardDisplayBingo.ResetNowBingoLine();
				exitLineGet();
				break;
			case CardSequnce.BOX_OPEN:			// 箱開け
				this.treasureBoxDispManager.Skip();
				break;
			case CardSequnce.PERFECT:			// パーフェクト
				exitPerfect();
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
			// START is purely timed: updateStart ends it once waitStartSec has passed.
			this.manager.StartRestTime(waitStartSec);

			// 表示を開始
			this.cardDisplayBingo.Start(CardPosition.Result);
			this.cardInfoBingo.Start(null, string.Empty);
			this.cardDisplayBingo.SnapInfo(this.cardInfoBingo, CardPosition.Result);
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
			// 報酬があれば次は完成ビンゴ表示
			if(existReward()){
				manager.SetNext(entryLineGet, updateLineGet, exitLineGet);
			}
			// 報酬がないなら終了待機
			else{
				// With no rewards, or an empty reward array, the card goes straight to the closing
				// wait and never checks for perfect.
				manager.SetNext(entryWait, updateWait, exitWait);
			}
			return false;
		}

		// 開始処理
		private void entryLineGet(){
			this.sequence = (int)CardSequnce.LINE_GET;
			this.manager.StartRestTime(waitLineGet);

			// ビンゴラインを表示
			RewardData		reward = getNowReward();
			// With no reward at this index nothing is highlighted, but the timer is already
			// running, so the step still ends after waitLineGet.
			if(reward == null){ return; }
			this.cardDisplayBingo.SetNowBingoLineResult(reward.bingoLineNo);
			return;
		}

		// 更新
		private bool updateLineGet(){
			// 時間が過ぎたら終了
			if(manager.IsFinishRestTime()){ return true; }
			
			return false;
		}

		// 終了
		private bool exitLineGet(){
			manager.SetNext(entryBoxOpen, updateBoxOpen, exitBoxOpen);
			return false;
		}

		// 開始処理
		private void entryBoxOpen(){
			this.sequence = (int)CardSequnce.BOX_OPEN;

			// 宝箱表示の準備
			if(this.treasureBoxDispManager != null){
				// A box display left from an earlier reward is disposed before a new one is made.
				this.treasureBoxDispManager.Dispose();
				this.treasureBoxDispManager = null;
			}

			// 宝箱演出のリクエスト
			RewardData		reward = getNowReward();
			// With no current reward no box display is created, and updateBoxOpen then ends the
			// step on its first call.
			if(reward == null){ return; }
			// Each request holds exactly one box. Its kind comes from the display for the reward's
			// bingo line, and its item location from the reward's own data.
			TreasureBoxKind[]	kinds = new TreasureBoxKind[]{ getNowRewardBoxKind() };
			ITreasureData[]	datas = new ITreasureData[]{ reward.treasureData };
			ItemLocationType[]	locations = new ItemLocationType[]{ reward.rewardData.Location.LocationType };
			this.treasureBoxDispManager = new TreasureBoxDispManager(this.TreasureBoxPriority, kinds, datas, true, locations);
			return;
		}

		// 更新
		private bool updateBoxOpen(){
			// 宝箱ないなら終了
			if(this.treasureBoxDispManager == null){ return true; }
			
			// 更新後に終了なら終了
			this.treasureBoxDispManager.Update();
			if(this.treasureBoxDispManager.IsEnd()){ return true; }

			return false;
		}

		// 終了
		private bool exitBoxOpen(){
			// 表示をリセット
			this.cardDisplayBingo.ResetNowBingoLine();

			// 宝箱破棄
			if(this.treasureBoxDispManager != null){
				this.treasureBoxDispManager.Dispose();
			}

			// Moves on to the next reward before the next step is chosen, because existReward
			// reads this new index.
			this.rewardNum++;

			// 報酬がまだあるなら次へ
			if(existReward()){
				// Example with three rewards: after the third box rewardNum is 3. The card then
				// goes to PERFECT if the bingo card is perfect now, and otherwise to WAIT.
				manager.SetNext(entryLineGet, updateLineGet, exitLineGet);
			}
			// パーフェクトなら次へ
			else if(isPerfect()){
				manager.SetNext(entryPerfect, updatePerfect, exitPerfect);
			}
			// 待機
			else{
				manager.SetNext(entryWait, updateWait, exitWait);
			}

			return false;
		}

		// 開始処理
		private void entryPerfect(){
			this.sequence = (int)CardSequnce.PERFECT;
			this.cardDisplayBingo.RequestPerfect(0.0f, true);		// パーフェクトを表示
			return;
		}

		// 更新
		private bool updatePerfect(){
			// The perfect effect has no timer, so this step lasts until the display reports that
			// the effect has finished.
			if(this.cardDisplayBingo.IsPerfectEnd() == false){ return false; }
			
			return true;
		}

		// 終了
		private bool exitPerfect(){
			// カードの演出を終了
			this.cardDisplayBingo.CancelPerfect();

			// 演出終了待ちに移行
			manager.SetNext(entryWait, updateWait, exitWait);

			return false;
		}

		// 開始処理
		private void entryWait(){
			this.sequence = (int)CardSequnce.WAIT;

			// 終了するまでの時間
			float	waitSec = waitLastWaitSec;
			string	message = string.Empty;
			// Perfect is checked before the game count, so a card that is both perfect and at its
			// game limit shows only the perfect message.
			if(isPerfect()){				// パーフェクト達成
				waitSec = waitPerfectSec;
				message = ResultCardItemBingo.messagePerfect;
			}
			else if(isGameNumClear()){		// 試合数が規定数を超えた
				waitSec = waitMessageSec;
				message = ResultCardItemBingo.messageGameClear;
			}
			this.manager.StartRestTime(waitSec);

			// コメントを表示
			if(message != string.Empty){
				// The window is kept in a field so exitWait or Dispose can remove it.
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
			// This is the only exit step that returns true, and it queues no next step.
			return true;
		}

		// デバッグ表示
		protected override void debugDisp(){
			// カードの情報がない場合
			System.Text.StringBuilder		builder = new System.Text.StringBuilder();
			// Only bingo cards get reward details. For other card types the builder stays empty
			// and the debug message becomes an empty string.
			if(this.debugCardHeader == null){
				builder.AppendLine("card is null");
			}
			// 報酬がない場合
			else if(this.debugRewards == null){
				builder.AppendLine("rewards are null");
			}
			// ビンゴの場合
			else if(this.debugCardHeader.Type == CardType.Bingo){
				builder = debugDispBingo(this.debugCardHeader as CardItemBingo);
			}

			// まとめて更新
			if(builder != null){ this.debugMessage = builder.ToString(); }
			base.debugDisp();
		}
		// デバッグ表示
		private System.Text.StringBuilder debugDispBingo(CardItemBingo bingoCard){
			System.Text.StringBuilder	builder = new System.Text.StringBuilder();
			if(bingoCard == null){
				builder.AppendLine("bingo card is null");
				return builder;
			}
			
			// 報酬をすべて表示
			foreach(RewardData data in this.debugRewards){
				builder.AppendLine("====================");

				// 情報
				builder.AppendLine(string.Format("line : {0} ({1})", data.bingoLineNo, bingoCard.TreasureBoxes[data.bingoLineNo]));
				builder.AppendLine(string.Format("type : {0}", data.treasureData.ItemType));
				switch(data.treasureData.ItemType){
				// カード
				case TreasureItemType.Card:
					// Only the card case uses a checked cast. The other item types are cast
					// directly, based on the reported ItemType.
					CardItemHeader	card = (data.treasureData as CardItemHeader);
					if(card != null){ builder.AppendLine(string.Format("value : {0} {1} {2}", card.Type, card.Mode, card.Rarity)); }
					break;
				// コスチューム
				case TreasureItemType.CustomizeItem:
					ItemHeader	item = (ItemHeader)data.treasureData;
					builder.AppendLine(string.Format("value : [{0}]{1}({2}) {3}", item.ID, item.NameJP, item.Category, item.Rarity));
					break;
				// メダル
				case TreasureItemType.Medal:
					TreasureMedal	medal = (TreasureMedal)data.treasureData;
					builder.AppendLine(string.Format("value : {0} x {1}", medal.Kind, medal.AddMedalNum));
					break;
				// ゴールド
				case TreasureItemType.MJChip:
					TreasureMJChip	mjchip = (TreasureMJChip)data.treasureData;
					builder.AppendLine(string.Format("value : {0}GOLD", mjchip.AddMJChip));
					break;
				// チップ
				case TreasureItemType.CasinoChip:
					TreasureCasinoChip	casino = (TreasureCasinoChip)data.treasureData;
					builder.AppendLine(string.Format("value : {0}GOLD", casino.AddCasinoChip));
					break;
				default:
					builder.AppendLine("unknown item type");
					break;
				}
			}

			return builder;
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
		// 今回の報酬の宝箱種類取得
		private TreasureBoxKind getNowRewardBoxKind(){
			// 報酬がなければ終了
			if(existReward() == false){ return TreasureBoxKind.Unknown; }
			RewardData		reward = getNowReward();
			if(reward == null){ return TreasureBoxKind.Unknown; }

			// The box kind is looked up on the display by the reward's bingo line number, not by
			// the reward index.
			return this.cardDisplayBingo.GetTreasureBoxKind(reward.bingoLineNo);
		}

		// カードがパーフェクト状態か判定
		private bool isPerfect(){
			// Reads the card's perfect state each time it is called, so exitBoxOpen and entryWait
			// each see IsPerfectNow as it is at that moment.
			CardItemBingo	bingoCard = (this.cardEvent.cardItem as CardItemBingo);
			if(bingoCard == null){ return false; }
			return bingoCard.IsPerfectNow;
		}
		// 試合数が規定数に達したか判定
		private bool isGameNumClear(){
			CardItemBingo	bingoCard = (this.cardEvent.cardItem as CardItemBingo);
			if(bingoCard == null){ return false; }
			// Example: with BaseGameNum 5, the limit counts as reached once UsedGameNum is 5 or
			// more.
			if(bingoCard.UsedGameNum >= bingoCard.BaseGameNum){ return true; }
			return false;
		}
	}
} // namespace
