/*
 * Lists the kinds of rich-text element; Unknown is 0, the default, and Text, Pai and Image are 2
 * to 4.
 */
using Menu.Item;
using MJM;
using MJM.Item;
using UnityEngine;
using UnityEngine.UI;

namespace MJM.RichText
{
    /// <summary>
    /// リッチテキストの要素種別
    /// </summary>
    public enum ContentsType
    {
        Unknown,
        Temporary,
        Text,
        Pai,
        Image
    }
}
