/*
 * Runs the tutorial as a numbered sequence of phases. Each UpdateTutorialPhase call increments
 * currentTutorialPhase, passes it to the brick spawner and the animator, and applies that phase's
 * setup. The setup enables shooting and jumping through the bool events, counts arrows and jumps,
 * and spawns an enemy and a spike that keep wrapping around. A phase ends through the delayed Next
 * button, a coroutine after enough shots or jumps, the enemy's death, or the spike passing without
 * a hit. Taking damage sets a flag so the next click runs recovery instead of advancing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lean;

public class TutorialManager : MonoBehaviour {

    /// <summary>
    /// The phases whose instructions ask for a touch: shooting (3) and jumping (6).
    /// </summary>
    public enum TutorialPhases
    {
        touchInstructionShoot = 3,
        touchInstructionJump = 6
    }

    [HideInInspector]
    public int currentTutorialPhase;

    [SerializeField]
    private GameObject _canvasTutoTVOS;

    [SerializeField]
    private GameObject _canvasTuto;

    [SerializeField]
    private GameObject spikeTutoPrefab;
    
    [SerializeField]
    private TutorialBrickSpawner _tutorialBrickSpawnerScript;

    [SerializeField]
    private AudioSource _clickSfx;
    [SerializeField]
    private AudioSource _deathSFX;

    public TouchFeedback touchFeedback;
    
    /// <summary>
    /// True from phase 1 until phase 8 or a skip. Wrapping elements read it to choose between
    /// respawning and destroying themselves.
    /// </summary>
    public bool InTutorial { get; private set; }

    [Header("Mobile")]
    [SerializeField]
    private Animator _tutorialAnimator;
    [SerializeField]
    private Animator _arrowIconsAnimator;
    [SerializeField]
    private Animator _jumpIconsAnimator;
    [SerializeField]
    private Animator _touchIconAnimator;
    [SerializeField]
    private Animator _leftTouchIconAnimator;

    [SerializeField]
    private Animator _leftLoopAnimator;
    [SerializeField]
    private Animator _rightLoopAnimator;

    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private Button _skipButton;

    [Header("TVOS")]
    [SerializeField]
    private Animator _tutorialAnimatorTVOS;
    [SerializeField]
    private Animator _arrowIconsAnimatorTVOS;
    [SerializeField]
    private Animator _jumpIconsAnimatorTVOS;
    [SerializeField]
    private Animator _touchIconAnimatorTVOS;

    [SerializeField]
    private Button _nextButtonTVOS;
    [SerializeField]
    private Button _skipButtonTVOS;

    HudColorManager _hudColorManager;
    private GameObject _spike;
    private GameObject _tutoEnemy;

    [HideInInspector]
    public BoolUnityEvent SetPlayerCanTouchEvent = new BoolUnityEvent();
    [HideInInspector]
    public BoolUnityEvent SetPlayerCanShootEvent = new BoolUnityEvent();
    [HideInInspector]
    public BoolUnityEvent SetPlayerCanJumpEvent = new BoolUnityEvent();

    [HideInInspector]
    public UnityEvent OnPlayerRecoverEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnArrowShotEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnJumpShotEvent = new UnityEvent();
    [HideInInspector]
    public UnityEvent OnTutorialDone = new UnityEvent();

    /// <summary>
    /// Set by OntakeDamageOnTutorial. Each phase change clears it, and so does the spike's next
    /// wrap.
    /// </summary>
    private bool _playerTakeDamageOnTuto;
    private int _jumpCount;
    private int _arrowCount;

    private void Awake()
    {
        //with unity 2018.3 tvos platform is builded with mobile android 
        //and we can't exclude components by platform
        //this line will remove components for all platform
        Destroy(_canvasTutoTVOS);
        _canvasTutoTVOS = null;
        // The tutorial canvas stays hidden until EnableCanvasTuto is called.
        _canvasTuto.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        InTutorial = false;
        _hudColorManager = GetComponent<HudColorManager>();

        _nextButton.onClick.AddListener(this.Click);
        _skipButton.onClick.AddListener(this.ClickOnSkip);
    }

    public void EnableCanvasTuto()
    {
        _canvasTuto.SetActive(true);
    }

    public void Click()
    {
        // Disabling the button component blocks further clicks until
        // DelayActivationButtonCoroutine enables it again.
        _skipButton.enabled = true;
        _nextButton.enabled = false;
        _touchIconAnimator.SetTrigger("Hide");
        _leftTouchIconAnimator.SetTrigger("Hide");
        _clickSfx.Play();

        // A normal click advances one phase and gives back touch control. After damage, the click
        // only plays Next and asks for recovery, leaving the phase unchanged so the player repeats
        // the same step.
        if (!_playerTakeDamageOnTuto)
        {
            UpdateTutorialPhase();
            SetPlayerCanTouchEvent.Invoke(true);
        }
        else
        {
            _tutorialAnimator.SetTrigger("Next");
            PlayerRecover();
        }
    }

    public void SetButtonHighlight()
    {
        if (_nextButton.enabled)
        {
            _nextButton.Select();
        }
    }

    private void ClickOnSkip()
    {
        InTutorial = false;
        _skipButton.GetComponent<Animator>().SetTrigger("Clicked");

        _arrowIconsAnimator.SetTrigger("Hide");
        _jumpIconsAnimator.SetTrigger("Hide");
        _touchIconAnimator.SetTrigger("Hide");
        _leftTouchIconAnimator.SetTrigger("Hide");

        OnJumpShotEvent.RemoveAllListeners();
        OnArrowShotEvent.RemoveAllListeners();
        touchFeedback.SetActive(false);
        StopAllCoroutines();

        // Coroutines are stopped first so no pending delay can advance the phase. Setting 8 makes
        // the increment below land on phase 9, which runs the completion path.
        currentTutorialPhase = 8;
        UpdateTutorialPhase();

        _skipButton.interactable = false;
        _tutorialAnimator.SetTrigger("Skip");
        
            
    }

    public void UpdateTutorialPhase()
    {
        // Phase 0 is the state before the first call, so the first call enters case 1.
        currentTutorialPhase++;
        _tutorialBrickSpawnerScript.SetPhase(currentTutorialPhase);
        _tutorialAnimator.SetInteger("phase", currentTutorialPhase);
        _tutorialAnimator.SetTrigger("Next");

        _playerTakeDamageOnTuto = false;

        switch (currentTutorialPhase)
        {
            // Phases 1, 2, 5 and 8 end through the Next button, which becomes clickable after a
            // delay. Phases 3, 4, 6 and 7 end on their own through shot counts, enemy death, jump
            // counts or the spike passing.
            case 1:
                //Game just starting, set bool to display icons
                InTutorial = true;
                StartCoroutine(DelayActivationButtonCoroutine(1f));
                _skipButton.interactable = true;
                SetPlayerCanJumpEvent.Invoke(false);
                SetPlayerCanShootEvent.Invoke(false);
                break;
            case 2:
                //start jump loop
                _rightLoopAnimator.SetTrigger("Start");
                StartCoroutine(DelayActivationButtonCoroutine(4.5f));
                _hudColorManager.ChangeHudColor(true);
                break;
            case 3:
                //display to the player shoot controls
                SetPlayerCanShootEvent.Invoke(true);
                touchFeedback.SetActive(true);
                _arrowIconsAnimator.SetTrigger("Show");
                // This listener is removed again in phase 4 or on skip.
                OnArrowShotEvent.AddListener(CountArrow);
                break;
            case 4:
                _arrowIconsAnimator.SetTrigger("Hide");
                OnArrowShotEvent.RemoveAllListeners();
                //spawn enemy and wait for death
                _tutoEnemy = PoolManager.Instance.SpawnableElementPool.GetObjectForType(PoolableObject.Types.Enemy_Flying_Bird, false);
                _tutoEnemy.AddComponent<TutorialElementMoveAndQuickRespawn>();
                _tutoEnemy.GetComponent<TutorialElementMoveAndQuickRespawn>().SetManager(this);
                _tutoEnemy.transform.position = new Vector3(30f, 6f, 1f);
                _tutoEnemy.transform.localScale *= 1.6f;
                _tutoEnemy.GetComponent<EnemyOnDamage>().OnDeathAnimationEnded.AddListener(UpdateTutorialPhase);
                _tutoEnemy.GetComponent<EnemyOnDamage>().OnDeathAnimationEnded.AddListener(KillEnemy);
                break;
            case 5:
                _hudColorManager.ChangeHudColor(false);
                //set false arrow and display left loop
                _leftLoopAnimator.SetTrigger("Start");
                touchFeedback.SetActive(false);

                StartCoroutine(DelayActivationButtonCoroutine(3f));
                break;
            case 6:
                //set true jump controls
                touchFeedback.SetActive(true);
                SetPlayerCanJumpEvent.Invoke(true);
                _jumpIconsAnimator.SetTrigger("Show");
                OnJumpShotEvent.AddListener(JumpCount);
                break;
            case 7:
                // spawn spike and wait it exit
                _jumpIconsAnimator.SetTrigger("Hide");
                OnJumpShotEvent.RemoveAllListeners();
                // The spike only wraps once it is past x -30, and each wrap is where
                // CheckIfSpikePassed decides between a pass and a hit.
                _spike = Instantiate(spikeTutoPrefab);
                TutorialElementMoveAndQuickRespawn script = _spike.AddComponent<TutorialElementMoveAndQuickRespawn>();
                script.SetManager(this);
                script.limitPosX = -30f;
                script.OnResetEvent.AddListener(CheckIfSpikePassed);
                _spike.transform.position = new Vector3(30f, -1f, 1f);
                break;
            case 8:
                InTutorial = false;
                _skipButton.interactable = false;
                // Touch stays off during phase 8 until the completion phase turns it back on.
                SetPlayerCanTouchEvent.Invoke(false);
                //display game mechanics and play annim
                StartCoroutine(DelayActivationButtonCoroutine(1.5f));
                break;
            case 9:
                _skipButton.interactable = false;
                _hudColorManager.ChangeHudColor(false);
                touchFeedback.SetActive(false);

                SetPlayerCanTouchEvent.Invoke(true);
                SetPlayerCanShootEvent.Invoke(true);
                SetPlayerCanJumpEvent.Invoke(true);
                // tutorial completed display Game UI 
                StartCoroutine(DelayDisableGameObject());
                TutorialFinished();
                break;
        }
    }

    private void KillEnemy()
    {
        // Sets the scale back to one before returning the enemy to the pool, so its next use is
        // not enlarged.
        _tutoEnemy.transform.localScale = Vector3.one;
        _tutoEnemy.GetComponent<EnemyOnDamage>().OnDeathAnimationEnded.RemoveListener(UpdateTutorialPhase);
        _tutoEnemy.GetComponent<EnemyOnDamage>().OnDeathAnimationEnded.RemoveListener(KillEnemy);

        // Removing the wrapping component stops the pooled enemy from wrapping or reading this
        // manager.
        Destroy(_tutoEnemy.GetComponent<TutorialElementMoveAndQuickRespawn>());
        PoolManager.Instance.SpawnableElementPool.PoolObject(_tutoEnemy.gameObject);
    }

    private void PlayerRecover()
    {
        OnPlayerRecoverEvent.Invoke();
    }

    private void CheckIfSpikePassed()
    {
        // The first wrap after a hit only clears the flag and lets the spike come around again. A
        // wrap with no hit since the last one counts as a pass.
        if (_playerTakeDamageOnTuto)
        {
            _playerTakeDamageOnTuto = false;
        }
        else
        {
            _spike.SetActive(false);
            UpdateTutorialPhase();
        }
    }

    // check event listener
    private void CountArrow()
    {
        _arrowCount++;
        _arrowIconsAnimator.SetInteger("validated", _arrowCount);

        // Equality means only the third shot schedules the phase change. Later shots during the
        // 1.5 s wait only update the animator.
        if (_arrowCount == 3)
        {
            StartCoroutine(DelayUpdatePhaseCoroutine(1.5f));
        }
    }

    private void JumpCount()
    {
        _jumpCount++;
        _jumpIconsAnimator.SetInteger("validated", _jumpCount);

        // Only the second jump schedules the change, with a 2 s wait.
        if (_jumpCount == 2)
        {
            StartCoroutine(DelayUpdatePhaseCoroutine(2f));
        }
    }

    /// <summary>
    /// After a hit, touch and skip are turned off and Next is enabled again after 1.5 s. The
    /// following Click then takes the recovery branch.
    /// </summary>
    public void OntakeDamageOnTutorial()
    {
        _deathSFX.Play();
        SetPlayerCanTouchEvent.Invoke(false);

        _tutorialAnimator.SetTrigger("Hit");
        _playerTakeDamageOnTuto = true;
        _skipButton.interactable = false;
        StartCoroutine(DelayActivationButtonCoroutine(1.5f));
    }

    public void OnWorldStop()
    {
        if (_spike != null)
        {
            _spike.GetComponent<TutorialElementMoveAndQuickRespawn>().EnableMove(false);
        }
        // The component is tested because KillEnemy removes it while _tutoEnemy still refers to
        // the pooled enemy.
        if (_tutoEnemy != null && _tutoEnemy.GetComponent<TutorialElementMoveAndQuickRespawn>())
        {
            _tutoEnemy.GetComponent<TutorialElementMoveAndQuickRespawn>().EnableMove(false);
        }
    }

    public void OnWorldMoving()
    {
        if (_spike != null)
        {
            _spike.GetComponent<TutorialElementMoveAndQuickRespawn>().EnableMove(true);
        }
        if (_tutoEnemy != null && _tutoEnemy.GetComponent<TutorialElementMoveAndQuickRespawn>())
        {
            _tutoEnemy.GetComponent<TutorialElementMoveAndQuickRespawn>().EnableMove(true);
        }
    }

    IEnumerator DelayUpdatePhaseCoroutine(float delay)
    {
        // The countdown uses Time.deltaTime, so it follows the time scale. Yielding 0 waits one
        // frame.
        float timer = delay;
        while(timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return 0;
        }
        UpdateTutorialPhase();
    }

    IEnumerator DelayActivationButtonCoroutine(float delay)
    {
        // Next is disabled at the start as well, so it cannot be clicked during the wait.
        _nextButton.enabled = false;
        float timer = delay;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return 0;
        }
        _nextButton.enabled = true;
        _nextButton.Select();

        //check animators
        if(currentTutorialPhase == 1 || currentTutorialPhase == 7 || currentTutorialPhase == 8)
        {
            _touchIconAnimator.ResetTrigger("Hide");
            _touchIconAnimator.SetTrigger("Show");

        }
    }
    
    IEnumerator DelayDisableGameObject()
    {
        float timer = 5f;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return 0;
        }
        _canvasTuto.SetActive(false);
    }

    public void OnRecoverFinished()
    {
        // Skip is enabled again after recovery, since the hit turned it off.
        _skipButton.interactable = true;
    }

    private void TutorialFinished()
    {
        OnTutorialDone.Invoke();
    }

}

/// <summary>
/// Serializable so bool-valued events can be set up in the Inspector.
/// </summary>
[System.Serializable]
public class BoolUnityEvent : UnityEvent<bool> { }
