using MJM.Internal;

namespace MJM
{
	/// <summary>
	/// iOS Keychain API の簡易ラッパ
	/// </summary>
	public static class Keychain
	{
		/// <summary>
		/// テキストを保存します。
		/// </summary>
		/// <param name='text'>
		/// 保存するテキスト.
		/// </param>
		public static void Save(string text)
		{
			DefaultKeychain.Save (text);

			return;
		}

		/// <summary>
		/// テキストを取り出します
		/// </summary>
		/// <returns>
		/// 取り出しが失敗した場合、nullを返します
		/// 既にキーチェーンにテキストが保存されていない可能性もあります。
		/// </returns>
		public static string Load()
		{
			// DefaultKeychain returns an empty string, not null, when nothing has been stored.
			return DefaultKeychain.Load ();
		}
	}
}
