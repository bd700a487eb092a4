/*
 * Fills one daily-gift slot and handles its claim. GiftInfo sets the sprite, count and button
 * state, and OnGetClick grants the gift, disables the button and records the claim in PlayerPrefs
 * before telling Menu to stop the sign-in button animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetGift : MonoBehaviour
{

    private Button getBtn;
    private Text getBtnText;

    private int count;

    private string spriteName;

    //赋值
    public void GiftInfo(int count, bool isGet, Sprite sprite)
    {
        //设置图片并设为默认大小
        Image img = transform.Find("Image").GetComponent<Image>();
        img.overrideSprite = sprite;
        img.SetNativeSize();
        spriteName = sprite.name;

        //是否显示东西个数
        Text countText = transform.Find("desText").GetComponent<Text>();

        // The listener is added only while getBtn is still null, so reusing the slot does not
        // register OnGetClick twice.
        if (getBtn == null)
        {
            getBtn = transform.Find("getBtn").GetComponent<Button>();
            getBtn.onClick.AddListener(OnGetClick);
        }
        getBtnText = getBtn.transform.Find("Text").GetComponent<Text>();

        this.count = count;

        // A count of 0 means the gift is an item named by its sprite rather than crystals, so the
        // count label is hidden.
        if (count == 0)
        {
            countText.gameObject.SetActive(false);
        }

        countText.text = "x" + count.ToString();

        // An unclaimable gift is still shown, but its button is greyed out.
        if (!isGet)
        {
            getBtn.interactable = false;
            getBtnText.color = getBtn.colors.disabledColor;
        }

        getBtnText.text = Controller._instance.languageList[17];
    }

    private void OnGetClick()
    {
        // A positive count adds crystals; otherwise the sprite name is stored as a key set to 1,
        // the same ownership key Inventory reads.
        if (count > 0)
        {
            Controller._instance.crystal += count;
        }
        else
        {
            PlayerPrefs.SetInt(spriteName, 1);
        }

        //设置状态
        getBtn.interactable = false;
        getBtnText.color = getBtn.colors.disabledColor;

        //表示签到了
        PlayerPrefs.SetInt("getGiftCount", PlayerPrefs.GetInt("getGiftCount") + 1);
        // The key joins year, month and day, month and day two digits each.
        PlayerPrefs.SetInt(Menu.year.ToString() + Menu.month.ToString("00") + Menu.day.ToString("00"), 1);

        //取消动画、隐藏红点
        FindObjectOfType<Canvas>().GetComponent<Menu>().CancelSignBtnShakeAnim();
    }


}
