namespace DraveBex {
	/// <summary>
	/// Draw priorities shared by screens (higher draws in front): High puts an item above the
	/// ordinary windows (priority 1); UnderBlackScreen keeps it just below a full-screen fade.
	/// </summary>
	public enum Priority {
		High = 10,
		UnderBlackScreen = 9000,
	}
}
