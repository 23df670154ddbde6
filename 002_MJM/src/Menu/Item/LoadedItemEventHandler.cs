
/*
 * Declares a delegate that takes no parameters and returns nothing.
 */
namespace Menu.Item
{
    public delegate void LoadedItemEventHandler ();
}
