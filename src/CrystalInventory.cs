/*
 * Shows one shop row that sells either a crystal pack or, when count is 1, a theme, and hands
 * payment to Store. GetInventoryInfo looks up the child UI and wires the buy button only on its
 * first call, then refreshes count and price on every call. OnBuyClick passes count and price to
 * Store.Buy and calls GetReward only when the callback reports payment. GetReward then adds
 * crystals through Controller or, for the ad-free row, sets the avoidAds preference.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrystalInventory : MonoBehaviour
{

    private Image image;
    private Text countText;
    private Text priceText;
    private Text buyText;

    private int count;
    private int price;

    private Button buy;

    private bool avoidAds;

    /// <summary>
    /// countText being null marks the first call, so the child lookups, listener and sprite choice
    /// run once and OnBuyClick is never registered twice; later calls only update the texts.
    /// </summary>
    public void GetInventoryInfo(bool avoidAds,int count, int price)
    {
        if (countText == null)
        {
            countText = transform.Find("count").GetComponent<Text>();
            priceText = transform.Find("price").GetComponent<Text>();
            buy = transform.Find("buyBtn").GetComponent<Button>();
            buy.onClick.AddListener(OnBuyClick);
            buyText = buy.transform.Find("Text").GetComponent<Text>();
            buyText.text = Controller._instance.languageList[25];
            image = transform.Find("Image").GetComponent<Image>();

            // A count of 1 marks the theme row, whose button starts disabled when the theme_13
            // preference is already 1, meaning the theme is owned.
            if (count == 1)
            {//主题
                image.overrideSprite = Resources.Load("Texture/Shop/themeSprite/theme_13", typeof(Sprite)) as Sprite;
                if (PlayerPrefs.GetInt("theme_13") == 1)
                {
                    buy.interactable = false;
                    buyText.color = buy.colors.disabledColor;
                }
            }
            else
            {//加点
                image.overrideSprite = Resources.Load("Texture/Common/crystal", typeof(Sprite)) as Sprite;
            }

            image.SetNativeSize();
        }

        this.count = count;
        this.price = price;

        // For example count 60 and price 6 show "x60" and "￥6".
        countText.text ="x"+count;
        priceText.text ="￥"+price;

        // The ad-free row hides its count and swaps in the TV sprite; its flag makes GetReward set
        // avoidAds instead of adding crystals.
        if (avoidAds)
        {
            countText.gameObject.SetActive(false);
            Image img= transform.Find("Image").GetComponent<Image>();
            img.overrideSprite = Resources.Load("Texture/Shop/TV", typeof(Sprite)) as Sprite;
            this.avoidAds = true;
        }

    }

    private void OnBuyClick()
    {
        //交给应用商店支付，付款后才发放
        Store.Buy(count, price, paid =>
        {
            if (paid)
            {
                GetReward();
            }
        });
    }

    public void GetReward()
    {
        // Crystal packs add count through Controller, which saves it; the ad-free row only sets its flag.
        if(!avoidAds)
        {
            Controller._instance.crystal += count;
        }
        else
        {
            PlayerPrefs.SetInt("avoidAds", 1);
        }
    }




}
