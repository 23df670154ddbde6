/*
 * Plays a treasure-box animation in phases driven by composition markers and exposes an Action
 * hook for each phase. The constructor picks the box composition by kind, pauses it, wires sound
 * handlers and the skip delegates; SetTreasure then starts playback and fires BoxInAction.
 * MarkerEvent advances dispSeq as the LOOP, OPEN and WAIT markers fire: it holds the LOOP segment
 * until the treasure reports ready, then loops the WAIT segment. Skip jumps ahead through the skip
 * delegates, and IsDispSequenceEnd reports when End is reached.
 */
using System;
using DraveBex;
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;

namespace MJM.Item.Treasure.TreasureBoxDisp.Impl
{
	internal class TreasureBox : IDisposable
	{
		/// <summary>
		/// Phases in playback order; End is the state IsDispSequenceEnd checks for.
		/// </summary>
		private enum DispSequence
		{
			BoxIn,
			Loop,
			Open,
			Wait,
			End
		}

		private enum UseNum
		{
			LoopEndNum = 5
		}

		protected AEPlayer player;

		private TreasureBox.DispSequence dispSeq;

		/// <summary>
		/// Makes WaitAction fire on the first WAIT marker only, since that marker is hit again on
		/// every lap of the wait loop.
		/// </summary>
		private bool waitActionIsCalled;

		/// <summary>
		/// Counts WAIT marker hits; it is only incremented when isAutoEnd is set.
		/// </summary>
		private int loopCount;

		private bool isAutoEnd;

		protected TreasureDispWrapper treasure;

		private TreasureEffect effect;

		/// <summary>
		/// Set when a LOOP marker fires while the treasure is ready; nothing in this class resets
		/// it.
		/// </summary>
		public bool IsOpenReady
		{
			get;
			private set;
		}

		public Action BoxInAction
		{
			get;
			set;
		}

		public Action BoxInSkip
		{
			get;
			set;
		}

		public Action LoopAction
		{
			get;
			set;
		}

		public Action LoopSkip
		{
			get;
			set;
		}

		public Action TreasureDispAction
		{
			get;
			set;
		}

		public Action TreasureDispAppeared
		{
			get;
			set;
		}

		public Action TreasureDispSkip
		{
			get;
			set;
		}

		public Action WaitAction
		{
			get;
			set;
		}

		public Action WaitSkip
		{
			get;
			set;
		}

		public Action onDispose
		{
			get;
			set;
		}

		/// <summary>
		/// With _isAutoEnd the box marks itself ended after five wait laps without any Skip call.
		/// The player stays paused until SetTreasure calls Play.
		/// </summary>
		public TreasureBox(TreasureBoxKind treasureBoxKind, int priority, global::AEAuthScreenManager aeManager, bool _isAutoEnd = false)
		{
			this.isAutoEnd = _isAutoEnd;
			this.loopCount = 0;
			FileManage.CompData compData = this.getCompData(treasureBoxKind);
			this.player = AEItemCreator.CreateAEPlayar(compData, aeManager);
			this.player.priority = priority;
			this.player.Pause();
			this.setSEs();
			this.player.CompositionMarker += new CompositionMarkerEventHandler(this.MarkerEvent);
			// Each skip delegate sets startTime as well as seeking, so the player's start point
			// moves with the jump instead of staying at the old segment start.
			this.BoxInSkip = delegate
			{
				this.dispSeq = TreasureBox.DispSequence.Loop;
				AE.Marker marker = this.player.composition.markers.Find((AE.Marker obj) => obj.comment == "LOOP");
				this.player.startTime = marker.time;
				this.player.Seek(marker.time);
			};
			this.LoopSkip = delegate
			{
				this.dispSeq = TreasureBox.DispSequence.Open;
				AE.Marker marker2 = this.player.composition.markers.Find((AE.Marker obj) => obj.comment == "OPEN");
				this.player.startTime = marker2.time;
				this.player.Seek(marker2.time);
			};
			this.TreasureDispSkip = delegate
			{
				this.dispSeq = TreasureBox.DispSequence.Wait;
				AE.Marker marker3 = this.player.composition.markers.Find((AE.Marker obj) => obj.comment == "WAIT");
				this.player.startTime = marker3.time;
				this.player.Seek(marker3.time);
			};
			// WaitSkip has no marker to look up: it jumps to the composition's duration, the very
			// end.
			this.WaitSkip = delegate
			{
				this.dispSeq = TreasureBox.DispSequence.End;
				this.player.startTime = this.player.composition.duration;
				this.player.Seek(this.player.composition.duration);
			};
			this.dispSeq = TreasureBox.DispSequence.BoxIn;
		}

