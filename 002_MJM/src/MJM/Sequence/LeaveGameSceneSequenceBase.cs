using System.Collections;
using BribeVex;

namespace Game
{
	/// <summary>
	/// Leaving the game scene before the match ends: what such a leave keeps for the recovery
	/// checks at the next login.
	/// </summary>
	internal abstract class LeaveGameSceneSequenceBase
	{
		/// <summary>
		/// Writes the local player's points and rank with the round in progress and the match
		/// number to the given file, in the same form as the mid-game save of KyokuSequence
		/// (read back by MidGameDataForRecovery). Any failure to save is ignored.
		/// </summary>
		public static void SaveRankTenbou(string fileName)
		{
			try {
				Hashtable ht = new Hashtable();
				int localPlayerID = SpAPI.GetMyID(), tenbou, rank;
				int kyoku = SpAPI.getGsKyokuCount() + 1;
				// Before the first round ends the points come from the round data and the rank
				// from the seat wind; after that from the last score display. Ranks are one-based.
				if (kyoku == 1) {
					tenbou = SpAPI.GetbaData().score[localPlayerID];
					rank = SpAPI.GetKaze(localPlayerID) + 1;
				} else {
					ScoreDisplayParam sdp = SpAPI.GetScoreDisplayParam();
					tenbou = sdp.playerParams[localPlayerID].afterScore;
					rank = sdp.playerParams[localPlayerID].afterRank + 1;
				}
				ht["tenbou"] = tenbou;
				ht["rank"] = rank;
				ht["kyoku"] = kyoku;
				ht["matchno"] = SpAPI.GetMatchNo();
				MJM.LocalStorage.Write(fileName, ht);
			} catch (System.Exception) {
			}
		}
	}
}
