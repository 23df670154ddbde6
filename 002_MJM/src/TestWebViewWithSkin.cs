/*
 * Creates a skinned web view on Start, forwards each OnGUI call to it, and disposes it when
 * destroyed.
 */
using UnityEngine;
using MJM;

public class TestWebViewWithSkin : MonoBehaviour 
{
	private WebViewWithSkin webView;

	void Start()
	{
		webView = new WebViewWithSkin("www.google.com", true);
	}

	void Update() 
	{
	}

	void OnDestroy()
	{
		if (webView != null)
		{
			webView.Dispose();
			webView = null;
		}
	}

	void OnGUI()
	{
		if (webView != null)
		{
			webView.OnGUI();
		}
	}
}
