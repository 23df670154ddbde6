/*
 * Keeps a process-wide cookie store that request senders read from, with updates serialized by a
 * lock. When a web view is supported, accepted cookies are copied into it as well. Incoming
 * cookies are filtered per domain by timestamp. A session cookie whose value differs from the
 * stored one is refused unless the caller allows session updates.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace MJM.Network.Internal
{
    // cookieは有効期限前でも、unity終了時に削除されてしまう。

    //とりあえず、2013年3月19日の修正でCookie情報を強引に保存するとしている
    //（WWWでKeepAlive=Falseにならないため、ブラウザのCookie情報だけ使うと
    //WWWの送信Cookieと連続通信が行えないため）
    internal static class CookieHolder
    {
        /// <summary>
        /// Only Add writes to this shared store, and it does so under cookieLock.
        /// </summary>
        static CookieContainer Cookies = new CookieContainer();
        /// <summary>
        /// Records the timestamp of the first cookie seen for each domain. It is set only when a
        /// domain first appears and is never advanced afterwards.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, DateTime> latestTimeStamp = new System.Collections.Generic.Dictionary<string, DateTime>();
        static System.Object cookieLock = new System.Object();

        public static void Add(CookieCollection cookies, bool is_session_id_update_allowed = false)
        {
            if ( cookies == null ) { return; }
            lock ( cookieLock )
            {
                CookieCollection updated_cookies = new CookieCollection();
                for ( int i = 0; i < cookies.Count; i++ )
                {
                    Cookie cookie = cookies[i];
                    // Example: if a domain was first seen at time T, a later cookie stamped before
                    // T is skipped. One stamped at or after T goes on to the session check.
                    if ( latestTimeStamp.ContainsKey(cookie.Domain) )
                    {
                        if ( latestTimeStamp[cookie.Domain] <= cookie.TimeStamp )
                        {
                            // SessionID は入れ替えちゃだめ
                            bool ignoreCookie = false;
                            if ( !is_session_id_update_allowed )
                            {
                                string sessionCookieName = Settings.CookieSessionName;
                                if ( cookie.Name == sessionCookieName )
                                {
                                    System.Uri uri = new Uri("https://" + cookie.Domain);
                                    CookieCollection current_cookies = GetCookies(uri);
                                    if ( current_cookies != null )
                                    {
                                        Cookie s_cookie = current_cookies[sessionCookieName];
                                        // Only a differing value blocks the cookie. If no session
                                        // cookie is stored, or the value is identical, the cookie
                                        // is accepted.
                                        if ( s_cookie != null && s_cookie.Value != cookie.Value )
                                        {
                                            ignoreCookie = true;
                                        }
                                    }
                                }
                            }
                            if ( ignoreCookie )
                            {
                                // セッションIDは入れ替えない
                            }
                            else
                            {
                                updated_cookies.Add(cookie);
                            }
                        }
                        else
                        {
                            // cookieが過去のタイムスタンプを持っていたら、cookieを消さず無視する。
                        }
                    }
                    else
                    {
                        latestTimeStamp[cookie.Domain] = cookie.TimeStamp;
                        updated_cookies.Add(cookie);
                    }
                }
                // Only the filtered cookies reach both the store and the web view, so the two
                // receive the same set.
                Cookies.Add(updated_cookies);

                if ( WebView.IsWebViewSupported )
                {
                    //ブラウザ向けの場合、urlの更新も行う
                    WebView.SetCookies(updated_cookies);
                }
            }
        }

        /// <summary>
        /// A null url falls back to Settings.ApplicationServerURL.
        /// </summary>
        public static CookieCollection GetCookies(string url = null)
        {
            if ( url == null )
            {
                url = Settings.ApplicationServerURL;
            }
            return GetCookies(new Uri(url));
        }

        public static CookieCollection GetCookies(Uri uri)
        {
            return Cookies.GetCookies(uri);
        }
    }
}
