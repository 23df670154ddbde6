/*
 * Declares an attribute that takes a type argument and discards it, and a class of static tracking
 * entry points whose bodies are empty: every void method does nothing, isConversionCompleted
 * always returns false, and getUserInfo and getXuniqId always return null.
 */
namespace Galtavex
{
	using System;
	using System.Timers;
	using UnityEngine;

	public sealed class MonoPInvokeCallbackAttribute : System.Attribute
	{
	    public MonoPInvokeCallbackAttribute(System.Type type) {}
	}

	public class FoxTrackPluginDefaults
	{
	  public FoxTrackPluginDefaults()
	  {
	  }

	  public static void activate(FoxConfig config)
	  {
	  }

	  public static void trackInstall()
	  {
	  }

	  public static void trackInstall(FoxTrackOption option)
	  {
	  }

	  public static void trackSession()
	  {
	  }

	  public static void trackEvent(FoxEvent foxEvent)
	  {
	  }

	  public static void trackEventByBrowser(string url)
	  {
	  }

	  public static bool isConversionCompleted()
	  {
	  	return false;
	  }

	  public static void setUserInfo(string userInfo)
	  {
	  }

	  public static string getUserInfo()
	  {
	  	return null;
	  }

	  public static string getXuniqId()
	  {
	  	return null;
	  }
	}
}
