/*
 * Loads asset file sets for four phases of the result screen through ILoadData: a first set, sets
 * for each sequence chosen by flags, middle-phase sets, and the menu sets used when going back.
 * Each loader uses Load to start requests, IsLoaded polled until every required set reports
 * loaded, and UnloadPart or Unload to release them. All four share one DebugTimeRecord: Load
 * starts a named record and a successful IsLoaded ends it. ResultLoadManager builds the four
 * loaders from ResultSequenceInfo.GetInfo() and the game mode.
 */
using MJM.SequenceAuthController;

namespace Result.ResultLoadManager
{
	public class ResultLoadFirst : ILoadData
	{
	    private MJM.SequenceAuthController.DebugTimeRecord record;

	    /// <summary>
	    /// ResultLoadManager passes the official-mode flag as isCardDataNeed and the event-mode
	    /// flag as isTreasureChanceDataNeed.
	    /// </summary>
	    private bool isCardDataNeed;
	    private bool isTreasureChanceDataNeed;

	    public ResultLoadFirst(
	        MJM.SequenceAuthController.DebugTimeRecord record,
	        bool isCardDataNeed,
	        bool isTreasureChanceDataNeed
	    )
	    {
	        this.record = record;

	        this.isCardDataNeed = isCardDataNeed;
	        this.isTreasureChanceDataNeed = isTreasureChanceDataNeed;
	    }

	    /// <summary>
	    /// Only requests the loads. IsLoaded must be polled to learn when they are done.
	    /// </summary>
	    public void Load()
	    {
	        record.StartRecord("ResultLoadFirst");

	        // リザルトアニメ終了まで使用するあたり
	        DraveBex.FileSets.CARD.INFO.Load();
	        DraveBex.FileSets.CARD.USERCARD.Load();
	        DraveBex.FileSets.CMN.USERDATA.Load();
	        DraveBex.FileSets.RESULT.RANKING.Load();
	        DraveBex.FileSets.RESULT.RESULTBG.Load();

	        if (isCardDataNeed)
	        {
	            DraveBex.FileSets.CARD.BINGO.Load();
	            DraveBex.FileSets.CARD.CHALLENGE.Load();
	        }

	        if (isTreasureChanceDataNeed)
	        {
	            DraveBex.FileSets.GAME.TREASURE.Load();
	            DraveBex.FileSets.TREASURE.TREASURE_BOX.Load();
	            DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.Load();
	            DraveBex.FileSets.TREASURE.TREASURE_DISP.Load();
	        }
	    }

	    /// <summary>
	    /// Checks the same groups Load requested and returns false at the first set not yet loaded.
	    /// EndRecord runs on every call that returns true.
	    /// </summary>
	    public bool IsLoaded()
	    {
	        if (!DraveBex.FileSets.CARD.INFO.IsLoaded ||
	            !DraveBex.FileSets.CARD.USERCARD.IsLoaded ||
	            !DraveBex.FileSets.CMN.USERDATA.IsLoaded ||
	            !DraveBex.FileSets.RESULT.RANKING.IsLoaded ||
	            !DraveBex.FileSets.RESULT.RESULTBG.IsLoaded)
	        {
	            return false;
	        }

	        if (isCardDataNeed)
	        {
	            if (!DraveBex.FileSets.CARD.BINGO.IsLoaded ||
	                !DraveBex.FileSets.CARD.CHALLENGE.IsLoaded)
	            {
	                return false;
	            }
	        }

	        if (isTreasureChanceDataNeed)
	        {
	            if (!DraveBex.FileSets.GAME.TREASURE.IsLoaded ||
	                !DraveBex.FileSets.TREASURE.TREASURE_BOX.IsLoaded ||
	                !DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.IsLoaded ||
	                !DraveBex.FileSets.TREASURE.TREASURE_DISP.IsLoaded
	            )
	            {
	                return false;
	            }
	        }

	        record.EndRecord("ResultLoadFirst");

	        return true;
	    }

	    /// <summary>
	    /// Releases ranking, result background and game treasure. User data and the treasure box
	    /// sets stay loaded until Unload.
	    /// </summary>
	    public void UnloadPart()
	    {
	        DraveBex.FileSets.RESULT.RANKING.Unload();
	        DraveBex.FileSets.RESULT.RESULTBG.Unload();

	        DraveBex.FileSets.GAME.TREASURE.Unload();
	    }

