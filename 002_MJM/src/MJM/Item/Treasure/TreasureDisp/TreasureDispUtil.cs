/*
 * Creates the display object for a treasure by switching on its ItemType and casting it to the
 * matching data type. The overloads default isDefault to false and priority to 0, or resolve the
 * screen manager from an AEScreens value; every overload ends in the four-argument version. Cards
 * go through a second switch on their card type. Item or card types that are not listed return
 * null, so callers have to check the result.
 */
using DraveBex;

namespace MJM.Item.Treasure.TreasureDisp
{
    static class TreasureDispUtil
    {
        /// <summary>
        /// isDefault is passed on only to the avatar, voice and BGM displays.
        /// </summary>
        public static ITreasureDisp TreasureDispCreator(ITreasureData treasure, bool isDefault, int priority, AEAuthScreenManager aeManager)
        {
            switch (treasure.ItemType)
            {
                case TreasureItemType.CustomizeItem:
                    // The data types are structs, so each is unboxed by a cast; a runtime type that does
                    // not match its ItemType throws InvalidCastException. Cards are a class and use "as".
                    ItemHeader itemHeader = (ItemHeader)treasure;
                    return new TreasureDispAvatarItemGenTex(itemHeader, isDefault, priority, aeManager);
                case TreasureItemType.Card:
                    // If treasure is not a CardItemHeader, cardHeader is null, and reading its
                    // Type in CardTreasureDispCreator throws NullReferenceException.
                    MJM.CardItem.CardItemHeader cardHeader = treasure as MJM.CardItem.CardItemHeader;
                    return CardTreasureDispCreator(cardHeader, priority, aeManager);
                case TreasureItemType.Medal:
                    TreasureMedal medal = (TreasureMedal)treasure;
                    return new TreasureDispMedalOld(medal, priority, aeManager);
                case TreasureItemType.MJChip:
                    TreasureMJChip mjChip = (TreasureMJChip)treasure;
                    return new TreasureDispChip(mjChip, priority, aeManager);
                case TreasureItemType.CasinoChip:
                    TreasureCasinoChip cashinoChip = (TreasureCasinoChip)treasure;
                    return new TreasureDispCasinoChip(cashinoChip, priority, aeManager);
                case TreasureItemType.Voice:
                    ItemHeader voiceHeader = (ItemHeader)treasure;
                    return new TreasureDispVoice(voiceHeader, isDefault, priority, aeManager);
                case TreasureItemType.BGM:
                    ItemHeader bgmHeader = (ItemHeader)treasure;
                    return new TreasureDispBGM(bgmHeader, isDefault, priority, aeManager);
                // An unlisted item type gives null, not an exception.
                default:
                    return null;
            }
        }

        public static ITreasureDisp TreasureDispCreator(ITreasureData treasure, int priority, AEAuthScreenManager aeManager)
        {
            return TreasureDispCreator(treasure, false, priority, aeManager);
        }

        public static ITreasureDisp TreasureDispCreator(ITreasureData treasure, AEAuthScreenManager aeManager)
        {
            // Uses priority 0 and a non-default item.
            return TreasureDispCreator(treasure, false, 0, aeManager);
        }

        public static ITreasureDisp TreasureDispCreator(ITreasureData treasure, int priority, DraveBex.AEScreens aeScreen)
        {
            AEAuthScreenManager aeManager = DraveBex.AEFunctions.GetAEManager(aeScreen);
            return TreasureDispCreator(treasure, false, priority, aeManager);
        }

        public static ITreasureDisp TreasureDispCreator(ITreasureData treasure, bool isDefault, int priority, DraveBex.AEScreens aeScreen)
        {
            AEAuthScreenManager aeManager = DraveBex.AEFunctions.GetAEManager(aeScreen);
            return TreasureDispCreator(treasure, isDefault, priority, aeManager);
        }

        public static ITreasureDisp CardTreasureDispCreator(MJM.CardItem.CardItemHeader cardHeader, int priority, AEAuthScreenManager aeManager)
        {
            // Each case downcasts to the concrete card class. A runtime class that does not match
            // Type throws InvalidCastException.
            switch (cardHeader.Type)
            {
                case MJM.CardItem.CardType.Bingo:
                    MJM.CardItem.CardItemBingo cardItemBingo = (MJM.CardItem.CardItemBingo)cardHeader;
                    return new TreasureDispBingoCardGenTex(cardItemBingo, priority, aeManager);
                case MJM.CardItem.CardType.Challenge:
                    MJM.CardItem.CardItemChallenge cardItemChallenge = (MJM.CardItem.CardItemChallenge)cardHeader;
                    return new TreasureDispChallengeCardGenTex(cardItemChallenge, priority, aeManager);
                default:
                    return null;
            }
        }
    }
}
