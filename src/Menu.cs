/*
 * Runs the main menu: Awake finds child UI objects by hierarchy path and hooks every button
 * handler, and Start applies the language, loads the on/off icons, reflects saved PlayerPrefs
 * settings and then fetches network time. The time fetch runs GetURLTime then SplitTime, which
 * fills the static date fields. It then either works out whether the timed reward can be claimed
 * or saves the current time as the last claim. Sign and shop panels open by fading the menu
 * CanvasGroup and moving the panel to the screen centre, while the settings, app and leaderboard
 * toggles keep their open state in a rotation or scale value. CountDataCallBack holds a count
 * result and raises an event for listeners.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class Menu : MonoBehaviour {

    #region 字段

    /// <summary>
    /// Duration in seconds shared by the menu tweens; it is public static so other scripts can use
    /// the same timing.
    /// </summary>
    public static float animTime = 0.3f;                       //动画时间

    //偏移
    Vector3 screenOffset;

    //界面组
    Transform menuPanel;
    Transform shopPanel;
    Transform signPanel;
    Transform billboardPanel;
    Transform setBar;
    Transform appBar;
    Transform hint;
    CanvasGroup canvasGroup;

    //界面按钮
    Button levelModeBtn;
    Button survivalModeBtn;
    Button ktplayBtn;
    Button signBtn;
    Button rewardBtn;
    Button shopBtn;
    Button setBtn;
    Button musicBtn;
    Button soundBtn;
    Button shakeBtn;
    Button deathAnimBtn;
    Button appBtn;
    Button facebookBtn;
    Button qqBtn;
    Button twitterBtn;
    Button billboardBtn;

    //界面图片
    Sprite music_on;
    Sprite music_off;
    Sprite shake_on;
    Sprite shake_off;
    Sprite sound_on;
    Sprite sound_off;
    Sprite deathAnim_on;
    Sprite deathAnim_off;
    Image logo;
    Image musicImage;
    Image soundImage;
    Image shakeImage;
    Image deathAnimImage;

    //界面文字
    public Text timeText;
    Text levelModeText;
    Text survivalModeText;
    Text crystalText;
    Text hintText;

    //时间
    public static int year, month, day, hour, min, sec;
    /// <summary>
    /// Time of the last reward claim, loaded from and saved to the PlayerPrefs keys ending in
    /// _lastReward.
    /// </summary>
    int year_lastReward, month_lastReward, day_lastReward, hour_lastReward, min_lastReward, sec_lastReward;  //最后一次签到的时间
    /// <summary>
    /// 30 minutes in seconds, which is 1800; set as remainingTime when a reward is claimed and used
    /// to compute how much of the wait is left.
    /// </summary>
    const int rewardTimeGap = 30 * 60;  //签到间隔

    //球
    public static Ball ball;

    //排行榜初始高度
    float billBoardPanelY;

    #endregion

    #region 方法

    #region 生命周期函数
    /// <summary>
    /// Runs before Start, so every field that Start uses is set by then. Find returns null for a
    /// path that is not present, and the GetComponent after it then throws, so these names must
    /// match the scene hierarchy exactly.
    /// </summary>
    void Awake()
    {
        //找到panel组
        menuPanel = transform.Find("menuPanel");
        shopPanel = transform.Find("shopPanel");
        signPanel = transform.Find("signPanel");

        canvasGroup = menuPanel.GetComponent<CanvasGroup>();

        //找到Btn赋成员
        levelModeBtn = menuPanel.Find("levelModeBth").GetComponent<Button>();
        survivalModeBtn = menuPanel.Find("survivalModeBtn").GetComponent<Button>();
        levelModeBtn.onClick.AddListener(OnLevelModeClick);
        survivalModeBtn.onClick.AddListener(OnSurvivalModeClick);
        ktplayBtn = menuPanel.Find("KTplayBtn").GetComponent<Button>();
        ktplayBtn.onClick.AddListener(OnKTplayClick);
        signBtn = menuPanel.Find("signBtn").GetComponent<Button>();
        rewardBtn = menuPanel.Find("rewardBtn").GetComponent<Button>();
        shopBtn = menuPanel.Find("shopBtn").GetComponent<Button>();
        setBtn = menuPanel.Find("setBtn").GetComponent<Button>();
        // The four settings buttons sit under setBar inside setBtn, and the three social buttons
        // sit under appBar inside appBtn.
        musicBtn = setBtn.transform.Find("setBar/musicBtn").GetComponent<Button>();
        soundBtn = setBtn.transform.Find("setBar/soundBtn").GetComponent<Button>();
        shakeBtn = setBtn.transform.Find("setBar/shakeBtn").GetComponent<Button>();
        deathAnimBtn = setBtn.transform.Find("setBar/deathAnimBtn").GetComponent<Button>();
        appBtn = menuPanel.Find("appBtn").GetComponent<Button>();
        facebookBtn = appBtn.transform.Find("appBar/facebookBtn").GetComponent<Button>();
        qqBtn = appBtn.transform.Find("appBar/qqBtn").GetComponent<Button>();
        twitterBtn = appBtn.transform.Find("appBar/twitterBtn").GetComponent<Button>();

        //找到Bar赋成员
        setBar = setBtn.transform.Find("setBar");
        appBar = appBtn.transform.Find("appBar");

        //添加按钮事件
        signBtn.onClick.AddListener(OnSignClick);
        rewardBtn.onClick.AddListener(OnRewardClick);
        shopBtn.onClick.AddListener(OnShopClick);
        setBtn.onClick.AddListener(OnSetClick);
        musicBtn.onClick.AddListener(OnMusicClick);
        soundBtn.onClick.AddListener(OnSoundClick);
        shakeBtn.onClick.AddListener(OnShakeClick);
        deathAnimBtn.onClick.AddListener(OnDeathAnimClick);
        appBtn.onClick.AddListener(OnAppClick);
        facebookBtn.onClick.AddListener(OnFacebookClick);
        qqBtn.onClick.AddListener(OnQQClick);
        twitterBtn.onClick.AddListener(OnTwitterClick);

        //找到billboardPanel
        billboardPanel = menuPanel.Find("billboardPanel");
        // Stores the hidden world Y of the leaderboard panel so CallBillboardPanel can slide it
        // back to the same spot.
        billBoardPanelY = billboardPanel.position.y;

        //billboardBtn添加事件
        billboardBtn = billboardPanel.Find("billboardBtn").GetComponent<Button>();
        billboardBtn.onClick.AddListener(OnBillboardClick);

        //找到hint
        hint = menuPanel.Find("hint");
        hintText = hint.Find("hintText").GetComponent<Text>();

        //找到ball
        ball = GameObject.FindGameObjectWithTag("Ball").GetComponent<Ball>();
    }

    /// <summary>
    /// screenOffset is half the screen size in pixels, the target for panel DOMove tweens; e.g.
    /// 1080x1920 gives (540, 960).
    /// </summary>
    void Start()
    {
        //获取屏幕偏移
        screenOffset = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);

        //找到模式text
        levelModeText = levelModeBtn.transform.Find("Text").GetComponent<Text>();
        survivalModeText = survivalModeBtn.transform.Find("Text").GetComponent<Text>();

        //找到logo并根据语言设置logo
        logo = menuPanel.Find("logo").GetComponent<Image>();

        // Only Chinese and English change the logo and font size; any other language keeps the
        // prefab's values.
        if (Controller._instance.language == Controller.Language.Chinese)
        {
            logo.overrideSprite = Resources.Load("Texture/Menu/c_logo", typeof(Sprite)) as Sprite;

            levelModeText.fontSize = 80;
            survivalModeText.fontSize = 80;
        }
        else if (Controller._instance.language == Controller.Language.English)
        {
            logo.overrideSprite = Resources.Load("Texture/Menu/e_logo", typeof(Sprite)) as Sprite;

            levelModeText.fontSize = 57;
            survivalModeText.fontSize = 57;
        }

        //更改模式text文字
        levelModeText.text = Controller._instance.languageList[9];
        // Both mode labels take their text from languageList indices 9 and 10, so that list needs
        // at least 11 entries.
        survivalModeText.text = Controller._instance.languageList[10];

        // Called after the sprite swap so the logo rect takes the pixel size of the sprite just
        // loaded.
        logo.SetNativeSize();

        crystalText = menuPanel.Find("crystalText").GetComponent<Text>();

        //获取关闭音乐、音效、震动按钮图片
        musicImage = musicBtn.GetComponent<Image>();
        soundImage = soundBtn.GetComponent<Image>();
        shakeImage = shakeBtn.GetComponent<Image>();
        deathAnimImage = deathAnimBtn.GetComponent<Image>();

        //载入开启或关闭图片
        music_on = Resources.Load("Texture/Menu/music_on", typeof(Sprite)) as Sprite;
        music_off = Resources.Load("Texture/Menu/music_off", typeof(Sprite)) as Sprite;
        sound_on = Resources.Load("Texture/Menu/sound_on", typeof(Sprite)) as Sprite;
        sound_off = Resources.Load("Texture/Menu/sound_off", typeof(Sprite)) as Sprite;
        shake_on = Resources.Load("Texture/Menu/shake_on", typeof(Sprite)) as Sprite;
        shake_off = Resources.Load("Texture/Menu/shake_off", typeof(Sprite)) as Sprite;
        deathAnim_off = Resources.Load("Texture/Menu/deathAnim_off", typeof(Sprite)) as Sprite;
        deathAnim_on = Resources.Load("Texture/Menu/deathAnim_on", typeof(Sprite)) as Sprite;

        //读取音乐、音效、震动设置，更改按钮图片
        if (PlayerPrefs.GetInt("music") == 0)
        {
            // A missing "music" key reads as 0, so on first run music shows as off and the bgm
            // AudioSource is disabled.
            musicImage.overrideSprite = music_off;
            Controller._instance.GetComponent<MusicManager>().bgmAudio.enabled = false;
        }
        else
        {
            musicImage.overrideSprite = music_on;
            Controller._instance.GetComponent<MusicManager>().bgmAudio.enabled = true;
        }
        // For sound, shake and deathAnim only the icon is set here; unlike music, nothing else
        // changes in this method.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            soundImage.overrideSprite = sound_off;
        }
        else
        {
            soundImage.overrideSprite = sound_on;
        }
        if (PlayerPrefs.GetInt("shake") == 0)
        {
            shakeImage.overrideSprite = shake_off;
        }
        else
        {
            shakeImage.overrideSprite = shake_on;
        }
        if (PlayerPrefs.GetInt("deathAnim") == 0)
        {
            deathAnimImage.overrideSprite = deathAnim_off;
        }
        else
        {
            deathAnimImage.overrideSprite = deathAnim_on;
        }

        timeText = rewardBtn.transform.Find("timeText").GetComponent<Text>();

        //获取时间
        StartCoroutine(GetURLTime(true));

        // Shows the current crystal count from Controller.
        UpdateCrystal();

        //恢复默认主题
        UseDefaultTheme();
    }

    /// <summary>
    /// Picks the last entry of themeSpriteList as the default theme and passes its index as a
    /// string; e.g. 5 themes gives "4", and an empty list would give "-1". The ball then re-reads
    /// its effect and face.
    /// </summary>
    public void UseDefaultTheme()
    {
        int defaultIndex= Controller._instance.themeSpriteList.Count -1;
        Controller._instance.ChangeTheme(defaultIndex.ToString());
        ball.ReadEffect(Controller._instance.effectName);
        ball.ReadFace(Controller._instance.faceName);
    }

    #endregion

    #region 获取时间

    /// <summary>
    /// The flag passes straight to SplitTime: true from Start to judge reward and sign-in
    /// availability, and false from OnRewardClick to save the claim time.
    /// </summary>
    IEnumerator GetURLTime(bool getLastTime)
    {
        WWW www = new WWW(@"http://cgi.im.qq.com/cgi-bin/cgi_svrtime");
            
        //不管延迟多久返回bool值，为了不影响游戏体验，这里暂时不设置超时机制
        while (!www.isDone)
        {
            yield return www;
        }


        // The response text goes to SplitTime unchecked; SplitTime drops any text that does not
        // split into six numeric fields.
        SplitTime(www.text,getLastTime);
    }

    void SplitTime(string dateTime,bool getLastTime)
    {
        // Turns every '-', space and ':' into '|' so a "Y-M-D h:m:s" reply splits into six fields
        // in that order.
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");
        string[] dateTimeArray = dateTime.Split('|');

        // TryParse writes each static field as it goes and sets it to 0 on failure, so a bad field
        // returns early after the earlier fields already hold new values.
        if (dateTimeArray.Length < 6)
        {
            return;
        }
        if (!int.TryParse(dateTimeArray[0], out year))
        {
            return;
        }
        if (!int.TryParse(dateTimeArray[1], out month))
        {
            return;
        }
        if (!int.TryParse(dateTimeArray[2], out day))
        {
            return;
        }
        if (!int.TryParse(dateTimeArray[3], out hour))
        {
            return;
        }
        if (!int.TryParse(dateTimeArray[4], out min))
        {
            return;
        }
        if (!int.TryParse(dateTimeArray[5], out sec))
        {
            return;
        }

        // Start path: judge reward availability, then start the sign button shake if today's
        // sign-in key is unset.
        if (getLastTime)
        {
            LastGetRewardTime();
            // The key is the year, month and day joined, month and day two digits each. A stored 0
            // or a missing key means today's sign-in has not been taken, so the sign button keeps
            // shaking every 3 s.
            if (PlayerPrefs.GetInt(year.ToString() + month.ToString("00") + day.ToString("00")) == 0)
            {
                InvokeRepeating("SignBtnShakeAnim", 0, 3f);
            }
        }
        else
        {
            // Claim path: the server time becomes the last claim time and is saved. The month key
            // is spelled "mouth_lastReward", and LastGetRewardTime reads the same spelling, so
            // both must change together.
            year_lastReward = year;
            month_lastReward = month;
            day_lastReward = day;
            hour_lastReward = hour;
            sec_lastReward = sec;
            min_lastReward = min;

            PlayerPrefs.SetInt("year_lastReward", year_lastReward);
            PlayerPrefs.SetInt("mouth_lastReward", month_lastReward);
            PlayerPrefs.SetInt("day_lastReward", day_lastReward);
            PlayerPrefs.SetInt("hour_lastReward", hour_lastReward);
            PlayerPrefs.SetInt("sec_lastReward", sec_lastReward);
            PlayerPrefs.SetInt("min_lastReward", min_lastReward);

        }
    }

    #endregion

    #region 获取奖励时间

    /// <summary>
    /// Reads the saved claim time and decides canGetReward. When nothing is saved all fields read
    /// 0, so any current year above 0 makes the reward available.
    /// </summary>
    void LastGetRewardTime()
    {
        year_lastReward = PlayerPrefs.GetInt("year_lastReward");
        month_lastReward = PlayerPrefs.GetInt("mouth_lastReward");
        day_lastReward = PlayerPrefs.GetInt("day_lastReward");
        hour_lastReward = PlayerPrefs.GetInt("hour_lastReward");
        min_lastReward = PlayerPrefs.GetInt("min_lastReward");
        sec_lastReward = PlayerPrefs.GetInt("sec_lastReward");


        // Available if the saved year, month or day is smaller than now, or if now is more than
        // one hour past the saved hour. Otherwise the seconds are compared below.
        if ((year_lastReward < year) || (month_lastReward < month) || (day_lastReward < day) || (hour - hour_lastReward) > 1)
        {
            Controller._instance.canGetReward = true;
        }
        else
        {
            // Remaining = 1800 minus the seconds elapsed within the day; e.g. last claim 10:00:00
            // and now 10:20:00 gives 1800 - (36000+1200 - 36000) = 600.
            Controller._instance.remainingTime = rewardTimeGap - ((hour * 60 + min) * 60 + sec - ((hour_lastReward * 60 + min_lastReward) * 60 + sec_lastReward));
            if (Controller._instance.remainingTime <= 0)
            {
                Controller._instance.canGetReward = true;
            }
            else
            {
                Controller._instance.canGetReward = false;
            }
        }

        // Sets remainingTime to 0 whenever the reward is available, which also turns a negative
        // result from above into 0.
        if (Controller._instance.canGetReward)
        {
            Controller._instance.remainingTime = 0;
        }

        // Cancel comes first and the invoke follows with argument 1; OnRewardClick calls the
        // invoke with 0 and no cancel.
        Controller._instance.CancelUpdateRewardRemainingTime();
        //启动更新奖励时间协程

        Controller._instance.InvokeUpdateRewardRemainingTime(1);
    }

    #endregion

    #region 按钮事件

    /// <summary>
    /// The mode is set on Controller before the async load so it is already in place when the game
    /// scene starts.
    /// </summary>
    void OnLevelModeClick()
    {
        Controller._instance.mode = Controller.Mode.Level;
        SceneManager.LoadSceneAsync("game");
    }

    void OnSurvivalModeClick()
    {
        Controller._instance.mode = Controller.Mode.Survival;
        SceneManager.LoadSceneAsync("game");
    }

    /// <summary>
    /// Shows the KTPlay UI and its login view with an empty callback. The two sound delegates mute
    /// the AudioSource on the "Manager" object and unmute it afterwards; that object is looked up
    /// once per click and kept by both lambdas.
    /// </summary>
    void OnKTplayClick()
    {
        // pop up  KTplay UI.
        KTPlay.Show();
        KTAccountManager.KTShowLoginViewDelegate showLoginAction = (user, error) =>
        {
            
        };

        KTAccountManager.ShowLoginView(true, showLoginAction);

        // our game disable sound, and resume sound.
        GameObject manager = GameObject.Find("Manager");


        KTPlay.SetSoundStartDelegate(() =>
        {
            if (manager.GetComponent<AudioSource>() != null)
            {
                manager.GetComponent<AudioSource>().mute = true;
            }

        });

        KTPlay.SetSoundStopDelegate(() =>
        {
            if (manager.GetComponent<AudioSource>() != null)
            {
                manager.GetComponent<AudioSource>().mute = false;
            }
        });
    }


    /// <summary>
    /// The menu fades out and stops taking raycasts so only the sign panel gets input. The panel is
    /// activated before its move so it is visible while travelling to the centre; OnShopClick
    /// follows the same pattern.
    /// </summary>
    void OnSignClick()
    {
        canvasGroup.DOFade(0,animTime);
        canvasGroup.blocksRaycasts = false;
        signPanel.gameObject.SetActive(true);
        signPanel.GetComponent<RectTransform>().DOMove(screenOffset,animTime);
    }

    /// <summary>
    /// Nothing happens unless the reward is available and a rewarded video is loaded. The countdown
    /// state is set at once to 1800 s, while the claim time is saved only after the async time
    /// fetch completes.
    /// </summary>
    void OnRewardClick()
    {
        if (!Controller._instance.canGetReward)
        {
            return;
        }
        if (!IronSource.Agent.isRewardedVideoAvailable())
        {
            return;
        }

        //开启修改奖励获取时间协程
        StartCoroutine(GetURLTime(false));

        Controller._instance.canGetReward = false;

        //开启更新奖励时间协程
        Controller._instance.remainingTime = rewardTimeGap;
        Controller._instance.InvokeUpdateRewardRemainingTime(0);
        // Stops the repeating reward button shake started by InvokeRewardBtnShakeAnim.
        CancelInvoke("RewardBtnShakeAnim");

        IronSource.Agent.showRewardedVideo();
    }

    void OnShopClick()
    {
        canvasGroup.DOFade(0,animTime);
        canvasGroup.blocksRaycasts = false;
        shopPanel.gameObject.SetActive(true);
        shopPanel.GetComponent<RectTransform>().DOMove(screenOffset,animTime);
    }

    /// <summary>
    /// setBar's rotation holds its state: Z 0 is open and Z 90 is closed. The exact Vector3
    /// comparison matches neither value mid-tween, so clicks during the animation are ignored. A
    /// closed bar is also deactivated once its tween completes.
    /// </summary>
    void OnSetClick()
    {
        if (setBar.localEulerAngles == Vector3.zero)
        {
            setBar.DOLocalRotate(new Vector3(0, 0, 90), animTime).onComplete = () =>
            {
                setBar.gameObject.SetActive(false);
            };
            
        }else if(setBar.localEulerAngles == new Vector3(0, 0, 90))
        {
            setBar.gameObject.SetActive(true);
            setBar.DOLocalRotate(Vector3.zero, animTime);
        }
    }

    /// <summary>
    /// Flips the stored value between 0 and 1, swaps the icon and enables or disables the bgm
    /// AudioSource right away. The sound, shake and deathAnim handlers below change only the pref
    /// and the icon.
    /// </summary>
    void OnMusicClick()
    {
        if (PlayerPrefs.GetInt("music") == 0)
        {
            PlayerPrefs.SetInt("music", 1);
            musicImage.overrideSprite = music_on;
            Controller._instance.GetComponent<MusicManager>().bgmAudio.enabled = true;
        }
        else
        {
            PlayerPrefs.SetInt("music", 0);
            musicImage.overrideSprite = music_off;
            Controller._instance.GetComponent<MusicManager>().bgmAudio.enabled = false;
        }
    }

    void OnSoundClick()
    {
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            PlayerPrefs.SetInt("sound", 1);
            soundImage.overrideSprite = sound_on;
        }
        else
        {
            PlayerPrefs.SetInt("sound", 0);
            soundImage.overrideSprite = sound_off;
        }
    }

    void OnShakeClick()
    {
        if (PlayerPrefs.GetInt("shake") == 0)
        {
            PlayerPrefs.SetInt("shake", 1);
            shakeImage.overrideSprite = shake_on;
        }
        else
        {
            PlayerPrefs.SetInt("shake", 0);
            shakeImage.overrideSprite = shake_off;
        }
    }

    void OnDeathAnimClick()
    {
        if (PlayerPrefs.GetInt("deathAnim") == 0)
        {
            PlayerPrefs.SetInt("deathAnim", 1);
            deathAnimImage.overrideSprite = deathAnim_on;
        }
        else
        {
            PlayerPrefs.SetInt("deathAnim", 0);
            deathAnimImage.overrideSprite = deathAnim_off;
        }
    }

    /// <summary>
    /// Same rotation-as-state scheme as OnSetClick, with Z 270 as open and Z 180 as closed.
    /// </summary>
    void OnAppClick()
    {
        if (appBar.localEulerAngles == new Vector3(0, 0, 270))
        {
            appBar.DOLocalRotate(new Vector3(0, 0, 180), animTime)
                .onComplete = () =>{
                    appBar.gameObject.SetActive(false);
                };
        }else if (appBar.localEulerAngles == new Vector3(0, 0, 180))
        {
            appBar.gameObject.SetActive(true);
            appBar.DOLocalRotate(new Vector3(0, 0, 270), animTime);
        }
    }

    /// <summary>
    /// Each social button opens a fixed address with Application.OpenURL.
    /// </summary>
    void OnFacebookClick()
    {
        Application.OpenURL("https://www.facebook.example/player.page");
    }

    void OnQQClick()
    {
        Application.OpenURL("www.baidu.com");
    }

    void OnTwitterClick()
    {
        Application.OpenURL("https://twitter.example/PlayerPage");
    }

    /// <summary>
    /// With no saved playerID the name panel is shown and scaled up to 1; otherwise the leaderboard
    /// toggles.
    /// </summary>
    void OnBillboardClick()
    {
        //if playerName isEmpty, diaplay namePanel
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("playerID")))
        {
            var namePanel = menuPanel.Find("namePanel");
            namePanel.gameObject.SetActive(true);
            namePanel.DOScale(new Vector3(1, 1, 1), animTime);
        }else
        {
            CallBillboardPanel();
            
        }
    }

    /// <summary>
    /// 调用排行榜界面
    /// </summary>
    public void CallBillboardPanel()
    {
        // billboardBtn's Y scale holds the state: -1 means the panel is shown and the icon
        // flipped. The flip is set only in onComplete, so a click mid-tween still sees the old
        // state and starts another move.
        if (billboardBtn.transform.localScale.y != -1)
        {
            // Rank info is requested before the panel slides in.
            billboardPanel.GetComponent<BillboardPanel>().GetRankInfo();         

            billboardPanel.DOMoveY(0, animTime).onComplete = () =>
            {
                billboardBtn.transform.localScale = new Vector3(1, -1, 1);
            };
        }
        else
        {
            billboardPanel.DOMoveY(billBoardPanelY, animTime).onComplete = () =>
            {
                billboardBtn.transform.localScale = new Vector3(1, 1, 1);
            };
        }
    }
    #endregion

    #region ui方法

    public void UpdateCrystal()
    {
        crystalText.text = Controller._instance.crystal.ToString();
        
    }

    /// <summary>
    /// Shows "x" plus the count, e.g. 3 gives "x3", then rises 50 units over 1 s and fades out over
    /// 1 s. After that it hides and restores alpha and Y so the next call starts from the same
    /// place. hintY is captured at call time, so a call mid-animation captures a raised Y.
    /// </summary>
    public void ShowHint(int count)
    {
        float hintY = hint.position.y ;
        hint.gameObject.SetActive(true);
        hintText.text = "x" + count.ToString();
        hint.DOMoveY(hintY + 50, 1).onComplete = () =>
        {
            CanvasGroup cg = hint.GetComponent<CanvasGroup>();
              
            cg.DOFade(0, 1).onComplete = () =>
            {
                hint.gameObject.SetActive(false);
                //还原cg和hint位置
                cg.alpha = 1;
                hint.position = new Vector2(hint.position.x, hintY);
            };
        };
    }

    /// <summary>
    /// Shakes the scale for 1 s with strength 0.15, vibrato 10, randomness 90 and fade-out on; the
    /// repeat every 3 s leaves a 2 s gap between shakes.
    /// </summary>
    void RewardBtnShakeAnim()
    {
        rewardBtn.transform.DOShakeScale(1f, 0.15f, 10, 90, true);//震动
    }

    /// <summary>
    /// Starts at once and repeats every 3 s. Each call adds another repeat, and one CancelInvoke by
    /// this name stops all of them.
    /// </summary>
    public void InvokeRewardBtnShakeAnim()
    {
        InvokeRepeating("RewardBtnShakeAnim", 0, 3f);
    }

    void SignBtnShakeAnim()
    {
        signBtn.transform.DOShakeScale(1f, 0.15f, 10, 90, true);//震动
    }

    /// <summary>
    /// Stops the repeating sign button shake that SplitTime starts when today's sign-in key is
    /// unset.
    /// </summary>
    public void CancelSignBtnShakeAnim()
    {
        CancelInvoke("SignBtnShakeAnim");
    }

    /// <summary>
    /// Clears the static ball reference so it does not outlive this menu object.
    /// </summary>
    void OnDestroy()
    {
        ball = null;
    }

    #endregion

    #endregion
}




















#region 网络回调

/// <summary>
/// Holds the result of a count request: an error type, a count that stays -1 until assigned, and an
/// event for listeners.
/// </summary>
public class CountDataCallBack
{

    public delegate void countBackDelegate();
    public event countBackDelegate countBackEvent;

    public DataErrorType dataErrorType;
    public int count = -1;
    /// <summary>
    /// Raises countBackEvent only when it has subscribers; the null check avoids a
    /// NullReferenceException when none are attached.
    /// </summary>
    public void ShowCountEvent()
    {
        if (countBackEvent != null)
        {
            countBackEvent();
        }
    }
}


#endregion
