/*
 * Builds a centred warning window: a warning icon beside the upper message, a ruled line, then the
 * lower message, stacked vertically on a touchable textured rectangle. The constructor measures
 * each label to size the window, reparents the labels and icon onto it, and places them relative
 * to its centre. Children are drawn one or two priority steps above the window. Dispose tears down
 * every piece and may be called more than once.
 */
using System;
using UnityEngine;
using AEWidget;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEU = DraveBex;

namespace MJM.SystemUI {
///
/// 警告時に使用するウィンドウ
public class WarnMessageWindow: System.IDisposable
{
	TextLabel upperTextLabel;
	TextLabel lineTextLabel;
	TextLabel underTextLabel;
	
	const int upperFontSize = 35;
	const int lineFontSize = 24;
	const int underFontSize = 24;
	
	/// <summary>
	/// Padding added on each side, so the window is 60 wider and 60 taller than its content.
	/// </summary>
	const int marginWidth = 30;
	const int marginHeight = 30;
	const string lineString = "───────────────────────────";
	
	AEPlayer iconPlayer;
	/// <summary>
	/// Fixed icon size used for layout; the icon's drawn size is not measured.
	/// </summary>
	readonly Vector2 iconSize = new Vector2(80f, 64f);
	
	const string logName = "WarnMessageWindow_jdoe.log";
	DraveBex.AEScreens screen = AEScreens.User;
	
	TexturedTouchableRect window;
	
