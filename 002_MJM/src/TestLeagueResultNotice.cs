/*
 * Loads the league notice sound and menu music, then uses OnGUI buttons to start a
 * Menu.LeagueResultNotice for one of three fixed results: class up to A1, class down to B1, or
 * keep at S2. While a notice exists, only a Dispose button is shown. The notice's completion
 * callback and that button both dispose it and clear the field, which brings the start buttons
 * back.
 */
using UnityEngine;

public class TestLeagueResultNotice : MonoBehaviour
{
	Menu.LeagueResultNotice m_main_demo = null;

	// Use this for initialization
	void Start()
	{
		SoundManager.loadSceneSE("Sound/SE/LEAGUE_NOTICE");
		Sound.SoundUtil.loadAndRequestMenuBGM_IfIsNotPlaying();
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	void OnGUI()
	{
		// Scales against a 960x640 reference and takes the smaller ratio so the layout fits both
		// axes; at 1920x1080 the scale is min(1.6875, 2.0) = 1.6875, so the text size is
		// ceil(33.75) = 34.
		float scale = Mathf.Min(Screen.height / 640.0f, Screen.width / 960.0f);
		int text_size = Mathf.CeilToInt(20.0f * scale);
		GUI.skin.button.fontSize = text_size;
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;

		int sx = Mathf.CeilToInt(Screen.width * 0.1f);
		int sy = 20;
		int width = Mathf.CeilToInt(250.0f * scale);
		int height = Mathf.CeilToInt(50.0f * scale);

		if (m_main_demo == null)
		{
			if (GUI.Button(new Rect(sx, sy, width, height), "Start(ClassUp)"))
			{
				// The callback checks the field first, because the Dispose button may already have
				// disposed the notice and cleared the field.
				m_main_demo = new Menu.LeagueResultNotice(0,
															-1,
															new MJM.PlayerLeagueResult(
																MJM.PlayerLeagueResult.ResultType.UP,
																MJM.LeagueGrade.A1),
															false,
															() => { if (m_main_demo != null) { m_main_demo.Dispose(); m_main_demo = null; } });
			}

			// Steps right by 1.2 button widths, leaving a gap of 20% of a button between buttons.
			sx += (int)(width * 1.2f);

			if (GUI.Button(new Rect(sx, sy, width, height), "Start(ClassDown)"))
			{
				m_main_demo = new Menu.LeagueResultNotice(0,
															-1,
															new MJM.PlayerLeagueResult(
																MJM.PlayerLeagueResult.ResultType.DOWN,
																MJM.LeagueGrade.B1),
															true,
															() => { if (m_main_demo != null) { m_main_demo.Dispose(); m_main_demo = null; } });
			}

			sx += (int)(width * 1.2f);

			if (GUI.Button(new Rect(sx, sy, width, height), "Start(Keep)"))
			{
				m_main_demo = new Menu.LeagueResultNotice(0,
															-1,
															new MJM.PlayerLeagueResult(
																MJM.PlayerLeagueResult.ResultType.KEEP,
																MJM.LeagueGrade.S2),
															false,
															() => { if (m_main_demo != null) { m_main_demo.Dispose(); m_main_demo = null; } });
			}
		}
		else
		{
			// sx has not been advanced in this branch, so Dispose sits where the first start
			// button was.
			if (GUI.Button(new Rect(sx, sy, width, height), "Dispose"))
			{
				m_main_demo.Dispose();
				m_main_demo = null;
			}
		}
	}
}
