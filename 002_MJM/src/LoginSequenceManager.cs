using UnityEngine;
using MJM;
using MJM.Sequence;
using DraveBex;
using AEU = DraveBex;
using System;
using MJM.SystemUI.Android;
using MJM.Network;
using MJM.Banner;
using DLFileList;

/// <summary>
/// Loginシーンのシーケンスマネージャクラス。
/// </summary>
public class LoginSequenceManager : SequenceManager<LoginSequenceManager>
{
	/// <summary>
	/// Android用の戻るボタンへの対応を扱うオブジェクト。
	/// </summary>
	private AndroidBackButtonEventObject androidBackButtonEventObject = null;

	/// <summary>
	/// ユーザー情報操作用のシステム画面マネージャクラス。
	/// </summary>
	private AEAuthScreenManager userScreen;

	/// <summary>
	/// Authプレイヤー(TITLE)。
	/// </summary>
	private DraveBex.AEPlayer titleAuthPlayer;

	/// <summary>
	/// Authプレイヤー(COPYRIGHT)。
	/// </summary>
	private DraveBex.AEPlayer copyRightPlayer;

	/// <summary>
	/// バージョン番号の右にRevision番号表示を行うか
	/// </summary>
	public bool IsDispRevision;

	/// <summary>
	/// セガロゴAE再生
	/// </summary>
	private DraveBex.AEPlayer segalogoPlayer;
	
	/// <summary>
	/// ロゴバナー管理クラスのインスタンス
	/// </summary>
	public BannerManagerLogin Banner = new BannerManagerLogin();


	/// <summary>
	/// ユーザー情報操作用のシステム画面。
	/// </summary>
	public AEAuthScreenManager UserScreen
	{
		get
		{
			if( userScreen == null ) {
				// Fetched on first access and cached, so every later caller gets the same manager.
				userScreen = DraveBex.AEFunctions.GetAEManager( DraveBex.AEScreens.User );
			}
			return userScreen;
		}
	}

	/// <summary>
	/// Becomes true only at the end of onDestroy's unloading work, so code holding a reference can
	/// tell the scene has been torn down.
	/// </summary>
	public bool IsDisposed
	{
		get;
		private set;
	}

	protected override SequenceBase<LoginSequenceManager> CreateInitialSequence()
	{
		return new Login.EntryLoginSequence( this );
	}

	protected override void update()
	{
		base.update();
	}


	protected override void onGUI()
	{
		string verStr = "Ver " + PrjConfig.AppVersion;
		if( IsDispRevision ) {
			// With AppVersion "1.2.0" and Revision 1234 this gives "Ver 1.2.0 (1234-R)".
			verStr += string.Format( " ({0}-{1})", PrjConfig.Revision, "R" );
		}

		// Starts 6 pixels in from the safe-area left edge, at the top of the bottom bar.
		// printText's LowerLeft case then lifts the rect by its own height, so the text's bottom
		// rests on that y.
		Vector2 pos = new Vector2( ScreenUtil.SAFE_AREA.xMin + 6, ScreenUtil.SAFE_AREA.yMax - Global.BottomBar.BarHeight );
		// Base size 22 is scaled with resolution. For example, scale 1.5 gives 33.
		int fontSize = Mathf.CeilToInt( 22 * ScreenUtil.getResolutionScale() );
		printText( pos, verStr, fontSize, TextAnchor.LowerLeft );
	}

	private static void printText( Vector2 pos, string text, int fontSize, TextAnchor align )
	{
		GUIContent content = new GUIContent( text );
		ScreenUtil.LegacyGUIParam guiParam = ScreenUtil.CreateLegacyGUIParam( new ScreenUtil.ArgsForCreateLegacyGUIParam( GUI.skin.label, content, fontSize, null, null ) );

		Rect textRect = new Rect( pos.x, pos.y, guiParam.RectSize.x, guiParam.RectSize.y );
		// The shadow sits 2 pixels right and down from the text. It is drawn first, so the white
		// text covers it except at that offset.
		Rect shadowRect = new Rect( pos.x + 2, pos.y + 2, guiParam.RectSize.x, guiParam.RectSize.y );
		// Only LowerLeft shifts the rects. For any other anchor, pos stays the top-left corner.
		switch( align ) {
			case TextAnchor.LowerLeft: {
					textRect.y -= guiParam.RectSize.y;
					shadowRect.y -= guiParam.RectSize.y;
				}
				break;
		}

		// Both labels share one style object, so its colour must be set before each draw.
		guiParam.Style.normal.textColor = Color.black;
		GUI.Label( shadowRect, content, guiParam.Style );

		guiParam.Style.normal.textColor = Color.white;
		GUI.Label( textRect, content, guiParam.Style );
	}

	protected override void start()
	{
		base.start();

		androidBackButtonEventObject = new AndroidBackButtonEventObject();
		// Dispose on this object pops it back off the manager.
		BackButtonEventManager.getInstance().pushButton( androidBackButtonEventObject );

	}

