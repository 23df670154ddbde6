namespace Config
{
    /// <summary>
    /// OPENREC ON/OFF設定の動的制御
    /// </summary>
	public enum OpenrecEnable
	{
        /// <summary>
        /// OFF
        /// </summary>
		Off,
        /// <summary>
        /// ON
        /// </summary>
        On,
	}
}
