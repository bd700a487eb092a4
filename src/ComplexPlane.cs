/*
 * Drives the panel shown on pause and on death. PanelStyle picks which buttons show and, outside
 * pause in endless mode, passes the score to IOSManager.SetLeaderboardScore. A revive goes through
 * an IronSource rewarded video: the relive button sets a flag, and only the reward event that
 * follows calls Ball.Relive. Restart and home unpause, clear the tower under Controller and load
 * the scene. A repeating shake on the countdown text runs until the panel is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// The game-over and pause panel: revive after a rewarded video (once a run), continue, restart and
/// home, and the reward countdown.
/// </summary>
public class ComplexPlane : MonoBehaviour {
    public Text remainTimeText;
    private Text scoreText;
    private Button reliveBtn;
    private Button continueBtn;
    private Button restartBtn;
    private Button homeBtn;
    //只有复活按钮播放的视频才复活
    private bool isReliveVideo;

    void Awake(){
        scoreText      = transform.Find("scoreText").GetComponent<Text>();
        // remainTimeText is public but is assigned here, so any value set on the component is
        // replaced by the child found by name.
        remainTimeText = transform.Find("remainTimeText").GetComponent<Text>();
        reliveBtn      = transform.Find("reliveBtn").GetComponent<Button>();
        continueBtn    = transform.Find("continueBtn").GetComponent<Button>();
        restartBtn     = transform.Find("restartBtn").GetComponent<Button>();
        homeBtn        = transform.Find("homeBtn").GetComponent<Button>();

        reliveBtn.onClick.AddListener(OnReliveClick);
        continueBtn.onClick.AddListener(OnContinueClick);
        restartBtn.onClick.AddListener(OnRestartClick);
        homeBtn.onClick.AddListener(OnHomeClick);

        reliveBtn.transform.Find("Text").GetComponent<Text>().text   = Controller._instance.languageList[2];
        continueBtn.transform.Find("Text").GetComponent<Text>().text = Controller._instance.languageList[3];
        restartBtn.transform.Find("Text").GetComponent<Text>().text  = Controller._instance.languageList[4];

        // The handler stays subscribed for the panel's lifetime and is removed in OnDestroy, so
        // the static event no longer calls a destroyed panel.
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
    }

    void OnDisable(){
        // Disabling the panel stops the repeating shake that InvokeRemainTimeShakeAnim started, so
        // the shake must be started again after the panel is shown.
        CancelInvoke("RemainTimeShakeAnim");
    }

    void OnDestroy(){
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
    }

    public void PanelStyle(string style, string score){
        scoreText.text = score;
        continueBtn.gameObject.SetActive(style == "pause");
        // One revive a run: Ball.Relive sets isRelive and Ball.Start clears it.
        reliveBtn.gameObject.SetActive(style == "death" && !Controller._instance.isRelive);
        if (style == "pause") {
            Controller._instance.pause = true;
        } else if (Controller._instance.mode == Controller.Mode.Survival) {
            // Any style other than pause counts as a finished run here. score must be a whole
            // number in text, because long.Parse throws on anything else.
            GameObject.Find("Manager").GetComponent<IOSManager>().SetLeaderboardScore(long.Parse(score));
        }
    }

    void OnReliveClick(){
        // With no video ready the click does nothing and the flag stays clear.
        if (IronSource.Agent.isRewardedVideoAvailable()) {
            isReliveVideo = true;
            IronSource.Agent.showRewardedVideo();
        }
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement){
        // Rewards from videos shown elsewhere arrive on the same event and are ignored. Clearing
        // the flag means one video revives only once.
        if (!isReliveVideo) {
            return;
        }
        isReliveVideo = false;
        GameObject.FindGameObjectWithTag("Ball").GetComponent<Ball>().Relive();
    }

    void OnContinueClick(){
        Controller._instance.pause = false;
        gameObject.SetActive(false);
    }

    void OnRestartClick(){
        LoadScene("game");
    }

    void OnHomeClick(){
        LoadScene("menu");
    }

    // The tower hangs under Controller, which survives the load, so it is cleared as in Ball.PassCurLevel.
    void LoadScene(string scene){
        // Controller outlives the scene, so a pause left set would carry into the next one.
        Controller._instance.pause = false;
        StartCoroutine(Load(scene, 0));
        StartCoroutine(Controller._instance.DestroyAllChild(Controller._instance.transform, 0));
    }

    IEnumerator Load(string scene, float time){
        yield return new WaitForSeconds(time);
        SceneManager.LoadSceneAsync(scene);
    }

    public void ShowReaminTime(string time){
        remainTimeText.text = time;
    }

    public void InvokeRemainTimeShakeAnim(){
        // The first shake runs at once and then every 3 seconds, each lasting 1 second.
        InvokeRepeating("RemainTimeShakeAnim", 0, 3f);
    }

    void RemainTimeShakeAnim(){
        remainTimeText.transform.DOShakeScale(1f, 0.15f, 10, 90, true);
    }
}
