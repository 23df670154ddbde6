using System;
using Menu.LoginBonus;
using MJM.Item;
using MJM.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace MJM.Tests
{
    /// <summary>The login bonus: the day's stamp at the first login, shown by the Menu's demo, none at the next login of the day.</summary>
    public class LoginBonusTests : EngineTest
    {
        static readonly string serverUrl = LoginTests.StartServer();

        public LoginBonusTests()
        {
            Environment.SetEnvironmentVariable("MJM_SERVER_URL", serverUrl);
            Settings.ApplicationServerURL = "stand-in";
            // the Global scene (its managers, touches and coroutines), as the Menu has it
            SceneManager.LoadScene("Global", LoadSceneMode.Additive);
            EngineLoop.Frame();
        }

        [Fact]
        public void TheFirstLoginOfTheDayShowsTheNewAccountCardAndItsRewardsGoIntoTheAccount()
        {
            var account = LoginTests.NewAccount();
            LoginTests.LogIn(account[0], account[1]);
            LoginStampData card, stamp;
            UserDataManager.GetData(UserDataType.NewAccountLoginStampData, out card);
            UserDataManager.GetData(UserDataType.LoginStampData, out stamp);
            Assert.Null(stamp);
            Assert.True(Assert.Single(card.Items).IsItemReceived);
            Assert.Equal(3, card.Rewards.Length);
            var chips = (TreasureMJChip)card.Rewards[0].rewardData.Treasure;
            var medals = (TreasureMedal)card.Rewards[1].rewardData.Treasure;
            var item = (ItemHeader)card.Rewards[2].rewardData.Treasure;
            Assert.Equal(new[] { 500, 1500 }, new[] { chips.AddMJChip, chips.TotalMJChip });
            Assert.Equal(MedalKind.Bronze, medals.Kind);
            Assert.Equal(5, medals.AddMedalNum);
            Assert.Equal(ItemCategory.Head, item.Category);
            Assert.Equal(ItemLocationType.Closet, card.Rewards[2].rewardData.Location.LocationType);

            // the demo: the card (its skip button passes its waits), a popup a reward closed by its OK, then the card's skip
            bool ended = false;
            LoginBonusDemo.CheckAndRequest(() => ended = true);
            Assert.True(LoginBonusDemo.IsBusy);
            for (int frame = 0; frame < 3000 && !ended; frame++)
            {
                if (frame % 60 == 0) InputFeed.Tap(frame % 120 == 0 ? 60 : 568, frame % 120 == 0 ? 610 : 280);
                EngineLoop.Frame();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(ended);
            Assert.False(LoginBonusDemo.IsBusy);

            // the next login of the day: no stamp; the account holds the rewards (the Menu's status shows its profile)
            LoginTests.LogIn(account[0], account[1]);
            UserDataManager.GetData(UserDataType.NewAccountLoginStampData, out card);
            UserDataManager.GetData(UserDataType.LoginStampData, out stamp);
            Assert.Null(card);
            Assert.Null(stamp);
            PlayerProfileData profile;
            UserDataManager.GetData(UserDataType.PlayerProfile, out profile);
            Assert.Equal(new[] { 1500, 5 }, new[] { profile.MJChip, profile.BronzeMedal });
        }
    }
}
