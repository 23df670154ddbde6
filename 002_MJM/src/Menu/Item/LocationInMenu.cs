/*
 * Names the place an item belongs to, from NONE at 0, the default, through AGARI_EFFECT_SELECTOR
 * at 19. The exchange and selector entries, 13 to 19, come last, so appending a member leaves the
 * earlier values as they are.
 */
using UnityEngine;
using System.Security.Cryptography;
using Menu.Config;
using MJM;
using MJM.Network.UserCustomize;
using MJM.Item;

namespace Menu.Item
{
	/// <summary>
	/// アイテムの所属場所
	/// </summary>
	public enum LocationInMenu {
		NONE,
		CLOSET,
		CARD_BINDER,
		GARAGE,
		TEMPORARY,
		MEDAL,
		TICKET,
		HISTORY,
		MEDAL_EXCHANGE,
        SHOP,
        WEB_SHOP,
        NOAH,
        CHANGE_NICKNAME,
        PAI_COLOR_EXCHANGE, //パイ交換所
        AGARI_EFFECT_EXCHANGE,   //上がり演出交換所
        CHARA_SELECTOR,
        VOICE_SELECTOR,
        BGM_SELECTOR,
        PAI_COLOR_SELECTOR,
        AGARI_EFFECT_SELECTOR,
    }
}
