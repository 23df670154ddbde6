/*
 * Tells the right hand (0) from the left hand (1).
 */
namespace HandControlSub {
	/// <summary>手の識別</summary>
	public enum HandID {
		RIGHT = 0,
		LEFT,
	}
}
