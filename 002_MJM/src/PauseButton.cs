/*
 * Draws a play/pause toggle that sets Time.timeScale to 0 or 1. While paused, a second button lets
 * the current frame run at normal speed, and the next frame's OnGUI pass pauses again.
 */
using UnityEngine;

public static class PauseButton {
	public static void OnGUI() {
		if (GUI.Button(new Rect(10, 10, 100, 100), m_label)) {
			if (m_playing) {
				Time.timeScale = 0.0f;
				m_label = ">";
				m_playing = false;
			} else {
				Time.timeScale = 1.0f;
				m_label = "||";
				m_playing = true;
			}
		}
		if (!m_playing) {
			// コマ送りしたフレーム以外では止める
			if (m_recentFrame != Time.frameCount) {
				Time.timeScale = 0.0f;
			}
			if (GUI.Button(new Rect(120, 10, 100, 100), ">|")) {
				m_recentFrame = Time.frameCount;
				Time.timeScale = 1.0f;
			}
		}
	}
	
	private static bool m_playing = true;
	private static string m_label = ">";
	private static int m_recentFrame;
}
