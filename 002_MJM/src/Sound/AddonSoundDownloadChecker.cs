/*
 * Tracks, per addon sound group, whether a check for downloaded data is running and whether that
 * data is fully present. RequestDownloadCheck marks the group busy and starts checkTask on
 * CoroutineBeh. checkTask runs an AddonSoundDownloader in DOWNLOADED_CHECKER mode, records whether
 * everything is downloaded, and then clears the busy flag. Callers poll IsCheckBusy until it is
 * false, then read IsDownloadCompleted. All state is static and shared across the program.
 */
using System.Collections;
using System.Collections.Generic;

namespace Sound
{
  public static class AddonSoundDownloadChecker
  {
    /// <summary>
    /// Holds one entry per group, created on first use.
    /// </summary>
    static List< CheckStat > m_stat_list = new List< CheckStat >();

    class CheckStat
    {
      public readonly AddonSoundInfo.SoundGroup m_group;
      public bool m_is_check_busy;
      public bool m_is_download_completed;

      public CheckStat( AddonSoundInfo.SoundGroup in_group )
      {
        m_group = in_group;
        Clear();
      }
      
      public void Clear()
      {
        m_is_check_busy = false;
        m_is_download_completed = false;
      }
    }

    /// <summary>
    /// Creates a cleared entry the first time a group is queried, so an unchecked group reads as
    /// neither busy nor completed.
    /// </summary>
    static CheckStat getCheckStat( AddonSoundInfo.SoundGroup in_group )
    {
      CheckStat result = m_stat_list.Find( x => x.m_group == in_group );
      if ( result == null )
      {
        result = new CheckStat( in_group );
        m_stat_list.Add( result );
      }
      return result;
    }

    /// <summary>
    /// Removes every entry for the group and appends the given one, keeping one entry per group;
    /// the stored instance is usually the same object that was passed in.
    /// </summary>
    static void updateCheckStat( CheckStat in_stat )
    {
      m_stat_list.RemoveAll( x => x.m_group == in_stat.m_group );
      m_stat_list.Add( in_stat );
    }

    public static bool IsCheckBusy( AddonSoundInfo.SoundGroup in_group )
    {
      CheckStat stat = getCheckStat( in_group );
      return stat.m_is_check_busy;
    }

    public static bool IsDownloadCompleted( AddonSoundInfo.SoundGroup in_group )
    {
      CheckStat stat = getCheckStat( in_group );
      return stat.m_is_download_completed;
    }

    /// <summary>
    /// Ignored while a check is running for the group, so that check's result is not wiped out
    /// underneath it.
    /// </summary>
    public static void Clear( AddonSoundInfo.SoundGroup in_group )
    {
      CheckStat stat = getCheckStat( in_group );
      if ( stat.m_is_check_busy == true )
      {
        return;
      }
      
      stat.Clear();
      updateCheckStat( stat );
    }

    public static void RequestDownloadCheck( AddonSoundInfo.SoundGroup in_group )
    {
      // Once a group is recorded as complete, no new check starts until Clear resets it.
      if ( IsDownloadCompleted( in_group ) == true )
      {
        return;
      }

      CheckStat stat = getCheckStat( in_group );
      stat.m_is_check_busy = true;
      stat.m_is_download_completed = false;
      updateCheckStat( stat );

      // The coroutine handle is not kept, so a check cannot be stopped once started.
      CoroutineBeh.StartCoroutine( checkTask( in_group ) );
    }

    private static IEnumerator checkTask( AddonSoundInfo.SoundGroup in_group )
    {
      using ( AddonSoundDownloader downloader = new AddonSoundDownloader( in_group, AddonSoundDownloader.Usage.DOWNLOADED_CHECKER ) )
      {
        downloader.DownloadToDLResources();
        while ( downloader.IsLoading == true )
        {
          yield return null;
        }

        // Only sets completion to true. A check that finds missing data leaves the false value set
        // when the request was made.
        if ( downloader.IsAllDownloaded == true )
        {
          CheckStat stat = getCheckStat( in_group );
          stat.m_is_download_completed = true;
          updateCheckStat( stat );
        }
      }

      {
        // Busy is cleared last, after the downloader has been disposed, so a caller that sees the
        // check is no longer busy already sees its completion result.
        CheckStat stat = getCheckStat( in_group );
        stat.m_is_check_busy = false;
        updateCheckStat( stat );
      }
    }
  }
}
