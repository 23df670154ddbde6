/*
 * Keeps one static table of HandControlSub.HandInfo hand-animation slots, two per seat type: the
 * first SeatType.MAX entries are the normal hands and the next SeatType.MAX are the cut-in hands.
 * Start fills the table and the motion database, LateUpdate ticks every slot once per frame, and
 * OnDestroy disposes both and nulls them. The seat-based static methods map a seat and cut-in flag
 * to a slot through getHandInfo and forward to it. When getHandInfo finds no slot, or a slot
 * without a hand object or animation, they return false or do nothing, so calls made before Start
 * or after OnDestroy are turned away.
 */
using UnityEngine;
using System.Collections.Generic;

// 手牌演出用コントローラ
public class	HandControl : MonoBehaviour
{
	public enum		OfsType
	{
		OFS_TYPE_START_FIX = 0,		// 始点位置合わせ
		OFS_TYPE_END_FIX,			// 終点位置合わせ
		OFS_TYPE_START_END,			// 始点終点位置合わせ
	}

	/// <summary>
	/// Pairs one tile object with the offset alignment to use for it. setPai always resets
	/// m_is_fixed_pai to false, so a caller that needs a fixed tile must set the flag after setPai.
	/// </summary>
	public class		HandPai
	{
		public	GameObject	m_gobj;
		public	OfsType		m_ofs_type;
		public bool                 m_is_fixed_pai;

		public		HandPai()
		{
		}

		public void	setPai(GameObject in_obj, OfsType in_type)
		{
			m_gobj = in_obj;
			m_ofs_type = in_type;
			m_is_fixed_pai = false;
		}
		public void	clear()
		{
			// 参照を外すだけ。
			m_gobj = null;
		}
	}
	
	// リクエストのパラメータクラス
	public class		ReqArg
	{
		// 手牌モーションの種類
		public	ObjDisp.MotKind		m_mot_kind;
		// mot情報
		public	ObjDisp.MotionDatabase.MotionInfo	m_mot_info;
		// 基本位置合わせの位置
		public	OfsType				m_base_ofs_type;
		// 牌のオブジェクト
		public	HandPai[]			m_pai_list;
		// 開始位置オフセット
		public	Vector3				m_start_ofs;
		// 終了位置オフセット
		public	Vector3				m_end_ofs;
		// 開始時のスケール
		public	float				m_start_scale;
		// 終了時のスケール
		public	float				m_end_scale;
		// モーションスピード
		public	float				m_speed;
		// モーションの開始時間
		public	float				m_start_time;
		// モーションの中断時間（この時間よりも後ろは流さない）
		public	float				m_cutoff_time;
		// 終了時間になっても終了させない
		public	bool				m_dont_close;
		// カットイン用の演出か
		public	bool				m_is_for_cutin;
		// クロスフェードの終わりに発火させるサブアクション
		public	List<ObjDisp.MotSubAction>	m_crossfade_end_action_list;

		
		/// <summary>
		/// The defaults give an unscaled, normal-speed request with no motion kind, aligned at the
		/// end point. m_pai_list, m_mot_info and both offsets keep their type defaults, so the
		/// caller fills them before requestMotion.
		/// </summary>
		public		ReqArg()
		{
			m_mot_kind = ObjDisp.MotKind.NULL;
			m_base_ofs_type = OfsType.OFS_TYPE_END_FIX;
			m_start_scale = 1.0f;
			m_end_scale = 1.0f;
			m_speed = 1.0f;
			m_start_time = 0.0f;
			m_cutoff_time = 0.0f;
			m_dont_close = false;
			m_is_for_cutin = false;
			m_crossfade_end_action_list	=	null;
		}
	}
	
	/*
	*	prefab
	*/
	public	GameObject					in_hand_prefab;

	//  手牌アニメーション実行オブジェクト
    static private	HandControlSub.HandInfo[]	m_hand_info;

	// mot data
	static private	ObjDisp.MotionDatabase		m_database;

	/*
	*	public method
	*/
	// タイムライン待機状態ならキャンセルして、待機パーツの状態に戻す
	public	static	void	cancelForce(int in_seat, bool in_is_cutin = false)
	{
		// パラメータの取得
		HandControlSub.HandInfo	info = getHandInfo(in_seat, in_is_cutin);
		if (info == null) {
			return;
		}

		info.cancelForce();
	}
	// チェック
	public	static	bool	isPlaying(int in_seat, bool in_is_cutin = false)
	{
		// パラメータの取得
		HandControlSub.HandInfo	info = getHandInfo(in_seat, in_is_cutin);
		if (info == null) {
			return false;
		}
		
		return	info.isPlaying();
	}
	// エフェクトのタイミングに到達したかを調べる
	public	static	bool	isReachedToEffectComa(int in_seat, bool in_is_cutin = false, float in_offset_time = 0.0f)
    {
		// パラメータの取得
		HandControlSub.HandInfo	info = getHandInfo(in_seat, in_is_cutin);
		if (info == null) {
			return false;
		}

		float	current_time = info.getCurrentTime();
		float	effect_time = info.getEffectTiming(0);

		// The effect time comes from timing index 0 and is shifted by the offset. For example,
		// with effect timing 1.0 and offset 0.2, a current time of 1.1 still returns false and 1.2
		// returns true.
		if (current_time < effect_time + in_offset_time) {
			return	false;
		}
		return	true;
	}
	// 牌停止のタイミングに到達したかを調べる
	public	static	bool	isReachedToPaiStopComa(int in_seat, bool in_is_cutin = false)
    {
		// パラメータの取得
		HandControlSub.HandInfo	info = getHandInfo(in_seat, in_is_cutin);
		if (info == null) {
			return false;
		}

		float	current_time = info.getCurrentTime();
		float	stop_time = info.getPaiStopTiming();

		if (current_time < stop_time) {
			return	false;
		}
		return	true;
	}