		/// <summary>
		/// onDispose runs before the player is released, so its handlers, such as the sound stops
		/// added by setSEs, run while the player still exists.
		/// </summary>
		public void Dispose()
		{
			if (this.onDispose != null)
			{
				this.onDispose();
			}
			if (this.player != null)
			{
				this.player.Dispose();
				this.player = null;
			}
			this.treasure = null;
			this.effect = null;
		}

		/// <summary>
		/// Lets playback run from the current loop range on to the composition's end and play once
		/// instead of wrapping.
		/// </summary>
		public void LoopEnd()
		{
			if (this.player == null)
			{
				return;
			}
			this.player.endTime = this.player.composition.duration;
			this.player.wrapMode = WrapMode.Once;
		}

		/// <summary>
		/// BoxInAction fires right after Play, which is where setSEs queues the opening sounds.
		/// </summary>
		public void SetTreasure(TreasureDispWrapper treasure)
		{
			this.treasure = treasure;
			this.player.Play();
			if (this.BoxInAction != null)
			{
				this.BoxInAction();
			}
		}

		/// <summary>
		/// The TreasureDispAppeared value at the time of this call is what gets subscribed;
		/// handlers added to that property afterwards are not forwarded from the effect.
		/// </summary>
		public virtual void SetEffect(TreasureEffect effect)
		{
			this.effect = effect;
			this.effect.OnItemAppeared += this.TreasureDispAppeared;
		}

		private void MarkerEvent(object sender, AE.IComposition comp, AE.Marker marker)
		{
			// On the first LOOP hit the player is pinned to the marker's segment, e.g. a marker at
			// 2.0 with duration 1.0 gives start 1.999 and end 3.0, looping. Later hits only
			// re-check readiness; once ready, endTime moves to the full duration so playback runs
			// on toward OPEN.
			if (marker.comment == "LOOP")
			{
				if (this.dispSeq != TreasureBox.DispSequence.Loop)
				{
					this.dispSeq = TreasureBox.DispSequence.Loop;
					this.player.startTime = marker.time - 0.001f;
					this.player.endTime = marker.time + marker.duration;
					this.player.wrapMode = WrapMode.Loop;
					if (this.LoopAction != null)
					{
						this.LoopAction();
					}
				}
				if (!this.isTreasureOpenReady())
				{
					return;
				}
				this.IsOpenReady = true;
				this.player.endTime = this.player.composition.duration;
			}
			if (marker.comment == "OPEN")
			{
				this.dispSeq = TreasureBox.DispSequence.Open;
				if (this.TreasureDispAction != null)
				{
					this.TreasureDispAction();
				}
			}
			if (marker.comment == "WAIT")
			{
				this.dispSeq = TreasureBox.DispSequence.Wait;
				if (!this.waitActionIsCalled)
				{
					if (this.WaitAction != null)
					{
						this.WaitAction();
					}
					this.waitActionIsCalled = true;
				}
				// With isAutoEnd, the fifth WAIT hit sets End.
				if (this.isAutoEnd)
				{
					this.loopCount++;
					if (this.loopCount == 5)
					{
						this.dispSeq = TreasureBox.DispSequence.End;
					}
				}
				// The WAIT segment is re-pinned on every hit, starting 0.001 before the marker as
				// with LOOP.
				this.player.startTime = marker.time - 0.001f;
				this.player.endTime = marker.time + marker.duration;
				this.player.wrapMode = WrapMode.Loop;
			}
		}

		/// <summary>
		/// Readiness needs a treasure passed through SetTreasure; until then the LOOP segment keeps
		/// repeating.
		/// </summary>
		protected virtual bool isTreasureOpenReady()
		{
			return !(this.treasure == null) && this.treasure.IsReady;
		}

