/*
 * Fits the board's play area into the screen's safe area and moves the root camera to match. While
 * enabled, onUpdate lays out a contents rectangle in the fixed original resolution. It maps that
 * rectangle into safe-area pixels and trims it back to the original aspect ratio. From the result
 * it works out how far to pull the root camera back and shift it along z, using rays from the
 * original camera that meet the y = 0 plane. The results go to DispManager, and OnGUI can draw
 * both rectangles for checking.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour {
	public bool IsEnable = false;
	public bool DispContentsArea = false;
	public bool DispOutline = false;
	/// <summary>
	/// Fractions of the original resolution: the contents rectangle is ContentsWidth4S of the
	/// width, centred, and ContentsHeight4S of the height, with TehaiAreaHeight4S of the height
	/// left below it.
	/// </summary>
	public float ContentsWidth4S = 0.9f;
	public float ContentsHeight4S = 0.75f;
	public float TehaiAreaHeight4S = 0.175f;

	private Rect m_original_play_area;
	private Rect m_current_play_area;

	private Rect m_outline_area;

	/// <summary>
	/// Safe-area size recorded after the last full pass; only x and y are used, and starting at
	/// zero lets the first enabled update run.
	/// </summary>
	private Vector3 m_safe_area_size = Vector3.zero;

	// Use this for initialization
	void Awake () {
		// Zeroed so OnGUI draws an empty box until the first layout is done.
		m_current_play_area.Set (0, 0, 0, 0);
	}

	void Start () {
		onUpdate ();
	}
	
	// Update is called once per frame
	void Update () {
		onUpdate ();
	}

	private void onUpdate () {
		if ( IsEnable == false ) {
			return;
		}
		// Skips the work while the screen's pixel size equals the recorded size.
		if ( Screen.width == m_safe_area_size.x && Screen.height == m_safe_area_size.y ) {
			return;
		}

		// 必要なパラメータを避けてくる
		GameObject go_root_camera = DispManager.getRootCameraGameObject();
		if ( go_root_camera == null ) {
			return;
		}
		Camera cam = DispManager.getMainCamera ();
		if ( cam == null ) {
			return;
		}
		Camera ori_cam = DispManager.getOriginalMainCamera ();
		if ( ori_cam == null ) {
			return;
		}


		// オリジナル計算 ========================================

		// 基本スケールはオリジナル基準

		// TargetSizeを横16に合わせるの元で
		// 改めて中央の何割かに配置される「コンテンツエリア」の白色コマを求める
		float contents_area_x = ( MJM.ScreenUtil.ORIGINAL_WIDTH * ( 1.0f - this.ContentsWidth4S ) ) * 0.5f;
		// With the defaults, x is 0.05 and width 0.9 of the original width, and y is 0.075 and
		// height 0.75 of the original height. The rectangle therefore ends at 0.825, leaving 0.175
		// for the hand.
		float contents_area_y = ( MJM.ScreenUtil.ORIGINAL_HEIGHT * ( 1.0f - ( this.ContentsHeight4S + this.TehaiAreaHeight4S ) ) );
		m_original_play_area.Set( 
			contents_area_x,	
			contents_area_y,
			MJM.ScreenUtil.ORIGINAL_WIDTH * this.ContentsWidth4S,
			MJM.ScreenUtil.ORIGINAL_HEIGHT * this.ContentsHeight4S );


		// ======================================================
		// そこから、解像度への変換を行う

		// 手牌ベーススケールによるスケール量を加減産する事で
		// 画面上のセーフエリアへとスケールする
		float tehai_scale = MJM.ScreenUtil.getTehaiBaseScale();

		// まずはプレイエリアを簡単に求める
		// 方法は単純で、今出来た枠からいい感じの割り算をすれば出来る
		// 下側はフチ付いた感じが嫌なので、手牌側の比を見て補正する
		float rs = MJM.ScreenUtil.getResolutionScale();
		float pa_x = ( m_original_play_area.xMin * rs ) + MJM.ScreenUtil.SAFE_AREA.xMin;
		float pa_y = ( m_original_play_area.yMin * rs ) + MJM.ScreenUtil.SAFE_AREA.yMin;
		// pa_w and pa_h hold the right and bottom edges, not sizes: each margin is scaled by rs
		// and measured in from the safe area's far edge, and the bottom margin is also scaled by
		// tehai_scale.
		float pa_w = MJM.ScreenUtil.SAFE_AREA.xMax - ( ( MJM.ScreenUtil.ORIGINAL_WIDTH - m_original_play_area.xMax ) * rs );
		float pa_h = ( MJM.ScreenUtil.ORIGINAL_HEIGHT - m_original_play_area.yMax ) * rs;

		pa_h *= tehai_scale;
		pa_h = MJM.ScreenUtil.SAFE_AREA.yMax - pa_h;

		m_outline_area.Set( pa_x, pa_y, (pa_w - pa_x), (pa_h - pa_y ) );


		// ここから、ベースカメラに枠を表示して枠線に補正をかける
		// 先ずは、元枠のアス比を求める
		float play_area_rate = (m_original_play_area.width) / (m_original_play_area.height);
		// The outline is trimmed to the original aspect ratio, centred. If the original is wider,
		// the height becomes width / ratio; if it is narrower, the width becomes height * ratio.
		// Equal ratios leave it unchanged. Example: a 1000x700 outline with ratio 1.6 keeps a
		// height of 625 and loses 37.5 at the top and bottom.
		float disp_point_rate = (m_outline_area.width) / (m_outline_area.height);

		// 今回は枠の範囲に向けてブレンドするように考える
		m_current_play_area.Set( m_outline_area.xMin, 
			m_outline_area.yMin,
			m_outline_area.width,
			m_outline_area.height );

		// 現状、原則横基準に合わせて考えている
		if ( play_area_rate > disp_point_rate ) {
			// 例えば、出来あっている枠より出来あがっている枠がやせている場合
			// 必要な枠の横幅が出来上がっている横幅より狭くなる
			// そこで、下の計算が必要になる
			float lack = m_current_play_area.width / play_area_rate;

			// 足りない枠高さを出し、上下均等に下方向と上方向を補正する
			float adjust_height = (m_current_play_area.height - lack) * 0.5f;
			m_current_play_area.yMin += adjust_height; 
			m_current_play_area.yMax -= adjust_height;
		} else if ( play_area_rate < disp_point_rate ) {
			// 出来上がってる枠が元枠より痩せている場合は
			// 必要な足りない高さを出し、家の左右均等に補正を掛ける
			float lack = m_current_play_area.height * play_area_rate;

			// 足りない枠横幅を出し、左右均等に左方向と右方向を補正する
			float adjust_width = (m_current_play_area.width - lack) * 0.5f;
			m_current_play_area.xMin += adjust_width; 
			m_current_play_area.xMax -= adjust_width;
		}

		// 今回の目的の一つは、画面上の詰まった牌姿に必要以上のカメラパースを掛けられるようにすることなので
		// 優先事項として狭い今回のセーフエリアの枠に向けて、適切なカメラテーパードを行う
		// なので、今回のセーフかれアスを満たす、牌姿全体の枠座標から、カメラの必要なテーパード比を計算する

		// オリジナルの枠から、必要な牌姿を見せるには、どのくらいカメラを後ろに引く必要があるのかを計算する。
		float m_rate_original_safe = (float)MJM.ScreenUtil.TARGET_HEIGHT / (float)MJM.ScreenUtil.ORIGINAL_HEIGHT;
		// Original height rescaled to TARGET_HEIGHT, divided by the fitted height; e.g. 750 / 600
		// gives 1.25, so the camera stands 25% farther from its aim point.
		float cameraStepBackRatioKabe = ( m_original_play_area.height * m_rate_original_safe ) / m_current_play_area.height;
		// 今回はデバッグが確認できるように、関数で設定する。
		DispManager.CameraStepBackRatio = cameraStepBackRatioKabe;

		// テーパード用に引いたカメラの位置を求めて、座標に反映する

		// まずオリジナルのカメラから、現在のカメラが当たっているポイントを求める
		// また同時にオリジナルカメラの方向のベクトルを求めておく
		Vector3 camera_direction = ori_cam.transform.TransformDirection (Vector3.forward);
		Vector3 junban_kawa = getShorelinePoint (ori_cam.transform.position, camera_direction);

		// オリジナルのカメラから当たり判定のポイントが何ｍ離れているのかを計算する
		float original_camera_dist = Vector3.Distance (ori_cam.transform.position, junban_kawa);

		// テーパードの割合を考慮して、現在のルートカメラからオリジナルのカメラが写しているポイントへのベクトルを求める
		// この時点で、既にオリジナルのカメラポイントの回避時のグラグラを結果に反映させているので、
		// 本来持つべき牌姿や縁の部分のテーパードだけ考えている程になる事に注意
		Vector3 efgh = - camera_direction.normalized * original_camera_dist * cameraStepBackRatioKabe;
		go_root_camera.transform.position = junban_kawa + efgh;


		// 次に、オリジナルの枠が必要に応じて、セーフエリアにどのように配置されているように補正が出来ているのかの出し方になるが
		// まずは、中央の枠の中心が、オリジナルのレジストリに対してどのくらい上にあるのかを計算する
		// つまり、画面の1.0 〜 0.0の中で、どのくらいの位置にあるのかを求める
		float ori_rate_center_y = ( m_original_play_area.center.y ) / MJM.ScreenUtil.ORIGINAL_HEIGHT;
		// cur_center_y works out to the fitted rectangle's own centre y.
		float ori_center_y = MJM.ScreenUtil.TARGET_HEIGHT * ori_rate_center_y;

		// 次に現在の必要枠の下からの中央位置を求める
		// こちらも、上になるほど 1.0に近い値になるのだが、この比率を使って最終枠の中央値を求める
		float cur_rate_center_y = ( m_current_play_area.center.y ) / MJM.ScreenUtil.TARGET_HEIGHT;
		float cur_center_y = MJM.ScreenUtil.TARGET_HEIGHT * cur_rate_center_y;

		// つまり、オリジナルの高さ基準で、どのくらい距離を、必要セーフエリア枠合わせるために移動させなければならないを求める
		Vector3 ay = screenPointToTakuPoint( ori_cam, MJM.ScreenUtil.TARGET_WIDTH * 0.5f, ori_center_y );
		Vector3 bh = screenPointToTakuPoint( ori_cam, MJM.ScreenUtil.TARGET_WIDTH * 0.5f, cur_center_y );

		Vector3 aab = go_root_camera.transform.position;
		// Only the z difference between the two projected points moves the root camera.
		aab.z += (bh.z - ay.z);
		go_root_camera.transform.position = aab;

		// スクリーンにどのくらい補正をかければ正確そうかの検証が終わったら
		// カメラに上方向への補正をかける
		DispManager.CameraUpriseOffset = -(cur_center_y - ori_center_y);

		// 最後に記録南を書いておく
		m_safe_area_size.x = MJM.ScreenUtil.SAFE_AREA.width;
		// Recorded last, so a pass that returned early is retried on the next frame.
		m_safe_area_size.y = MJM.ScreenUtil.SAFE_AREA.height;
	}

	void OnGUI () {
		// The rectangles are in GUI space, where y runs down from the top.
		if ( this.DispOutline ) {
			Rect rect_r = m_outline_area;
			GUI.Box( rect_r, "Outline" );
		}

		if ( this.DispContentsArea ) {
			Rect rect_box = m_current_play_area;
			GUI.Box( rect_box, "ContentsArea" );
		}
	}

	/// <summary>
	/// 卓と等号する交点を求める
	/// </summary>
	/// <returns>The shoreline point.</returns>
	/// <param name="in_origin">In_origin.</param>
	/// <param name="in_direction">In_direction.</param>
	private Vector3 getShorelinePoint( Vector3 in_origin, Vector3 in_direction ) {
		// 交点を求める際に、平行状態の場合は他を省く
		if ( in_direction.y == 0.0f ) {
			// A ray parallel to the plane never meets it, so the world origin is returned instead.
			return Vector3.zero;
		}

		// 交点を求める際に、上にあるのにベクトル角度が上を向いている場合は反転させる
		if ( in_origin.y > 0.0f && in_direction.y > 0.0f ) {
			// A direction pointing away from the plane is reversed, so a point is always found,
			// even one behind the origin.
			in_direction = - in_direction;
		} else if ( in_origin.y < 0.0f && in_direction.y < 0.0f ) {
			in_direction = - in_direction;
		}

		// 二つのYの値を片寄せ同士にし近似度の高い値を出す
		float a = Mathf.Abs (in_origin.y) / Mathf.Abs (in_direction.y);

		// 求めた値に対して、ベクトルの方向と長さを作ると交点が見つかる
		Vector3 efg = new Vector3 (0, 0, 0);
		// Example: origin (0,10,0) and direction (0,-0.5,0.5) give a = 20 and the point (0,0,10);
		// an origin already on the plane returns itself.
		efg = in_origin + in_direction * a;

		return efg;
	}

	private Vector3 screenPointToTakuPoint( Camera in_cam, float in_x, float in_y ) {
		Vector3 ayy = new Vector3 (in_x, in_y, 0);
		// Pixel coordinates as ScreenPointToRay expects, with y measured up from the bottom.
		Ray ray = in_cam.ScreenPointToRay (ayy);

		return getShorelinePoint ( ray.origin, ray.direction );
	}
}