	// 演出の要求
	public	static	bool	requestMotion(int in_seat, bool in_is_cutin, ReqArg in_reqarg)
	{
		// パラメータの取得
		HandControlSub.HandInfo	info = getHandInfo(in_seat, in_is_cutin);
		if (info == null) {
			return false;
		}

		return	info.request(in_reqarg);
	}
	
	// 手持ちで神の手を使用できるように設定する
	public	static	bool	setupForScreenGodHand(int in_seat, ObjDisp.TSUMO_LEVEL in_tsumo_level)
	{
		// Only seat 0 on its normal, non-cut-in slot can hold the god hand; any other seat returns
		// false without touching a slot.
		if (in_seat != 0) {
			return	false;
		}
		// パラメータの取得
		HandControlSub.HandInfo	info = getHandInfo(in_seat, false);
		if (info == null) {
			return false;
		}
		return info.setupForScreenGodHand(in_tsumo_level);
	}
	// 手持ちで神の手を使用完了状態にする
	public	static	bool	finishScreenGodHand(int in_seat)
	{
		// This mirrors setupForScreenGodHand, so only seat 0's normal slot is ever finished.
		if (in_seat != 0) {
			return	false;
		}
		// パラメータの取得
		HandControlSub.HandInfo	info = getHandInfo(in_seat, false);
		if (info == null) {
			return false;
		}
		return info.finishScreenGodHand();
	}
	
	// データベースの情報を取る
	public	static	ObjDisp.MotionDatabase	getMotionDatabase()
	{
		return	m_database;
	}



	/*
	*	override method
	*/
	// Use this for initialization
	void Start ()
	{
		// 必要になり次第生成
		if (DispConfig.checkHandEnable() == false) {
			m_hand_info = null;
		}
		// Slots 0 to MAX-1 are normal hands and MAX to 2*MAX-1 are cut-in hands. Each slot gets
		// seat i % MAX, so slot i and slot i + MAX serve the same seat.
		m_hand_info	 = new HandControlSub.HandInfo[(int)ObjDisp.SeatType.MAX * 2];

        for (int i = 0; i < (int)ObjDisp.SeatType.MAX * 2; i++)
        {
            bool isCutin = true;
            if( i < (int)ObjDisp.SeatType.MAX ) isCutin = false;

			m_hand_info[i] = new HandControlSub.HandInfo( i % (int)ObjDisp.SeatType.MAX, isCutin, in_hand_prefab);
        }


		// データベースの作成
		m_database = new ObjDisp.MotionDatabase();
	}
	
	// Update is called once per frame
	// 3Dモデルのboundが正しくないので、lateupdate中にやるしかない。
	void	LateUpdate ()
	{
		// Each existing slot's callback runs with false once per frame. The null guard skips the
		// loop once OnDestroy has cleared the table.
		if (m_hand_info != null) {
			int i;
			for (i = 0; i < (int)ObjDisp.SeatType.MAX * 2; ++i) {
				if (m_hand_info[i] != null) {
					m_hand_info[i].callback(false);
				}
			}
		}
	}

	// 解放
	void	OnDestroy()
	{
		// データベースの解放
		if (m_database != null) {
			// Both static tables are disposed and then set to null, so later static calls find
			// null rather than disposed objects.
			m_database.Dispose();
			m_database = null;
		}

		// 演出オブジェクトの情報
		if (m_hand_info != null) {
			int	i;
			for (i = 0; i < (int)ObjDisp.SeatType.MAX * 2; ++i) {
				if (m_hand_info[i] == null) {
					continue;
				}
				m_hand_info[i].Dispose();
			}
			m_hand_info = null;
		}
	}


	/*
	*	private method
	*/
	static	private	HandControlSub.HandInfo	getHandInfo(int in_seat, bool is_cutin)
	{
		// Debug.Break pauses the editor player. The null return sends every public caller down its
		// false or no-op path.
		if (m_hand_info == null) {
			Debug.LogError("hand info is NULL.");
			Debug.Break();
			return	null;
		}
		// アニメーションオブジェクトの取得
		int		info_pos = in_seat % (int)ObjDisp.SeatType.MAX;
		// The seat is first folded into 0 to MAX-1, and the cut-in flag moves it into the upper
		// half. For instance, if MAX were 4, seat 6 with cut-in maps to 2 + 4 = 6, and without it
		// to 2.
		if (is_cutin) {
			info_pos += (int)ObjDisp.SeatType.MAX;
		}
		if (m_hand_info[info_pos] == null) {
			Debug.LogError("hand info is NULL.");
			Debug.Break();
		}

		// 手牌オブジェクトがない場合は入れない
		if ((m_hand_info[info_pos].m_gobj == null) || (m_hand_info[info_pos].m_animation == null)) {
			// A slot whose hand object or animation is missing counts as unavailable, the same as
			// a missing table.
			return	null;
		}
		return	m_hand_info[info_pos];
	}
}
