using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The item pages' page scroll bar, placed as the pages place it, in a scene of the start's table.</summary>
    public class PageScrollBarTests : EngineTest
    {
        class TwoPages : Menu.Item.MyItemMainWindowBase
        {
            public int Page => m_current_page;
            public TwoPages() { InitPageScrollEasy(2, sender => { }); UpdatePageNumber(1, 2); }
            public override void recalcStatus() { }
            public override void changePage(int in_page) { }
            public override void closeSubWindow() { }
        }

        /// <summary>The bar converts a touch through the scene's main camera: a tap below its knob shows page 2, above it page 1.</summary>
        [Fact]
        public void ATapBelowTheKnobMovesToPage2AndAboveItBack()
        {
            SceneManager.LoadScene("Global");
            EngineLoop.Frame();
            // the item pages' file set (internal to the game), which their menus load
            typeof(PageScrollBar).Assembly.GetType("DraveBex.FileSets.MENU.ITEM").GetMethod("LoadSync").Invoke(null, new object[] { true });
            var pages = new TwoPages();
            EngineLoop.Run(5);
            InputFeed.Tap(1029, 150);
            Assert.True(EngineLoop.RunUntil(() => pages.Page == 2, 30));
            InputFeed.Tap(1029, 500);
            Assert.True(EngineLoop.RunUntil(() => pages.Page == 1, 30));
            pages.Dispose();
        }
    }
}
