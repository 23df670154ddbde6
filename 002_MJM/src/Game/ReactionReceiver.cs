/*
 * Collects the other seats' responses to one player's action and tells when all of them are in.
 * The constructor subscribes six private callbacks with PlayerAction and marks the acting seat as
 * Source. Each callback ignores reactions aimed at another seat. Otherwise it records the
 * responder's ReactionType in a four-slot array, plus details for ron, pon, chi, kan or nagashi
 * mangan. IsWaiting reports whether any slot is still unfilled, the Has methods and data
 * properties expose what arrived, and Dispose unsubscribes the callbacks.
 */
namespace Game {
using System;
using System.Collections.Generic;
using NORLATEC;
using static NORLATEC.MahjongDefine;
using MJM;

public class ReactionReceiver : IDisposable
{
    public class RonReactionData
    {
        public short reactionPlayerID { get; set; }
    }
    public class PonReactionData
    {
        public short reactionPlayerID { get; set; }
        public PaiData targetPai { get; set; }
        public NakiPattern ponPattern { get; set; }
    }
    public class ChiReactionData
    {
        public short reactionPlayerID { get; set; }
        public PaiData targetPai { get; set; }
        public NakiPattern chiPattern { get; set; }
    }
    public class KanReactionData
    {
        public short reactionPlayerID { get; set; }
        public PaiData targetPai { get; set; }
        public NakiPattern kanPattern { get; set; }
    }
    public class NagashiManganReactionData
    {
        public short reactionPlayerID { get; set; }
    }


    /// <summary>
    /// There is one slot per seat 0 to 3. A slot is Undefined until that seat answers and Source
    /// for the acting seat; otherwise it holds the last reaction type received from that seat.
    /// </summary>
    private ReactionType[] reactions;
    private short actionPlayerID;
    /// <summary>
    /// Ron and nagashi mangan declarations accumulate in lists, one entry per declaration. Pon, chi
    /// and kan each keep only the most recently received one.
    /// </summary>
    public List<RonReactionData> ronReactionDatas { get; private set; }
    public PonReactionData ponReactionData { get; private set; }
    public ChiReactionData chiReactionData { get; private set; }
    public KanReactionData kanReactionData { get; private set; }
    public List<NagashiManganReactionData> nagashimanganReactionDatas { get; private set; }
    public PlayerActionType actionType { get; private set; }

    /// <summary>
    /// The delegates are kept in fields so that the same instances passed to the Add calls can
    /// later be passed to the Remove calls in dispose.
    /// </summary>
    private PlayerAction.ReactionNoneReceiver reactionNoneReceiver;
    private PlayerAction.ReactionRonReceiver reactionRonReceiver;
    private PlayerAction.ReactionPonReceiver reactionPonReceiver;
    private PlayerAction.ReactionChiReceiver reactionChiReceiver;
    private PlayerAction.ReactionKanReceiver reactionKanReceiver;
    private PlayerAction.ReactionNagashiManganReceiver reactionNagashiManganReceiver;

