/*
 * Stores a URI passed to setURLFromCustomURLScheme. A coroutine started in Awake checks it every
 * frame and, once both static callbacks are set, forwards it and resets login.
 */
using System;
using System.Collections;
using MJM;
using UnityEngine;

public class CustomURLSchemeSetter: MonoBehaviour {
  public static Action<string> setReplayURL;
  public static Action resetLoginSequence;
  private static string uri;

  public void setURLFromCustomURLScheme(string scheme) {
    uri = scheme;
  }

  private IEnumerator WaitForSettingParam()
  {
    while (true){
      if(setReplayURL != null && uri != null && resetLoginSequence != null){
        setReplayURL(uri);
        resetLoginSequence();
        // Clearing it delivers each URI only once.
        uri = null;
      }
      yield return null;
    }
  }

  void Awake()
  {
      StartCoroutine(WaitForSettingParam());
  }
}
