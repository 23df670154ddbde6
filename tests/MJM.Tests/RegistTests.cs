using System;
using System.Linq;
using MJM.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The sign-up in the Regist scene, each choice touched where its window's code snaps it, against the server stand-in.</summary>
    public class RegistTests : EngineTest
    {
        static readonly string serverUrl = LoginTests.StartServer();

        public RegistTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            EngineLoop.Frame();
        }

        /// <summary>Touches the n-th touch area of that name (in --show's order) once it stands on the screen.</summary>
        static void Touch(string name, int n = 0)
        {
            Vector2? at = null;
            LoginTests.Wait(() => (at = PlayerMovesTests.Areas().Where(a => a.Name == name && a.Collider.ColliderRect.width > 0)
                .Select(a => (Vector2?)a.Collider.ColliderRect.center).ElementAtOrDefault(n)) != null);
            InputFeed.Tap(at.Value);
            EngineLoop.Run(30);
        }

        [Fact]
        public void ASignUpStoresTheCharacterRegionAndPrefectureTouchedPastTheFirstOnes()
        {
            LoginTests.NewAccount();  // another account, named taro
            // a generated account saved, as the Login scene's new-account button (or the SceneLoader scene) leaves it
            string id = null, password = null;
            ApplicationServerAPI.RequestGenerateAccount((ok, status, mjmID, pw) => { id = mjmID; password = pw; });
            LoginTests.Wait(() => id != null);
            new Regist.AccountFileWriter().Save(new Regist.AccountData
            {
                AutoRegistData = new Regist.AccountData.RegistData { LoginID = id, Password = password, IsLastCertifyOK = true }, RememberMe = true
            });
            SceneManager.LoadScene("Regist");
            Touch("LoginTextField");
            InputFeed.TypeOnKeyboard("taro");
            Touch("MENU/REGIST/BUTTON_OK");
            // another account's nickname is refused: once the check's busy mask goes, the window stands again with its message
            LoginTests.Wait(() => PlayerMovesTests.Areas().All(a => a.Name != "BusyAuth") && UnityEngine.Object.FindObjectsOfType<DraveBex.AEPlayer>()
                .Any(p => p.videoActive && p.gameObject.name == "WINDOW_NEWREG" && p.FindTextLayer("TEXTFIELD_NAME_ERROR__TEXT").Text == "不適切な文字が含まれています。"));
            Touch("LoginTextField");
            InputFeed.TypeOnKeyboard("RegistPlayer");  // twelve letters: the window takes up to 14 Shift_JIS bytes
            Touch("MENU/REGIST/BUTTON_OK");
            Touch("MENU/REGIST/BUTTON_CHARA", 13);  // the fourteenth character
            Touch("MENU/REGIST/BUTTON_COORD01");
            Touch("MENU/REGIST/BUTTON_AREA07");     // Kyushu
            Touch("MENU/REGIST/BUTTON_SELKEN", 7);  // its eighth prefecture
            Touch("MENU/REGIST/BUTTON_CHROK");
            Touch("MENU/REGIST/BUTTON_AGREE");
            Touch("MENU/REGIST/BUTTON_ACNT_OK");

            LoginTests.LogIn(id, password);
            PlayerProfileData profile;
            UserDataManager.GetData(UserDataType.PlayerProfile, out profile);
            Assert.Equal(Region.Okinawa, profile.Region);
            Assert.Equal(CharacterType.Aniki, profile.AvatarData.Type);
        }
    }
}
