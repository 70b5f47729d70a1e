/*
 * Runs the in-game shop as a persistent singleton: Awake builds one ShopCard per configured
 * article whose type is in the authorised list, links the back button to the first card and hides
 * the shop. ShowMenu loads the coin total and refreshes the cards. TryBuy either starts a store
 * purchase, shows a rewarded ad, opens the confirm popup or plays the not-enough-coins animation.
 * ConfirmBuy spends coins and raises the upgrade level or item count, while a fully watched ad
 * adds coins once the info popup is dismissed. Coin changes are reported through CoinUpdatedEvent
 * and animated on the scoring HUD's coin text by the updateCoin coroutine.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

public class MenuShop : MonoBehaviour
{
    public enum ShopArticleType
    {
        TntUpgrade,
        TripleUpgrade,
        GuideUprade,
        Hook,
        Boots,
        RewardedVideo,
        CoinDoubler,
        AdsRemover
    }

    [System.Serializable]
    public struct ShopArticle
    {
        public ShopArticleType type;
        public Sprite iconSprite;
        public string titleKey;
        public string descriptionKey;
        public bool available;
    }

    // -----------------------------------  Singleton Methods and Properties -----------------------------------
    public static MenuShop Instance;

    void Awake()
    {
        // The first instance becomes Instance and survives scene loads; a later instance destroys
        // its own GameObject.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        { Destroy(this.gameObject); }

        // Init ---------------------------
        _shopAnimator = GetComponent<Animator>();
        _shopCards = new List<ShopCard>();
        _canvas = GetComponent<Canvas>();

        // Add Autorized Type
        _autorizedTypes.Add(ShopArticleType.TntUpgrade);
        _autorizedTypes.Add(ShopArticleType.TripleUpgrade);
        _autorizedTypes.Add(ShopArticleType.GuideUprade);
        _autorizedTypes.Add(ShopArticleType.RewardedVideo);
        _autorizedTypes.Add(ShopArticleType.CoinDoubler);
        _autorizedTypes.Add(ShopArticleType.AdsRemover);

        
        
        // Cards follow the serialized order of _articles. Types missing from _autorizedTypes, here
        // Hook and Boots, get no card, and the available flag is passed to the card rather than
        // used as a filter.
        foreach (ShopArticle article in _articles)
        {
            if(_autorizedTypes.IndexOf(article.type) != -1)
            {
                GameObject newCard = GameObject.Instantiate(_cardShopPrefab);
                newCard.transform.SetParent(_cardShopContainer);
                newCard.transform.localScale = Vector3.one;
                newCard.GetComponent<ShopCard>().SetValue(article.type, article.titleKey, article.descriptionKey, article.iconSprite, article.available);
                _shopCards.Add(newCard.GetComponent<ShopCard>());
            }
           
        }

        // Set menu navigation
        Navigation nav = backButton.navigation;
        // Navigation is a struct, so it is copied, edited and assigned back. Indexing
        // _shopCards[0] requires at least one authorised article in _articles.
        nav.selectOnRight = _shopCards[0].button;
        nav.selectOnLeft = _shopCards[0].button;
        nav.selectOnDown = _shopCards[0].button;
        backButton.navigation = nav;

        // Disable canvas
        this.gameObject.SetActive(false);
    }

    // -----------------------------------  Attributes -----------------------------------
    [SerializeField]
    private GameObject _cardShopPrefab;
    [SerializeField]
    private Transform _cardShopContainer;
    private Animator _shopAnimator;
    private Canvas _canvas;
    [HideInInspector]
    public UnityEvent LaunchBackToMainMenuEvent = new UnityEvent();
    [HideInInspector]
    public IntUnityEvent CoinUpdatedEvent = new IntUnityEvent();
    public Button backButton;

    /// <summary>
    /// Set when an ad finishes and cleared when OK is clicked or an ad fails, so the reward
    /// animation runs at most once per watched ad.
    /// </summary>
    private bool _pubFullyWatch;

    /// <summary>
    /// Filled in Awake; only articles whose type appears here get a card.
    /// </summary>
    private List<ShopArticleType> _autorizedTypes = new List<ShopArticleType>();

    [SerializeField]
    private List<ShopArticle> _articles;

    private List<ShopCard> _shopCards;

    private ScoringViewManager _scoringView;
    [SerializeField]
    private Animator _confirmPopUpAnimator;
    [SerializeField]
    private Animator _infoPopUpAnimator;
    [SerializeField]
    private Text _infoPopupText;
    public Image popUpIcon;
    private ShopArticleType _currentArticleType;
    /// <summary>
    /// _currentTotalCoin is the real balance, changed as soon as updateCoin starts;
    /// _currentTotalCoinInHud is the value the HUD count has reached during the animation.
    /// </summary>
    private int _currentTotalCoin;
    private int _currentTotalCoinInHud;
    [SerializeField]
    private Button _yesButton;
    [SerializeField]
    private Button _okButton;

    // -----------------------------------  Properties -----------------------------------
    private ScoringViewManager ScoringView
    {
        get
        {
            // Looked up by the ScoringUI tag on first use and cached; the tagged object must exist
            // by then.
            if (_scoringView == null)
            {
                _scoringView = GameObject.FindGameObjectWithTag("ScoringUI").GetComponent<ScoringViewManager>();
            }
            return _scoringView;
        }
    }

    public void TryBuy(ShopArticleType type, int price, Sprite icon)
    {
        _currentArticleType = type;

        // Store-bought types skip the coin check and go to PurchaseManager. Every other type, the
        // rewarded video included, needs price to be no more than the real balance.
        if (type == ShopArticleType.CoinDoubler)
        {
            PurchaseManager.Instance.BuyNonConsumable(PurchaseManager.CoinMultiplier);
        }
        else if (type == ShopArticleType.AdsRemover)
        {
            PurchaseManager.Instance.BuyNonConsumable(PurchaseManager.RemoveAds);
        }
        else
        {
            if (price <= _currentTotalCoin)
            {
                if (type == ShopArticleType.RewardedVideo)
                {
                    if (Advertisement.IsReady("rewardedVideo"))
                    {
                        // The game is paused while the ad plays; HandleShowResult restores
                        // timeScale whatever the result.
                        Time.timeScale = 0;
                        var options = new ShowOptions { resultCallback = HandleShowResult };
                        Advertisement.Show("rewardedVideo", options);
                    }
                    else
                    {
                        OnPubError();
                    }
                }
                else
                {
                    // No coins change here; the purchase completes only when ConfirmBuy runs for
                    // the remembered _currentArticleType.
                    popUpIcon.sprite = icon;
                    _confirmPopUpAnimator.gameObject.SetActive(true);
                }
            }
            else
            {
                ScoringView.coinAnimator.SetTrigger("NotEnough");
            }
        }
    }

    /// <summary>
    /// Ad result callback: only a finished ad grants the reward, while skipped and failed both show
    /// the failure popup.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                OnPubFullyWatched();
                break;
            case ShowResult.Skipped:
                OnPubError();
                break;
            case ShowResult.Failed:
                OnPubError();
                break;
        }
        Time.timeScale = 1;
    }

    public void ConfirmBuy()
    {
        
        // Stopping the running count animation keeps two coroutines from writing the HUD text at
        // once; the new one ends by writing the real total.
        StopAllCoroutines();
        switch (_currentArticleType)
        {
            case ShopArticleType.TntUpgrade:
                // Each price is read at the current level before the level is incremented, so the
                // order of these lines matters: at TntLvl 2 the charge is tntUpgradePrices[2] and
                // the level becomes 3. The level must stay inside the price array.
                StartCoroutine(updateCoin(GamePlayVariables.Instance.tntUpgradePrices[GamePlayVariables.Instance.TntLvl]));
                CoinUpdatedEvent.Invoke(-GamePlayVariables.Instance.tntUpgradePrices[GamePlayVariables.Instance.TntLvl]);
                GamePlayVariables.Instance.TntLvl++;
                
                break;
            case ShopArticleType.TripleUpgrade:
                StartCoroutine(updateCoin(GamePlayVariables.Instance.tripleUpgradePrices[GamePlayVariables.Instance.MultipleLvl]));
                CoinUpdatedEvent.Invoke(-GamePlayVariables.Instance.tripleUpgradePrices[GamePlayVariables.Instance.MultipleLvl]);
                GamePlayVariables.Instance.MultipleLvl++;
                break;
            case ShopArticleType.GuideUprade:
                StartCoroutine(updateCoin(GamePlayVariables.Instance.guideUpgradePrices[GamePlayVariables.Instance.GuideLvl]));
                CoinUpdatedEvent.Invoke(-GamePlayVariables.Instance.guideUpgradePrices[GamePlayVariables.Instance.GuideLvl]);
                GamePlayVariables.Instance.GuideLvl++;
                break;
            case ShopArticleType.Hook:
                StartCoroutine(updateCoin(GamePlayVariables.Instance.hookPrice));
                CoinUpdatedEvent.Invoke(-GamePlayVariables.Instance.hookPrice);
                GamePlayVariables.Instance.HookCount++;
                break;
            case ShopArticleType.Boots:
                StartCoroutine(updateCoin(GamePlayVariables.Instance.bootsPrice));
                CoinUpdatedEvent.Invoke(-GamePlayVariables.Instance.bootsPrice);
                GamePlayVariables.Instance.BootsCount++;
                break;
            // Rewarded video and the store-bought types reach here with no charge; the popup is
            // still hidden and the cards refreshed.
            default:
                break;
        }
        _confirmPopUpAnimator.SetTrigger("Hide");
        // Runs after the level change so the cards show the next price or state.
        UpdateArticles();
    }

    public void OnClickOk()
    {
        // The coins were already reported by OnPubFullyWatched; this adds them to the balance and
        // animates the HUD, at half the step size used when spending.
        if (_pubFullyWatch)
        {
            _pubFullyWatch = false;
            StopAllCoroutines();
            StartCoroutine(updateCoin(GamePlayVariables.Instance.rewardedVideoEarnCoin, true));
        }
        _infoPopUpAnimator.SetTrigger("Hide");
    }

    void OnPubFullyWatched()
    {
        _pubFullyWatch = true;
        CoinUpdatedEvent.Invoke(GamePlayVariables.Instance.rewardedVideoEarnCoin);
        _infoPopupText.text = LanguageManager.Instance.GetTextValue("VideoSuccess");
        _infoPopUpAnimator.gameObject.SetActive(true);
        // A watched ad also resets EndScreen's PartyPlayedCount to zero.
        EndScreen.Instance.PartyPlayedCount = 0;
    }

    void OnPubError()
    {
        _pubFullyWatch = false;
        _infoPopupText.text = LanguageManager.Instance.GetTextValue("VideoFailed");
        _infoPopUpAnimator.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets the real and displayed balances to the same value, so the next animation starts from
    /// it.
    /// </summary>
    public void SetCoinValue(int totalCoin)
    {
        _currentTotalCoin = totalCoin;
        _currentTotalCoinInHud = totalCoin;
    }

    /// <summary>
    /// The real balance changes at once and the HUD counts toward it in steps of price/60
    /// (price/120 when earning), at least 1, one step per frame. Example: spending 125 gives steps
    /// of 2 over 63 frames; the last step would pass the target by 1, so the guard skips that write
    /// and the final line shows the exact total.
    /// </summary>
    IEnumerator updateCoin(int price, bool coinEarned = false)
    {
        int coinRemaining = price;
        int changeSpeed = Mathf.Max(1, price / 60);

        if (coinEarned)
        {
            _currentTotalCoin += price;
            changeSpeed = Mathf.Max(1, price / 120);
        }
        else
        {
            _currentTotalCoin -= price;
        }
        ScoringView.coinAnimator.SetTrigger("Update");
        while (coinRemaining > 0)
        {
            coinRemaining -= changeSpeed;
            if (coinEarned)
            {
                _currentTotalCoinInHud += changeSpeed;
                if(_currentTotalCoinInHud <= _currentTotalCoin)
                {
                    ScoringView.coinText.text = string.Empty + _currentTotalCoinInHud;
                }
            }
            else
            {
                _currentTotalCoinInHud -= changeSpeed;
                if (_currentTotalCoinInHud >= _currentTotalCoin)
                {
                    ScoringView.coinText.text = string.Empty + _currentTotalCoinInHud;
                }
            }
            yield return null;
        }
        ScoringView.coinText.text = string.Empty + _currentTotalCoin;
        ScoringView.coinAnimator.SetTrigger("Idle");
    }

    public void UpdateArticles()
    {
        foreach (ShopCard card in _shopCards)
        {
            card.UpdateValue();
        }
    }

    public void OnClickBackButton()
    {
        _shopAnimator.SetTrigger("Hide");
        // ShowMenu raises sortingOrder to 200 so the shop canvas draws above others while open;
        // going back resets it to 0 as the hide animation starts.
        _canvas.sortingOrder = 0;
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);
        // The balance is reloaded from MenuManager each time the shop opens.
        SetCoinValue(MenuManager.Instance.GetTotalCoin());
        UpdateArticles();
        _shopAnimator.SetTrigger("Show");
        _canvas.sortingOrder = 200;
    }

    public void LaunchMenuAnimationEvent()
    {
        LaunchBackToMainMenuEvent.Invoke();
    }

    public void SelectFirstButton()
    {
        
    }

    public void SelectYesButton()
    {
       
    }

    public void DesableGameObject()
    {
        this.gameObject.SetActive(false);
    }

    void Update()
    {
        // Escape goes to the confirm popup first, then to the info popup, and only then to the
        // back button, which acts only while neither popup is open. Both popups can act on the
        // same key press.
        bool confirmPopUpOpen = _yesButton.interactable && _yesButton.gameObject.activeInHierarchy;
        if (confirmPopUpOpen)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _confirmPopUpAnimator.SetTrigger("Hide");
            }
        }

        // Escape on the info popup acts like OK, so a pending ad reward is still granted.
        if (_okButton.interactable && _okButton.gameObject.activeInHierarchy)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickOk();
            }
        }
        else if (backButton.interactable && backButton.gameObject.activeInHierarchy && !confirmPopUpOpen)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickBackButton();
            }
        }
    }
}
