/*
 * Makes a rainbow scroll across the AEAuthSprite's material: each frame the offset grows by SPEED
 * × frame time (4 units per second) and is sent with a fixed Y stretch of 0.4, and OnDestroy sends
 * an offset of zero.
 */
using UnityEngine;

/// <summary>
/// 虹色をうねらせる演出をスプライトにする。
/// </summary>
[RequireComponent (typeof(AEAuthSprite))]
public class SpriteScrollRainbow : MonoBehaviour {

	public static readonly float STRETCH_Y_DEFAULT = 0.4f;
	
	// うねり速度
	private readonly float SPEED = 4;

	// シェーダーに渡すオフセット値
	private float offset = 0;

	// プロパティをシェーダーに伝える
	private void setOffsetToShader() {
		Material material = gameObject.GetComponent<AEAuthSprite>().material;
		if ( material != null ) {
			material.SetFloat("_ScrollOffset", offset);
			material.SetFloat("_StretchY", STRETCH_Y_DEFAULT);
		}
	}

	// 初期化
	void Awake () {
		//初回オフセットをセット
		setOffsetToShader();
	}
	
	// タイマー加算＆Unityで使うシェーダーのオフセット値に加算し続ける。
	void Update () {
		offset += SPEED * Time.deltaTime;
		setOffsetToShader();
	}
	
	void OnDestroy() {
		// シェーダーに値渡して再描画
		offset = 0.0f;
		setOffsetToShader();
	}
}
