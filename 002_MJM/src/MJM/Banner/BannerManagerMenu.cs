/*
 * Rotates through menu banners, each loaded from its own delivery file. currentIndex picks the
 * banner that fileSet and adjustPosition use. Callers register a base player per display place,
 * and adjustPosition snaps the banner player to that player's BANNER__POS layer. MoveNext advances
 * the rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using DraveBex;

namespace MJM.Banner
{
	internal class BannerManagerMenu: BannerManagerBase
	{
		/// <summary>
		/// Each BannerInfo gets its own file-set manager, so each delivery file loads and unloads
		/// separately.
		/// </summary>
		private Prj.Tuple<BannerInfo,DraveBex.FileManage.AEFileSetManager>[] banners=null;
		private int currentIndex=0;
		
		/// <summary>
		/// Weak references keep base players collectable; a collected player is skipped when
		/// positioning.
		/// </summary>
		private Dictionary<BannerInfo.DispPlace,System.WeakReference> basePlayers=new Dictionary<BannerInfo.DispPlace, System.WeakReference>();
		
		public BannerManagerMenu(BannerInfo[] bannerInfos):base()
		{
			// A null array is treated as empty, and the methods below handle zero banners.
			if(bannerInfos==null){
				bannerInfos=new BannerInfo[0];
			}
			
			banners=new Prj.Tuple<BannerInfo, DraveBex.FileManage.AEFileSetManager>[bannerInfos.Length];
			for (int i = 0; i < bannerInfos.Length; i++) {
				banners[i]=Prj.TupleUtil.Make(bannerInfos[i],new DraveBex.FileManage.AEFileSetManager("BANNER/BANNER_MENU"));
			}
		}
		
		protected override void load()
		{
			for (int i = 0; i < banners.Length; i++) {
				// Skips managers already loaded or still loading, so repeated calls start no
				// duplicate load.
				if(!banners[i].Item2.IsLoaded && !banners[i].Item2.IsLoading){
					var item=banners[i];
					item.Item2.LoadDeliveryFile(item.Item1.SaveFileName,false);
				}
			}
		}
		
		protected override void unLoad()
		{
			for (int i = 0; i < banners.Length; i++) {
				banners[i].Item2.Unload();
			}
		}
		
		protected override bool isLoaded()
		{
			// With zero banners this returns true, which is why startEnable also checks the
			// length.
			for (int i = 0; i < banners.Length; i++) {
				if(!banners[i].Item2.IsLoaded){
					return false;
				}
			}
			return true;
		}
		
		protected override AEAuthFileSet fileSet()
		{
			if(banners.Length<=0){
				return null;
			}
			
			return banners[currentIndex].Item2.FileSet;
		}
		
		protected override string compName()
		{
			return "BANNER";
		}
		
		protected override void adjustPosition()
		{
			if(banners.Length<=0){
				return;
			}
			
			var item=banners[currentIndex];
			var banner=item.Item1;
			
			switch(banner.Place){
				case BannerInfo.DispPlace.Menu:
					// The dictionary indexer throws if SetBasePlayer was never called for this
					// place, so register the base player before positioning.
					if(basePlayers[BannerInfo.DispPlace.Menu].IsAlive){
						adjustMenuBannerPos(basePlayers[BannerInfo.DispPlace.Menu].Target as AEPlayer);
					}
					break;
				case BannerInfo.DispPlace.PurchaseWindow:
					if(basePlayers[BannerInfo.DispPlace.PurchaseWindow].IsAlive){
						adjustMenuBannerPos(basePlayers[BannerInfo.DispPlace.PurchaseWindow].Target as AEPlayer);
					}
					break;
				default:
					break;
			}
		}
		
		
		protected override bool startEnable {
			get {
				return isLoaded()&&banners.Length>0;
			}
		}
		
		
		private void adjustMenuBannerPos(AEPlayer basePlayer)
		{
			if(basePlayer==null){
				return;
			}
			if(player==null){
				return;
			}
			
			AEFunctions.SnapToAELayer(basePlayer,"BANNER__POS",player.transform);
		}
		
		public void SetBasePlayer(BannerInfo.DispPlace place,AEPlayer basePlayer)
		{
			basePlayers[place]=new System.WeakReference(basePlayer);
		}
		
		public void MoveNext()
		{
			if(banners.Length<=0){
				return;
			}
			
			// Wraps around: with three banners the index goes 0, 1, 2, 0.
			currentIndex++;
			if(currentIndex>=banners.Length){
				currentIndex=0;
			}
		}
		
		public BannerInfo CurrentBannerInfo {
			get {
				if(banners.Length<=0){
					return default(BannerInfo);
				}
				
				return banners[currentIndex].Item1;
			}
		}
	}
}
