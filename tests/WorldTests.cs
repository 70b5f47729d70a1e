/*
 * Drives a live game run through the Play harness and checks what the world's bricks cause:
 * power-up pickup and expiry, bullet time, dark bricks and group kills, the level end with its
 * banked rewards, and death on a spike. Each test opens a Play in a using block so it is disposed
 * when the test ends, optionally seeded with newline-separated KEY=value preferences. The tests
 * advance the game with Until, which waits on a condition, or with Do, which plays scripted steps.
 * They then assert on scene objects, the audio lines in Log, Screen text and the saved Prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Power-ups, dark zones, the level end, hazards and death, as the world's bricks bring them.
/// </summary>
public class WorldTests
{
    /// <summary>
    /// True only when an active object with this name exists and its Text component is enabled; a
    /// missing object counts as not shown.
    /// </summary>
    private static bool Shown(string textName)
    {
        GameObject go = GameObject.Find(textName);
        return go != null && go.GetComponent<Text>().enabled;
    }

    [Fact]
    public void APowerUpIsCollectedThenExpires()
    {
        using (Play play = new Play())
        {
            // The run continues until the leader holds the multiple-shot power-up.
            play.StartRun().Until(() => play.Leader.HasPowerUp(PoolableObject.Types.PowerUp_MultipleShot), 15f);
            Assert.Contains("[audio] SFX_bonus_get", play.Log);
            Assert.Equal("8", play.Text("MultipleShotTime"));
            // One press, drag and release should fire a single shot, yet three launch sounds
            // follow, which shows the power-up splitting it in three.
            play.Do("down 300 500", "move 100 300", "up 100 300");
            Assert.Equal(3, play.Log.Count(line => line == "[audio] SFX_arrowLaunch"));
            // Waiting the 8 seconds shown on the timer lets the power-up run out, and its timer
            // text hides.
            play.Do("wait 8");
            Assert.False(play.Leader.HasPowerUp(PoolableObject.Types.PowerUp_MultipleShot));
            Assert.False(Shown("MultipleShotTime"));
        }
    }

    [Fact]
    public void BulletTimeSlowsTheWorldAndTheMusicThenEasesBack()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            // Invincibility lets the run last long enough to meet the bullet-time pickup without
            // dying first.
            GamePlayVariables.Instance.invincible = true;
            play.Until(() => Shown("BulletTimeTime"), 30f).Do("wait 1");
            // One second in, both the world's time coefficient and the music pitch sit below 0.6.
            Assert.True(GamePlayVariables.Instance.CurrentBulletTimeCoef < 0.6f);
            Assert.True(GameObject.Find("MusicLayer0").GetComponent<AudioSource>().pitch < 0.6f);
            // A second and a half after the timer hides, the outro has played and the coefficient
            // is back above 0.95, so the return is gradual.
            play.Until(() => !Shown("BulletTimeTime"), 10f).Do("wait 1.5");
            Assert.Contains("[audio] SFX_bulletTime_Outro", play.Log);
            Assert.True(GamePlayVariables.Instance.CurrentBulletTimeCoef > 0.95f);
        }
    }

    [Fact]
    public void ShootingEveryBirdOfADarkBrickGivesTheGroupKillBonus()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            GamePlayVariables.Instance.invincible = true;
            SpriteRenderer darkFilter = GameObject.Find("DarkFilter").GetComponent<SpriteRenderer>();
            // The dark filter's renderer turning on marks entry into a dark brick; the music is
            // then muted and the score text recoloured.
            play.Until(() => darkFilter.enabled, 30f);
            Assert.Equal(0f, GameObject.Find("MusicLayer0").GetComponent<AudioSource>().volume);
            Assert.NotEqual(Color.white, GameObject.Find("ScoreText").GetComponent<Text>().color);
            ScoringModel scoring = play.Get<ScoringModel>();
            int before = scoring.currentScore;
            // This query is deferred, so each Count and All call rescans the scene for birds whose
            // parent is a dark brick.
            var darkBirds = Object.FindObjectsOfType<EnemyOnDamage>()
                .Where(b => b.transform.parent.GetComponent<PoolableObject>().PrefabType == PoolableObject.Types.Brick_Dark);
            Assert.Equal(3, darkBirds.Count());
            // Nearest birds first: each is shot once it has scrolled left of x = 11.
            foreach (EnemyOnDamage bird in darkBirds.OrderBy(b => b.transform.position.x))
                play.Until(() => bird.transform.position.x < 11f).ShootAt(bird.gameObject, 25f);
            play.Until(() => darkBirds.All(bird => bird.IsDead), 2f).Do("wait 1");
            Assert.Contains("GroupKillLabel: Group Kill +500", play.Screen());
            Assert.Equal(1, scoring.groupKillRunCounter);
            // A lower bound, because other points may also arrive: 500 for the group kill plus 3
            // birds at 100 each gives at least before + 800.
            Assert.True(scoring.currentScore >= before + 500 + 3 * 100);
            Assert.False(darkFilter.enabled);
        }
    }

    [Fact]
    public void LeavingADarkBrickWithBirdsAliveShowsAGroupKillOfZero()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            GamePlayVariables.Instance.invincible = true;
            SpriteRenderer darkFilter = GameObject.Find("DarkFilter").GetComponent<SpriteRenderer>();
            // Waiting for the filter to turn on and then off passes through a whole dark brick
            // without shooting any of its birds.
            play.Until(() => darkFilter.enabled, 30f).Until(() => !darkFilter.enabled, 10f);
            Assert.Contains("GroupKillLabel: Group Kill +0", play.Screen());
            Assert.Equal(0, play.Get<ScoringModel>().groupKillRunCounter);
        }
    }

    [Fact]
    public void AfterEveryBrickTypeTheLevelEndStopsTheWorldTheCharacterWalksOnAndTheRunIsBanked()
    {
        using (Play play = new Play("TUTORIAL_ALREADY_SEEN_PREF=1\nTOTAL_COINS=5\n"))
        {
            play.StartRun();
            GamePlayVariables.Instance.invincible = true;
            var collected = new System.Collections.Generic.List<PoolableObject.Types>();
            // Every power-up type whose effect is requested is recorded, so the level's guide
            // pickup can be checked later.
            play.Get<PowerUpsModel>().ActivatePowerUpEffectRequestedEvent.AddListener(collected.Add);
            play.HitABird().Until(() => !GamePlayVariables.Instance.WorldIsMoving, 80f);
            Assert.NotNull(GameObject.Find("LevelEndFlag"));
            Assert.Contains(PoolableObject.Types.PowerUp_Guide, collected);
            Assert.DoesNotContain("[PauseButton]", play.Screen());
            // The camera's x is captured at the stop; one second later the leader has moved more
            // than 2 units while the camera has not.
            Vector3 camera = Camera.main.transform.position;
            float x = play.Leader.transform.position.x;
            play.Do("wait 1");
            Assert.True(play.Leader.transform.position.x > x + 2f);
            Assert.Equal(camera.x, Camera.main.transform.position.x);

            // Then the run ends as a game over with no revive offer.
            play.Do("wait 2.1");
            ScoringModel scoring = play.Get<ScoringModel>();
            int score = scoring.currentScore;
            Assert.Contains("EndScoreText: " + score, play.Screen());
            Assert.Null(play.Text("ReviveCountdown"));
            Assert.DoesNotContain("[audio] SFX_playerDeath", play.Log);
            // The run is banked: best score equals this run's score, and total coins are the
            // seeded 5 plus the coins earned in the run.
            Assert.Contains("BEST_SCORE=" + score, play.Prefs);
            Assert.Contains("TOTAL_COINS=" + (5 + scoring.currentCoin), play.Prefs);
            Assert.True(scoring.currentCoin > 0);
            Assert.Contains("OBJECTIVE_DONE_COUNT=2", play.Prefs);
            play.Do("wait 1", "click RestartButton", "wait 0.1");
            // After restarting, the start screen shows while the score still holds the finished
            // run's value.
            Assert.Equal(score, scoring.currentScore);
            Assert.Contains("[StartButton]", play.Screen());
        }
    }

    [Fact]
    public void RunningIntoTheSpikeKillsTheCharacterUnlessInvincible()
    {
        using (Play play = new Play())
        {
            play.StartRun();
            GamePlayVariables.Instance.invincible = true;
            HazardController spike = null;
            // Get stays null until a hazard exists, so the spike is assigned inside the condition
            // and waited on until it is left of x = -1 with the leader still alive.
            play.Until(() => (spike = play.Get<HazardController>()) != null && spike.transform.position.x < -1f, 30f);
            Assert.True(play.Leader.IsAlive);

            // With invincibility off, the next contact with a hazard kills the leader and records
            // Hazard as the death type.
            GamePlayVariables.Instance.invincible = false;
            play.Until(() => !play.Leader.IsAlive, 30f);
            Assert.Equal(ReviveMenu.DeathType.Hazard, play.Leader.deathType);
            Assert.Contains("[audio] SFX_playerDeath", play.Log);
            Assert.False(GamePlayVariables.Instance.WorldIsMoving);
            Assert.False(GamePlayVariables.Instance.IsGameStarted);
            Assert.Equal(1, GamePlayVariables.Instance.deathCount);
            play.Do("wait 0.1");
            Assert.NotNull(GameObject.Find("DeathFlash"));
            // The y position is sampled 0.1 s after death; half a second later it must be lower.
            float y = play.Leader.transform.position.y;
            play.Do("wait 0.5");
            Assert.True(play.Leader.transform.position.y < y, "the dead character falls");
        }
    }

    [Fact]
    public void PowerUpRenewalRules()
    {
        using (Play play = new Play("TUTORIAL_ALREADY_SEEN_PREF=1\nTNT_SHOP_LVL=2\n"))
        {
            play.StartRun();
            GamePlayVariables.Instance.invincible = true;
            PowerUpsModel model = play.Get<PowerUpsModel>();
            int activated = 0, renewed = 0;
            model.ActivatePowerUpEffectRequestedEvent.AddListener(type => activated += type == PoolableObject.Types.PowerUp_TNT ? 1 : 0);
            model.OnPowerUpEffectUpdatedEvent.AddListener(type => renewed += type == PoolableObject.Types.PowerUp_TNT ? 1 : 0);

            // Two bought levels make TNT last 8 + 2 x 2 seconds.
            model.AddPowerUp(PoolableObject.Types.PowerUp_TNT);
            Assert.Equal(12f, model.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_TNT));
            play.Do("wait 5");
            // A second pickup 5 seconds in still reports the full 12 seconds, not the 7 left nor a
            // stacked 19. It counts as a renewal rather than a new activation.
            model.AddPowerUp(PoolableObject.Types.PowerUp_TNT);
            Assert.Equal(12f, model.GetPowerUpDurationByType(PoolableObject.Types.PowerUp_TNT));
            Assert.Equal(1, activated);
            Assert.Equal(1, renewed);
        }
    }
}