	    /// <summary>
	    /// Releases user data, ranking, background and all treasure sets. The card sets loaded by
	    /// Load are not released by this class.
	    /// </summary>
	    public void Unload()
	    {
	        DraveBex.FileSets.CMN.USERDATA.Unload();
	        DraveBex.FileSets.RESULT.RANKING.Unload();
	        DraveBex.FileSets.RESULT.RESULTBG.Unload();

	        DraveBex.FileSets.GAME.TREASURE.Unload();
	        DraveBex.FileSets.TREASURE.TREASURE_BOX.Unload();
	        DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.Unload();
	        DraveBex.FileSets.TREASURE.TREASURE_DISP.Unload();

	    }
	}

	// 各演出毎に必要なデータをロードする
	public class ResultLoadSequence : ILoadData
	{	
	    private readonly bool isChip;
	    private readonly bool isDani;
	    private readonly bool isHighDani;
	    private readonly bool isDoubleUp;
	    private readonly bool isSoudatu;
	    private readonly bool isIkkyoku;

	    /// <summary>
	    /// Unlike the other flags this one is not readonly, though nothing here changes it after
	    /// construction.
	    /// </summary>
	    private bool isDaniBonusDataNeed;

	    /// <summary>
	    /// Picks which one GENMV set is loaded when isSoudatu is set.
	    /// </summary>
	    private readonly MJM.DaniClassColor genkyuColor;

	    private MJM.SequenceAuthController.DebugTimeRecord record;

	    /// <summary>
	    /// Set by Load and cleared by the first successful IsLoaded, so EndRecord runs once per
	    /// Load.
	    /// </summary>
	    private bool isRecordStart;

	    public ResultLoadSequence(
	        bool isChip,
	        bool isDani,
	        bool isHighDani,
	        bool isDoubleUp,
	        bool isSoudatu,
	        bool isIkkyoku,
	        bool isDaniBonusDataNeed,
	        MJM.DaniClassColor genkyuColor,
	        MJM.SequenceAuthController.DebugTimeRecord record
	    )
	    {
	        this.isChip = isChip;
	        this.isDani = isDani;
	        this.isHighDani = isHighDani;
	        this.isDoubleUp = isDoubleUp;
	        this.isSoudatu = isSoudatu;
	        this.isIkkyoku = isIkkyoku;
	        this.isDaniBonusDataNeed = isDaniBonusDataNeed;
	        this.genkyuColor = genkyuColor;

	        this.record = record;
	    }

	    // ロードを行う
	    public void Load()
	    {
	        isRecordStart = true;
	        record.StartRecord("ResultLoadSequence");

	        if (isChip)
	        {
	            DraveBex.FileSets.RESULT.CHIP.Load();
	        }
	        if (isDani)
	        {
	            DraveBex.FileSets.RESULT.GAUGE.Load();

	            DraveBex.FileSets.RESULT.SHOKAKU.Load();
	        }
	        if (isHighDani)
	        {
	            DraveBex.FileSets.RESULT.SEKIBAN.Load();
	            DraveBex.FileSets.RESULT.GENKYU_WATER.Load();
	            DraveBex.FileSets.RESULT.SAIKYO.Load();
	        }

	        if (isDoubleUp)
	        {
	            DraveBex.FileSets.RESULT.WUPRESULT.Load();
	        }
	        if (isIkkyoku)
	        {
	            DraveBex.FileSets.RESULT.JACKPOT.Load();
	        }
	        if (isSoudatu)
	        {
	            // NON and BLUE share the blue set. IsLoaded repeats this exact mapping, so it
	            // checks the same set that was loaded.
	            switch (genkyuColor)
	            {
	                case MJM.DaniClassColor.NON:
	                case MJM.DaniClassColor.BLUE:
	                    DraveBex.FileSets.RESULT.GENMV_BLUE.Load();
	                    break;
	                case MJM.DaniClassColor.RED:
	                    DraveBex.FileSets.RESULT.GENMV_RED.Load();
	                    break;
	                case MJM.DaniClassColor.PURPLE:
	                    DraveBex.FileSets.RESULT.GENMV_PURPLE.Load();
	                    break;
	                case MJM.DaniClassColor.GOLD:
	                    DraveBex.FileSets.RESULT.GENMV_GOLD.Load();
	                    break;
	            }
	        }

	        if(isDaniBonusDataNeed)
	        {
	            // The dani bonus needs the treasure sets, the bonus set, and the card challenge
	            // and bingo sets.
	            DraveBex.FileSets.TREASURE.TREASURE_BOX.Load();
	            DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.Load();
	            DraveBex.FileSets.TREASURE.TREASURE_DISP.Load();
	            DraveBex.FileSets.RESULT.SHOUDAN_BONUS.Load();
	            DraveBex.FileSets.CARD.CHALLENGE.Load();
	            DraveBex.FileSets.CARD.BINGO.Load();
	        }
	    }

