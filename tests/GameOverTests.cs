/*
 * Plays whole game-over flows end to end through the Play driver. Each test opens a Play in a
 * using block and feeds it host commands: waits, clicks, keys, focus changes and ad results. It
 * then asserts on the printed screen, the captured log, the PlayerPrefs file and the game's
 * singletons. The two helpers start a run and wait for the leader's death, one of them shooting a
 * bird first, and return the same Play so more commands can chain on. Play.Text gives null for a
 * missing or disabled text, so asserting null means that panel is not showing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Pause, death, the revive offer, the end screen, restart and quit.
/// </summary>
public class GameOverTests
{
    /// <summary>
    /// No bird is shot, so the run goes on until the spike kills the leader. Until fails the test
    /// after 30 s of game time (1800 frames), and the extra 0.1 s passes before the caller's next
    /// commands.
    /// </summary>
    private static Play DieOnTheSpike(Play play)
    {
        return play.StartRun().Until(() => !play.Leader.IsAlive, 30f).Do("wait 0.1");
    }

    // From the menu, a run that hits the first bird in reach, then dies on the spike.
    private static Play HitABirdThenDieOnTheSpike(Play play)
    {
        return play.StartRun().HitABird().Until(() => !play.Leader.IsAlive, 30f).Do("wait 0.1");
    }

    [Fact]
    public void PauseStopsTheRunUntilResumed()
    {
        using (Play play = new Play())
        {
            // Two seconds into the run, Escape opens the pause.
            play.StartRun().Do("wait 2", "key Escape");
            PauseHandler pause = play.Get<PauseHandler>();
            Assert.True(pause.inPause);
            string screen = play.Screen();
            // Kills stay at 0 because nothing was shot in this run.
            Assert.Contains("RunStats: Kills: 0", screen);
            Assert.Contains("PauseObjective1: Kill 1 birds in a run", screen);
            string score = play.Text("ScoreText");
            // A right-side tap during the pause must neither change the score nor start a jump,
            // which shows the run is frozen.
            play.Do("wait 1", "tap 1500 500", "wait 0.1");
            Assert.Equal(score, play.Text("ScoreText"));
            Assert.False(play.Leader.IsAirborne);
            play.Do("key Escape");
            Assert.False(pause.inPause);
            // After Escape resumes, the time scale must be back to 1.
            Assert.Equal(1f, Time.timeScale);

            // Losing the focus pauses once; Resume goes on.
            play.Do("focus lost", "focus back", "focus lost");
            Assert.True(pause.inPause);
            // Exactly one focusLost analytics line is expected for the two focus losses.
            Assert.Single(play.Log, line => line.StartsWith("[analytics] focusLost"));
            play.Do("click ResumeButton");
            Assert.False(pause.inPause);

            // Back from the pause menu restarts: the menu comes back at once, without the intro.
            play.Do("key Escape", "click BackButton", "wait 0.1");
            // Back leaves no started game and shows the start button directly.
            Assert.False(GamePlayVariables.Instance.IsGameStarted);
            Assert.Contains("[StartButton]", play.Screen());
        }
    }

    [Fact]
    public void AWatchedAdvertRevivesOnceARun()
    {
        using (Play play = new Play())
        {
            DieOnTheSpike(play);
            // The revive offer opens with its countdown at 5.
            Assert.Contains("ReviveCountdown: 5", play.Screen());
            play.Do("click ReviveButton");
            Assert.Contains("[ads] showing rewardedVideo", play.Log);
            // A finished advert revives the leader. One second later the run is moving again and
            // the revive is counted once.
            play.Do("ad Finished", "wait 1");
            Assert.True(play.Leader.IsAlive);
            Assert.True(GamePlayVariables.Instance.WorldIsMoving);
            Assert.True(GamePlayVariables.Instance.IsGameStarted);
            Assert.Equal(1, GamePlayVariables.Instance.pubReviveCount);

            // A second death goes straight to the end screen.
            play.Leader.GetComponent<CharacterTakeDamage>().OnEnemyDamageCharacter(new GameObject("Rock"));
            play.Do("wait 1.5");
            // The revive countdown text is gone and the end score is shown, so the used revive is
            // not offered again.
            Assert.Null(play.Text("ReviveCountdown"));
            Assert.NotNull(play.Text("EndScoreText"));
        }
    }

    [Fact]
    public void ARefusedReviveEndsOnTheEndScreenWithTheRunBanked()
    {
        // With 50 coins saved beforehand, every total below is 50 plus the run's coins.
        using (Play play = new Play("TUTORIAL_ALREADY_SEEN_PREF=1\nTOTAL_COINS=50\n"))
        {
            // The cloud sync flag is set before the run, so the new best at game over is expected
            // to reach the cloud.
            GamePlayVariables.Instance.ICloudSyncEnable = true;
            // NoThanksButton refuses the revive. The 1.2 s wait lets the end screen come up.
            HitABirdThenDieOnTheSpike(play).Do("click NoThanksButton", "wait 1.2");
            ScoringModel scoring = play.Get<ScoringModel>();
            Assert.True(scoring.currentCoin > 0);
            string screen = play.Screen();
            Assert.Contains("EndScoreText: " + scoring.currentScore, screen);
            // No best score was saved before, so this run's score is also the best and the
            // new-best line shows.
            Assert.Contains("BestScoreText: Best: " + scoring.currentScore, screen);
            Assert.Contains("NewBestText: New best score!", screen);
            // The distance line shows the run's distance counter twice, once in parentheses.
            Assert.Contains("DistanceStat: Distance: " + scoring.distanceRunCounter + " (" + scoring.distanceRunCounter + ")", screen);
            Assert.Contains("RunCoinText: +" + scoring.currentCoin, screen);
            // The run's coins are added to the saved 50 both on screen and in the prefs file.
            Assert.Contains("TotalCoinText: " + (50 + scoring.currentCoin), screen);
            Assert.Contains("TOTAL_COINS=" + (50 + scoring.currentCoin), play.Prefs);
            // HitABird killed one bird, so the gameOver analytics line starts with kills=1.
            Assert.Contains(play.Log, line => line.StartsWith("[analytics] gameOver {kills=1,"));
            Assert.Contains("BEST_SCORE=" + scoring.currentScore, play.Prefs);
            // With the cloud sync on, the new best goes to the cloud.
            Assert.Contains(play.Log, line => line.StartsWith("[icloud] synchronized"));
            // The kill and distance objectives were reached: the level counts up from 0 to 2.
            play.Do("wait 1.1");
            // 1.2 s plus 1.1 s after the refusal, the level text has finished counting up to 2.
            Assert.Equal("Lvl 2", play.Text("EndLvlText"));
            Assert.Contains("OBJECTIVE_DONE_COUNT=2", play.Prefs);

            play.Do("click QuitButton");
            // QuitButton only sets the engine's quit request here, which the test can read.
            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void AnObjectiveIsKeptDoneOnlyWithTheLevelThatCountsIt()
    {
        using (Play play = new Play())
        {
            // A run left by Back keeps none: the distance objective, done at 20 m, is offered again.
            play.StartRun().Until(() => play.Get<ScoringModel>().distanceRunCounter > 20, 30f).Do("key Escape", "click BackButton", "wait 0.1");
            Assert.DoesNotContain("OBJECTIVE_DONE_1=1", play.Prefs);
            play.StartRun();
            // The distance objective was not kept, so it is still the second objective offered.
            Assert.Equal("Travel 20 m in a run", play.Text("Objective2"));

            // Restart at once on the end screen keeps the objective with the level.
            DieOnTheSpike(play).Do("click NoThanksButton", "wait 1.1", "click RestartButton", "wait 0.1");
            Assert.Contains("OBJECTIVE_DONE_COUNT=1", play.Prefs);
            Assert.Contains("OBJECTIVE_DONE_1=1", play.Prefs);
            // The kept objective raises the menu level from 0 to 1.
            Assert.Contains("LvlText: Lvl 1", play.Screen());
        }
    }

    [Fact]
    public void ASkippedAdvertOrTheEndOfTheCountdownFinishesTheGameOver()
    {
        using (Play play = new Play())
        {
            // A skipped advert gives no revive. The end screen follows within 1.2 s and the revive
            // count stays at 0.
            DieOnTheSpike(play).Do("click ReviveButton", "ad Skipped", "wait 1.2");
            Assert.Equal(0, GamePlayVariables.Instance.pubReviveCount);
            Assert.NotNull(play.Text("EndScoreText"));
            play.Do("click RestartButton", "wait 0.1");
            // Without any click, the end screen is still absent 4.6 s after the death (0.1 + 4.5).
            DieOnTheSpike(play).Do("wait 4.5");
            Assert.Null(play.Text("EndScoreText"));
            play.Do("wait 1.7");
            Assert.Null(play.Text("ReviveCountdown"));
            // By 6.3 s after the death the countdown has run out, its text is gone, and the end
            // screen is shown.
            Assert.NotNull(play.Text("EndScoreText"));
        }
    }

    [Fact]
    public void RestartReloadsTheSceneWithTheNewTotal()
    {
        // With 7 saved coins, the reloaded menu must show 7 plus the run's coins.
        using (Play play = new Play("TUTORIAL_ALREADY_SEEN_PREF=1\nTOTAL_COINS=7\n"))
        {
            // The menu singleton is kept so the test can check that Restart builds a new one by
            // reloading the scene.
            MenuManager firstMenu = MenuManager.Instance;
            HitABirdThenDieOnTheSpike(play).Do("click NoThanksButton", "wait 2");
            int runCoins = play.Get<ScoringModel>().currentCoin;
            Assert.True(runCoins > 0);
            // The cloud sync is off: the new best stays on the device.
            Assert.DoesNotContain(play.Log, line => line.StartsWith("[icloud]"));
            play.Do("click RestartButton", "wait 0.1");
            Assert.NotSame(firstMenu, MenuManager.Instance);
            string screen = play.Screen();
            Assert.Contains("[StartButton]", screen);
            // The menu's coin text reads the new total after the reload.
            Assert.Contains("CoinText: " + (7 + runCoins), screen);
            play.Do("click StartButton", "wait 1");
            Assert.True(GamePlayVariables.Instance.IsGameStarted);
            // A fresh run starts from the reloaded menu with a living leader.
            Assert.True(play.Leader.IsAlive);
        }
    }

    [Fact]
    public void EndScreenRules()
    {
        using (Play play = new Play())
        {
            EndScreen endScreen = EndScreen.Instance;
            // The end screen is shown directly, without a run, to test its methods alone.
            endScreen.gameObject.SetActive(true);
            var bests = new List<int>();
            var levels = new List<int>();
            // The lists collect every value the two events raise.
            endScreen.OnNewBestScore.AddListener(bests.Add);
            endScreen.OnObjectiveCountUpEvent.AddListener(levels.Add);

            // The first call shows the new-best text and raises OnNewBestScore with 120. The
            // second call hides the text and raises nothing, so bests holds only 120.
            endScreen.SetScore(120, 120, 100);
            Assert.Equal("New best score!", play.Text("NewBestText"));
            endScreen.SetScore(90, 120, 120);
            Assert.Null(play.Text("NewBestText"));
            Assert.Equal(new[] { 120 }, bests);

            // Two objectives done in the run count the level up from 3 to 5, the next character's target.
            var objectives = new List<Objective> { new Objective { labelKey = "ObjKill", target = 1, done = true },
                new Objective { labelKey = "ObjJump", target = 1 }, new Objective { labelKey = "ObjHead", target = 2, done = true } };
            // A done objective's line gets the "Done: " prefix. An open one shows only its label,
            // with its target filled in.
            endScreen.GetObjectiveInfos(objectives, 3, 5);
            Assert.Equal("Done: Kill 1 birds in a run", play.Text("EndObjective1"));
            Assert.Equal("Make 1 jump shots in a run", play.Text("EndObjective2"));
            // The full count is saved at once; the text counts it up.
            endScreen.StartEndScreenAnimation();
            // The event carries the final level 5 at once, while the text still starts at 3.
            Assert.Equal(new[] { 5 }, levels);
            Assert.Equal("Lvl 3", play.Text("EndLvlText"));
            play.Do("wait 1.1");
            Assert.Equal("Lvl 5", play.Text("EndLvlText"));
            // After 1.1 s the text reaches 5, which also shows the unlock line.
            Assert.Equal("New character unlocked!", play.Text("NewCharacterText"));
        }
    }

    [Fact]
    public void FromTheTenthDeathPushIsRequestedAndTheRateBoxAsks()
    {
        using (Play play = new Play())
        {
            // With 9 earlier deaths, the spike death is the tenth.
            GamePlayVariables.Instance.deathCount = 9;
            // Four seconds after the refusal, both the push registration and the rate question are
            // expected in the log.
            DieOnTheSpike(play).Do("click NoThanksButton", "wait 4");
            Assert.Contains("[push] registered for push notifications", play.Log);
            Assert.Contains(play.Log, line => line.StartsWith("[alert] Do you enjoy the game?"));
        }
    }

    [Fact]
    public void InDebugModeThePausePanelAndTheWKeyDriveTheRun()
    {
        using (Play play = new Play())
        {
            // Debug mode must be on before the run for the pause panel to show the debug controls.
            GamePlayVariables.Instance.debugMode = true;
            play.StartRun().Do("key Escape");
            Assert.Contains("DebugText: Invincible: False", play.Screen());
            // Two clicks on the difficulty button are expected to set performance level 2.
            play.Do("click InvincibleButton", "click DifficultyButton", "click DifficultyButton", "click ResumeButton");
            Assert.True(GamePlayVariables.Instance.invincible);
            // The world gets harder with the performance level: it goes faster.
            Assert.Equal(2, play.Get<PerformanceLevel>().CurrentPerformanceLevel);
            Assert.Equal(7f, GamePlayVariables.Instance.WorldSpeed);
            // Each W press toggles whether the world moves: the first stops it, the second starts
            // it again.
            play.Do("key W");
            Assert.False(GamePlayVariables.Instance.WorldIsMoving);
            play.Do("key W");
            Assert.True(GamePlayVariables.Instance.WorldIsMoving);
        }
    }
}
