/*
 * Declares the plus voice load completion handler, which takes the shared chara voice event args.
 */
namespace Sound
{
	public delegate void PlusVoiceLoadFinishEventHandler(CharaVoiceLoadFinishEventArgs in_data);
}