	    // Loadが完了したかを返す
	    public bool IsLoaded()
	    {
	        // Each check is skipped when its flag is false, so a loader with every flag off
	        // reports loaded at once.
	        if(isChip && !DraveBex.FileSets.RESULT.CHIP.IsLoaded)
	        {
	            return false;
	        }
	        if (isDani && !IsDaniLoaded())
	        {
	            return false;
	        }
	        if (isHighDani && !IsHighDaniLoaded())
	        {
	            return false;
	        }

	        if (isDoubleUp && !DraveBex.FileSets.RESULT.WUPRESULT.IsLoaded)
	        {
	            return false;
	        }
	        if (isIkkyoku && !DraveBex.FileSets.RESULT.JACKPOT.IsLoaded)
	        {
	            return false;
	        }

	        if (isSoudatu)
	        {
	            var tmpIsLoad = false;
	            switch (genkyuColor)
	            {
	                case MJM.DaniClassColor.NON:
	                case MJM.DaniClassColor.BLUE:
	                    tmpIsLoad = DraveBex.FileSets.RESULT.GENMV_BLUE.IsLoaded;
	                    break;
	                case MJM.DaniClassColor.RED:
	                    tmpIsLoad = DraveBex.FileSets.RESULT.GENMV_RED.IsLoaded;
	                    break;
	                case MJM.DaniClassColor.PURPLE:
	                    tmpIsLoad = DraveBex.FileSets.RESULT.GENMV_PURPLE.IsLoaded;
	                    break;
	                case MJM.DaniClassColor.GOLD:
	                    tmpIsLoad = DraveBex.FileSets.RESULT.GENMV_GOLD.IsLoaded;
	                    break;
	            }

	            if(!tmpIsLoad)
	            {
	                return false;
	            }
	        }

	        if(isDaniBonusDataNeed)
	        {
	            if (!DraveBex.FileSets.TREASURE.TREASURE_BOX.IsLoaded ||
	                !DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.IsLoaded ||
	                !DraveBex.FileSets.TREASURE.TREASURE_DISP.IsLoaded ||
	                !DraveBex.FileSets.RESULT.SHOUDAN_BONUS.IsLoaded ||
	                !DraveBex.FileSets.CARD.BINGO.IsLoaded ||
	                !DraveBex.FileSets.CARD.CHALLENGE.IsLoaded
	            )
	            {
	                return false;
	            }
	        }

	        if(isRecordStart)
	        {
	            record.EndRecord("ResultLoadSequence");
	            isRecordStart = false;
	        }

	        return true;
	    }

	    /// <summary>
	    /// Releases every RESULT set this class can load, whatever the flags. The treasure and card
	    /// sets stay loaded.
	    /// </summary>
	    public void UnloadPart()
	    {
	        DraveBex.FileSets.RESULT.CHIP.Unload();
	        DraveBex.FileSets.RESULT.GAUGE.Unload();
	        DraveBex.FileSets.RESULT.SHOKAKU.Unload();
	        DraveBex.FileSets.RESULT.SAIKYO.Unload();
	        DraveBex.FileSets.RESULT.SEKIBAN.Unload();
	        DraveBex.FileSets.RESULT.WUPRESULT.Unload();
	        DraveBex.FileSets.RESULT.GENKYU_WATER.Unload();
	        DraveBex.FileSets.RESULT.GENMV_BLUE.Unload();
	        DraveBex.FileSets.RESULT.GENMV_RED.Unload();
	        DraveBex.FileSets.RESULT.GENMV_PURPLE.Unload();
	        DraveBex.FileSets.RESULT.GENMV_GOLD.Unload();
	        DraveBex.FileSets.RESULT.SHOUDAN_BONUS.Unload();
	    }

	    /// <summary>
	    /// Same as UnloadPart, plus the three treasure sets.
	    /// </summary>
	    public void Unload()
	    {
	        DraveBex.FileSets.RESULT.CHIP.Unload();
	        DraveBex.FileSets.RESULT.GAUGE.Unload();
	        DraveBex.FileSets.RESULT.SHOKAKU.Unload();
	        DraveBex.FileSets.RESULT.SAIKYO.Unload();
	        DraveBex.FileSets.RESULT.SEKIBAN.Unload();
	        DraveBex.FileSets.RESULT.WUPRESULT.Unload();
	        DraveBex.FileSets.RESULT.GENKYU_WATER.Unload();
	        DraveBex.FileSets.RESULT.GENMV_BLUE.Unload();
	        DraveBex.FileSets.RESULT.GENMV_RED.Unload();
	        DraveBex.FileSets.RESULT.GENMV_PURPLE.Unload();
	        DraveBex.FileSets.RESULT.GENMV_GOLD.Unload();
	        DraveBex.FileSets.RESULT.SHOUDAN_BONUS.Unload();

	        DraveBex.FileSets.TREASURE.TREASURE_BOX.Unload();
	        DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.Unload();
	        DraveBex.FileSets.TREASURE.TREASURE_DISP.Unload();
	    }