    public ReactionReceiver(PlayerActionType sourceActionType, short sourcePlayerID)
    {
        this.reactionNoneReceiver = new PlayerAction.ReactionNoneReceiver(this.NoneReactionReceiver);
        this.reactionRonReceiver = new PlayerAction.ReactionRonReceiver(this.RonReactionReceiver);
        this.reactionPonReceiver = new PlayerAction.ReactionPonReceiver(this.PonReactionReceiver);
        this.reactionChiReceiver = new PlayerAction.ReactionChiReceiver(this.ChiReactionReceiver);
        this.reactionKanReceiver = new PlayerAction.ReactionKanReceiver(this.KanReactionReceiver);
        this.reactionNagashiManganReceiver = new PlayerAction.ReactionNagashiManganReceiver(this.NagashiManganReactionReceiver);

        PlayerAction.AddReactionNoneReceiver(this.reactionNoneReceiver);
        PlayerAction.AddReactionRonReceiver(this.reactionRonReceiver);
        PlayerAction.AddReactionPonReceiver(this.reactionPonReceiver);
        PlayerAction.AddReactionChiReceiver(this.reactionChiReceiver);
        PlayerAction.AddReactionKanReceiver(this.reactionKanReceiver);
        PlayerAction.AddReactionNagashiManganReceiver(this.reactionNagashiManganReceiver);

        this.reactions = new ReactionType[4];
        for (int ii = 0; ii < this.reactions.Length; ii++)
        {
            this.reactions[ii] = ReactionType.Undefined;
        }
        // Pre-marking the acting seat keeps IsWaiting from waiting on it. sourcePlayerID must be 0
        // to 3, or this indexing throws.
        this.reactions[sourcePlayerID] = ReactionType.Source;
        this.actionType = sourceActionType;
        this.actionPlayerID = sourcePlayerID;
        this.ronReactionDatas = new List<RonReactionData>();
        this.nagashimanganReactionDatas = new List<NagashiManganReactionData>();
    }
    private bool disposed;

