/*
 * Describes one group match listing: id, key, mode, attribute, owner, details and a password flag.
 * The constructor sets every field once and they are all read-only. ToString writes the listing as
 * JSON-style text with the mode given as its number.
 */
using System;

namespace MJM.Network.Playdata
{
    public struct PVGroupMatchInfo
    {
        public readonly uint ID;
        public readonly string Key;
        public readonly GameMode Mode;
        public readonly GameModeAttribute Attribute;
        public readonly string Owner;
        public readonly string Details;
        public readonly bool NeedPassword;

        public PVGroupMatchInfo(uint id, string key, GameMode mode, GameModeAttribute attr, string owner, string details, bool needPassword)
        {
            this.ID = id;
            this.Key = key;
            this.Mode = mode;
            this.Attribute = attr;
            this.Owner = owner;
            this.Details = details;
            this.NeedPassword = needPassword;
        }

        public override string ToString()
        {
            // If ToModeNumber throws for this mode, the exception is swallowed and game_mode
            // prints as 0, so ToString never fails on that call.
            int numMode = 0;
            try
            {
                numMode = GameModeUtil.ToModeNumber(this.Mode);
            }
            catch
            {
            }

            // The attribute uses argument {6} although it comes right after game_mode.
            // NeedPassword's "True" or "False" is lowercased to true or false.
            return string.Format("{{\"id\" : {0}, \"key\" : \"{1}\", \"game_mode\" : {2}, \"game_mode_attribute\" : \"{6}\", \"owner_name\" : \"{3}\", \"detail_message\" : \"{4}\", \"need_password\" : {5}}}",
                this.ID, this.Key, numMode, this.Owner, this.Details, this.NeedPassword.ToString().ToLower(), this.Attribute);
        }
    }
}
