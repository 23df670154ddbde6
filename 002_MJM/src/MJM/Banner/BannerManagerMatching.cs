/*
 * Binds the banner manager base to the fixed matching banner file set. Loading, unloading, load
 * state, file set and component name all come from FileSets.BANNER.BANNER_MATCHING, and the banner
 * starts enabled once that set is loaded. Positioning anchors the player's top center to the safe
 * area's middle center and then lifts it.
 */
using UnityEngine;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEU = DraveBex;

namespace MJM.Banner
{
	public class BannerManagerMatching: BannerManagerBase
	{
		public BannerManagerMatching():base()
		{
		}
		
		protected override void load()
		{
			FileSets.BANNER.BANNER_MATCHING.Load(false);
		}
		
		protected override void unLoad()
		{
			FileSets.BANNER.BANNER_MATCHING.Unload();
		}
		
		protected override bool isLoaded()
		{
			return FileSets.BANNER.BANNER_MATCHING.IsLoaded;
		}
		
		protected override AEAuthFileSet fileSet()
		{
			return FileSets.BANNER.BANNER_MATCHING.FileSet;
		}
		
		protected override string compName()
		{
			return FileSets.BANNER.BANNER_MATCHING.CompList.BANNER;
		}
		
		protected override void adjustPosition()
		{
			AEFunctions.SetAnchorPoint(player.gameObject,AEU.LayoutPivot.TopCenter);
			AEFunctions.ConnectToLayoutPivot(player.gameObject,AEScreens.User,LayoutBase.MIDDLE_CENTER,LayoutMode.SAFE_AREA);
			// Half the screen height less the status bar, converted to layout units. For example,
			// height 1920, bar 60 and scale 1.5 give (960-60)/1.5 = 600, so y becomes 590.
			float deltaY=Screen.height*0.5f-Global.StatusBar.BarHeight;
			deltaY=deltaY/ScreenUtil.getResolutionScale();
			player.transform.localPosition=new Vector3(0.0f,Mathf.Ceil(deltaY)-10f,0.0f);		//０にすると一番上。
		}
		
		protected override bool startEnable {
			get {
				return isLoaded();
			}
		}
	}
}
