/*
 * Drives one shop cell for a theme, effect or face item. GetInventoryInfo caches the child UI on
 * its first call, works out the price from how many items of the type were bought, and shows a
 * price, a select toggle for owned items, or a social-action button for free items. OnBuyClick
 * spends crystals or runs the social action, and every path ends in OnSelectClick, which flips the
 * selection and applies the item. A PlayerPrefs key equal to the sprite name set to 1 marks
 * ownership, and "selected_" plus that name marks selection.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using cn.sharesdk.unity3d;
using DG.Tweening;

public class Inventory : MonoBehaviour
{

    private Image image;
    private Image btn;//特殊按钮执行操作时显示的素材
    private Text priceText;

    private Button selectBtn;
    private Button buyBtn;

    private GameObject selected;
    private GameObject crystalImage;

    private string imageName = string.Empty;

    private string inventoryName;
    private int price;
    private string type;

    private ShopPanel shopPanel;

    private void OnEnable()
    {
        // On re-enable the check mark is synced with the stored selection, but only after the cell
        // has been set up.
        if (image != null)
        {
            if (PlayerPrefs.GetInt("selected_" + inventoryName) == 0)
            {
                selected.SetActive(false);
            }
            else
            {
                selected.SetActive(true);
            }
        }
    }

    public void GetInventoryInfo(Sprite sprite, int price, string type, ShopPanel shopPanel)
    {
        if (image == null)
        {
            image = transform.Find("image").GetComponent<Image>();

            priceText = transform.Find("priceText").GetComponent<Text>();

            selectBtn = transform.Find("selectBtn").GetComponent<Button>();
            crystalImage = transform.Find("crystalImage").gameObject;
            selected = selectBtn.transform.Find("selected").gameObject;
            selectBtn.onClick.AddListener(OnSelectClick);


            // The whole cell is the buy button; the child selectBtn is a separate toggle.
            buyBtn = GetComponent<Button>();
            buyBtn.onClick.AddListener(OnBuyClick);

            btn = transform.Find("btn").GetComponent<Image>();

            // sprite.name is used because inventoryName is not assigned until below.
            if (PlayerPrefs.GetInt("selected_" + sprite.name) == 0)
            {
                selected.SetActive(false);
            }
            else
            {
                selected.SetActive(true);
            }
        }

        image.overrideSprite = sprite;
        image.SetNativeSize();
        inventoryName = sprite.name;

        this.type = type;
        //获取价格
        if (price == 1000)
        {
            this.price = price + 50 * (PlayerPrefs.GetInt(type + "BuyCount") - 1);
        }
        else
        {
            this.price = price * PlayerPrefs.GetInt(type + "BuyCount");
        }
        priceText.text = this.price.ToString();

        this.shopPanel = shopPanel;

        // An unowned item hides the select toggle and keeps its price shown unless it is free.
        if (PlayerPrefs.GetInt(inventoryName) == 0)
        {
            selectBtn.gameObject.SetActive(false);
            // The check uses the base price, so a base price of 0 always picks a social action;
            // the stored price is also 0, which OnBuyClick relies on.
            if (price == 0)
            {
                if (type == "theme")
                {
                    imageName = "like";
                }
                else if (type == "effect")
                {
                    imageName = "share";
                }
                else if (type == "face")
                {
                    imageName = "fb";
                }
                // The chosen imageName picks both the button sprite and the action OnBuyClick
                // runs.
                btn.overrideSprite = Resources.Load("Texture/Shop/shop_" + imageName, typeof(Sprite)) as Sprite;
                btn.gameObject.SetActive(true);
                priceText.gameObject.SetActive(false);
                crystalImage.gameObject.SetActive(false);
            }

        }
        else
        {
            selectBtn.gameObject.SetActive(true);
            priceText.gameObject.SetActive(false);
            crystalImage.gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// Selecting applies the item; deselecting only clears the stored flag.
    /// </summary>
    private void OnSelectClick()
    {
        //激活表示选中，否则未选中
        if (selected.activeSelf)
        {
            selected.SetActive(false);
            PlayerPrefs.SetInt("selected_" + inventoryName, 0);
        }
        else
        {
            selected.SetActive(true);
            PlayerPrefs.SetInt("selected_" + inventoryName, 1);

            // Theme names drop the 6-character "theme_" prefix, so theme_13 becomes 13; effects
            // and faces pass the full name to Menu.ball.
            Controller._instance.isChangeTheme = true;
            //选择
            if (inventoryName.Contains("theme"))
            {
                //截取theme_，获取主题名
                Controller._instance.ChangeTheme(inventoryName.Substring(6));
            }
            else if (inventoryName.Contains("effect"))
            {
                Menu.ball.ReadEffect(inventoryName);
            }
            else if (inventoryName.Contains("face"))
            {
                Menu.ball.ReadFace(inventoryName);
            }
        }
    }

    private void OnBuyClick()
    {

        #region 当还未购买时可供购买操作
        if (PlayerPrefs.GetInt(inventoryName) == 0)
        {
            // A free item runs its social action, and the item is marked owned by HideBtn after a
            // fixed delay of 2 seconds, or 5 for sharing, without waiting for the action to
            // finish.
            if (price == 0)
            {
                switch (imageName)
                {
                    case "like":
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.PELRIDOR.JumpBall");
                        Invoke("HideBtn", 2);
                        break;
                    case "share":
                        StartCoroutine(WaitCaptureScreenshot());
                        Invoke("HideBtn", 5);
                        break;
                    case "fb":
                        Application.OpenURL("https://www.facebook.com/jumpball.official");
                        Invoke("HideBtn", 2);
                        break;
                }
            }
            else
            {//用水晶购买
                // With too few crystals the click does nothing.
                if (Controller._instance.crystal >= price)
                {
                    Controller._instance.crystal -= price;
                    PlayerPrefs.SetInt(inventoryName, 1);
                    // Raising the type's buy count and then calling UpdateLoadInventory lets the
                    // other cells of this type show their higher prices.
                    PlayerPrefs.SetInt(type + "BuyCount", PlayerPrefs.GetInt(type + "BuyCount") + 1);

                    selectBtn.gameObject.SetActive(true);
                    priceText.gameObject.SetActive(false);
                    crystalImage.gameObject.SetActive(false);
                    shopPanel.UpdateLoadInventory(type);

                    // A newly bought item is selected at once.
                    OnSelectClick();
                }
            }
        }

        #endregion
        else
        {//选取
            // An owned item's click toggles its selection.
            OnSelectClick();
        } 
    }

    //Invoke方法隐藏按钮
    private void HideBtn()
    {
        // Grants ownership and swaps the social button for the select toggle before selecting the
        // item.
        PlayerPrefs.SetInt(inventoryName, 1);
        btn.gameObject.SetActive(false);
        selectBtn.gameObject.SetActive(true);
        OnSelectClick();
    }

    IEnumerator WaitCaptureScreenshot()
    {
        Instantiate(Resources.Load("Prefab/UI/sharePanel", typeof(GameObject)), FindObjectOfType<Canvas>().transform);

        // The relative file name is read back from persistentDataPath below.
        ScreenCapture.CaptureScreenshot("capture.png");//截屏存储
        // Waits one frame before sharing, because Unity takes the capture at the end of the frame.
        yield return null;
        //点击分享按钮
        ShareSDK ssdk = GameObject.FindGameObjectWithTag("SDK").GetComponent<ShareSDK>();
        ShareContent content = new ShareContent();

        content.SetImagePath(Application.persistentDataPath + "/capture.png");//图片路径
        content.SetShareType(ContentType.Image);//图片类型
        // null is passed as the platform list, and the panel is shown at 100, 100.
        ssdk.ShowPlatformList(null, content, 100, 100);
    }

}
