/*
 * Internal playlist choice over soundtrack sets: TON is 0, NAN 1 and MULTI 2, and there is no NONE
 * member.
 */
namespace Menu.Item
{
    /// <summary>
    /// サントラセットを束ねたプレイリスト用
    /// </summary>
    internal enum SelectBGM
    {
        TON,
        NAN,
        MULTI
    }
}
