/*
 * Holds a player's play count, game mode, mode attribute and matching server name, and turns them
 * into JSON-style text in ToString.
 */
using System.Text;

using UnityEngine;


namespace MJM.Network.Login
{
    public class RecoveryData
    {
        public uint PlayCount;
        public GameMode GameMode;
        public GameModeAttribute GameModeAttr;
        public string MatchingServerName;

        public override string ToString()
        {
            StringBuilder strBldr = new StringBuilder();
            strBldr.Append("{");
            strBldr.AppendFormat("\"PlayCount\":{0},", this.PlayCount);
            // Both enums are written by name inside quotes, while PlayCount is written as a bare
            // number.
            strBldr.AppendFormat("\"GameMode\":\"{0}\",", this.GameMode);
            strBldr.AppendFormat("\"GameModeAttr\":\"{0}\",", this.GameModeAttr);
            // The server name is written under the key MatchingServerIP.
            strBldr.AppendFormat("\"MatchingServerIP\":\"{0}\",", this.MatchingServerName);
            strBldr.Append("}");
            return strBldr.ToString();
        }
    }
}
