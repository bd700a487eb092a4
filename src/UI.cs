/*
 * Drives the in-game HUD: score, best score, crystal count, level progress, the level-complete
 * banner, and the pause or game-over overlay. Awake caches child references by path and adds a
 * pointer-down handler to the explain button. Start branches on the controller's mode. Level mode
 * shows the level, uses the "bestScore" key and may show a one-time explain image. Survival mode
 * hides the level widgets and uses "bestScore_survival". Other code calls the public update
 * methods as play goes on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UI : MonoBehaviour {
    private Text curScoreText;             //分数
    private Text bestScore;                //最高分
    private Text curLevelText;             //当前等级
    public Text crystalText;               //水晶
    private Transform progress;
    private Text passCurLevel;             //通过当前等级
    private Button pauseBtn;
    private EventTrigger explainBtn;       //简述按钮

    /// <summary>
    /// The same overlay is kept both as a Transform, for activating it and reaching its
    /// CanvasGroup, and as its ComplexPlane component, for choosing the layout.
    /// </summary>
    private Transform _complexPlane;
    private ComplexPlane complexPlane;     //面板
    /// <summary>
    /// Cached best score for the current mode; UpdateCurScore compares against it so PlayerPrefs is
    /// written only when a score beats it.
    /// </summary>
    private int curBestScore;              //存储本地最高分
    private Slider slider;
    private Image sliderImage;
    private Image explainImage;            //简述图片

    private void Awake(){
        //水晶
        crystalText  = transform.Find("crystal/Text").GetComponent<Text>();
        //分数
        curScoreText = transform.Find("curScore").GetComponent<Text>();
        //最高分
        bestScore    = transform.Find("bestScore").GetComponent<Text>();
        //当前等级
        progress     = transform.Find("progress");
        slider       = progress.Find("slider").GetComponent<Slider>();
        sliderImage  = slider.transform.Find("Image").GetComponent<Image>();
        curLevelText = progress.Find("curLevel/Text").GetComponent<Text>();
        //通过当前等级
        passCurLevel = transform.Find("passCurLevel").GetComponent<Text>();
        //暂停按钮
        pauseBtn = transform.Find("pauseBtn").GetComponent<Button>();
        pauseBtn.onClick.AddListener(OnPauseClick);
        //复杂面板
        _complexPlane = transform.Find("complexPlane");
        complexPlane = _complexPlane.GetComponent<ComplexPlane>();
        //简述按钮
        explainBtn = transform.Find("explainBtn").GetComponent<EventTrigger>();
        //简述图片
        explainImage = explainBtn.transform.Find("explainImage").GetComponent<Image>();

        // The entry is built in code and fires OnExplainClick on pointer down rather than on a
        // full click.
        EventTrigger.Entry exitTrigger = new EventTrigger.Entry();
        //挂载触发器 - 鼠标按下
        exitTrigger.eventID = EventTriggerType.PointerDown;
        UnityEngine.Events.UnityAction<BaseEventData> clickEntry = OnExplainClick;
        exitTrigger.callback.AddListener(clickEntry);
        explainBtn.triggers.Add(exitTrigger);
    }

    private void Start () {
        // The mode is read in Start, not Awake, so the controller must have its mode, level and
        // language set by then.
        if (Controller._instance.mode == Controller.Mode.Level){
            ShowCurLevel();
            curBestScore = PlayerPrefs.GetInt("bestScore");
            // The explain image appears only for levels 1 to 5, and only while its per-level flag
            // is 0. The flag is set to 1 as soon as the image is shown, so it never appears again
            // for that level.
            if (Controller._instance.curLevel <= 5 && PlayerPrefs.GetInt("explain_"+ Controller._instance.curLevel)==0){
                string _text = Controller._instance.language == Controller.Language.Chinese ? "c_" : "e_";
                // The sprite path picks a c_ or e_ prefix by language and appends the level
                // number, so level 3 in Chinese loads Texture/Explain/c_explain_3.
                explainImage.overrideSprite = Resources.Load("Texture/Explain/" + _text +"explain_" + Controller._instance.curLevel, typeof(Sprite)) as Sprite;
                explainImage.SetNativeSize();
                RectTransform rectTransform = explainImage.GetComponent<RectTransform>();
                // After SetNativeSize, both axes are cut to 75 percent, so an 800 by 600 sprite
                // ends at 600 by 450.
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width * 0.75f);
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height * 0.75f);
                //防止再次显示
                PlayerPrefs.SetInt("explain_" + Controller._instance.curLevel,1);
                explainBtn.gameObject.SetActive(true);
            }
        }else{
            passCurLevel.gameObject.SetActive(false);
            progress.gameObject.SetActive(false);
            curBestScore = PlayerPrefs.GetInt("bestScore_survival");
        }
        // Label text comes from languageList[0] followed by the cached best for the mode.
        bestScore.text = Controller._instance.languageList[0] + " :" + curBestScore;
        UpdateShowCrystal();
    }
    public void UpdateShowCrystal(){
        crystalText.text = Controller._instance.crystal.ToString();
    }
    public void HideBestScore(){
        if (bestScore.gameObject.activeSelf){
            bestScore.gameObject.SetActive(false);
        }
    }
    private void ShowCurLevel(){
        curLevelText.text = Controller._instance.languageList[5] + Controller._instance.curLevel.ToString();
    }
    public void UpdateCurScore(int score){
        curScoreText.text = score.ToString();
        // A new best is saved right away under the key for the current mode, so it persists even
        // if the run is not finished normally.
        if (score > curBestScore){
            curBestScore = score;
            PlayerPrefs.SetInt(Controller._instance.mode == Controller.Mode.Level ? "bestScore" : "bestScore_survival", curBestScore);
        }
    }
    public void UpdateProgressBar(int curPassItem , int curLevelNeedItem){
        if (Controller._instance.mode == Controller.Mode.Survival){ return; }
        // The cast forces float division: 3 of 4 items gives a slider value of 0.75 and an image
        // fill of 0.25, so the image shrinks as the slider grows. A curLevelNeedItem of 0 makes
        // the float division yield infinity or NaN instead of throwing.
        slider.value = (float)curPassItem / curLevelNeedItem;
        sliderImage.fillAmount = 1 - (slider.value);
    }
    public void PassCurLevelShow(){
        // Banner text is languageList[1] joined to the level number; enabling the Animator starts
        // its animation.
        passCurLevel.text = Controller._instance.languageList[1] + Controller._instance.curLevel;
        passCurLevel.gameObject.SetActive(true);
        passCurLevel.GetComponent<Animator>().enabled = true;
    }
    /// <summary>
    /// Must be started as a coroutine. After the delay it shows the overlay, fades its CanvasGroup
    /// to full opacity over 0.3 seconds, and passes the "death" style with the current score text.
    /// </summary>
    public IEnumerator GameOver(float wait){
        yield return new WaitForSeconds(wait);
        _complexPlane.gameObject.SetActive(true);
        _complexPlane.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
        complexPlane.PanelStyle("death", curScoreText.text);
    }
    private void OnPauseClick(){
        // Same overlay path as GameOver, with no delay and the "pause" style.
        _complexPlane.gameObject.SetActive(true);
        _complexPlane.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
        complexPlane.PanelStyle("pause", curScoreText.text);
    }
    private void OnExplainClick(BaseEventData data){
        // The button scales down to zero over 0.3 seconds and is deactivated only when that tween
        // completes.
        explainBtn.transform.DOScale(Vector3.zero,0.3f).onComplete = delegate {
            explainBtn.gameObject.SetActive(false);
        };
    }
}
