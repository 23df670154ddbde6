/*
 * A general-purpose bottom-bar button with no behaviour of its own. Its two-argument constructor
 * defaults to the center-icon layout, and the base registers each new instance with the bar's
 * button manager.
 */
namespace MJM
{
    /// <summary>
    /// 汎用ボトムバーボタン
    /// </summary>
    public class BottomBarButton : BottomBarButtonBase<BottomBarButton>
    {
        public BottomBarButton(string text, BottomBarButtonBase<BottomBarButton>.IconType type,
                               BottomBarButtonBase<BottomBarButton>.Layout         layout)
            : base(text, type, layout) { }

        public BottomBarButton(string text, BottomBarButtonBase<BottomBarButton>.IconType type)
            : this(text, type, BottomBarButtonBase<BottomBarButton>.Layout.CenterIcon) { }
    }
}
