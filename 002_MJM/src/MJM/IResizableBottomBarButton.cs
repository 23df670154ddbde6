/*
 * Lets a bottom bar button recompute its size through one parameterless call.
 */
namespace MJM
{
    public interface IResizableBottomBarButton
    {
        void Resize();
    }
}
