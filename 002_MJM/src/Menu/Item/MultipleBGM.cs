/*
 * Playlist choices over soundtracks; NONE is 0, the default, and ALL is 3.
 */
namespace Menu.Item
{
    /// <summary>
    /// サントラを束ねたプレイリスト用
    /// </summary>
    public enum MultipleBGM
    {
        NONE,
        TON,
        NAN,
        ALL
    }
}
