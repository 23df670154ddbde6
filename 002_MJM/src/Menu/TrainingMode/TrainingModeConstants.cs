/*
 * PartsPriority runs from BASE at 1 to SYSTEM_BUTTON at 8, so its default value 0 names no member.
 * AchieveStat runs from NONE at 0 to GOLD at 3.
 */
using UnityEngine;

namespace Menu.TrainingMode
{
    //種別
    public enum PartsPriority
    {
        BASE = 1,
        BASE_TEXT,
        BUTTON,
        BUTTON_TEXT,
        BUTTON_EFFECT,
        BUTTON_OVERLAY,
        TELOP,
        SYSTEM_BUTTON,
    };
    //到達状態(エフェクト)
    public enum AchieveStat
    {
        NONE,
        OUT_OF_RANK,
        SILVER,
        GOLD,
    };
}
