/*
 * Orders system UI layers by value, from BusyAuth at 100 up to ActiveTouchEffect at 1001, with
 * dialogs between 200 and 900.
 */
using UnityEngine;

namespace MJM.SystemUI
{
	internal enum SystemUIPriority
	{
		BusyAuth				= 100
	,	MessageDialogMin		= 200
	,	MessageDialogMax		= 900
	,	WebViewUI               = 950
	,	NormalTouchEffect		= 1000
	,	ActiveTouchEffect		= 1001
	}

}
