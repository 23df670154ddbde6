/*
 * Holds a user ID and its room attribute, the record that Serialize writes and
 * spLoginDataDeserialize reads.
 */
namespace RENVOFEN.ZENROTOR.Casino
{
	public class spLoginData
	{
		public int userID;
		public spRoomAttribute roomAtr;

		public spLoginData(int u, spRoomAttribute r)
		{
			userID = u;
			roomAtr = r;
		}
	}
}
