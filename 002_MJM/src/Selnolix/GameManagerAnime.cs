/*
 * Four enums of constants for the Selnolix game: Animator trigger hashes, Animator state hashes,
 * the kind of hand-dealing effect, and the scene a resumed game returns to.
 */
namespace Selnolix
{
	/// <summary>
	/// Animator のトリガー名のハッシュ(Animator.StringToHash(名前)). 値は名前から決まる.
	/// </summary>
	public enum AnimeName
	{
		/// <summary>
		/// Each value must equal the hash of its member's name, so a renamed or added trigger needs
		/// its value recomputed from the exact new name.
		/// </summary>
		CM_AniTrigger = 679362716,
		ReachStart_FullHouse_Lock_s = 495514433,
		ReachStart_Kaburase = 1622944757,
		ReachStart_NewLine = -1938131013,
		ReachStart_Parent = -665051178,
		ReachStart_Telop_Reach = -128512552,
		ReachStart_Telop_ReachNewEffect = 1794769819,
		RyuKokuin_Idle = -1298903659,
		Tehai_Normal_Idle_S = 459778600,
		Tehai_Normal_In_S = 1523440533,
		Tehai_Normal_Loop_S = 874693887,
		Tehai_Normal_Skip_In_S = 492836865,
		Tehai_ShibariSet_Parent = -1406707180,
	}

	/// <summary>
	/// Animator のステート名のハッシュ(Animator.StringToHash(名前)). 値は名前から決まる.
	/// </summary>
	public enum AnimeHash
	{
		/// <summary>
		/// The same rule holds for state names, which must match the Animator's states exactly.
		/// </summary>
		ChanceStart_IDLELOOP = 310886492,
		ReachStartKaburase_Hold = -1111951037,
		ReachStart_Hold = -1281697533,
		ReachStart_Telop_IDLE = 1987699400,
		RyuKokuin_Start = 1924097623,
		Tehai_Normal_IDLE_LOOP_S = -1919367301,
		Tehai_Normal_IDLE_S = 1121545458,
		ThunderExit = -1356276159,
		ThunderSlow_IDLE_Chun = -1879709519,
		ThunderSlow_IDLE_Haku = 151101964,
		ThunderSlow_IDLE_Hatsu = -1158519684,
		ThunderStart_Chun = -1782074496,
		ThunderStart_Haku = 322173245,
		ThunderStart_Hatsu = -348760547,
	}

	/// <summary>
	/// 配牌演出の種類. 0..3 は配牌時の抽選表の添字, Unchange は抽選に外れたときの点数(演出なし).
	/// </summary>
	public enum EffectId
	{
		/// <summary>
		/// Unchange is -1, so it stays outside the 0 to 3 table indices; a member added after
		/// Thunder would extend that index range.
		/// </summary>
		Unchange = -1,
		Yakuman = 0,
		Back,
		Crystal,
		Thunder,
	}

	/// <summary>
	/// 再開時のゲーム場面. 値はサーバーの復旧場面 (JanQAPI.SelnoLixMode) と同じ.
	/// </summary>
	public enum GameScene
	{
		/// <summary>
		/// These values must match the server's restore scenes, so they cannot be renumbered.
		/// </summary>
		None = 0x00,
		BetWait = 0x0A,
		SuteWait = 0x14,
		ShootWait = 0x1E,
		Result = 0x28,
		Ryukyoku = 0x32,
	}
}
