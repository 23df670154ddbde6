/*
 * Editable rainbow scroll: Awake sends the inspector's stretch and frequency to the sprite's
 * material, and Update advances the offset by Speed per second and sends all four values again
 * each frame, so edits made during play take effect; X stretch is sent as its reciprocal.
 */
using UnityEngine;

/// <summary>
/// 虹色をうねらせる演出をスプライトにする。
/// </summary>
[RequireComponent (typeof(AEAuthSprite))]
public class SpriteScrollRainbowEditable : MonoBehaviour {

	// インスペクタから変更できるパラメータ
	public float Speed = 4.0f;
	public float StretchX = 1.2f;
	public float StretchY = 0.4f;
	public float Frequency = 4.0f;

	// シェーダーに渡すオフセット値
	private float offset = 0.0f;

	void Awake () {
		Material material = gameObject.GetComponent<AEAuthSprite>().material;
		if ( material != null ) {
			material.SetFloat("_StretchInvX", 1.0f / StretchX);
			material.SetFloat("_StretchY", StretchY);
			material.SetFloat("_Frequency", Frequency);
		}
	}
	
	// タイマー加算＆Unityで使うシェーダーのオフセット値に加算し続ける。
	void Update () {
		offset += Speed * Time.deltaTime;
		Material material = gameObject.GetComponent<AEAuthSprite>().material;
		if ( material != null ) {
			material.SetFloat("_ScrollOffset", offset);
			material.SetFloat("_StretchInvX", 1.0f / StretchX);
			material.SetFloat("_StretchY", StretchY);
			material.SetFloat("_Frequency", Frequency);
		}
	}
}
