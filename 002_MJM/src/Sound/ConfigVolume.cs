/*
 * Sorts sound categories into the BGM and voice groups that SceneSound uses to choose a volume
 * ratio; any category in neither group is treated as a sound effect.
 */
namespace Sound
{
    public static class ConfigVolume
    {
        public static bool IsBGM(SoundManager.SourceCategory category)
        {
            if (category == SoundManager.SourceCategory.BGM ||
                category == SoundManager.SourceCategory.JINGLE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Five categories count as voice: CHARA_VOICE, CHARA_VOICE_SP, COMMENT_VOICE, SYSTEM_VOICE
        /// and YAKU_VOICE.
        /// </summary>
        public static bool IsVoice(SoundManager.SourceCategory category)
        {
            if (category == SoundManager.SourceCategory.CHARA_VOICE ||
                category == SoundManager.SourceCategory.CHARA_VOICE_SP ||
                category == SoundManager.SourceCategory.COMMENT_VOICE ||
                category == SoundManager.SourceCategory.SYSTEM_VOICE ||
                category == SoundManager.SourceCategory.YAKU_VOICE)
            {
                return true;
            }
            return false;
        }
    }
}
