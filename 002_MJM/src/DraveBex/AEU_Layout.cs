namespace DraveBex
{
	/// <summary>
	/// Screen layers used by the UI
	/// </summary>
	public enum AEScreens
	{
		System = 0,
		ItemMenu,
		Announce,
		Bar,
		User,
		GameConsole,
		GameConsoleAvatar,
		/// <summary>
		/// Max equals the number of screens above it. New screens go before it.
		/// </summary>
		Max
	}

	/// <summary>
	/// Anchor base for layouts
	/// </summary>
	public enum LayoutBase
	{
		TOP_LEFT = 0,
		TOP_CENTER,
		TOP_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_CENTER,
		MIDDLE_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT,
		CONTENT_CENTER,
		/// <summary>
		/// MAX equals the number of anchors above it. New anchors go before it.
		/// </summary>
		MAX
	}

	/// <summary>
	/// Area the layout is measured against
	/// </summary>
	public enum LayoutMode
	{
		SAFE_AREA = 0,
		MAIN_VIEW
	}
}