    public void Dispose()
    {
        this.dispose(true);
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The disposing flag is not consulted: both Dispose and the finalizer unregister the callbacks
    /// and clear state. The disposed check turns later calls into no-ops. After disposal, reactions
    /// and the lists are null, so the query methods would throw.
    /// </summary>
    protected virtual void dispose(bool disposing)
    {
        if (!this.disposed)
        {
            PlayerAction.RemoveReactionNoneReceiver(this.reactionNoneReceiver);
            PlayerAction.RemoveReactionRonReceiver(this.reactionRonReceiver);
            PlayerAction.RemoveReactionPonReceiver(this.reactionPonReceiver);
            PlayerAction.RemoveReactionChiReceiver(this.reactionChiReceiver);
            PlayerAction.RemoveReactionKanReceiver(this.reactionKanReceiver);
            PlayerAction.RemoveReactionNagashiManganReceiver(this.reactionNagashiManganReceiver);
            this.reactionNoneReceiver = null;
            this.reactionRonReceiver = null;
            this.reactionPonReceiver = null;
            this.reactionChiReceiver = null;
            this.reactionKanReceiver = null;
            this.reactionNagashiManganReceiver = null;
            this.reactions = null;
            this.actionPlayerID = -1;
            this.ronReactionDatas.Clear();
            this.ronReactionDatas = null;
            this.nagashimanganReactionDatas.Clear();
            this.nagashimanganReactionDatas = null;
        }
        this.disposed = true;
    }
    ~ReactionReceiver()
    {
        this.dispose(false);
    }

    /// <summary>
    /// Returns true while any slot is Undefined. The acting seat is already Source, so every other
    /// seat must report before this turns false.
    /// </summary>
    public bool IsWaiting()
    {
        foreach (var x in this.reactions)
        {
            if (x == ReactionType.Undefined) return true;
        }
        return false;
    }
    /// <summary>
    /// Each Has method scans all four slots and can be called before every seat has answered, so it
    /// reports only what has arrived so far.
    /// </summary>
    public bool HasRonReaction()
    {
        foreach (var x in this.reactions)
        {
            if (x == ReactionType.Ron) return true;
        }
        return false;
    }
    public bool HasPonReaction()
    {
        foreach (var x in this.reactions)
        {
            if (x == ReactionType.Pon) return true;
        }
        return false;
    }
    public bool HasChiReaction()
    {
        foreach (var x in this.reactions)
        {
            if (x == ReactionType.Chi) return true;
        }
        return false;
    }
    public bool HasKanReaction()
    {
        foreach (var x in this.reactions)
        {
            if (x == ReactionType.Kan) return true;
        }
        return false;
    }
    public bool HasNagashiManganReaction()
    {
        foreach (var x in this.reactions)
        {
            if (x == ReactionType.NagashiMangan) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the lowest seat recorded as Pon, but only once no seat is still Undefined. While
    /// waiting, or when no seat chose Pon, it throws a plain Exception.
    /// </summary>
    public short GetPonPlayerID()
    {
        if (!IsWaiting())
        {
            for (short ii = 0; ii < 4; ii++)
            {
                if (this.reactions[ii] == ReactionType.Pon) return ii;
            }
        }
        throw new Exception();
    }


    // リアクションの種類
    private enum ReactionType
    {
        Undefined,
        Source,
        None,
        Ron,
        Pon,
        Chi,
        Kan,
        NagashiMangan,
    }


    /// <summary>
    /// Every callback follows the same rule: a reaction whose targetPlayerID is not this receiver's
    /// acting seat is ignored. Otherwise the responder's slot is overwritten, so a seat that
    /// answers twice keeps only its last type.
    /// </summary>
    private void NoneReactionReceiver(
        short sourcePlayerID,
        short targetPlayerID)
    {
        if (this.actionPlayerID == targetPlayerID)
        {
            this.reactions[sourcePlayerID] = ReactionType.None;
        }
        else
        {
            // 自分宛のリアクションではない
        }
    }
    private void RonReactionReceiver(
        short sourcePlayerID,
        short targetPlayerID)
    {
		if (this.actionPlayerID == targetPlayerID)
        {
            this.reactions[sourcePlayerID] = ReactionType.Ron;
            // Each ron is appended, so two seats declaring ron on the same action leave two
            // entries in arrival order, and a repeat from the same seat adds another entry.
            this.ronReactionDatas.Add(new RonReactionData
            {
                reactionPlayerID = sourcePlayerID
            });
        }
        else
        {
            // 自分宛のリアクションではない
        }
    }
    private void PonReactionReceiver(
        short sourcePlayerID,
        short targetPlayerID,
        PaiData pai,
        NakiPattern pattern)
    {
        if (this.actionPlayerID == targetPlayerID)
        {
            this.reactions[sourcePlayerID] = ReactionType.Pon;
            // A new object replaces any earlier pon data, so the property reflects the latest pon
            // received; chi and kan below work the same way.
            this.ponReactionData = new PonReactionData
            {
                targetPai = pai,
                ponPattern = pattern,
                reactionPlayerID = sourcePlayerID
            };
        }
        else
        {
            // 自分宛のリアクションではない
        }
    }
    private void ChiReactionReceiver(
        short sourcePlayerID,
        short targetPlayerID,
        PaiData pai,
        NakiPattern pattern)
    {
        if (this.actionPlayerID == targetPlayerID)
        {
            this.reactions[sourcePlayerID] = ReactionType.Chi;
            this.chiReactionData = new ChiReactionData
            {
                targetPai = pai,
                chiPattern = pattern,
                reactionPlayerID = sourcePlayerID
            };
        }
        else
        {
            // 自分宛のリアクションではない
        }
    }
    private void KanReactionReceiver(
        short sourcePlayerID,
        short targetPlayerID,
        PaiData pai,
        NakiPattern pattern)
    {
        if (this.actionPlayerID == targetPlayerID)
        {
            this.reactions[sourcePlayerID] = ReactionType.Kan;
            this.kanReactionData = new KanReactionData
            {
                targetPai = pai,
                kanPattern = pattern,
                reactionPlayerID = sourcePlayerID,
            };
        }
        else
        {
            // 自分宛のリアクションではない
        }
    }
    private void NagashiManganReactionReceiver(
        short sourcePlayerID,
        short targetPlayerID)
    {
        if (this.actionPlayerID == targetPlayerID)
        {
            this.reactions[sourcePlayerID] = ReactionType.NagashiMangan;
            // As with ron, nagashi mangan declarations accumulate, one entry per call.
            this.nagashimanganReactionDatas.Add(new NagashiManganReactionData
            {
                reactionPlayerID = sourcePlayerID
            });
        }
        else
        {
            // 自分宛のリアクションではない
        }
    }
}
}
