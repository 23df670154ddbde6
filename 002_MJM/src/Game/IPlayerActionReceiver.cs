namespace Game {
	/// <summary>プレイヤーアクションの受け手</summary>
	public interface IPlayerActionReceiver {
	}
}
