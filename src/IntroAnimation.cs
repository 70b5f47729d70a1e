/*
 * Plays the same looping Spine animation on both boat skeletons, and passes the end of the long
 * intro on to MenuManager.
 */
using UnityEngine;
using Spine.Unity;

public class IntroAnimation : MonoBehaviour {
	private Animator introAnimator;
	public SkeletonAnimation baseSkeleton;
	public SkeletonAnimation sailSkeleton;

	// Use this for initialization
	void Start () {
		introAnimator = GetComponent<Animator>();
	}
	
	public void LaunchIdleBoat () {
		// Setting track 0 with loop true replaces whatever is playing there, which keeps the two
		// skeletons in step.
		baseSkeleton.state.SetAnimation(0, "idle", true);
		sailSkeleton.state.SetAnimation(0, "idle", true);
	}

	public void LaunchRunBoat () {
		baseSkeleton.state.SetAnimation(0, "run", true);
		sailSkeleton.state.SetAnimation(0, "run", true);
	}

	public void LongIntroFinished(){
		MenuManager.Instance.LongIntroFinished();
	}
}
