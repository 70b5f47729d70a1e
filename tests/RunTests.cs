using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shooting, jumping, and the hits that ScoringModel scores.
/// </summary>
public class RunTests
{
    private static int ArrowsInFlight()
    {
        return Object.FindObjectsOfType<ArrowWeaponController>().Count(arrow => !arrow.IsDone);
    }

    [Fact]
    public void DragOnTheLeftFiresAnArrowThatFliesRight()
    {
        using (Play play = new Play())
        {
            play.StartRun().Do("down 300 500", "move 100 300", "wait 0.3", "up 100 300");
            Assert.Contains("[audio] SFX_arrowLaunch", play.Log);
            Vector3 launched = Object.FindObjectOfType<ArrowWeaponController>().transform.position;
            play.Do("wait 0.2");
            Vector3 flown = Object.FindObjectOfType<ArrowWeaponController>().transform.position;
            Assert.True(flown.x > launched.x + 3f && flown.y > launched.y, flown.ToString());
            Assert.Contains("Arrow @", play.Screen());
        }
    }

    [Fact]
    public void RightPressJumpsAndLands()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            float ground = play.Leader.transform.position.y;
            play.Do("tap 1500 500", "wait 0.2");
            Assert.True(play.Leader.transform.position.y > ground + 1f);
            play.Do("wait 1");
            Assert.Equal(ground, play.Leader.transform.position.y);
            Assert.Equal(GenericCharacterStateController.CharacterStates.running, play.Leader.CurrentState);
            play.Do("key Space", "wait 0.1");
            Assert.True(play.Leader.IsAirborne);
        }
    }

    [Fact]
    public void InputRules()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            // A drag shorter than the dead zone does not draw the bow.
            play.Do("down 300 500", "move 310 505", "up 310 505", "wait 0.5");
            Assert.DoesNotContain("[audio] SFX_arrowLaunch", play.Log);
            // A touch on the pause button is not a jump.
            play.Do("tap 1900 1070");
            Assert.False(play.Leader.IsAirborne);
            // No second jump in mid-air: the first one lands on time.
            play.Do("tap 1500 500", "wait 0.4", "tap 1500 500", "wait 0.4");
            Assert.False(play.Leader.IsAirborne);
        }
    }

    [Fact]
    public void AnArrowLostFromViewResetsTheCombo()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            ScoringModel scoring = play.Get<ScoringModel>();
            scoring.CurrentConsecutiveShots = 3;
            play.Do("down 300 500", "move 250 450", "up 250 450").Until(() => ArrowsInFlight() == 0, 5f);
            Assert.Equal(0, scoring.CurrentConsecutiveShots);
        }
    }

    [Fact]
    public void AHitIsScoredFromTheArrowToTheScoreAndCoinCounter()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            ScoringModel scoring = play.Get<ScoringModel>();
            EnemyOnDamage bird = null;
            play.Until(() => (bird = Object.FindObjectsOfType<EnemyOnDamage>().FirstOrDefault(b => b.transform.position.x < 9f)) != null);
            // Until then the score only grew with time, one point and one distance unit a tic.
            Assert.Equal(scoring.distanceRunCounter, scoring.currentScore);
            Assert.Equal("" + scoring.currentScore, play.Text("ScoreText"));

            int before = scoring.currentScore;
            play.ShootAt(bird.gameObject).Until(() => bird.IsDead, 2f);
            Assert.True(scoring.currentScore >= before + 100);
            Assert.Contains("PointsLabel: +", play.Screen());
            play.Do("wait 1.5");
            Assert.Equal("" + scoring.currentScore, play.Text("ScoreText"));
            Assert.Equal("1", play.Text("CoinText"));
            Assert.False(bird.gameObject.activeInHierarchy);
            Assert.Equal(1, scoring.killRunCounter);
            // The first objective, one kill, is done and shown in the shot history.
            Assert.Contains("Label: Done: Kill 1 birds in a run", play.Screen());
        }
    }

    [Fact]
    public void ScoringRules()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            ScoringModel scoring = play.Get<ScoringModel>();
            ScoringModel.ScoreUpdate update = null;
            int multiplier = -1;
            scoring.OnScoringUpdateEvent.AddListener(u => update = u);
            scoring.OnComboMultiplierChangedEvent.AddListener(m => multiplier = m);
            int score = scoring.currentScore;

            // Long (10 units or more), quick, reverse and jump shots multiply: 100 x 1.5 x 2 x 2 x 1.5 = 900, +10 % combo.
            scoring.ProcessScoringAction(new ScoringModel.ActionScoringData
            {
                basePoints = 100, coin = 2, baseActionLabel = ScoringModel.SCORING_ACTION_BASE_HEAD, actionWeaponSuffix = "Shot", isHeadshot = true,
                quickShot = true, backwardShot = true, jumpShot = true, projectileFinalPos = new Vector3(12f, 0f, 0f)
            });
            Assert.Equal("Quick Reverse Long Jump Head  Shot", update.actionLabel);
            Assert.Equal(990, update.actionScore);
            Assert.Equal(score + 990, scoring.currentScore);
            Assert.Equal(2, scoring.currentCoin);
            // A head shot goes to the shot history with its sound and counts.
            Assert.Contains("Label: Quick Reverse Long Jump Head  Shot", play.Screen());
            Assert.Contains("[audio] SFX_shot_head", play.Log);
            Assert.Equal(1, scoring.headRunCounter);

            // Under 4 units it is a close shot, from 4 to 10 a plain one.
            scoring.ProcessScoringAction(new ScoringModel.ActionScoringData { basePoints = 100, actionWeaponSuffix = "Shot", projectileFinalPos = new Vector3(2f, 0f, 0f) });
            Assert.Equal("Close Shot", update.actionLabel);
            scoring.ProcessScoringAction(new ScoringModel.ActionScoringData { basePoints = 100, actionWeaponSuffix = "Shot", projectileFinalPos = new Vector3(5f, 0f, 0f) });
            Assert.Equal(" Shot", update.actionLabel);
            // The third hit in a row reaches the second combo level.
            Assert.Equal(1, multiplier);
            Assert.Equal(3, scoring.comboRunCounter);
            scoring.OnProjectileLost();
            Assert.Equal(0, multiplier);

            scoring.OnGameOver();
            Assert.Equal(scoring.currentScore, scoring.bestScore);
            Assert.Equal(3, scoring.comboBestRunCounter);
            Assert.Equal(1, scoring.closeRunCounter);
            Assert.Contains("BEST_SCORE=" + scoring.currentScore, play.Prefs);
        }
    }
}
