using UnityEngine;
using TouchWrapper;

// Gizmo2DHud を作ってくれたので, Gizmo 描画はローレベル API

/// <summary>
/// タッチマネージャー Behaviour 版.
/// </summary>
[RequireComponent(typeof(Camera))]
public class TouchManagerBehaviour : MJM.ExceptionExportMonoBehaviourBase {

	/// <summary>
	/// Added in Awake so the HUD exists before the first OnGUI.
	/// </summary>
	private Gizmo2DHud hud;

	void Awake() {
		hud = gameObject.AddComponent<Gizmo2DHud>();
	}

	void Start() {
	}

	/// <summary>
	/// Drives the static touch manager once per frame from this behaviour.
	/// </summary>
	protected override void OnUpdate() {
		TouchWrapper.TouchManager.Update();
	}

	void OnGUI() {
		TouchWrapper.TouchManager.DrawGizmo(hud);
	}
}
