/*
 * Builds an avatar plate from a player profile: the nickname and account type are copied, and a
 * title is set from one or two degree strings. The four textures come from locally stored user
 * data rather than the profile, with a guest texture used when no avatar image is stored.
 */
using UnityEngine;
using MJM;
using AE;
using MJM.Avatar;

namespace CasinoDisp
{
    public class CasinoInfoAvatar : AvatarPlate
    {
        public CasinoInfoAvatar(PlayerProfileData profile, AEAuthScreenManager aeScreenManager) : base("CasinoInfoAvatar", aeScreenManager)
        {
            this.NameLabel = profile.Nickname;
            this.AccountType = profile.AccountType;

            // Both degrees give a two-part title and Degree1 alone gives one part; Degree2 alone
            // sets no title.
            if (!string.IsNullOrEmpty(profile.Degree1) && !string.IsNullOrEmpty(profile.Degree2))
            {
                this.SetKatagaki(profile.Degree1, profile.Degree2);
            }
            else if (!string.IsNullOrEmpty(profile.Degree1))
            {
                this.SetKatagaki(profile.Degree1);
            }

            this.AvatarTexture = this.getUserDataTexture(UserDataType.AvatarImage) ?? NpcManager.getGuestTexture();
            this.BGTexture = this.getUserDataTexture(UserDataType.AvatarBG);
            this.WakuTexture = this.getUserDataTexture(UserDataType.AvatarWaku);
            this.HyoumenTexture = this.getUserDataTexture(UserDataType.AvatarSurface);
        }

        /// <summary>
        /// Returns null when UserDataManager has no data of that type; only the avatar image has a
        /// fallback.
        /// </summary>
        private Texture2D getUserDataTexture(UserDataType userDataType)
        {
            Texture2D texture = null;
            if (UserDataManager.GetData(userDataType, out texture))
            {
                return texture;
            }

            return null;
        }
    }
}
