/*
 * Menu sequence that shows the MY data page in an in-app web view, or opens it in the external
 * browser through the static OpenBrowser. OnEntry builds the view from the application server URL
 * plus a relative path carrying a version query. The page counts as finished once that view is
 * disposed, and the menu then returns to the sequence it came from. The constructor is private, so
 * callers use Create, which wraps the page in official-info and reload-button decorators.
 */
using System.Collections.Specialized;

using MJM;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.Internal;

using AEU = DraveBex;
using MJM.OfficialInfo;

namespace Menu
{
	//MYデータ
	//ブラウザ表示
	internal class MyDataWindowPage : SequenceBase<MenuSequenceManager>
	{
		private SequenceBase<MenuSequenceManager> prevSeq;
		private WebViewWithSkin webView;

		
		private MyDataWindowPage(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(parent)
		{
			this.prevSeq = prev;
		}

		
		//ブラウザに渡すURIを構築する
		private static string makeURI(MJM.Network.NetworkSessionManager.SessionData sessionData)
		{
			if ( sessionData != null )
			{
				//getパラメータの構築
				var postData = new NameValueCollection();	//NameValueCollectionは文字列の辞書
				// A null app version is sent as an empty value rather than being left out.
				postData.Add("ver", PrjConfig.AppVersion ?? string.Empty);

				string query = HttpPostUtil.EncodeHttpPostQuery(postData);
				//GETパラメータをくっつける
				return string.Format("{0}?{1}", "mydata_view/index", query );
			}
			// Without a session the path is empty, so OnEntry would load the bare server URL.
			return string.Empty;
		}

		public static void OpenBrowser()
		{
			var session =  MJM.Network.NetworkSessionManager.sessionData;
			if ( session != null )
			{
				NetworkUtil.OpenAPIWithBrowser( makeURI( session ) );
			}
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return this.prevSeq;
		}

		public override bool IsFinish()
		{
			// Before OnEntry has built the view, or after OnExit has cleared it, the page already
			// counts as finished.
			if ( this.webView == null )
			{
				return true;
			}


			return this.webView.IsDisposed;
		}

		public override void OnEntry()
		{
			base.OnEntry();
			this.webView = new WebViewWithSkin( Settings.ApplicationServerURL + makeURI(MJM.Network.NetworkSessionManager.sessionData), maskBack: true );
		}

		public override void OnExit()
		{
			if ( this.webView != null )
			{
				// The field is nulled after disposal so that IsFinish reports true and a second
				// OnExit does nothing.
				this.webView.Dispose();
				this.webView = null;
			}
			
			base.OnExit();
		}


		public static SequenceBase<MenuSequenceManager> Create(SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			return new ReloadButtonDecorator<MenuSequenceManager>(
					new OfficialInfoButtonDecorator<MenuSequenceManager>(
							new MyDataWindowPage(prev, parent),
							parent ),
					parent.playerInfoWindow, parent);
		}
	}
}
