/*
 * Binds AddonSoundDownloader to the COMMENTARY sound group, passing through the usage (DEFAULT
 * unless one is given).
 */
namespace Sound
{
  /// <summary>
  /// 実況ボイスのダウンローダー
  /// </summary>
  class CommentVoiceDownloader : AddonSoundDownloader
  {
    public CommentVoiceDownloader( AddonSoundDownloader.Usage in_usage = AddonSoundDownloader.Usage.DEFAULT )
      : base( AddonSoundInfo.SoundGroup.COMMENTARY, in_usage )
    {
    }
  }
}
