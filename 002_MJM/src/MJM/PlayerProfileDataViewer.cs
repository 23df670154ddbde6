/*
 * Adds a debug-menu panel that prints the stored player profile as text. Start registers onGUI
 * with DebugMenu, and each time onGUI is called it rebuilds the whole text from UserDataManager
 * and shows it in a GUILayout text area.
 */
using UnityEngine;
using System.Text;

namespace MJM
{
    internal static class PlayerProfileDataViewer {

        // デバッグメニュー情報
        static DebugMenu.DebugDispFunc debugDispFunc;

        // cs初期化
        public static void Start()
        {
            // デバッグメニュー追加
            DebugMenu.AddDebugDispFunc( onGUI, "PLAYER PROFILE DISP SW", false, true );
        }

		/// <summary>
		/// Builds the text from scratch on every call, so it always shows the profile as
		/// UserDataManager holds it at that moment.
		/// </summary>
		static void onGUI()
		{
            var sb = new StringBuilder();
            sb.AppendLine("PlayerProfileData");

            PlayerProfileData profile;
            // GetData returning false means no profile is stored; then only the word "empty" is
            // shown.
            if( UserDataManager.GetData( UserDataType.PlayerProfile, out profile ) ){
                sb.AppendFormat("nickname : {0}", profile.Nickname);              sb.AppendLine();
                sb.AppendFormat("region : {0}", profile.Region);                  sb.AppendLine();
                sb.AppendFormat("degree1 : {0}", profile.Degree1);                sb.AppendLine();
                sb.AppendFormat("degree2 : {0}", profile.Degree2);                sb.AppendLine();
                sb.AppendFormat("mj chip : {0}", profile.MJChip );                sb.AppendLine();
                sb.AppendFormat("gold : {0}", profile.Gold );                     sb.AppendLine();
                sb.AppendFormat("account : {0}", profile.AccountType );           sb.AppendLine();
                sb.AppendLine("========= 4nin ===========");
                sb.AppendFormat("dani : {0}", profile.Dani4nin.daniLevel);        sb.AppendLine();
                sb.AppendFormat("exp : {0}", profile.DaniExp4nin);                sb.AppendLine();
                sb.AppendFormat("rating : {0}", profile.Rating4nin );             sb.AppendLine();
                sb.AppendLine("========= 3nin ===========");
                sb.AppendFormat("dani : {0}", profile.Dani3nin.daniLevel);        sb.AppendLine();
                sb.AppendFormat("exp : {0}", profile.DaniExp3nin);                sb.AppendLine();
                sb.AppendFormat("rating : {0}", profile.Rating3nin );             sb.AppendLine();
                sb.AppendLine("========= equip ==========");
                // Avatar details come entirely from CharacterAvatar's own ToString.
                sb.AppendLine(profile.AvatarData.ToString() );
                sb.AppendLine("======= event seed =======");
                sb.AppendFormat("tonpu seed event id : {0}", profile.SeedEventIDTonpu );
                sb.AppendLine();
                sb.AppendFormat("sanma seed event id : {0}", profile.SeedEventIDSanma );
                sb.AppendLine();
                sb.AppendLine("======== mileage ==========");
                sb.AppendFormat("mileage : {0}", profile.Mileage );
                sb.AppendLine();
                sb.AppendFormat("member rank : {0}", profile.MemberRank );
                sb.AppendLine();

                // League data is a reference that can be null, for example in GuestData, so each
                // league section is printed only when it is present.
                if (profile.League4nin != null)
                {
                    sb.AppendLine("====== League 4nin ======");
                    sb.AppendFormat("grade : {0}", profile.League4nin.Grade);             sb.AppendLine();
                    sb.AppendFormat("rank : {0}", profile.League4nin.Rank);               sb.AppendLine();
                    sb.AppendFormat("promotion : {0}", profile.League4nin.Promotion);     sb.AppendLine();
                    sb.AppendFormat("demotion : {0}", profile.League4nin.Demotion);       sb.AppendLine();
                    
                }

                if (profile.League3nin != null)
                {
                    sb.AppendLine("====== League 3nin ======");
                    sb.AppendFormat("grade : {0}", profile.League3nin.Grade);             sb.AppendLine();
                    sb.AppendFormat("rank : {0}", profile.League3nin.Rank);               sb.AppendLine();
                    sb.AppendFormat("promotion : {0}", profile.League3nin.Promotion);     sb.AppendLine();
                    sb.AppendFormat("demotion : {0}", profile.League3nin.Demotion);       sb.AppendLine();
                }
            }
            else{
                sb.Append("empty");
            }

            // The 50-pixel space pushes the text area down inside the debug GUI layout.
            GUILayout.Space( 50 );
			GUILayout.TextArea(sb.ToString() );
        }
    }
}
