/*
 * Binds the banner base to the login banner file set and places the banner at the top-left of the
 * safe area, shifted by an offset derived from the status bar height. It may start whenever that
 * file set is loaded.
 */
using DraveBex;
using UnityEngine;
using AEU = DraveBex;


namespace MJM.Banner
{
    public class BannerManagerLogin : BannerManagerBase
    {

        /// <summary> コンストラクタ </summary>
        public BannerManagerLogin() : base()
        {
        }
        #region Protected

        protected override void load()
        {
            DraveBex.FileSets.BANNER.BANNER_LOGIN.Load(false);
        }

        protected override void unLoad()
        {
            DraveBex.FileSets.BANNER.BANNER_LOGIN.Unload();
        }

        protected override bool isLoaded()
        {
            return DraveBex.FileSets.BANNER.BANNER_LOGIN.IsLoaded;
        }

        protected override AEAuthFileSet fileSet()
        {
            return DraveBex.FileSets.BANNER.BANNER_LOGIN.FileSet;
        }

        protected override string compName()
        {
            return DraveBex.FileSets.BANNER.BANNER_LOGIN.CompList.BANNER;
        }

        /// <summary> バナーのy座標をステータスバーの高さに合わせる補正処理 </summary>
        protected override void adjustPosition()
        {
            AEFunctions.SetAnchorPoint(this.player.gameObject, AEU.LayoutPivot.TopLeft);
            AEFunctions.ConnectToLayoutPivot(this.player.gameObject, DraveBex.AEScreens.User, DraveBex.LayoutBase.TOP_LEFT, DraveBex.LayoutMode.SAFE_AREA);
            // Example: a BarHeight of 24 gives ceil(28.8) = 29 pixels. With a resolution scale of
            // 2 the offset is -14.5, and Mathf.Ceil makes it -14, because a ceiling rounds
            // negative values toward zero.
            float offset = -getBannerOffsetPixelY();
            offset /= ScreenUtil.getResolutionScale();
            this.player.transform.localPosition = new Vector3(0, Mathf.Ceil(offset), 0);
        }


        /// <summary> 利用可能かどうか </summary>
		protected override bool startEnable
        {
            get
            {
                return isLoaded();
            }
        }
        #endregion

        public static int getBannerOffsetPixelY()
        {
            // The result is in whole pixels, rounded up from 1.2 times the status bar height.
            return Mathf.CeilToInt(Global.StatusBar.BarHeight * 1.2f);
        }
    }
}
