/*
 * Menu entry for MY data. It always builds the web-view page sequence as its destination, but
 * WebView support decides what a push does. With WebView, OnPush exposes the inner button's
 * animation-ended event, so the menu moves on to the page. Without WebView, the inner button's own
 * push listener opens the external browser. OnPush then returns a separate handler object that
 * this class never executes, so the menu stays where it is.
 */
using MJM;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.Network.Internal;

using AEU = DraveBex;

using Sound;

namespace Menu
{
	//MY情報への入口．
	//ブラウザに遷移するだけのやつ
	internal class MenuMyDataButton : Internal.MenuButton
	{
		private Internal.MyDataButton myDataButton;
		private AEWidget.EventHandlerObject onPushDummy = new AEWidget.EventHandlerObject();	//ボタンが反応しない状態
		private SequenceBase<MenuSequenceManager> dest;

		public MenuMyDataButton(SequenceBase<MenuSequenceManager> prevSeq, MenuSequenceManager manager)
			: base(null, manager)
		{	
			// The destination is built even without WebView support, though OnPush then never
			// leads to it.
			this.dest = MyDataWindowPage.Create(prevSeq, manager);

			this.myDataButton = new Internal.MyDataButton();
			
			//ブラウザで押された時の挙動
			//ブラウザを使用する場合はオーダーを引き渡して終わりなのでここではコールバックを凍結させる
			if ( !WebView.IsWebViewSupported )
			{
				this.myDataButton.OnPush.AddEventListener(( sender ) => 
				{
					//WebView非対応の場合はブラウザで開く
					MyDataWindowPage.OpenBrowser();
				});
			}
		}
		
		public override SequenceBase<MenuSequenceManager> Destination 
		{
			get { return this.dest; }
		}

		/// <summary>
		/// Only the inner button is released here; the destination sequence is left alone.
		/// </summary>
		public override void Dispose()
		{
			this.myDataButton.Dispose();
		}
		
		//押された状態
		public override AEWidget.EventHandlerObject OnPush {
			get {
				//WebView有効時は問答無用で次のシーンに行く
				if ( WebView.IsWebViewSupported )
				{
					return this.myDataButton.OnPushAnimEnded;
				}
				
				//WebView無効時はブラウザ表示が優先
				return this.onPushDummy;
			}
		}
	}
}
