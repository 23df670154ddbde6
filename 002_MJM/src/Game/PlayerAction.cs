/*
 * Queues outgoing player actions and fans incoming ones out to typed callbacks. Each Send method
 * builds an ActionData and enqueues it. Update then forwards it to BribeVex.SpAPI.SendAction, but
 * only if the action is the local player's or the game is not a network match. Incoming actions
 * enter through ActionReceiver.Recv, which raises an event. The static constructor subscribes
 * thirteen handlers to that event, and each handler ignores every ActionType but its own. Each
 * handler then calls the delegates of its type found in one shared list of weak references, which
 * the Add and Remove methods maintain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MJM;

namespace Game
{
	public static class PlayerAction
	{
		/// <summary>
		/// Entry point for actions arriving from outside. Its event holds the dispatch handlers
		/// from SetReceivers, not the game callbacks, which live in the outer receivers list.
		/// </summary>
		public static class ActionReceiver
		{
			/// <summary>
			/// Inside this nested class the name refers to this event, hiding the outer
			/// ReceiverList field of the same name.
			/// </summary>
			public static event Action< ActionData > receivers;

			public static void Recv( ActionData action )
			{
				// Calling this outer method first also triggers the outer class's static
				// constructor, so every dispatch handler is subscribed before the event is raised.
				// The event is invoked below without a null check and relies on that subscription.
				removeDeadReceivers();
				receivers( action );
			}
		}
		private static void printDelegate( string action, ReceiverList refs )
		{
		}

		/// <summary>
		/// Every Add method stores its delegate in the same list, wrapped in a WeakReference, so
		/// registering does not keep the delegate alive. The caller must itself hold the delegate
		/// instance, for example in a field, or it may be collected and silently stop receiving.
		/// The delegate type chosen here decides, through the `as` casts in the Recv handlers,
		/// which actions reach it.
		/// </summary>
		public static void AddActionDahaiReceiver( ActionDahaiReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddActionTsumohaiReceiver( ActionTsumohaiReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddActionTsumoAgariReceiver( ActionTsumoAgariReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddAction99Receiver( Action99Receiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddActionAnKanReceiver( ActionAnKanReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddActionKaKanReceiver( ActionKaKanReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddActionRyuKyokuReceiver( ActionRyuKyokuReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddReactionNoneReceiver( ReactionNoneReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddReactionRonReceiver( ReactionRonReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddReactionPonReceiver( ReactionPonReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddReactionChiReceiver( ReactionChiReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddReactionKanReceiver( ReactionKanReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }
		public static void AddReactionNagashiManganReceiver( ReactionNagashiManganReceiver receiver ) { receivers.Add( new WeakReference( receiver ) ); }

		/// <summary>
		/// A null receiver is ignored. Delegate equality compares the target object and the method,
		/// so a new delegate built from the same method on the same object removes the registered
		/// one. Every matching entry is removed, so a receiver added twice is removed twice.
		/// Collected entries are left for removeDeadReceivers.
		/// </summary>
		public static void RemoveActionDahaiReceiver( ActionDahaiReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveActionTsumohaiReceiver( ActionTsumohaiReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveActionTsumoAgariReceiver( ActionTsumoAgariReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveAction99Receiver( Action99Receiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveActionAnKanReceiver( ActionAnKanReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveActionKaKanReceiver( ActionKaKanReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveActionRyuKyokuReceiver( ActionRyuKyokuReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveReactionNoneReceiver( ReactionNoneReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveReactionRonReceiver( ReactionRonReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveReactionPonReceiver( ReactionPonReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveReactionChiReceiver( ReactionChiReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveReactionKanReceiver( ReactionKanReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }
		public static void RemoveReactionNagashiManganReceiver( ReactionNagashiManganReceiver receiver ) { if( receiver == null ) return; receivers.RemoveAll( ( x ) => x != null && x.IsAlive && x.Target.Equals( receiver ) ); }

		/// <summary>
		/// Drops entries whose targets have been collected. It runs at the start of every incoming
		/// action via ActionReceiver.Recv, so dead entries are cleared no later than the next
		/// action.
		/// </summary>
		public static void removeDeadReceivers() { receivers.RemoveAll( ( x ) => x == null || !x.IsAlive ); }



		/// <summary>
		/// Payload handed both to SpAPI.SendAction and to the dispatch handlers. Which fields
		/// matter depends on ActionType: self actions set SourcePlayerID equal to TargetPlayerID,
		/// while reactions carry the reacting player as source and the player reacted to as target.
		/// </summary>
		public class ActionData
		{
			public PlayerActionType ActionType { get; set; }		// アクションの種類
			public PaiData TargetPai { get; set; }					// 牌(ツモ牌/捨て牌/暗槓、加槓牌等)
			public short SourcePlayerID { get; set; }				// 発信元のPlayerのID(何かしらの反応をした人)
			public short TargetPlayerID { get; set; }				// 対象となるPlayerのID(捨て牌をした人等)
			public NakiPattern NakiPattern { get; set; }			// 鳴き牌の組み合わせ

			// 以下DAHAI用----
			public bool IsReach { get; set; }						// 捨て牌の時にリーチしたか
			/// <summary>
			/// A plain field, unlike its neighbours, and set only by SendActionSutehai.
			/// </summary>
			public int DahaiIndex;									// 捨て牌のインデックス
			public float RemainTime { get; set; }					// 残り時間
			// -------
			public int[] Help;
		}
		/// <summary>
		/// The outgoing side. Send only enqueues, and nothing leaves until Update runs, so actions
		/// go out in batches, one batch per Update call.
		/// </summary>
		private static class ActionSender
		{
			private static Queue< ActionData > sendQueue = new Queue< ActionData >();

			public static void Send( ActionData action )
			{
				sendQueue.Enqueue( action );
			}

			public static void Update()
			{
				// The queue is copied and then cleared before the loop. An action queued while
				// SendAction runs therefore lands in the emptied queue and waits for the next
				// Update instead of joining this pass.
				Queue< ActionData > tmpQueue = new Queue< ActionData >( sendQueue );
				sendQueue.Clear();
				while( tmpQueue.Count > 0 )
				{
					ActionData action = tmpQueue.Dequeue();
					// 自分のIDに対するアクションか、シングル(ここで送信すると自分にも戻ってくる)なら処理する
					if( action.SourcePlayerID == BribeVex.SpAPI.GetMyID() || !BribeVex.SpAPI.IsVsNetwork() ) {
						// Actions that fail the test are dropped, not requeued. For example, in a
						// network match where the local ID is 2, a queued SendReactionNone(1, 3)
						// is discarded here.
						BribeVex.SpAPI.SendAction( action );
					}
				}
			}
		}

		/// <summary>
		/// These delegate types stay distinct even where signatures match, as ReactionNoneReceiver
		/// and ReactionRonReceiver do. A callback therefore reaches only the handler for the type
		/// it was registered as.
		/// </summary>
		public delegate void ActionTsumohaiReceiver( short targetPlayerID, PaiData tsumohai );
		public delegate void ActionDahaiReceiver( short targetPlayerID, PaiData sutehai, int dahaiIndex, bool isReach );
		public delegate void ActionTsumoAgariReceiver( short targetPlayerID );
		public delegate void Action99Receiver( short targetPlayerID );
		public delegate void ActionAnKanReceiver( short targetPlayerID, NakiPattern kanPattern );	// カンしてから、裏ドラめくりへ行くまで
		public delegate void ActionKaKanReceiver( short targetPlayerID, PaiData kanhai, NakiPattern kanPattern );// カンしてから、裏ドラめくりへ行くまで
		public delegate void ActionRyuKyokuReceiver();

		public delegate void ReactionNoneReceiver( short reactionPlayerID, short targetPlayerID );
		public delegate void ReactionRonReceiver( short reactionPlayerID, short targetPlayerID );
		public delegate void ReactionPonReceiver( short reactionPlayerID, short targetPlayerID, PaiData targetPai, NakiPattern ponPattern );
		public delegate void ReactionChiReceiver( short reactionPlayerID, short targetPlayerID, PaiData targetPai, NakiPattern chiPattern );
		public delegate void ReactionKanReceiver( short reactionPlayerID, short targetPlayerID, PaiData targetPai, NakiPattern kanPattern );	// 明槓受け取り
		public delegate void ReactionNagashiManganReceiver( short reactionPlayerID, short targetPlayerID );

		/// <summary>
		/// Wraps the list of weak references so that each operation runs under a lock. The lock
		/// object is static and shared by every instance, though only the one instance stored in
		/// the outer receivers field is created here.
		/// </summary>
		class ReceiverList
		{
			private System.Collections.Generic.List< WeakReference > recvRefs = new System.Collections.Generic.List< WeakReference >();
			private static readonly object lockObj = new System.Object();
			public ReceiverList()
			{
			}

			public void Add( WeakReference recvRef )
			{
				// Because of this check no entry is ever null, which Count relies on when it reads
				// x.IsAlive without a test.
				if( recvRef == null ) return;
				lock( lockObj ) {
					recvRefs.Add( recvRef );
				}
			}
			public int RemoveAll( Predicate< WeakReference > match )
			{
				lock( lockObj ) {
					return recvRefs.RemoveAll( match );
				}
			}
			/// <summary>
			/// Returns a copy, so dispatch can iterate while a callback adds or removes receivers
			/// without the list changing under the loop.
			/// </summary>
			public WeakReference[] ToArray()
			{
				lock( lockObj ) {
					return recvRefs.ToArray();
				}
			}

			/// <summary>
			/// The selector runs while the lock is held, so it must not call back into this list.
			/// </summary>
			public int Count( Func< WeakReference, bool > selector )
			{
				lock( lockObj ) {
					return recvRefs.Count( selector );
				}
			}
		}
		/// <summary>
		/// Runs once, before the first use of any static member of PlayerAction, including the
		/// removeDeadReceivers call made from ActionReceiver.Recv.
		/// </summary>
		static PlayerAction()
		{
			receivers = new ReceiverList();
			SetReceivers();
		}
		private static ReceiverList receivers;

		/// <summary>
		/// Every incoming action is passed to all thirteen handlers in this order, and each one
		/// returns at once unless ActionType is the one it serves.
		/// </summary>
		private static void SetReceivers()
		{
			// アクションを受け取った時の処理
			ActionReceiver.receivers += RecvActionTsumohai;		// ツモった時の処理
			ActionReceiver.receivers += RecvActionSutehai;		// 捨て牌をした時の処理
			ActionReceiver.receivers += RecvActionTsumoAgari;	// ツモあがった時の処理
			ActionReceiver.receivers += RecvAction99;			// 99受け取り
			ActionReceiver.receivers += RecvActionAnKan;		// アンカンを受け取った時の処理
			ActionReceiver.receivers += RecvActionKaKan;		// カカンを受け取った時の処理
			ActionReceiver.receivers += RecvActionRyuKyoku;		// リュウキョク受け取り
			// リアクションを受け取った時の処理
			ActionReceiver.receivers += RecvReactionNone;			// OK !!受け取り
			ActionReceiver.receivers += RecvReactionRon;			// ロン受け取り
			ActionReceiver.receivers += RecvReactionPon;			// ポン受け取り
			ActionReceiver.receivers += RecvReactionChi;			// チー受け取り
			ActionReceiver.receivers += RecvReactionKan;			// 明槓受け取り
			ActionReceiver.receivers += RecvReactionNagashiMangan;	// 流し満貫を受け取った時の処理
		}

		/// <summary>
		/// This is the dispatch pattern every Recv handler shares. Snapshot the list, then cast
		/// each entry's Target with `as` to this handler's delegate type. A collected target yields
		/// null and a delegate of another type fails the cast, so both are skipped. For example,
		/// with a live ActionDahaiReceiver and a live ActionTsumohaiReceiver registered, a Tsumohai
		/// action calls only the second.
		/// </summary>
		private static void RecvActionTsumohai( ActionData data )
		{
			if( data.ActionType == PlayerActionType.Tsumohai )
			{
				printDelegate( "Tsumohai", receivers );
				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue;
					var receiver = weakRef.Target as ActionTsumohaiReceiver;	// weakRef.target can be null.
					if( receiver != null ) receiver( data.TargetPlayerID, data.TargetPai );
				}
			}
		}
		private static void RecvActionSutehai( ActionData data )
		{
			// The index and reach flag passed on below come from the fields set in
			// SendActionSutehai.
			if( data.ActionType == PlayerActionType.Dahai )
			{
				printDelegate( "Sutehai", receivers );
				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue;
					var receiver = weakRef.Target as ActionDahaiReceiver;	// weakRef.target can be null.
					if( receiver != null ) receiver( data.TargetPlayerID, data.TargetPai, data.DahaiIndex, data.IsReach );
				}
			}
		}
		private static void RecvActionTsumoAgari( ActionData data )
		{
			if( data.ActionType == PlayerActionType.TsumoAgari )
			{
				printDelegate( "TsumoAgari", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue;	// weakRef.target can be null.
					var receiver = weakRef.Target as ActionTsumoAgariReceiver;
					if( receiver != null ) receiver( data.TargetPlayerID );
				}
			}
		}
		private static void RecvAction99( ActionData data )
		{
			// The ActionType is Act99, but the receivers get only the player ID, because
			// SendAction99 puts no tile in the payload.
			if( data.ActionType == PlayerActionType.Act99 )
			{
				printDelegate( "99", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue;	// weakRef.target can be null.
					var receiver = weakRef.Target as Action99Receiver;
					if( receiver != null ) receiver( data.TargetPlayerID );
				}
			}
		}
		private static void RecvActionAnKan( ActionData data )
		{
			// Only NakiPattern is forwarded. TargetPai, which SendActionAnKan takes from the first
			// tile of the pattern, is not passed on.
			if( data.ActionType == PlayerActionType.Ankan )
			{
				printDelegate( "AnKan", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue; // weakRef.target can be null.
					var receiver = weakRef.Target as ActionAnKanReceiver;
					if( receiver != null ) receiver( data.TargetPlayerID, data.NakiPattern );
				}
			}
		}
		private static void RecvActionKaKan( ActionData data )
		{
			// Unlike the closed kan, this passes the added tile as well as the pattern.
			if( data.ActionType == PlayerActionType.Kakan )
			{
				printDelegate( "KaKan", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue; // weakRef.target can be null.
					var receiver = weakRef.Target as ActionKaKanReceiver;
					if( receiver != null ) receiver( data.TargetPlayerID, data.TargetPai, data.NakiPattern );
				}
			}
		}
		private static void RecvActionRyuKyoku( ActionData data )
		{
			// Receivers of this type get no arguments, so every payload field is ignored.
			if( data.ActionType == PlayerActionType.RyuKyoku )
			{
				printDelegate( "RyuKyoku", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue;	// weakRef.target can be null.
					var receiver = weakRef.Target as ActionRyuKyokuReceiver;
					if( receiver != null ) receiver();
				}
			}
		}
		private static void RecvReactionNone( ActionData data )
		{
			// Reactions pass SourcePlayerID as the reacting player and TargetPlayerID as the
			// player reacted to, matching the parameter order of the reaction delegates.
			if( data.ActionType == PlayerActionType.ReactionNone )
			{
				printDelegate( "None", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue;
					var receiver = weakRef.Target as ReactionNoneReceiver;
					if( receiver != null ) receiver( data.SourcePlayerID, data.TargetPlayerID );
				}
			}
		}
		private static void RecvReactionRon( ActionData data )
		{
			if( data.ActionType == PlayerActionType.ReactionRon )
			{
				printDelegate( "Ron", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue;	// weakRef.target can be null.
					var receiver = weakRef.Target as ReactionRonReceiver;
					if( receiver != null ) receiver( data.SourcePlayerID, data.TargetPlayerID );
				}
			}
		}
		private static void RecvReactionPon( ActionData data )
		{
			if( data.ActionType == PlayerActionType.ReactionPon )
			{
				printDelegate( "Pon", receivers );

				// Counts only the receivers actually invoked; collected entries and delegates of
				// other types are not counted. For example, with two ReactionPonReceiver entries
				// of which one was collected, the log reads "PON valid receiver:1".
				int validCnt = 0;
				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue; // weakRef.target can be null.
					var receiver = weakRef.Target as ReactionPonReceiver;
					if( receiver != null ) {
						receiver( data.SourcePlayerID, data.TargetPlayerID, data.TargetPai, data.NakiPattern );
						validCnt++;
					}
				}

				// The debug log is reset and the step recorded only after every Pon receiver has
				// run, so the record follows their callbacks.
				ReactionDebugLog.Reset();
				ReactionDebugLog.UpdateStep( ReactionDebugLog.Step.ReactionIsReceived, "PON valid receiver:" + validCnt );
			}
		}
		private static void RecvReactionChi( ActionData data )
		{
			if( data.ActionType == PlayerActionType.ReactionChi )
			{
				printDelegate( "Chi", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue; // weakRef.target can be null.
					var receiver = weakRef.Target as ReactionChiReceiver;
					if( receiver != null ) receiver( data.SourcePlayerID, data.TargetPlayerID, data.TargetPai, data.NakiPattern );
				}
			}
		}
		private static void RecvReactionKan( ActionData data )
		{
			if( data.ActionType == PlayerActionType.ReactionMinkan )
			{
				// Counting and logging work as for Pon, labelled KAN. Only the Pon and open-kan
				// reactions report to ReactionDebugLog.
				printDelegate( "Kan", receivers );

				int validCnt = 0;
				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue; // weakRef.target can be null.
					var receiver = weakRef.Target as ReactionKanReceiver;
					if( receiver != null ) {
						receiver( data.SourcePlayerID, data.TargetPlayerID, data.TargetPai, data.NakiPattern );
						validCnt++;
					}
				}
				ReactionDebugLog.Reset();
				ReactionDebugLog.UpdateStep( ReactionDebugLog.Step.ReactionIsReceived, "KAN valid receiver:" + validCnt );
			}
		}

		private static void RecvReactionNagashiMangan( ActionData data )
		{
			// Like the none and ron reactions, receivers get only the two player IDs. The discard
			// list travels separately through SpAPI, set in SendReactionNagashiMangan.
			if( data.ActionType == PlayerActionType.ReactionNagashiMangan )
			{
				printDelegate( "NagashiMangan", receivers );

				WeakReference[] tmpRefs = receivers.ToArray();
				foreach( var weakRef in tmpRefs ) {
					if( weakRef == null ) continue; // weakRef.target can be null.
					var receiver = weakRef.Target as ReactionNagashiManganReceiver;
					if( receiver != null ) receiver( data.SourcePlayerID, data.TargetPlayerID );
				}
			}
		}

		//-------------------------------------------------------------------------
		// to native
		//-------------------------------------------------------------------------
		public static void SendActionTsumohai( short targetPlayerID, PaiData pai )
		{
			// Each Send method only builds and enqueues an ActionData, and nothing goes out until
			// Update. Source and target are both the caller's ID, so in a network match the action
			// passes the own-ID test in ActionSender.Update only when targetPlayerID is the local
			// player.
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.Tsumohai;
			data.SourcePlayerID		= targetPlayerID;		// ツモ牌は自分のに対して送る
			data.TargetPlayerID		= targetPlayerID;
			data.TargetPai			= pai;
			data.NakiPattern		= null;
			ActionSender.Send(data);
		}

		public static void SendActionSutehai( short targetPlayerID, PaiData pai, bool isReach , int idx, List< int > help, float remain)
		{
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.Dahai;
			data.SourcePlayerID		= targetPlayerID;		// 捨て牌は無論自分から送る
			data.TargetPlayerID		= targetPlayerID;
			data.TargetPai			= pai;
			data.IsReach			= isReach;
			data.NakiPattern		= null;
			data.DahaiIndex		= idx;
			data.RemainTime		= remain;
			// The list is copied element by element into a new array, so later changes to the
			// caller's list do not alter the queued action. A help list of {4, 7} gives a Help
			// array of length 2, while a null or empty list leaves Help null.
			if( help != null && help.Count > 0 ){
				data.Help = new int[ help.Count ];
				for( int i = 0; i < help.Count; i++ ) {
					data.Help[i] = help[i];
				}
			}
			ActionSender.Send(data);
		}

		public static void SendActionTsumoAgari( short targetPlayerID, PaiData pai, List< int > help )
		{
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.TsumoAgari;
			data.SourcePlayerID		= targetPlayerID;		// ツモ和了りは自分から送る
			data.TargetPlayerID		= targetPlayerID;
			data.TargetPai			= pai;
			data.NakiPattern		= null;
			if( help != null && help.Count > 0 ){
				data.Help = new int[ help.Count ];
				for( int i = 0; i < help.Count; i++ ) {
					data.Help[i] = help[i];
				}
			}
			ActionSender.Send(data);
		}

		public static void SendAction99( short targetPlayerID )
		{
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.Act99;
			data.SourcePlayerID		= targetPlayerID;		// 九種九牌は自分から送る
			data.TargetPlayerID		= targetPlayerID;
			// No tile applies here, so PaiData.Null is set explicitly instead of leaving the
			// property at its default.
			data.TargetPai			= PaiData.Null;
			data.NakiPattern		= null;
			ActionSender.Send(data);
		}

		public static void SendActionAnKan( short targetPlayerID, NakiPattern kanPattern, List< int > help )
		{
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.Ankan;
			data.SourcePlayerID		= targetPlayerID;		// 暗カンは自分から送る
			data.TargetPlayerID		= targetPlayerID;
			// Precondition: kanPattern must be non-null and its pai must have an element at index
			// 0. Otherwise this throws before anything is queued.
			data.TargetPai			= kanPattern.pai[0];
			data.NakiPattern		= kanPattern;
			if( help != null && help.Count > 0 ){
				data.Help = new int[ help.Count ];
				for( int i = 0; i < help.Count; i++ ) {
					data.Help[i] = help[i];
				}
			}
			ActionSender.Send(data);
		}

		public static void SendActionKaKan( short targetPlayerID, PaiData pai, NakiPattern kanPattern )
		{
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.Kakan;
			data.SourcePlayerID		= targetPlayerID;		// 加カンは自分から送る
			data.TargetPlayerID		= targetPlayerID;
			// The added tile and the pattern are passed separately; TargetPai is not derived from
			// the pattern as it is for the closed kan.
			data.TargetPai			= pai;
			data.NakiPattern		= kanPattern;
			ActionSender.Send(data);
		}

		public static void SendReactionNone( short sourcePlayerID, short targetPlayerID )
		{
			// For reactions the source is the reacting player, so during a network match the
			// own-ID filter in ActionSender.Update keeps only the local player's reactions.
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.ReactionNone;
			data.SourcePlayerID		= sourcePlayerID;		// スルーは自分から送る
			data.TargetPlayerID		= targetPlayerID;
			data.TargetPai			= PaiData.Null;
			data.NakiPattern		= null;
			ActionSender.Send(data);
		}

		public static void SendReactionRon( short sourcePlayerID, short targetPlayerID , List< int > help)
		{
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.ReactionRon;
			data.SourcePlayerID		= sourcePlayerID;
			data.TargetPlayerID		= targetPlayerID;
			// Ron carries no tile or pattern, only the two IDs and the optional Help copy.
			data.TargetPai			= PaiData.Null;
			data.NakiPattern		= null;
			if( help != null && help.Count > 0 ){
				data.Help = new int[ help.Count ];
				for( int i = 0; i < help.Count; i++ ) {
					data.Help[i] = help[i];
				}
			}
			ActionSender.Send(data);
		}

		public static void SendReactionPon( short sourcePlayerID, short targetPlayerID, PaiData targetPai, NakiPattern ponPattern )
		{
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.ReactionPon;
			data.SourcePlayerID		= sourcePlayerID;
			data.TargetPlayerID		= targetPlayerID;
			data.TargetPai			= targetPai;
			data.NakiPattern		= ponPattern;
			ActionSender.Send(data);
		}

		public static void SendReactionChi( short sourcePlayerID, short targetPlayerID, PaiData targetPai, NakiPattern chiPattern )
		{
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.ReactionChi;
			data.SourcePlayerID		= sourcePlayerID;
			data.TargetPlayerID		= targetPlayerID;
			data.TargetPai			= targetPai;
			data.NakiPattern		= chiPattern;
			ActionSender.Send(data);
		}

		public static void SendReactionMinKan( short sourcePlayerID, short targetPlayerID, PaiData targetPai, NakiPattern kanPattern , List< int > help)
		{
			// This is the only reaction that carries a Help array; it is copied the same way as in
			// the self actions.
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.ReactionMinkan;
			data.SourcePlayerID		= sourcePlayerID;
			data.TargetPlayerID		= targetPlayerID;
			data.TargetPai			= targetPai;
			data.NakiPattern		= kanPattern;
			if( help != null && help.Count > 0 ){
				data.Help = new int[ help.Count ];
				for( int i = 0; i < help.Count; i++ ) {
					data.Help[i] = help[i];
				}
			}
			ActionSender.Send(data);
		}

		public static void SendReactionNagashiMangan( short sourcePlayerID, short targetPlayerID, List< PaiNum > sutehai )
		{
			// TargetPai, NakiPattern and Help keep their defaults here.
			ActionData data = new ActionData();
			data.ActionType			= PlayerActionType.ReactionNagashiMangan;
			data.SourcePlayerID		= sourcePlayerID;
			data.TargetPlayerID		= targetPlayerID;
			// The discard list goes to SpAPI at call time, while the action waits in the queue.
			// SetNagashiManganSutehai therefore runs before the queued action is sent at the next
			// Update.
			ActionSender.Send(data);
			// クライアント側はAPI送信
			BribeVex.SpAPI.SetNagashiManganSutehai( sourcePlayerID, sutehai );	// 流し満貫の元となる捨て牌情報の設定
		}

		public static int Count
		{
			// Counts live entries of every receiver type together and does not prune; collected
			// entries not yet removed fail IsAlive and are left out.
			get { return receivers.Count( ( x ) => x.IsAlive ); }
		}

		// ActionSender.Update() を呼び出す
		public static void Update()
		{
			// Queued Send calls have no effect until this runs. Each run sends everything queued
			// before it started.
			ActionSender.Update();
		}
	}
}
