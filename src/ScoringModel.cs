/*
 * Keeps the score, coins and combo of one run, plus lifetime and best-run statistics. Most of
 * these statistics live in PlayerPrefs and are read or written on every property access.
 * OnGameStart zeroes the per-run counters and lets Update add one point per elapsed tick. Each hit
 * arrives through ProcessScoringAction, which extends the combo, multiplies the base points by the
 * shot modifiers and the combo, and raises events for listeners. OnGameOver then folds the run
 * into the lifetime totals and the per-run bests. Many setters also report progress to
 * AchievementManager, so a plain increment elsewhere can report achievements.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Model use when scoring for AngryBots
/// It moniror the current coin and etc.
/// </summary>
public class ScoringModel : MonoBehaviour 
{


	/// <summary>
	/// These are PlayerPrefs keys; renaming one leaves the values already saved under the old key
	/// behind.
	/// </summary>
	public const string PLAYER_PREF_BEST_SCORE_KEY = "BEST_SCORE";
	public const string PLAYER_PREF_TOTAL_SCORE_KEY = "TOTAL_SCORE";
	public const string PLAYER_PREF_BEST_COMBO_KEY = "BEST_COMBO";
	public const string PLAYER_PREF_BEST_DISTANCE_KEY = "BEST DISTANCE";
	
	public static readonly string[] SCORING_ACTION_COMBO_PREFIX = {string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
	/// <summary>
	/// Indexed by the result of CalculateLongshotIndex: 0 is a close shot, 1 has no prefix, and 2
	/// is a long shot. Entries 0 and 2 are also the PlayerPrefs keys for closeTotalCounter and
	/// longTotalCounter, so editing their text moves those saved totals.
	/// </summary>
	public static readonly string[] SCORING_ACTION_LONGSHOT_PREFIX = {"Close", string.Empty, "Long "};
	/// <summary>
	/// These label strings are also the PlayerPrefs keys for the matching total counters below, so
	/// changing a label changes where that total is stored.
	/// </summary>
	public static readonly string SCORING_ACTION_JUMPSHOT_PREFIX = "Jump ";
	public static readonly string  SCORING_ACTION_QUICK_PREFIX = "Quick ";
	public static readonly string  SCORING_ACTION_BACKWARDSHOT_PREFIX = "Reverse ";

	public static readonly string SCORING_ACTION_BASE_BODY = string.Empty;
	public static readonly string SCORING_ACTION_BASE_HEAD = "Head ";
	public static readonly string SCORING_ACTION_WEAPON_ARROW_SUFFIX = "Shot";

	public static readonly string SCORING_GROUPKILL_SUCCESS = "Group Kill";

	public const string PLAYER_PREF_KIND_OF_SHOT_KEY = "KIND_OF_SHOT";
	public const string PLAYER_PREF_BEST_RUN_KILL = "BEST_RUN_KILL";
	public const string PLAYER_PREF_BEST_RUN_HEAD = "BEST_RUN_HEAD";
	public const string PLAYER_PREF_BEST_RUN_SPECIAL = "BEST_RUN_SPECIAL";
	public const string PLAYER_PREF_BEST_RUN_DISTANCE = "BEST_RUN_DISTANCE";
	public const string PLAYER_PREF_BEST_RUN_COMBO = "BEST_RUN_COMBO";
	public const string PLAYER_PREF_TOT_KILL_KEY = "TOTAL_KILL";
	public const string PLAYER_PREF_TOT_DEATH_KEY = "TOTAL_DEATH";
	public const string PLAYER_PREF_TOT_COINS = "TOTAL_COINS";
	public const string TNT_SHOP_LVL = "TNT_SHOP_LVL";
	public const string MULTIPLE_SHOP_LVL = "TRIPLE_SHOP_LVL";
	public const string GUIDE_SHOP_LVL = "GUIDE_SHOP_LVL";
	public const string BOOTS_COUNT = "BOOTS_COUNT";
	public const string HOOK_COUNT = "HOOK_COUNT";
	public const string COIN_DOUBLER_ACTIVE = "COIN_DOUBLER_ACTIVE";

	/// <summary>
	/// Lifetime coin balance kept in PlayerPrefs; PlayerPrefs.GetInt returns 0 while the key is
	/// missing.
	/// </summary>
	public int TotalCoin
	{

		get 
		{
			return PlayerPrefs.GetInt(PLAYER_PREF_TOT_COINS);
		}
		set
		{

			PlayerPrefs.SetInt(PLAYER_PREF_TOT_COINS, value);
		}
	}
	
	public static bool showWhereAchievementIsReport = false; 

#region Score

	/// <summary>
	/// Score of the run in progress, raised by the time ticks in Update, by ProcessScoringAction
	/// and by OnBrickEmptiedBonusPoints.
	/// </summary>
	[HideInInspector] public int currentScore;

	/// <summary>
	/// The best score as it stood in Awake; OnGameOver compares the run against this value, not
	/// against the live bestScore.
	/// </summary>
	[HideInInspector]
	public int previousBestScore;
	public int bestScore
	{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_BEST_SCORE_KEY); }
		set{ PlayerPrefs.SetInt(PLAYER_PREF_BEST_SCORE_KEY, value); }
	}

	/// <summary>
	/// Run counters stored as plain fields are zeroed in OnGameStart, while their totals persist.
	/// </summary>
	public int jumpRunCounter = 0;
	/// <summary>
	/// An increment on a PlayerPrefs-backed total like this one does a GetInt followed by a SetInt,
	/// and this setter then reports the new value against targets of 600 and 10.
	/// </summary>
	public int jumpTotalCounter
	{ 
		get{ return PlayerPrefs.GetInt(SCORING_ACTION_JUMPSHOT_PREFIX); }
		set
		{
			PlayerPrefs.SetInt(SCORING_ACTION_JUMPSHOT_PREFIX, value);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_jump_shot_lvl2, value, 600);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_jump_shot_lvl1, value, 10);
		} 
	}

	public int reverseRunCounter = 0;
	public int reverseTotalCounter
	{ 
		get{ return PlayerPrefs.GetInt(SCORING_ACTION_BACKWARDSHOT_PREFIX); }
		set
		{
			PlayerPrefs.SetInt(SCORING_ACTION_BACKWARDSHOT_PREFIX, value);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_reverse_lvl1, value, 5);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_reverse_lvl2, value, 300);
		} 
	}
	
	public int quickRunCounter = 0;
	public int quickTotalCounter
	{ 
		get{ return PlayerPrefs.GetInt(SCORING_ACTION_QUICK_PREFIX); }
		set{ PlayerPrefs.SetInt(SCORING_ACTION_QUICK_PREFIX, value); } 
	}


	public int headRunCounter{get; private set;}
	/// <summary>
	/// This setter also increments headRunCounter, whose setter is private, so every write to this
	/// total counts one head shot for the run, whatever value is written.
	/// </summary>
	public int headTotalCounter
	{ 
		get{ return PlayerPrefs.GetInt(SCORING_ACTION_BASE_HEAD); }
		set
		{
			PlayerPrefs.SetInt(SCORING_ACTION_BASE_HEAD, value);
			headRunCounter++;
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_head_shot_lvl1, value, 10);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_head_shot_lvl2, value, 1500);
		}
	}

	/// <summary>
	/// Per-run best, written only by setBestStats when a run beats it.
	/// </summary>
	public int headBestRunCounter{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_BEST_RUN_HEAD); }
		private set{ PlayerPrefs.SetInt(PLAYER_PREF_BEST_RUN_HEAD, value); }
	}

	public int closeRunCounter = 0;
	public int closeTotalCounter
	{ 
		get{ return PlayerPrefs.GetInt(SCORING_ACTION_LONGSHOT_PREFIX[0]); }
		set
		{
			PlayerPrefs.SetInt(SCORING_ACTION_LONGSHOT_PREFIX[0], value);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_close_shot_lvl1, value, 15);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_close_shot_lvl2, value, 300);
		} 
	}
	
	public int longRunCounter = 0;
	public int longTotalCounter
	{ 
		get{ return PlayerPrefs.GetInt(SCORING_ACTION_LONGSHOT_PREFIX[2]); }
		set
		{
			PlayerPrefs.SetInt(SCORING_ACTION_LONGSHOT_PREFIX[2], value);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_long_lvl1, value, 20);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_long_lvl2, value, 2000);
		}
	}
	
	public int groupKillRunCounter = 0;
	public int groupKillTotalCounter
	{ 
		get{ return PlayerPrefs.GetInt(SCORING_GROUPKILL_SUCCESS); }
		set{ PlayerPrefs.SetInt(SCORING_GROUPKILL_SUCCESS, value); }
	}


	/// <summary>
	/// Counts the shots that ProcessScoringAction flags as special: quick, reverse, jump, or
	/// distance band 0.
	/// </summary>
	public int specialRunCounter {get; private set;}
	public int specialBestRunCounter
	{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_BEST_RUN_SPECIAL); }
		private set{ PlayerPrefs.SetInt(PLAYER_PREF_BEST_RUN_SPECIAL, value); }
	}
	
	
	
	public int killTotalCounter
	{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_TOT_KILL_KEY); }
		set
		{
			PlayerPrefs.SetInt(PLAYER_PREF_TOT_KILL_KEY, value);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_total_kill_lvl1, value, 100);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_total_kill_lvl2, value, 2000);
		}
	}
	
	public int killRunCounter{get; private set;}
	public int killBestRunCounter
	{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_BEST_RUN_KILL); }
		private set{ PlayerPrefs.SetInt(PLAYER_PREF_BEST_RUN_KILL, value); }
	}
	
	public int deathTotalCounter
	{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_TOT_DEATH_KEY); }
		set
		{
			PlayerPrefs.SetInt(PLAYER_PREF_TOT_DEATH_KEY, value);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.die_time_lvl1, value, 50);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.die_time_lvl2, value, 500);
		} 
	}
	
	private int _comboRunCounter = 0;
	/// <summary>
	/// The longest chain of the run, raised by MaxComboUpdate and zeroed by OnGameStart. Every
	/// assignment, including the reset to 0, is reported to three combo achievements.
	/// </summary>
	public int comboRunCounter
	{
		get{ return _comboRunCounter; }
		set
		{
			_comboRunCounter = value;

			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_combo_lvl1, value, 10);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_combo_lvl2, value, 20);
			AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.reach_combo_lvl3, value, 99);
		}
	}


	/// <summary>
	/// The setter stores the larger of the new value and the saved one, so this record never goes
	/// down; assigning 3 over a stored 7 leaves 7.
	/// </summary>
	public int bestComboCounter{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_BEST_COMBO_KEY); }
		set{ PlayerPrefs.SetInt(PLAYER_PREF_BEST_COMBO_KEY, Mathf.Max(value, bestComboCounter)); }
	}

	public int comboBestRunCounter{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_BEST_RUN_COMBO); }
		private set{ PlayerPrefs.SetInt(PLAYER_PREF_BEST_RUN_COMBO, value); }
	}
	
	/// <summary>
	/// The setter writes only when the new value is larger than the stored one, so the key keeps a
	/// maximum.
	/// </summary>
	public int distanceTotalCounter{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_BEST_DISTANCE_KEY); }
		set{ 
			if(value > distanceTotalCounter){
				PlayerPrefs.SetInt(PLAYER_PREF_BEST_DISTANCE_KEY, value);
			}
		}
	}

	/// <summary>
	/// Counts the score ticks of the run; Update increments it together with currentScore.
	/// </summary>
	public int distanceRunCounter{get; private set;}
	public int distanceBestRunCounter {
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_BEST_RUN_DISTANCE); }
		private set{ PlayerPrefs.SetInt(PLAYER_PREF_BEST_RUN_DISTANCE, value); }
	}
	

	public int scoreTotalCounter{
		get{ return PlayerPrefs.GetInt(PLAYER_PREF_TOTAL_SCORE_KEY); }
		set{ PlayerPrefs.SetInt(PLAYER_PREF_TOTAL_SCORE_KEY, value); }
	}
	
	[HideInInspector] public int currentCoin = 0;

#endregion

	/// <summary>
	/// OnScoringUpdateEvent carries a ScoreUpdate for every tick and every scored action.
	/// OnCoinUpdateEvent carries the coins and the enemy position. OnScoreComboUpdateEvent carries
	/// the chain length, or 0 on a reset. OnComboMultiplierChangedEvent carries the new combo level
	/// index.
	/// </summary>
	[HideInInspector] public ScoreUpdateUnityEvent OnScoringUpdateEvent = new ScoreUpdateUnityEvent();
	[HideInInspector] public IntVector3UnityEvent OnCoinUpdateEvent = new IntVector3UnityEvent();
	[HideInInspector] public IntUnityEvent OnScoreComboUpdateEvent = new IntUnityEvent();
	[HideInInspector] public IntUnityEvent OnScoreBonusPointsEvent = new IntUnityEvent();
	[HideInInspector] public IntUnityEvent OnComboMultiplierChangedEvent = new IntUnityEvent();

	private PerformanceLevel performanceLevelScript;

	private bool gameIsRunning = false;
	/// <summary>
	/// Seconds left until the next time point; Update counts it down.
	/// </summary>
	private float currentScoreOnTimeTic = 0.5f;

	/// <summary>
	/// The last combo level index; CalculateCurrentComboMultiplier compares against it so the
	/// change event fires only on an actual change.
	/// </summary>
	private int _currentComboMultiplierIndex = 0;
	private int _currentConsecutiveShots = 0;

	/// <summary>
	/// Describes one hit for ProcessScoringAction: base points and coins, the flags that select
	/// multipliers, and the projectile start and end positions, whose distance picks the long-shot
	/// band.
	/// </summary>
	public class ActionScoringData
	{
		public string actionWeaponSuffix;
		public int  basePoints;
		public int  coin;
		public bool isHeadshot;
		public string baseActionLabel;
		
		public bool jumpShot = false;
		public bool backwardShot = false;
		public bool quickShot = false;

		public Vector3 projectileInitialPos;
		public Vector3 projectileFinalPos;
		public Vector3 enemyPos;
		
		public bool TntShot = false; // if the shot is a tnt shot;
        public bool isMultiple = false; // if the shot comes from a multiple version of the arrow
	}
	
	/// <summary>
	/// Payload of OnScoringUpdateEvent. For time ticks only currentTotalScore is filled in and the
	/// other fields keep their defaults.
	/// </summary>
	public class ScoreUpdate
	{
		public int           	actionScore;
		public string        	actionLabel;
		public bool          	isHeadshot;
		public Vector3       	position;
		public int           	currentTotalScore;
	}

	/// <summary>
	/// Counts one kill for both the run and the lifetime total, and reports the run count against
	/// 400 and 50.
	/// </summary>
	public void allKillCounterUp(){
		killRunCounter++;
		killTotalCounter++;
		AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.kill_run_lvl2, killRunCounter, 400);
		AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.kill_run_lvl1, killRunCounter, 50);
	}

	/// <summary>
	/// Every assignment recomputes the combo level and updates the combo records, so assign through
	/// this property rather than the backing field.
	/// </summary>
	public int CurrentConsecutiveShots
	{
		get{return _currentConsecutiveShots;}
		set{
			_currentConsecutiveShots = value;
			CalculateCurrentComboMultiplier();
		}
	}

	void Awake()
	{	
		// The saved best is copied only when it exists; otherwise previousBestScore stays 0.
		if(PlayerPrefs.HasKey(PLAYER_PREF_BEST_SCORE_KEY))
		{
			previousBestScore = bestScore;
		}
	}

	/// <summary>
	/// Sends the starting score to listeners, reads the tick length and leaves time scoring off
	/// until OnGameStart. In debug mode it overwrites the saved coin balance with the start value.
	/// Update calls the PerformanceLevel fetched here from this same GameObject.
	/// </summary>
	void Start(){
		performanceLevelScript = GetComponent<PerformanceLevel>();
		var scoreUpdate = new ScoreUpdate();
		scoreUpdate.currentTotalScore = currentScore;
		OnScoringUpdateEvent.Invoke(scoreUpdate);
		currentScoreOnTimeTic = GamePlayVariables.Instance.scoreOnTimeTic;
		gameIsRunning = false;

		if (GamePlayVariables.Instance.debugMode) {
			TotalCoin = GamePlayVariables.Instance.startCoin;
		}
	}

	void Update(){
		if(gameIsRunning){
			// The countdown is scaled by the bullet-time coefficient, so slowed time earns points
			// more slowly. At most one point is added per frame, and any overshoot below zero is
			// dropped when the timer resets.
			currentScoreOnTimeTic -= Time.deltaTime * GamePlayVariables.Instance.CurrentBulletTimeCoef;
			if(currentScoreOnTimeTic <= 0){
				currentScore++;
				currentScoreOnTimeTic = GamePlayVariables.Instance.scoreOnTimeTic;
				var scoreUpdate = new ScoreUpdate();
				scoreUpdate.currentTotalScore = currentScore;
				OnScoringUpdateEvent.Invoke(scoreUpdate);
				distanceRunCounter++;
				performanceLevelScript.AddOrSubstractPoints(1);
                
			}
		}
	}
	
	public void ProcessScoringAction(ActionScoringData scoringData){
		// A null hit returns before the combo is touched.
		if(scoringData == null){
			return;
		}

		// The chain is counted before scoring, so the first hit of a chain already scores with a
		// combo of 1.
		CurrentConsecutiveShots++;

		string actionLabel = string.Empty;
		float actionMultiplierFactor = 1;
		bool specialShot = false;

		// The modifiers multiply together and add their labels in this order: quick, reverse,
		// distance band, jump, then the base label and the weapon suffix.
		if(scoringData.quickShot){
			actionMultiplierFactor *= GamePlayVariables.Instance.quickShotMultiplier;
			actionLabel += SCORING_ACTION_QUICK_PREFIX;
			specialShot = true;

            quickTotalCounter++;
            quickRunCounter++;
		}
		if(scoringData.backwardShot){
			actionMultiplierFactor *= GamePlayVariables.Instance.backwardshotMultiplier;
			actionLabel += SCORING_ACTION_BACKWARDSHOT_PREFIX;
			specialShot = true;

            reverseTotalCounter++;
            reverseRunCounter++;
		}

		// The index is used in both longshotMultipliers and the three-entry prefix array, so both
		// must cover every index that CalculateLongshotIndex can return.
		int index = CalculateLongshotIndex(Vector3.Distance(scoringData.projectileInitialPos, scoringData.projectileFinalPos));
		actionMultiplierFactor *= GamePlayVariables.Instance.longshotMultipliers[index];
		actionLabel += SCORING_ACTION_LONGSHOT_PREFIX[index];
		incrementeDistantShot(index);
		// Only band 0 counts as special here; bands 1 and 2 do not.
		if(index != 1 && index != 2){
			specialShot = true;
		}

		if(scoringData.jumpShot){
			actionMultiplierFactor *= GamePlayVariables.Instance.jumpshotMultiplier;
			actionLabel += SCORING_ACTION_JUMPSHOT_PREFIX;
			specialShot = true;

            jumpTotalCounter++;
            jumpRunCounter++;
		}
        
		actionLabel += scoringData.baseActionLabel;
		if( !string.IsNullOrEmpty( scoringData.actionWeaponSuffix ) ){
			actionLabel += " " + scoringData.actionWeaponSuffix;
		}

		// Example with assumed settings: basePoints 100 with a quick multiplier of 2 and a band
		// multiplier of 1 gives 200. With 3 consecutive shots and a comboFactor of 0.1, the bonus
		// is (int)(200 * 0.3) = 60, so 260 is added. Both casts truncate toward zero.
		int actionScore = (int)(scoringData.basePoints * actionMultiplierFactor);
		actionScore += (int) (actionScore * (CurrentConsecutiveShots * GamePlayVariables.Instance.comboFactor) );
		currentScore += actionScore;

		// Coins go only to the run's currentCoin; TotalCoin is not changed here.
		currentCoin += scoringData.coin;
		OnCoinUpdateEvent.Invoke(scoringData.coin, scoringData.enemyPos);

		// Reports the score of this single action against 300, not the running total.
		AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.score_arrow_lvl1, actionScore, 300);

		if(specialShot){
			specialRunCounter++;
		}

		//every kind of shot
		int computeEveryKindOfShot = Convert.ToInt32(quickRunCounter > 0);
		computeEveryKindOfShot += Convert.ToInt32(jumpRunCounter > 0);
		computeEveryKindOfShot += Convert.ToInt32(headRunCounter > 0);
		computeEveryKindOfShot += Convert.ToInt32(reverseRunCounter > 0);
		computeEveryKindOfShot += Convert.ToInt32(closeRunCounter > 0);
		computeEveryKindOfShot += Convert.ToInt32(longRunCounter > 0);
		AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.every_kind_shot, computeEveryKindOfShot, 5);


		ScoreUpdate scoreUpdate = new ScoreUpdate();
		scoreUpdate.actionScore = actionScore;
		scoreUpdate.isHeadshot = scoringData.isHeadshot;
		scoreUpdate.actionLabel = actionLabel;
		scoreUpdate.position = scoringData.enemyPos;
		scoreUpdate.currentTotalScore = currentScore;

		OnScoringUpdateEvent.Invoke(scoreUpdate);
		
		AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.score_reach_lvl3, currentScore, 20000);
		AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.score_reach_lvl2, currentScore, 5000);
		AchievementManager.Instance.ReportAchievementProgress(AchievementManager.achievementID.score_reach_1000, currentScore, 1000);
		
		// A lone hit is not announced as a combo; the event fires from the second consecutive hit
		// onward.
		if(CurrentConsecutiveShots > 1){
			OnScoreComboUpdateEvent.Invoke(CurrentConsecutiveShots);
		}


	}

	/// <summary>
	/// Zeroes the per-run counters and starts time scoring. currentScore, currentCoin and the
	/// consecutive-shot count are not reset here.
	/// </summary>
	public void OnGameStart(){
		gameIsRunning = true;
		comboRunCounter = 0;
		headRunCounter = 0;
		killRunCounter = 0;
		specialRunCounter = 0;
		distanceRunCounter = 0;

		jumpRunCounter = 0;
		quickRunCounter = 0;
		reverseRunCounter = 0;
		closeRunCounter = 0;
		longRunCounter = 0;
		groupKillRunCounter = 0;
	}

	/// <summary>
	/// Adds a death and the run score to the lifetime totals, stops time scoring, and stores a new
	/// best score if the run beat previousBestScore. It then updates the per-run bests.
	/// </summary>
	public void OnGameOver(){
		deathTotalCounter++;
		scoreTotalCounter += currentScore;
		gameIsRunning = false;

		if(currentScore > previousBestScore){
			bestScore = currentScore;
		}

		setBestStats();
	}

	/// <summary>
	/// Each per-run best is written only when the run exceeds it, so the stored records never drop.
	/// </summary>
	public void setBestStats(){
		if(killBestRunCounter < killRunCounter){
			killBestRunCounter = killRunCounter;
		}
		if(headRunCounter > headBestRunCounter){
			headBestRunCounter =  headRunCounter;
		}
		if(specialRunCounter > specialBestRunCounter){
			specialBestRunCounter = specialRunCounter;
		}
		if(distanceRunCounter > distanceBestRunCounter){
			distanceBestRunCounter = distanceRunCounter;
		}
		if(comboBestRunCounter < comboRunCounter){
			comboBestRunCounter = comboRunCounter;
		}
	}

	/// <summary>
	/// Builds a snapshot that maps labels to values. Dictionary.Add throws on a repeated key, so
	/// every label must stay distinct.
	/// </summary>
	public System.Collections.Generic.IDictionary<string, object> statsToDictionary(){
		System.Collections.Generic.IDictionary<string, object> result = new System.Collections.Generic.Dictionary<string, object>();
		result.Add( "Run Score          ", currentScore );
		result.Add( "Total score        ", scoreTotalCounter );
		result.Add( "Best score         ", bestScore );
		result.Add( "killBestRunCounter ", killBestRunCounter );
		result.Add( "Run kill           ", killRunCounter );
		result.Add( "Total kill         ", killTotalCounter );
		result.Add( "Run combo          ", comboRunCounter );
		result.Add( "Total combo        ", comboBestRunCounter );
		result.Add( "Run distance       ", distanceBestRunCounter );
		result.Add( "Total distance     ", distanceTotalCounter );
		result.Add( "groupkill          ", groupKillTotalCounter );
		result.Add( "Total death        ", deathTotalCounter );
		result.Add( "specialBestRunCount", specialBestRunCounter );

        result.Add("Total jump shot", jumpTotalCounter);
        result.Add("Total quick shot", quickTotalCounter);
        result.Add("Total head shot", headTotalCounter);
        result.Add("headBestRunCounter", headBestRunCounter);
        result.Add("Total reverse shot", reverseTotalCounter);
        result.Add("Total close shot", closeTotalCounter);
        result.Add("Total long shot", longTotalCounter);

		return result;
	}

	public void showAchievementProgressInConsole(){
	}

	/// <summary>
    /// Called when an arrow passed out of the window
    /// </summary>
    public void OnProjectileLost()
    {
        // Losing a projectile ends the chain of consecutive hits.
        ResetCombo();
    }

    /// <summary>
    /// Here you can reset your Combo.
    /// </summary>
    public void ResetCombo()
    {
        // Does nothing when no chain is running. Otherwise the setter recomputes the level, which
        // may raise the multiplier change event, and listeners are then sent 0. comboRunCounter
        // keeps the run's maximum.
        if( CurrentConsecutiveShots > 0 )
        {
            CurrentConsecutiveShots = 0;
            OnScoreComboUpdateEvent.Invoke( 0 );
        }
    }

    /// <summary>
    /// Adds the bonus as it is, with no shot multiplier or combo, counts one group kill, and raises
    /// OnScoreBonusPointsEvent instead of OnScoringUpdateEvent.
    /// </summary>
    public void OnBrickEmptiedBonusPoints( int bonusPoints )
    {
        int amount = bonusPoints;
        currentScore += amount;
		groupKillTotalCounter++;
		groupKillRunCounter++;
        OnScoreBonusPointsEvent.Invoke( amount );
    }

	/// <summary>
	/// Band 0 counts as a close shot and band 2 as a long shot; band 1 and any other index are not
	/// counted.
	/// </summary>
	private void incrementeDistantShot(int distance){
		switch(distance){
			case 0:
					closeTotalCounter++;
					closeRunCounter++;
				break;
			case 2:
					longTotalCounter++;
					longRunCounter++;
				break;
			default:
				break;
		
		}
	}

    /// <summary>
    /// Returns the band just below the first step that is greater than the distance; step 0 is
    /// never compared. With ascending steps {0, 5, 15}, a distance of 3 gives 0 and 10 gives 1. A
    /// distance of 20 passes every step and keeps the last index, 2.
    /// </summary>
    int CalculateLongshotIndex( float shotDistance )
    {
        int index = GamePlayVariables.Instance.longshotDistanceSteps.Length -1;
        for( int i = 1; i < GamePlayVariables.Instance.longshotDistanceSteps.Length; i++ )
        {
            if( GamePlayVariables.Instance.longshotDistanceSteps[i] > shotDistance )
            {
                index = i-1;
                break;
            }
        }

        return index;
    }

    /// <summary>
    /// Picks the last comboLevels entry whose threshold the chain meets; with levels {0, 5, 10} and
    /// 7 shots, that is index 1. The event fires before the stored index is updated, and only when
    /// the index differs.
    /// </summary>
    void CalculateCurrentComboMultiplier()
    {
        var index = 0;
        for( var i = 0; i < GamePlayVariables.Instance.comboLevels.Count; i++ )
        {
            if( _currentConsecutiveShots >= GamePlayVariables.Instance.comboLevels[i] )
            {
                index = i;
            }
        }

        if( _currentComboMultiplierIndex != index ){
            OnComboMultiplierChangedEvent.Invoke( index );
        }

		MaxComboUpdate();
        _currentComboMultiplierIndex = index;
    }


	/// <summary>
	/// Raises both the run's combo maximum and the saved best-run combo as soon as the chain grows,
	/// not only at game over.
	/// </summary>
	void MaxComboUpdate(){
		if(_currentConsecutiveShots > comboRunCounter){
			comboRunCounter = _currentConsecutiveShots;
		}

		if(_currentConsecutiveShots > comboBestRunCounter){
			comboBestRunCounter = _currentConsecutiveShots;
		}
	}
}

/// <summary>
/// These are concrete subclasses of the generic UnityEvent, so that Unity can serialize fields of
/// these types.
/// </summary>
[System.Serializable]
public class IntUnityEvent : UnityEngine.Events.UnityEvent<int> { }

[System.Serializable]
public class IntVector3UnityEvent : UnityEngine.Events.UnityEvent<int, Vector3> { }

[System.Serializable]
public class ScoreUpdateUnityEvent : UnityEngine.Events.UnityEvent<ScoringModel.ScoreUpdate> { }
