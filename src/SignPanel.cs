/*
 * Daily sign-in panel that lays out seven reward slots each time it is shown. OnEnable initializes
 * references once, then LoadGiftInfo reads the sign-in count and today's date key from PlayerPrefs
 * to decide which slot is claimable. During the first seven sign-ins, the odd slots offer a theme,
 * effect or face sprite; after that, every slot offers crystals. The back button slides the panel
 * away and restores the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SignPanel : MonoBehaviour {
    private Menu menu;
    private GameObject menuPanel;
    private Button backBtn;

    private Vector3 recordPos;
    private Text signText;

    //数组元素有7个，对应一周内的7天奖励
    private int[] crystal = new int[] { 100, 150, 200, 250, 300, 400, 500 };
    //主题，特效，表情只有一个，占三天
    private Sprite crystalSprite;
    private Sprite themeSprite;
    private Sprite effectSprite;
    private Sprite faceSprite;

    /// <summary>
    /// Runs on every activation, so the slots are refreshed from PlayerPrefs each time the panel
    /// opens.
    /// </summary>
    private void OnEnable()
    {
        if (menuPanel == null)
        {
            // menuPanel is null only before the first initialization, so the back-button listener
            // is added once rather than on every enable.
            GetComponent();
        }
        LoadGiftInfo();
    }

    private void GetComponent(){
        menu = transform.parent.GetComponent<Menu>();
        // Position taken on first enable and reused by OnBackClick as the slide target.
        recordPos = transform.position;

        menuPanel = transform.parent.Find("menuPanel").gameObject;

        backBtn = transform.Find("backBtn").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackClick);

        signText = transform.Find("signImage/Text").GetComponent<Text>();
        signText.text = Controller._instance.languageList[16];

        crystalSprite = Resources.Load("Texture/Common/crystal", typeof(Sprite)) as Sprite;
        themeSprite = Resources.Load("Texture/Shop/themeSprite/theme_01", typeof(Sprite)) as Sprite;
        effectSprite = Resources.Load("Texture/Shop/effectSprite/effect_01", typeof(Sprite)) as Sprite;
        faceSprite = Resources.Load("Texture/Shop/faceSprite/face_01", typeof(Sprite)) as Sprite;
    }

    //获取签到信息
    private void LoadGiftInfo(){
        int getGiftCount = PlayerPrefs.GetInt("getGiftCount");
        // Today's key joins year, two-digit month and two-digit day; a stored 0 or a missing key
        // means today has not been claimed yet.
        bool[] isGift = new bool[7];
        //判断当天是否签过到
        if (PlayerPrefs.GetInt(Menu.year.ToString() + Menu.month.ToString("00") + Menu.day.ToString("00"))==0)
        {
            // Only one slot can be claimable: the sign-in count modulo 7, so a count of 9 marks
            // slot 2.
            isGift[getGiftCount % 7] = true;
        }
        // The first seven children of this transform must each carry GetGift, in slot order. In
        // this branch crystal[1], crystal[3] and crystal[5] are not used, because those slots pass
        // an amount of 0 with an item sprite.
        if (getGiftCount < 7)
        {
            for (sbyte i = 0; i < 7; i++)
            {
                switch (i)
                {
                    case 0:
                        transform.GetChild(i).GetComponent<GetGift>().GiftInfo(crystal[i], isGift[0], crystalSprite);
                        break;
                    case 1:
                        transform.GetChild(i).GetComponent<GetGift>().GiftInfo(0, isGift[1], themeSprite);
                        break;
                    case 2:
                        transform.GetChild(i).GetComponent<GetGift>().GiftInfo(crystal[i], isGift[2], crystalSprite);
                        break;
                    case 3:
                        transform.GetChild(i).GetComponent<GetGift>().GiftInfo(0, isGift[3], effectSprite);
                        break;
                    case 4:
                        transform.GetChild(i).GetComponent<GetGift>().GiftInfo(crystal[i], isGift[4], crystalSprite);
                        break;
                    case 5:
                        transform.GetChild(i).GetComponent<GetGift>().GiftInfo(0, isGift[5], faceSprite);
                        break;
                    case 6:
                        transform.GetChild(i).GetComponent<GetGift>().GiftInfo(crystal[i], isGift[6], crystalSprite);
                        break;
                }
            }
        }
        else
        {
            // From the eighth sign-in on, every slot gives its crystal amount from the array.
            for (sbyte i = 0; i < crystal.Length; i++)
            {
                transform.GetChild(i).GetComponent<GetGift>().GiftInfo(crystal[i], isGift[i], crystalSprite);
            }
        }

    }

    private void OnBackClick(){
        // Same chained sequence as the shop panel: return to recordPos, then fade the menu in and
        // re-enable its raycasts, and hide this panel.
        transform.DOMove(recordPos, Menu.animTime).onComplete = delegate {
            CanvasGroup canvasGroup = menuPanel.GetComponent<CanvasGroup>();
            canvasGroup.DOFade(1, Menu.animTime).onComplete = delegate {
                canvasGroup.blocksRaycasts = true;
            };
            gameObject.SetActive(false);
        };
    }
}