	protected override void onDestroy()
	{
		//User画面のアイテムを解放し、システム画面の利用カウントを減らす。
		if( titleAuthPlayer != null ) {
			titleAuthPlayer.Dispose();
			titleAuthPlayer = null;
		}
		if( copyRightPlayer != null ) {
			copyRightPlayer.Dispose();
			copyRightPlayer = null;
		}
		if( androidBackButtonEventObject != null ) {
			androidBackButtonEventObject.Dispose();
			androidBackButtonEventObject = null;
		}
		// The banner is disposed before its assets are unloaded.
		Banner.Dispose();

		DraveBex.FileSets.MENU.LOGIN.Unload();
		DraveBex.FileSets.MENU.TITLE.Unload();
		Banner.Unload();
		IsDisposed = true;
		// The logo assets are unloaded only when loaded, unlike the login and title sets, which
		// are unloaded unconditionally.
		if (DraveBex.FileSets.MENU.SEGALOGO.IsLoaded)
		{
			DraveBex.FileSets.MENU.SEGALOGO.Unload();
		}
	}

	public void RequestTitleAuth()
	{
		// Each player is created once and kept until onDestroy, so repeated calls add nothing.
		if( titleAuthPlayer == null ) {
			titleAuthPlayer = DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.MENU.TITLE.CompList.TITLE_MOBILE, DraveBex.FileSets.MENU.TITLE.FileSet, UserScreen );
			titleAuthPlayer.wrapMode = AEU.WrapMode.Loop;
			titleAuthPlayer.Play();
		}

		if( copyRightPlayer == null ) {
			copyRightPlayer = DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.MENU.TITLE.CompList.COPYRIGHT, UserScreen );
			copyRightPlayer.priority = (int)AEU.Priority.High;
			copyRightPlayer.Pause();

			// The anchor is set at the content's far corner, and the player is pinned to the safe
			// area's bottom-right pivot. The offset is (-8, 8) plus the bottom-bar height in
			// unscaled units. For example, a 96-pixel bar at scale 1.5 adds 64.
			copyRightPlayer.anchorPoint = new Vector3( copyRightPlayer.contentSize.x, copyRightPlayer.contentSize.y );
			DraveBex.AEFunctions.ConnectToLayoutPivot( copyRightPlayer.gameObject, UserScreen, DraveBex.LayoutBase.BOTTOM_RIGHT, DraveBex.LayoutMode.SAFE_AREA );
			Vector3 offset = new Vector3( -8, 8, 0 )
								+ new Vector3( 0, Global.BottomBar.BarHeight / ScreenUtil.getResolutionScale(), 0 );
			copyRightPlayer.transform.localPosition = offset;
		}
	}
	
	public bool IsDorbetorLogoExist
	{
		get
		{
			// The shared player's name shows which animation it currently holds.
			return ( segalogoPlayer != null )
				&& segalogoPlayer.name.Contains( DraveBex.FileSets.MENU.SEGALOGO.CompList.SEGALOGO );
		}
	}
	public bool IsCautionExist
	{
		get
		{
			return ( segalogoPlayer != null )
				&& segalogoPlayer.name.Contains( DraveBex.FileSets.MENU.SEGALOGO.CompList.CAUTION );
		}
	}
	public void RequestDorbetorLogo()
	{
		// Does nothing while any logo or caution player exists. Call CancelDorbetorLogo first to
		// replace it.
		if( segalogoPlayer == null ) {
			segalogoPlayer = DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.MENU.SEGALOGO.CompList.SEGALOGO
																, DraveBex.FileSets.MENU.SEGALOGO.FileSet
																, UserScreen );
			// The logo is left paused, while the caution below is set to ClampForever and played
			// at once.
			segalogoPlayer.priority = (int)AEU.Priority.UnderBlackScreen;
			segalogoPlayer.Pause();
		}
		
	}
	public void RequestCaution()
	{
		if( segalogoPlayer == null ) {
			segalogoPlayer = DraveBex.AEItemCreator.CreateAEPlayar( DraveBex.FileSets.MENU.SEGALOGO.CompList.CAUTION
																, DraveBex.FileSets.MENU.SEGALOGO.FileSet
																, UserScreen );
			segalogoPlayer.priority = (int)AEU.Priority.UnderBlackScreen;
			segalogoPlayer.wrapMode = AEU.WrapMode.ClampForever;
			segalogoPlayer.Play();
		}
		
	}
	public void CancelDorbetorLogo()
	{
		if( segalogoPlayer != null ) {
			segalogoPlayer.Dispose();
			segalogoPlayer = null;
		}
	}
	public void ChangeDorbetorLogoToCaution()
	{
		// The player is disposed first because RequestCaution does nothing while segalogoPlayer is
		// non-null.
		CancelDorbetorLogo();
		
		RequestCaution();
	}

	/// <summary>
	/// Android上でのバックボタン操作に対応するためのクラス。
	/// </summary>
	private class AndroidBackButtonEventObject : IAndroidBackButton
	{
		/// <summary>
		/// 開放処理が行われたか
		/// </summary>
		private bool isDisposed = false;

		/// <summary>
		/// クラスを生成する。
		/// </summary>
		public AndroidBackButtonEventObject()
		{
			isDisposed = false;
		}

		/// <summary>
		/// 戻るボタンが押されたら呼び出されるメソッド。
		/// </summary>
		public void onAndroidBackButtonPush()
		{
			// Pressing back anywhere in the login scene quits the application.
			Application.Quit();
		}

		/// <summary>
		/// クラスを開放する。
		/// </summary>
		public void Dispose()
		{
			// The flag makes popMatchButton run only once, even if Dispose is called again.
			if( !isDisposed ) {
				BackButtonEventManager.getInstance().popMatchButton( this );
				isDisposed = true;
			}
		}
	}

}
