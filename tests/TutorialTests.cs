/*
 * Plays the first-launch tutorial through the Play driver, starting from empty prefs so the
 * tutorial is not yet marked as seen. One test skips it and starts a second game on the prefs the
 * first one saved. The other walks every phase by waiting for NextButton to become enabled,
 * clicking it, then shooting, jumping and getting hit as each phase asks. The tests read
 * TutorialManager.currentTutorialPhase and the printed screen to check each step.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The first launch's tutorial, phases 1 to 9.
/// </summary>
public class TutorialTests
{
    [Fact]
    public void SkipEndsTheTutorialAndStartsTheRunAndTheNextLaunchSkipsIt()
    {
        // The prefs are copied out before the first Play's Dispose deletes its file.
        string prefs;
        using (Play play = new Play(""))
        {
            play.StartRun().Do("wait 2");
            Assert.Contains("Tuto1: Welcome", play.Screen());
            play.Do("click SkipButton", "wait 1");
            // After Skip, NextButton can no longer be clicked.
            Assert.False(Program.Click("NextButton"));
            Assert.Contains("TUTORIAL_ALREADY_SEEN_PREF=1", play.Prefs);
            Assert.True(GamePlayVariables.Instance.WorldIsMoving);
            Assert.Contains("ScoreText: ", play.Screen());
            Assert.Contains("Objective1: Kill 1 birds in a run", play.Screen());
            play.Do("wait 6");
            Assert.Contains("Enemy_Flying_Bird @", play.Screen());
            prefs = play.Prefs;
        }
        // The second game starts from the saved prefs, which mark the tutorial as seen.
        using (Play nextLaunch = new Play(prefs))
        {
            nextLaunch.StartRun().Do("wait 2");
            Assert.DoesNotContain("Tuto1", nextLaunch.Screen());
            Assert.Contains("ScoreText: ", nextLaunch.Screen());
        }
    }

    [Fact]
    public void ASpikeHitStopsTheWorldUntilNextRecoversThenAJumpEndsTheTutorial()
    {
        using (Play play = new Play(""))
        {
            TutorialManager tutorial = play.Get<TutorialManager>();
            play.StartRun();
            Button next = GameObject.Find("NextButton").GetComponent<Button>();
            // NextButton starts disabled. Each phase enables it when ready, and two clicks reach
            // phase 3.
            Assert.False(next.enabled);
            play.Until(() => next.enabled).Do("click NextButton").Until(() => next.enabled).Do("click NextButton");
            Assert.Equal(3, tutorial.currentTutorialPhase);
            // The shoot instruction shows its hint loop and the left modal until phase 4.
            string screen = play.Do("wait 0.1").Screen();
            Assert.Contains("ShootLoop @", screen);
            Assert.Contains("LeftModalPanel @", screen);
            Assert.DoesNotContain("JumpLoop", screen);
            // Three left drags, each 0.4 s apart, fulfil the shoot instruction.
            for (int arrow = 0; arrow < 3; arrow++)
                play.Do("down 300 500", "move 100 300", "up 100 300", "wait 0.4");
            play.Until(() => tutorial.currentTutorialPhase == 4, 2f);
            screen = play.Do("wait 0.1").Screen();
            Assert.DoesNotContain("ShootLoop", screen);
            Assert.DoesNotContain("ModalPanel", screen);
            EnemyOnDamage bird = play.Get<EnemyOnDamage>();
            // The bird is shot once it is within 10 units, and the hit moves the tutorial to phase
            // 5.
            play.Until(() => bird.transform.position.x < 10f).ShootAt(bird.gameObject).Until(() => tutorial.currentTutorialPhase == 5, 2f);
            play.Until(() => next.enabled).Do("click NextButton", "wait 0.1");
            Assert.Contains("JumpLoop @", play.Screen());
            Assert.Contains("RightModalPanel @", play.Screen());
            // Two jumps, one second apart, lead to phase 7 within 3 s.
            play.Do("tap 1500 500", "wait 1", "tap 1500 500");
            play.Until(() => tutorial.currentTutorialPhase == 7, 3f);
            Assert.DoesNotContain("JumpLoop", play.Do("wait 0.1").Screen());

            // No jump: the spike hits, the world stops and the hit shows until Next.
            play.Until(() => play.Leader.CurrentState == GenericCharacterStateController.CharacterStates.hit, 6f);
            Assert.False(GamePlayVariables.Instance.WorldIsMoving);
            Assert.Contains("TutoHit: Ouch!", play.Do("wait 0.1").Screen());
            play.Until(() => next.enabled).Do("click NextButton");
            Assert.True(GamePlayVariables.Instance.WorldIsMoving);
            Assert.True(play.Leader.IsAlive);

            // The spike comes round again; jumped over, it ends the tutorial.
            HazardController spike = play.Get<HazardController>();
            // The spike is first seen far off, past x 20, and then the jump comes once it is
            // closer than 2.1.
            play.Until(() => spike.transform.position.x > 20f, 12f).Until(() => spike.transform.position.x < 2.1f).Do("tap 1500 500");
            play.Until(() => tutorial.currentTutorialPhase == 8, 10f).Until(() => next.enabled).Do("click NextButton");
            // The last Next reaches phase 9, marks the tutorial as seen in the prefs, and shows
            // the score.
            Assert.Equal(9, tutorial.currentTutorialPhase);
            Assert.Contains("TUTORIAL_ALREADY_SEEN_PREF=1", play.Prefs);
            Assert.True(GamePlayVariables.Instance.TutorialAlreadySeen);
            Assert.Contains("ScoreText: ", play.Screen());
        }
    }
}
