namespace Result {
	/// <summary>アバター画像を要求するデリゲート</summary>
	/// <param name="cache_key">キャッシュキー</param>
	/// <param name="onReceive">受信時コールバック</param>
	/// <param name="is_overwrite">上書きするかどうか</param>
	public delegate void AvatarImageRequestFunc(
		MJM.Item.LocalItemDB.AvatarImageCacheKey cache_key,
		MJM.Item.LocalItemDB.TextureCacheBase<MJM.Item.LocalItemDB.AvatarImageCacheKey, string>.ReceiveTextureCallback onReceive,
		bool is_overwrite
	);
}
