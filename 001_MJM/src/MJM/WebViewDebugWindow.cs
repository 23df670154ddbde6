/*
 * Shows text in a web view plugin for debugging. Plain text is wrapped in a fixed HTML page with
 * large, bold, black-on-white preformatted text, while HTML is loaded as given. The last loaded
 * string is kept, so repeating the same text makes no plugin call. Instances come only from the
 * two static factories and are not added to WebView's registry, so WebView.HideAll and DisposeAll
 * never reach them.
 */
using System;
using UnityEngine;

using MJM.Internal;

namespace MJM
{
  /// <summary>
  /// Web view debug.
  /// </summary>
  public class WebViewDebugWindow : IDisposable
  {
    // HTML テキストのヘッダー
    private static readonly string plainTextHeader =
      "<!DOCTYPE html>\n<html lang = \"ja\">\n<head>\n<title>WebViewDebugWindow</title>\n<style>\nbody {\n  background:white;\n  color:black;\n  font-weight:bold;\n  font-size:42px;\n}\n</style>\n</head>\n<body><pre>";
    // HTMLテキストのフッタ
    private static readonly string plainTextFooter =
      @"</pre></body></html>";

    /// <summary>
    /// To hide or to show.
    /// </summary>
    public bool IsHidden
    {
      get
      {
        return isHidden;
      }

      set
      {
        if (isHidden != value)
        {
          isHidden = value;
          // Forwards only on a change. The flag starts false, so hiding is the first call that
          // reaches the plugin.
          impl.SetHidden(isHidden);
        }
      }
    }

    private bool isHidden;

    /// <summary>
    /// An object to bind the event of WebView.
    /// </summary>
    private IWebViewPlugin impl = new DefaultWebViewPlugin();

    /// <summary>
    /// Initializes a new instance of the <see cref="WebViewDebugWindow" /> class.
    /// </summary>
    /// <param name="rect">Rect.</param>
    /// <param name="htmlText">HTML text.</param>
    private WebViewDebugWindow(Rect rect, string htmlText)
    {
      // The view is opened with its frame before the first content is set.
      impl.OpenView(rect);
      SetHTMLText(htmlText);
    }

    /// <summary>
    /// Creates a text by WebViewDebugWindow.
    /// </summary>
    /// <returns>The new WebViewDebugWindow.</returns>
    /// <param name="rect">Rect.</param>
    /// <param name="plainText">Plain text.</param>
    public static WebViewDebugWindow CreateFromPlainText(Rect rect, string plainText)
    {
      // 見やすいようにヘッダとフッタを付けて表示
      return new WebViewDebugWindow(rect, makeHTMLString(plainText));
    }

    /// <summary>
    /// Creates a HTML text by WebViewDebugWindow.
    /// </summary>
    /// <returns>The new WebViewDebugWindow.</returns>
    /// <param name="rect">Rect.</param>
    /// <param name="htmlText">HTML text.</param>
    public static WebViewDebugWindow CreateFromHTMLText(Rect rect, string htmlText)
    {
      return new WebViewDebugWindow(rect, htmlText);
    }

    /// <summary>
    /// Sets plain text.
    /// </summary>
    /// <param name="plainText">Plain text.</param>
    public void SetPlainText(string plainText)
    {
      // The header and footer are added before SetHTMLText compares, so repeating unchanged plain
      // text is skipped too.
      SetHTMLText(makeHTMLString(plainText));
    }

    /// <summary>
    /// Sets the HTML text.
    /// </summary>
    /// <param name="htmlText">HTML text.</param>
    public void SetHTMLText(string htmlText)
    {
      // テキストの変更があったかどうかを検出
      if (htmlText != null && (contents.Length != htmlText.Length || contents != htmlText))
      {
        // Reached only for non-null text that differs from the stored copy. Because contents
        // starts empty, an empty first string is never loaded. The length test settles most
        // differences without comparing characters.
        contents = htmlText;
        impl.LoadHTMLString(htmlText, null);
      }
    }

    /// <summary>
    /// Releases all resource used by the <see cref="MJM.WebViewDebugWindow"/> object.
    /// </summary>
    /// <remarks>Call <see cref="Dispose"/> when you are finished using the <see cref="MJM.WebViewDebugWindow"/>. The
    /// <see cref="Dispose"/> method leaves the <see cref="MJM.WebViewDebugWindow"/> in an unusable state. After calling
    /// <see cref="Dispose"/>, you must release all references to the <see cref="MJM.WebViewDebugWindow"/> so the garbage
    /// collector can reclaim the memory that the <see cref="MJM.WebViewDebugWindow"/> was occupying.</remarks>
    public void Dispose()
    {
      if (impl != null)
      {
        // The first call releases the plugin and clears the reference, and later calls do nothing.
        // Other members then fail on the null reference.
        impl.Dispose();
        impl = null;
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// 表示済みのテキスト.
    /// </summary>
    private string contents = string.Empty;

    /// <summary>
    /// プレーンテキストからHTMLテキストを作る
    /// </summary>
    /// <returns>The HTML string.</returns>
    /// <param name="plainText">Plain text.</param>
    private static string makeHTMLString(string plainText)
    {
      // The text goes in unchanged inside the pre element, so any tags or entities in it are still
      // parsed as HTML.
      return plainTextHeader + plainText + plainTextFooter;
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="MJM.WebViewDebugWindow"/> class.
    /// </summary>
    ~WebViewDebugWindow()
    {
      // Runs only if Dispose was never called, since Dispose suppresses finalization.
      Dispose();
    }
  }
}