	    /// <summary>
	    /// Static, so other code can check the dani sets without a loader instance.
	    /// </summary>
	    public static bool IsDaniLoaded()
	    {
	        if (!DraveBex.FileSets.RESULT.GAUGE.IsLoaded ||
	            !DraveBex.FileSets.RESULT.SHOKAKU.IsLoaded)
	        {
	            return false;
	        }

	        return true;
	    }

	    public static bool IsHighDaniLoaded()
	    {
	        // Requires the dani sets as well as the three high dani sets.
	        if (!IsDaniLoaded() ||
	            !DraveBex.FileSets.RESULT.SEKIBAN.IsLoaded ||
	            !DraveBex.FileSets.RESULT.GENKYU_WATER.IsLoaded ||
	            !DraveBex.FileSets.RESULT.SAIKYO.IsLoaded)
	        {
	            return false;
	        }

	        return true;
	    }
	}

	// 中盤必要データを読み込む
	public class ResultLoadSequenceMiddle : ILoadData
	{
	    private readonly bool isScore;
	    private readonly bool isCard;
	    private readonly bool isEvent;

	    private readonly bool isNeedTreasure;

	    private MJM.SequenceAuthController.DebugTimeRecord record;

	    private bool isRecordStart;

	    public ResultLoadSequenceMiddle(
	        bool isScore,
	        bool isCard,
	        bool isEvent,

	        bool isNeedTreasure,

	        MJM.SequenceAuthController.DebugTimeRecord record
	    )
	    {
	        this.isScore = isScore;
	        this.isCard = isCard;
	        this.isEvent = isEvent;
	        this.record = record;

	        this.isNeedTreasure = isNeedTreasure;
	    }

	    public void Load()
	    {
	        // The record is started before any request so the measured time covers all of them.
	        isRecordStart = true;
	        record.StartRecord("ResultLoadSequenceMiddle");

	        if (isNeedTreasure)
	        {
	            DraveBex.FileSets.TREASURE.TREASURE_BOX.Load();
	            DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.Load();
	            DraveBex.FileSets.TREASURE.TREASURE_DISP.Load();
	        }

	        if (isScore)
	        {
	            DraveBex.FileSets.RESULT.SEISEKI.Load();
	            // Score and event both request RESULT_EFF, and each checks it in IsLoaded.
	            DraveBex.FileSets.RESULT.RESULT_EFF.Load();
	        }

	        if (isEvent)
	        {
	            DraveBex.FileSets.EVENT.EVENT_SEISEKI.Load();
	            DraveBex.FileSets.EVENT.EVENT_TITLE.Load();
	            DraveBex.FileSets.RESULT.RESULT_EFF.Load();
	        }

	        if (isCard)
	        {
	            
	        }

	    }

	    /// <summary>
	    /// Each treasure set is checked on its own and the first one missing returns false.
	    /// </summary>
	    public bool IsLoaded()
	    {
	        if (isNeedTreasure)
	        {
	            if (!DraveBex.FileSets.TREASURE.TREASURE_BOX.IsLoaded)
	            {
	                return false;
	            }

	            if (!DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.IsLoaded)
	            {
	                return false;
	            }

	            if (!DraveBex.FileSets.TREASURE.TREASURE_DISP.IsLoaded)
	            {
	                return false;
	            }
	        }

	        if (isScore)
	        {
	            if (!DraveBex.FileSets.RESULT.SEISEKI.IsLoaded ||
	                !DraveBex.FileSets.RESULT.RESULT_EFF.IsLoaded)
	            {
	                return false;
	            }
	        }

	        if (isEvent)
	        {
	            if (!DraveBex.FileSets.EVENT.EVENT_SEISEKI.IsLoaded ||
	                !DraveBex.FileSets.EVENT.EVENT_TITLE.IsLoaded ||
	                !DraveBex.FileSets.RESULT.RESULT_EFF.IsLoaded)
	            {
	                return false;
	            }
	        }

	        if (isCard)
	        {
	            
	        }

	        if (isRecordStart)
	        {
	            record.EndRecord("ResultLoadSequenceMiddle");
	            isRecordStart = false;
	        }

	        return true;
	    }

	    /// <summary>
	    /// Delegates to Unload, so the partial and full release are the same here.
	    /// </summary>
	    public void UnloadPart()
	    {
	        Unload();
	    }

