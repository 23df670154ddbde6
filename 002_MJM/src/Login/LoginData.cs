namespace Login
{
	/// <summary>
	/// ログインに使うアカウント情報（ID・パスワード・アカウント種別・強制ログインの指定）
	/// </summary>
	public class LoginData
	{
		/// <summary>
		/// ログインID (セガID or 麻雀格闘倶楽部ID)
		/// </summary>
		public string ID { get; set; }

		/// <summary>
		/// パスワード
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// アカウント種別
		/// </summary>
		public Regist.AccountData.AccountType AccountType { get; set; }

		/// <summary>
		/// 他の端末のセッションを切って強制的にログインするか
		/// </summary>
		public bool IsForceLogin { get; set; }
	}
}
