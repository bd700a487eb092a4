/*
 * Name-entry dialog opened from the Menu two levels up the hierarchy. Start fills the labels from
 * language entries 18 to 20 and puts the prompt text into the input field. Confirm saves the typed
 * name as "playerID" in PlayerPrefs, while Cancel saves nothing; both then shrink the panel and
 * open the billboard panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class NamePanel : MonoBehaviour {
    Button confirmBtn;
    Button cancelBtn;
    Text nameText;
    Text confirmText;
    Text cancelText;
    Menu menu;
	// Use this for initialization
	void Start () {
		menu = transform.parent.parent.GetComponent<Menu>();
        confirmBtn = transform.Find("Image/confirmBtn").GetComponent<Button>();
        cancelBtn = transform.Find("Image/cancelBtn").GetComponent<Button>();
        confirmBtn.onClick.AddListener(OnConfirmClick);
        cancelBtn.onClick.AddListener(OnCancelClick);
        nameText = transform.Find("Image/nameText").GetComponent<Text>();
        confirmText = confirmBtn.transform.Find("Text").GetComponent<Text>();
        cancelText = cancelBtn.transform.Find("Text").GetComponent<Text>();
        confirmText.text = Controller._instance.languageList[18];
        cancelText.text = Controller._instance.languageList[19];
        // Prefilling the input with the prompt lets OnConfirmClick treat unchanged text as no name
        // given.
        nameText.GetComponent<InputField>().text = Controller._instance.languageList[20];
    }

    void OnConfirmClick() {
        // Empty text or the untouched prompt is rejected and the prompt restored, so the shrink
        // never starts.
        if (string.IsNullOrEmpty(nameText.text) || nameText.text == Controller._instance.languageList[20])
        {
            nameText.GetComponent<InputField>().text = Controller._instance.languageList[20];
            return;
        }
        PlayerPrefs.SetString("playerID",nameText.text);
        // The panel is disabled only after the shrink ends; the scale stays at zero, so
        // reopening needs it reset.
        transform.DOScale(Vector3.zero,Menu.animTime).onComplete=delegate {
            menu.CallBillboardPanel();
            gameObject.SetActive(false);
        };
    }
    void OnCancelClick() {
        transform.DOScale(Vector3.zero, Menu.animTime).onComplete = delegate {
            menu.CallBillboardPanel();
            gameObject.SetActive(false);
        };
    }
}
