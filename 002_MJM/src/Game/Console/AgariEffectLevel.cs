namespace Game.Console
{
	/// <summary>
	/// アガリ演出の大きさ
	/// </summary>
	public enum AGARI_EFFECT_LEVEL
	{
		NONE,
		SMALL,
		MIDDLE,
		LARGE,
	}
}
