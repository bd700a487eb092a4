/*
 * Rating prompt: Awake fills the description and both button labels from language entries 6 to 8
 * and wires the buttons. Refusing only hides the panel. Accepting opens the store's review page,
 * records the choice in PlayerPrefs and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class RateFace : MonoBehaviour {
    Text des;
    Text refusedText;
    Text acceptText;
    Button refusedBtn;
    Button acceptBtn;
	// Use this for initialization
	void Awake () {
	
        des = transform.Find("desText").GetComponent<Text>();
        refusedBtn = transform.Find("refusedBtn").GetComponent<Button>();
        refusedBtn.onClick.AddListener(OnRefusedClick);
        acceptBtn = transform.Find("acceptBtn").GetComponent<Button>();
        acceptBtn.onClick.AddListener(OnAcceptClick);

        refusedText = refusedBtn.transform.Find("Text").GetComponent<Text>();
        acceptText = acceptBtn.transform.Find("Text").GetComponent<Text>();
        des.text = Controller._instance.languageList[6];
        refusedText.text = Controller._instance.languageList[7];
        acceptText.text = Controller._instance.languageList[8];
    }

    void OnRefusedClick()
    {
        gameObject.SetActive(false);
    }
    void OnAcceptClick()
    {

        // Builds the review link with the app identifier placed after "id" in the path.
        string url = string.Format("itms-apps://itunes.apple.com/cn/app/id{0}?mt=8&action=write-review", "YOUR_APP_ID");
        Application.OpenURL(url);
        // Stores rate as 1 so the acceptance persists across sessions.
        PlayerPrefs.SetInt("rate", 1);
        gameObject.SetActive(false);
    }



}
