using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Main menu of the scene: the intro, the start and shop buttons, the total coins and the death flash.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    [HideInInspector]
    public UnityEvent OnGameLaunchedEvent = new UnityEvent();

    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Button shopButton;
    [SerializeField]
    private GameObject menuCamera;
    [SerializeField]
    private Animator introAnimator;
    [SerializeField]
    private Animator flashAnimator;
    [SerializeField]
    private ScoringViewManager scoringViewManager;

    private CharacterSelect characterSelect;
    private ScoringModel scoringModel;
    private ObjectivesManager objectivesManager;

    void Awake()
    {
        Instance = this;
        startButton.onClick.AddListener(OnClickStart);
        shopButton.onClick.AddListener(OnClickShop);
        // The buttons wait for the end of the intro.
        SetButtonsInteractable(false);
    }

    void Start()
    {
        // MenuShop survives scene loads: RestartMenu takes these listeners off before the reload.
        MenuShop.Instance.LaunchBackToMainMenuEvent.AddListener(OnBackFromShop);
        MenuShop.Instance.CoinUpdatedEvent.AddListener(OnCoinUpdated);
    }

    public void Init()
    {
        gameObject.SetActive(true);
        scoringViewManager.coinText.text = string.Empty + scoringModel.TotalCoin;

        if (GamePlayVariables.Instance.QuickStartOnLoad)
        {
            introAnimator.SetTrigger("ShortIntro");
            LongIntroFinished();
        }
        else
        {
            // The clip of this trigger sends IntroAnimation's LongIntroFinished at its end.
            introAnimator.SetTrigger("LongIntro");
        }
    }

    public void LongIntroFinished()
    {
        SetButtonsInteractable(true);
        startButton.Select();
    }

    public void SetCharacterSelectScript(CharacterSelect cs)
    {
        characterSelect = cs;
        characterSelect.SetVikingbuttonsNaviguation(shopButton, startButton);
    }

    public void SetScoringAndObjectiveManager(ScoringModel scoring, ObjectivesManager objectives)
    {
        scoringModel = scoring;
        objectivesManager = objectives;
    }

    public int GetTotalCoin()
    {
        return scoringModel.TotalCoin;
    }

    public void DesactivateMenuCamera()
    {
        menuCamera.SetActive(false);
    }

    public void LaunchDeathFlash()
    {
        flashAnimator.SetTrigger("Flash");
    }

    /// <summary>
    /// Called before the scene reloads: the surviving shop must not call this menu any more.
    /// </summary>
    public void RestartMenu()
    {
        MenuShop.Instance.LaunchBackToMainMenuEvent.RemoveListener(OnBackFromShop);
        MenuShop.Instance.CoinUpdatedEvent.RemoveListener(OnCoinUpdated);
        OnGameLaunchedEvent.RemoveAllListeners();
    }

    private void SetButtonsInteractable(bool interactable)
    {
        startButton.interactable = interactable;
        shopButton.interactable = interactable;
    }

    private void OnClickStart()
    {
        OnGameLaunchedEvent.Invoke();
        gameObject.SetActive(false);
    }

    private void OnClickShop()
    {
        MenuShop.Instance.ShowMenu();
    }

    private void OnBackFromShop()
    {
        startButton.Select();
    }

    /// <summary>
    /// The shop pays with (negative amount) or earns (positive amount) coins: the total is kept at once.
    /// </summary>
    private void OnCoinUpdated(int amount)
    {
        scoringModel.TotalCoin += amount;
        scoringViewManager.coinText.text = string.Empty + scoringModel.TotalCoin;
    }
}