		/// <summary>
		/// Chains sound handlers onto the hook delegates with Delegate.Combine, keeping anything
		/// already assigned. The two sound ids are captured locals shared by all the handlers, with
		/// -1 meaning no sound was started. BoxIn queues three sounds and keeps the open sound's
		/// id; the first Loop starts the wait sound once; the appeared hook stops the wait sound
		/// and plays the item sound; onDispose stops whichever of the two was started.
		/// </summary>
		protected virtual void setSEs()
		{
			int seIdOpen = -1;
			int seIdWaitLoop = -1;
			Action boxInAction = this.BoxInAction;
			this.BoxInAction = (Action)Delegate.Combine(boxInAction, new Action(delegate
			{
				global::SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TREASURE_BEFORE, global::SoundManager.SourceCategory.SE_2D, false, 0f, null);
				global::SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TREASURE_APPEAR, global::SoundManager.SourceCategory.SE_2D, false, 0.2f, null);
				seIdOpen = global::SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TREASURE_OPEN, global::SoundManager.SourceCategory.SE_2D, false, 1.5f, null);
			}));
			Action loopAction = this.LoopAction;
			this.LoopAction = (Action)Delegate.Combine(loopAction, new Action(delegate
			{
				if (seIdWaitLoop == -1)
				{
					seIdWaitLoop = global::SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_ITEM_WAIT_LOOP, global::SoundManager.SourceCategory.SE_2D, true, 0f, null);
				}
			}));
			Action treasureDispAppeared = this.TreasureDispAppeared;
			this.TreasureDispAppeared = (Action)Delegate.Combine(treasureDispAppeared, new Action(delegate
			{
				if (seIdWaitLoop != -1)
				{
					global::SoundManager.stopSE(seIdWaitLoop);
				}
				global::SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TREASURE_ITEM, global::SoundManager.SourceCategory.SE_2D, false, 0f, null);
			}));
			Action treasureDispSkip = this.TreasureDispSkip;
			this.TreasureDispSkip = (Action)Delegate.Combine(treasureDispSkip, new Action(delegate
			{
				if (seIdOpen != -1)
				{
					global::SoundManager.stopSE(seIdOpen);
				}
			}));
			Action onDisposeAction = this.onDispose;
			this.onDispose = (Action)Delegate.Combine(onDisposeAction, new Action(delegate
			{
				if (seIdWaitLoop != -1)
				{
					global::SoundManager.stopSE(seIdWaitLoop);
				}
				if (seIdOpen != -1)
				{
					global::SoundManager.stopSE(seIdOpen);
				}
			}));
		}

		/// <summary>
		/// From BoxIn, Loop or Open one call jumps straight to the wait segment; a call from Wait
		/// jumps to the end; in End it does nothing.
		/// </summary>
		public void Skip()
		{
			switch (this.dispSeq)
			{
			case TreasureBox.DispSequence.BoxIn:
			case TreasureBox.DispSequence.Loop:
			case TreasureBox.DispSequence.Open:
				this.TreasureDispSkip();
				this.dispSeq = TreasureBox.DispSequence.Wait;
				break;
			case TreasureBox.DispSequence.Wait:
				this.WaitSkip();
				this.dispSeq = TreasureBox.DispSequence.End;
				break;
			}
		}

		public bool IsDispSequenceEnd()
		{
			return this.dispSeq == TreasureBox.DispSequence.End;
		}

		/// <summary>
		/// Any kind other than Special, Gold or Silver falls back to the wood box.
		/// </summary>
		protected virtual FileManage.CompData getCompData(TreasureBoxKind kind)
		{
			switch (kind)
			{
			case TreasureBoxKind.Special:
				return FileSets.TREASURE.TREASURE_BOX.CompList.BOX_SPECIAL;
			case TreasureBoxKind.Gold:
				return FileSets.TREASURE.TREASURE_BOX.CompList.BOX_GOLD;
			case TreasureBoxKind.Silver:
				return FileSets.TREASURE.TREASURE_BOX.CompList.BOX_SILVER;
			default:
				return FileSets.TREASURE.TREASURE_BOX.CompList.BOX_WOOD;
			}
		}
	}
}