	    /// <summary>
	    /// Releases TREASURE_BOX, the score sets and the event sets. TREASURE_BOX_EFFECT and
	    /// TREASURE_DISP are not released here.
	    /// </summary>
	    public void Unload()
	    {
	        DraveBex.FileSets.TREASURE.TREASURE_BOX.Unload();

	        DraveBex.FileSets.RESULT.SEISEKI.Unload();
	        DraveBex.FileSets.RESULT.RESULT_EFF.Unload();

	        DraveBex.FileSets.EVENT.EVENT_SEISEKI.Unload();
	        DraveBex.FileSets.EVENT.EVENT_TITLE.Unload();
	    }
	}

	/// <summary>
	/// Loads the menu sets needed on the way back from the result. Its UnloadPart and Unload
	/// release nothing.
	/// </summary>
	public class ResultLoadBackMenu : ILoadData
	{
	    private MJM.SequenceAuthController.DebugTimeRecord record;

	    public ResultLoadBackMenu(MJM.SequenceAuthController.DebugTimeRecord record)
	    {
	        this.record = record;
	    }

	    public void Load()
	    {
	        record.StartRecord("ResultLoadBackMenu");

	        DraveBex.FileSets.MENU.GAME_OFFLINE.Load();
	        DraveBex.FileSets.EVENT.EVENT_BUTTON.Load();
	        DraveBex.FileSets.MENU.EXCHANGE.Load();
	    }

	    public bool IsLoaded()
	    {
	        if (!DraveBex.FileSets.MENU.GAME_OFFLINE.IsLoaded ||
	            !DraveBex.FileSets.EVENT.EVENT_BUTTON.IsLoaded ||
	            !DraveBex.FileSets.MENU.EXCHANGE.IsLoaded)
	        {
	            return false;
	        }

	        // As in ResultLoadFirst, EndRecord runs on every call that returns true.
	        record.EndRecord("ResultLoadBackMenu");

	         return true;
	    }

	    public void UnloadPart()
	    {
	        
	    }

	    public void Unload()
	    {
	        
	    }
	}

	// リザルトで必要なデータをロードするクラス
	public class ResultLoadManager
	{
	    /// <summary>
	    /// Read-only from outside. All four are built once in the constructor.
	    /// </summary>
	    public ResultLoadFirst LoadFirst { get; private set; }
	    public ResultLoadSequence LoadSec { get; private set; }
	    public ResultLoadSequenceMiddle LoadSecMiddle { get; private set; }
	    public ResultLoadBackMenu LoadBackMenu { get; private set; }

	    public MJM.SequenceAuthController.DebugTimeRecord Record { get; private set; }

	    // コンストラクタ
	    public ResultLoadManager()
	    {
	        // Every flag passed to the loaders is read from this one snapshot.
	        SequenceInfo tmpSequenceInfo = ResultSequenceInfo.GetInfo();

	        // Middle-phase treasure data is needed only in multiplayer modes that are not PV.
	        var isNeedTreasure = MJM.GameModeUtil.IsMultiPlay(tmpSequenceInfo.mode) &&
	                             !MJM.GameModeUtil.IsPV(tmpSequenceInfo.mode);
	        
	        var tmpSave = MJM.GameModeUtil.IsOfficial(tmpSequenceInfo.mode);
	        var tmpEvent = MJM.GameModeUtil.IsEvent(tmpSequenceInfo.mode);

	        // One record shared by all four loaders, so their timings appear under one object.
	        Record = new MJM.SequenceAuthController.DebugTimeRecord();

	        LoadFirst = new ResultLoadFirst(
	            Record,
	            tmpSave,
	            tmpEvent
	        );

	       LoadSec = new ResultLoadSequence(
	            tmpSequenceInfo.isChip,
	            tmpSequenceInfo.isDani,
	            tmpSequenceInfo.isHighDani,
	            tmpSequenceInfo.isDoubleUp,
	            tmpSequenceInfo.isSoudatsu,
	            tmpSequenceInfo.isIkkyoku,
	            tmpSequenceInfo.isDaniBonus,
	            tmpSequenceInfo.genkyuColor,
	            Record
	        );

	        LoadSecMiddle = new ResultLoadSequenceMiddle(
	            tmpSequenceInfo.isScore,
	            tmpSequenceInfo.isCard,
	            tmpSequenceInfo.isEvent,
	            isNeedTreasure,
	            Record
	        );

	        LoadBackMenu = new ResultLoadBackMenu(
	            Record
	        );
	    }

	    public void WriteLog()
	    {
	    }
	}
}
