/*
 * Blocks touches with a full-screen mask on the System screen at the given priority, default 900,
 * and starts the now-loading effect; Dispose undoes both once, and later calls do nothing.
 */
using UnityEngine;
using MJM.SystemUI;
using MJM.Item;

namespace MJM
{
	internal class NowLoadingWithTouchMask: System.IDisposable
	{
		public bool isDispose {get; private set;}
		
		private FullScreenMaskSprite _touchMask=null;
		
		public NowLoadingWithTouchMask(int priority=900){
			isDispose=false;
			
			_touchMask=new FullScreenMaskSprite(priority,DraveBex.AEScreens.System);
			ItemDispUtil.addNowLoadingEffect(1); //クイック・チケット対策
		}
		
		public void Dispose()
		{
			if(!isDispose){
				if(_touchMask!=null){
					_touchMask.Dispose();
					_touchMask=null;
				}
				ItemDispUtil.endNowLoadingEffect(); //クイック・チケット対策
				isDispose = true;
			}
		}
	}
}
