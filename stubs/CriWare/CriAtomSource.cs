// Stand-in for the CRIWARE audio middleware: CriAtomSource, a cue player component that keeps the cue sheet, cue name,
// volume and status it is given and plays nothing; a cue has no audio here, so a started cue ends on the next frame.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public enum Status { Stop, Prep, Playing, PlayEnd, Error }

    public string cueSheet = "";
    public string cueName = "";
    public float volume = 1.0f;

    // The cue name given to the last Play, and how many times Play was called.
    public string playedCueName { get; private set; }
    public int playCount { get; private set; }

    public CriAtomExPlayer player { get; private set; }

    private Status mStatus = Status.Stop;
    public Status status { get { return mStatus; } }

    void Awake()
    {
        if (player == null) player = new CriAtomExPlayer();
    }

    public void Play()
    {
        Play(cueName);
    }

    public void Play(string cueName)
    {
        if (player == null) player = new CriAtomExPlayer();
        playedCueName = cueName;
        playCount++;
        player.cueSheet = cueSheet;
        player.cueName = cueName;
        player.volume = volume;
        mStatus = Status.Playing;
    }

    public void Stop()
    {
        if (mStatus == Status.Playing || mStatus == Status.Prep) mStatus = Status.Stop;
    }

    void Update()
    {
        if (mStatus == Status.Playing) mStatus = Status.PlayEnd;
    }

    void OnDestroy()
    {
        mStatus = Status.Stop;
        player = null;
    }
}

// Stand-in for the CRIWARE audio middleware: the player behind a CriAtomSource; holds what it was last told to play.
public class CriAtomExPlayer
{
    public string cueSheet;
    public string cueName;
    public float volume = 1.0f;
}
