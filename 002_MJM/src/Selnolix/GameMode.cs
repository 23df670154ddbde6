namespace Selnolix
{
	/// <summary>
	/// ゲームモード. 値はサーバーの next_mode (1:通常 2:パレンチャレンジ 3:役満ボーナス) と同じ.
	/// </summary>
	public enum GameMode
	{
		Start = 0,
		Normal = 1,
		ParenChallenge = 2,
		YakumanBonus = 3,
	}
}
