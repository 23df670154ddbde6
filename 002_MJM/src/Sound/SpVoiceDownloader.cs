/*
 * Binds the addon sound downloader to the SP_VOICE group, with a selectable usage.
 */
namespace Sound
{
    class SpVoiceDownloader : AddonSoundDownloader
    {
        public SpVoiceDownloader(AddonSoundDownloader.Usage in_usage = AddonSoundDownloader.Usage.DEFAULT)
            : base(AddonSoundInfo.SoundGroup.SP_VOICE, in_usage)
        {
        }
    }
}
