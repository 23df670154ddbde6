namespace Selnolix
{
	/// <summary>
	/// Ids of the scene objects of the Selnolix game that GameManager registers (SetEntry) and
	/// looks up (GetEntry). NyukyuNumList01 (one per tile id), Tehai_1, NullPrefab, Tehai_Ef_01,
	/// Tehai_Ef_Stream_01 and Tehai_Ef_thund_01 (one per hand slot) start runs of numbered entries;
	/// Null_1 names the hand-slot anchors null_XX, the same objects as the NullPrefab run.
	/// </summary>
	public enum EntryId
	{
		None = -1,
		Telop_Down,
		Telop_Resign,
		UnderCanvas,
		BT_shot_eff,
		NyukyuNumList01,
		Tumo_Effect = NyukyuNumList01 + 34,
		Tumo_Telop,
		Tehai_Effect,
		Tehai_Effect_End,
		Ball_Plus,
		Board_Bg,
		Stage_Change,
		Tehai,
		UI_Right,
		WS_dora,
		Tehai_Bg,
		MainCanvas,
		Result_Window,
		Result_Yaku,
		Result_Score,
		WS_doras,
		TopCenterCanvas,
		Message,
		TopCanvas,
		Message_Bt,
		Message_Text,
		Tehai_Hold,
		EffectCanvas,
		Telop_Win,
		Telop_Coin,
		Tehai_Reach,
		Tehai_Reach_Telop,
		Shanten_ef,
		Tehai_Agari_WaitEff,
		Tehai_Agari_PushEff,
		AgariNave,
		WS_uradra,
		UI_Ura_Dora_Obj,
		Result_Han,
		Result_Get_Score,
		Result_Get_Yaku,
		Result_Paren,
		Result_Tehai,
		Result_Score_add,
		Result_Dora,
		Result_Uradora,
		Result_Telop,
		RightCanvas,
		UI_Reach,
		UI_Dora,
		BT_reach,
		BT_shanten,
		WS_WD_ball,
		UI_Tumo,
		Tehai_1,
		Null_1 = NullPrefab,
		Casino_Gold = Tehai_1 + 14,
		Casino_Mj,
		Casino_Cp,
		BT_Bet_Num,
		Casino_Level,
		Casino_Base,
		Maintenance,
		Now_Loading,
		Tehai_Ef_Base,
		Tehai_Ef_01,
		Tehai_Ef_Stream_01 = Tehai_Ef_01 + 14,
		Thunder_Flash = Tehai_Ef_Stream_01 + 14,
		Tehai_Ef_thund_01,
		Tehai_Chance = Tehai_Ef_thund_01 + 14,
		NullPrefab,
		BT_Base = NullPrefab + 32,
		BT_Button,
		BT_guide,
		Board_Lamp,
		Board_Ball,
		Board_NK_Base,
		Board_NK,
		BT_exit,
		Arch_NaviTime,
		Arch_Navi,
		BT_end,
		Resign_Ok,
		Resign_Ng,
	}

	/// <summary>
	/// Index of a loadable object's name in DataLoadIds.mNames; Num marks "none loaded".
	/// </summary>
	public enum DataLoadId
	{
		Null,
		PushButtonEff,
		DoraEff,
		PlusBall,
		StageChange_Bonus,
		StageChange_Normal,
		StageChange_Challenge,
		ResultEnd,
		Message,
		ResultTelop,
		ReachStart,
		ReachStart_Telop,
		SyantenAori,
		AgariNavi,
		ResultYakuman,
		ResultYaku,
		RightAll,
		Dora,
		ReachButton,
		CasinoStatus,
		Maintenance,
		Bet,
		Loading,
		TehaiAll,
		RyuKokuin,
		ThunderStartFlash,
		ThunderStart,
		ChanceStart,
		TehaiBg,
		PushButton,
		TumoEf,
		TehaiHold,
		Announce,
		NyukyuNavi,
		Num,
	}

	/// <summary>
	/// The downloadable bundles of the Selnolix game, indexing GameManager's loaded bundles.
	/// </summary>
	public enum AssetBundlePath
	{
		E000Common,
		E010Normal,
		E020Challenge,
		E030Bonus,
		E080Trajectory,
		Num,
	}

	/// <summary>
	/// 牌の絵柄の種類
	/// </summary>
	public enum PaiGrafic
	{
		Normal,
	}
}
