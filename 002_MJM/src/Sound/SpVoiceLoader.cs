/*
 * Character voice loader fixed to the SP_VOICE addon sound group.
 */
namespace Sound {
	public class SpVoiceLoader : CharaVoiceLoader {
		public SpVoiceLoader()
			: base( AddonSoundInfo.SoundGroup.SP_VOICE ) {
		}
	}
}
