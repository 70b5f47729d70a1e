using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// One article of the shop: title, description, icon and the price of its next level; a click asks MenuShop to buy.
/// </summary>
public class ShopCard : MonoBehaviour
{
    public Button button;

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Image iconImage;

    private MenuShop.ShopArticleType type;
    private string titleKey;
    private string descriptionKey;
    private Sprite icon;
    private bool available;
    private int currentPrice;

    public void SetValue(MenuShop.ShopArticleType type, string titleKey, string descriptionKey, Sprite icon, bool available)
    {
        this.type = type;
        this.titleKey = titleKey;
        this.descriptionKey = descriptionKey;
        this.icon = icon;
        this.available = available;
        // Named after its article so that a card can be found (and clicked) by name.
        gameObject.name = type.ToString();
        iconImage.sprite = icon;
        button.onClick.AddListener(OnClick);
        UpdateValue();
    }

    /// <summary>
    /// Texts and price are looked up each time the shop opens, so that they follow the language.
    /// </summary>
    public void UpdateValue()
    {
        titleText.text = LanguageManager.Instance.GetTextValue(titleKey);
        descriptionText.text = LanguageManager.Instance.GetTextValue(descriptionKey);
        GamePlayVariables variables = GamePlayVariables.Instance;
        bool offered = true;
        switch (type)
        {
            case MenuShop.ShopArticleType.TntUpgrade:
                offered = SetUpgradePrice(variables.tntUpgradePrices, variables.TntLvl);
                break;
            case MenuShop.ShopArticleType.TripleUpgrade:
                offered = SetUpgradePrice(variables.tripleUpgradePrices, variables.MultipleLvl);
                break;
            case MenuShop.ShopArticleType.GuideUprade:
                offered = SetUpgradePrice(variables.guideUpgradePrices, variables.GuideLvl);
                break;
            case MenuShop.ShopArticleType.Hook:
                SetPrice(variables.hookPrice);
                break;
            case MenuShop.ShopArticleType.Boots:
                SetPrice(variables.bootsPrice);
                break;
            case MenuShop.ShopArticleType.RewardedVideo:
                // Watching costs nothing; the card shows what it earns.
                currentPrice = 0;
                priceText.text = "+" + variables.rewardedVideoEarnCoin;
                break;
            case MenuShop.ShopArticleType.CoinDoubler:
            case MenuShop.ShopArticleType.AdsRemover:
                // Paid with money through the store.
                currentPrice = 0;
                priceText.text = LanguageManager.Instance.GetTextValue("StorePrice");
                break;
        }
        button.interactable = available && offered;
    }

    private void SetPrice(int price)
    {
        currentPrice = price;
        priceText.text = string.Empty + price;
    }

    /// <summary>
    /// The prices array has one entry per level: past its end the upgrade is at its maximum.
    /// </summary>
    private bool SetUpgradePrice(int[] prices, int level)
    {
        if (level >= prices.Length)
        {
            priceText.text = LanguageManager.Instance.GetTextValue("Max");
            return false;
        }
        SetPrice(prices[level]);
        return true;
    }

    private void OnClick()
    {
        MenuShop.Instance.TryBuy(type, currentPrice, icon);
    }
}
