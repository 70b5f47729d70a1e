/*
 * Drives the main menu through the Play driver, checking each menu feature from what the screen
 * prints, the saved prefs and the game's singletons. The prefs text given to Play sets the
 * starting state: no prefs shows the intro and tutorial path, a done-objective count unlocks
 * characters, and a coin total funds the shop. Ads and purchases are simulated by host commands
 * and by the static UnityPurchasing.ApprovePurchasesForTests flag. Each test waits 4.5 s for the
 * intro before touching the menu.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The main menu: start, character select, the shop and languages.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Reads a shop card's Price child text. It throws if the card or its Price child is not found.
    /// </summary>
    private static string CardPrice(string article)
    {
        return GameObject.Find(article).transform.Find("Price").GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void TheMenuComesUpAfterTheIntroAndItsStartButtonLaunchesTheRun()
    {
        // Empty prefs start the game as on a first launch, with nothing saved.
        using (Play play = new Play(""))
        {
            play.Do("wait 1");
            Assert.DoesNotContain("[StartButton]", play.Screen());
            play.Do("wait 5");
            string screen = play.Screen();
            // A first launch shows level 0, no coins, and Nott selected, with counts shown on the
            // locked characters.
            foreach (string shown in new[] { "LvlText: Lvl 0", "CoinText: 0", "TouchToStartText: Touch to start", "[StartButton]", "[ShopButton]",
                "[NottButton]", "NottSelected: Selected", "CrossbowObjCount: 2", "BerserkObjCount: 4", "QuestionMark: ?", "Render_Nott @" })
                Assert.Contains(shown, screen);
            Assert.DoesNotContain("NottObjCount", screen);

            bool launched = false;
            // The listener proves that the start button raises the launch event, as well as
            // starting the game.
            MenuManager.Instance.OnGameLaunchedEvent.AddListener(() => launched = true);
            play.Do("click StartButton");
            Assert.True(launched);
            Assert.True(GamePlayVariables.Instance.IsGameStarted);
            Assert.DoesNotContain("[StartButton]", play.Screen());
        }
    }

    [Fact]
    public void ObjectivesUnlockASlotThatIsSelectedForTheNextRun()
    {
        // Two done objectives are expected to unlock the crossbow slot but not the berserk one,
        // whose count is 4.
        using (Play play = new Play("TUTORIAL_ALREADY_SEEN_PREF=1\nOBJECTIVE_DONE_COUNT=2\n"))
        {
            play.Do("wait 4.5", "click CrossbowButton");
            CharacterSelect select = play.Get<CharacterSelect>();
            Assert.Equal(1, select.GetCharacterSelectedIndex());
            Assert.Contains("CrossbowSelected: Selected", play.Do("wait 0.1").Screen());
            Assert.DoesNotContain("NottSelected", play.Screen());
            // Selecting the crossbow switches the bow force to the crossbow's maximum.
            Assert.Equal(GamePlayVariables.Instance.crossbowMaxBowForce, GamePlayVariables.Instance.maxBowForce);
            play.Do("click BerserkButton", "wait 0.1");
            Assert.Contains("BerserkHint: Objectives needed to unlock", play.Screen());
            play.Do("click OldManButton", "wait 0.1");
            // Clicking a locked slot leaves the selection on index 1.
            Assert.Equal(1, select.GetCharacterSelectedIndex());
            Assert.Contains("QuestionMark: ?", play.Screen());

            play.Do("click StartButton", "wait 0.5");
            // The run spawns the leader from the selected crossbow prefab.
            Assert.Equal(PoolableObject.Types.Viking_Crossbow, play.Leader.GetComponent<PoolableObject>().PrefabType);
            Assert.Contains("Render_Crossbow @", play.Screen());
        }
    }

    [Fact]
    public void AnUpgradeIsPaidForGoodAndATooDearOneIsNotBought()
    {
        using (Play play = new Play("TUTORIAL_ALREADY_SEEN_PREF=1\nTOTAL_COINS=120\n"))
        {
            play.Do("wait 4.5", "click ShopButton", "wait 0.5");
            // 120 coins cover the 100 price, leaving 20 after buying, and the next TNT level then
            // costs 250.
            Assert.Equal("100", CardPrice("TntUpgrade"));
            play.Do("click TntUpgrade", "click YesButton", "wait 2");
            Assert.Equal(1, GamePlayVariables.Instance.TntLvl);
            Assert.Contains("TOTAL_COINS=20", play.Prefs);
            Assert.Equal("20", play.Text("CoinText"));
            Assert.Equal("250", CardPrice("TntUpgrade"));

            // With 20 coins the triple upgrade only shows the refusal. No confirm button appears
            // and its level stays 0.
            play.Do("click TripleUpgrade", "wait 0.1");
            Assert.Contains("NotEnoughText: Not enough coins", play.Screen());
            Assert.DoesNotContain("[YesButton]", play.Screen());
            Assert.Equal(0, GamePlayVariables.Instance.MultipleLvl);
            // Escape closes the shop.
            play.Do("key Escape", "wait 0.5");
            Assert.DoesNotContain("[ShopBackButton]", play.Screen());
        }
    }

    [Fact]
    public void AWatchedVideoEarnsCoinsAndASkippedOneShowsTheFailure()
    {
        using (Play play = new Play())
        {
            play.Do("wait 4.5", "click ShopButton", "click RewardedVideo");
            Assert.Contains("[ads] showing rewardedVideo", play.Log);
            // A finished video shows the thanks text. The 100 coins are saved and shown after OK.
            play.Do("ad Finished");
            Assert.Contains("InfoText: Thanks for watching!", play.Screen());
            play.Do("click OkButton", "wait 2.5");
            Assert.Contains("TOTAL_COINS=100", play.Prefs);
            Assert.Equal("100", play.Text("CoinText"));

            // A skipped video shows the failure text, and the coin total stays at 100.
            play.Do("click RewardedVideo", "ad Skipped");
            Assert.Contains("InfoText: The video did not play to the end", play.Screen());
            play.Do("click OkButton", "wait 1", "click ShopBackButton", "wait 0.5");
            Assert.Contains("TOTAL_COINS=100", play.Prefs);
            Assert.DoesNotContain("[ShopBackButton]", play.Screen());
        }
    }

    [Fact]
    public void TheStoreRefusesPaidArticlesAndOnlyATestApprovalRecordsTheCoinDoubler()
    {
        using (Play play = new Play())
        {
            play.Do("wait 4.5", "click ShopButton", "click CoinDoubler");
            // Without test approval the store refuses, and nothing is saved.
            Assert.DoesNotContain("COIN_DOUBLER_ACTIVE", play.Prefs);

            // The flag is static, so it is cleared in finally so that a failing click cannot leave
            // it on for later tests.
            UnityPurchasing.ApprovePurchasesForTests = true;
            try
            {
                play.Do("click CoinDoubler");
            }
            finally
            {
                UnityPurchasing.ApprovePurchasesForTests = false;
            }
            Assert.Contains("COIN_DOUBLER_ACTIVE=1", play.Prefs);
            // A recorded coin doubler doubles the coins an enemy gives.
            play.Do("click ShopBackButton", "wait 0.5", "click StartButton");
            play.HitABird();
            // One bird gives 2 coins here, against 1 in a run without the doubler.
            Assert.Equal(2, play.Get<ScoringModel>().currentCoin);
        }
    }

    [Fact]
    public void LanguagesFollowTheDeviceAndTheKeys()
    {
        using (Play play = new Play())
        {
            // The F key switches the texts to French and N switches them back to English.
            play.Do("wait 1", "key F");
            Assert.Contains("TouchToStartText: Touchez pour commencer", play.Screen());
            play.Do("key N");
            Assert.Contains("TouchToStartText: Touch to start", play.Screen());
        }
        // A second game, started with a French system language, shows French from the first frame.
        using (Play play = new Play("", SystemLanguage.French))
        {
            play.Do("wait 0.1");
            Assert.Contains("TouchToStartText: Touchez pour commencer", play.Screen());
            play.Do("wait 4.5", "click ShopButton", "wait 0.5");
            Assert.Contains("Title: Flèches TNT", play.Screen());
        }
    }
}