	//　標準メッセージ
	public WarnMessageWindow(string upperMessage,string underMessage,int priority)
	{
		AEAuthScreenManager manager = AEFunctions.GetAEManager(screen);
		
		float maxwidth = 0;
		float height = 0;
		
		// 上部メッセージ
		upperTextLabel = new TextLabel(upperMessage,upperFontSize,manager);
		upperTextLabel.Alignment = TextAlignment.Center;
		upperTextLabel.aeItem.priority = priority + 1;
		AEFunctions.SetAnchorPoint(upperTextLabel.aeItem,AEU.LayoutPivot.MiddleCenter);
		// アイコン
		iconPlayer = AEItemCreator.CreateAEPlayar(FileSets.SYSTEM.MESSAGE.CompList.WARNING,manager);
		iconPlayer.wrapMode = AEU.WrapMode.ClampForever;
		iconPlayer.priority = priority + 2;
		iconPlayer.Play();
		AEFunctions.SetAnchorPoint(iconPlayer,AEU.LayoutPivot.MiddleCenter);
		// Connected to a layout pivot first, then reparented onto the window below, where its
		// scale is reset to one.
		AEFunctions.ConnectToLayoutPivot(iconPlayer.gameObject,manager,LayoutBase.TOP_LEFT,LayoutMode.SAFE_AREA);
		// 最大幅の計算
		maxwidth = upperTextLabel.Width + iconSize.x;
		// アイコン分プラスするか、アイコンによってテキストが高くなるのが高い方をプラス
		float maxutut = 0f;
		if (upperTextLabel.Height > iconSize.y) {
			maxutut = upperTextLabel.Height;
		} else {
			maxutut = iconSize.y;
		}
		height += maxutut;
		
		writeLog(string.Format("upper width {0} (text {1}, icon {2})",maxwidth,upperTextLabel.Width,iconSize.x));
		
		//　中段のライン
		lineTextLabel = new TextLabel(lineString,lineFontSize,manager);
		lineTextLabel.Alignment = TextAlignment.Center;
		lineTextLabel.aeItem.priority = priority + 1;
		AEFunctions.SetAnchorPoint(lineTextLabel.aeItem,AEU.LayoutPivot.MiddleCenter);
		if (maxwidth < lineTextLabel.Width) maxwidth = lineTextLabel.Width;
		height += lineTextLabel.Height;
		writeLog(string.Format("line width {0}",lineTextLabel.Width));
		
		// 下部メッセージ
		underTextLabel = new TextLabel(underMessage,underFontSize,manager);
		underTextLabel.Alignment = TextAlignment.Center;
		underTextLabel.aeItem.priority = priority + 1;
		AEFunctions.SetAnchorPoint(underTextLabel.aeItem,AEU.LayoutPivot.MiddleCenter);
		if (maxwidth < underTextLabel.Width) maxwidth = underTextLabel.Width;
		height += underTextLabel.Height;
		writeLog(string.Format("under width{0}",underTextLabel.Width));
		// window
		int windowWidth = (int)maxwidth + marginWidth * 2;
		int windowHeight = (int)height + marginHeight * 2;
		writeLog(string.Format("window size {0}, {1}",windowWidth,windowHeight));
		window = new TexturedTouchableRect(upperMessage,windowWidth,windowHeight,priority,manager,null);
		AEFunctions.SetAnchorPoint(window.aeItem,AEU.LayoutPivot.MiddleCenter);
		
		//　親子設定
		upperTextLabel.transform.parent = window.transform;
		lineTextLabel.transform.parent = window.transform;
		underTextLabel.transform.parent = window.transform;
		iconPlayer.transform.parent = window.transform;
		iconPlayer.transform.localScale = Vector3.one;
		
		// 位置設定
		// Y軸は上から +で
		float pos_y = height / 2;
		pos_y -= (maxutut) / 2;
		// Placing the icon centre at -textWidth/2 and the text centre at iconWidth/2 puts the
		// icon's right edge on the text's left edge. With a text 200 wide, the icon spans
		// -140..-60 and the text -60..140.
		iconPlayer.transform.localPosition = new Vector3(-upperTextLabel.Width/2,pos_y);
		// テキストは中央から少しずらす アイコンのサイズを足して二で割ることで、アイコンとテキストの長さを足して2で割ったものの半分 = 中央
		upperTextLabel.transform.localPosition = new Vector3(iconSize.x/2,pos_y);
		// 自分のサイズと一個前のサイズを足して2で割り半分にしたもの
		pos_y -= (maxutut + lineTextLabel.Height)/2;
		lineTextLabel.transform.localPosition = new Vector3(0,pos_y);
		// Continuing the example, the line sits at 27 - 44 = -17 and the lower text at -17 - 27 =
		// -44. The lower text's bottom edge at -59 meets -height/2.
		pos_y -= (lineTextLabel.Height + underTextLabel.Height)/2;
		underTextLabel.transform.localPosition = new Vector3(0,pos_y);
		
		writeLog("icon localPos " + iconPlayer.transform.localPosition.ToString());
		writeLog("upper localPos " + upperTextLabel.transform.localPosition.ToString());
		writeLog("line localPos " + lineTextLabel.transform.localPosition.ToString());
		writeLog("under localPos " + underTextLabel.transform.localPosition.ToString());
		// Attaches the window to the safe area's middle-centre layout pivot.
		AEFunctions.ConnectToLayoutPivot(window.gameObject,manager,LayoutBase.MIDDLE_CENTER,LayoutMode.SAFE_AREA);
		
	}
	
	/// <summary>
	/// Each part is nulled after disposal, so a second call does nothing.
	/// </summary>
	public void Dispose() {
		if(upperTextLabel != null) {
			upperTextLabel.Dispose();
			upperTextLabel = null;
		}
		
		if(lineTextLabel != null) {
			lineTextLabel.Dispose();
			lineTextLabel = null;
		}
		
		if(underTextLabel != null) {
			underTextLabel.Dispose();
			underTextLabel = null;
		}
		
		if(iconPlayer != null) {
			DraveBex.AEItemCreator.DestroyAEPlayer(iconPlayer);
			iconPlayer = null;
		}
		
		if(window != null) {
			window.Dispose();
			window = null;
		}
	}
	
	void writeLog(string message)
	{
	}
	
}
}
