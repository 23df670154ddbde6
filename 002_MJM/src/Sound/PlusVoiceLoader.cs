/*
 * Sets up the character voice loader for the PLUS_VOICE sound group.
 */
namespace Sound
{
    public class PlusVoiceLoader : CharaVoiceLoader
    {
        public PlusVoiceLoader() : base(AddonSoundInfo.SoundGroup.PLUS_VOICE)
        {
        }
    }
}
