/*
 * Builds a share card in Start: the logo sprite follows the current language, and the texts show
 * the saved current level and best survival score, which read as 0 when never saved. After the QR
 * sprite is set, Des destroys the whole panel one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SharePanel : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {
        Image logo = transform.Find("logoImage").GetComponent<Image>();
        // A missing sprite makes the cast yield null, leaving the image with no override.
        logo.overrideSprite = Controller._instance.language == Controller.Language.Chinese ? Resources.Load("Texture/SharePanel/c_logo", typeof(Sprite)) as Sprite : Resources.Load("Texture/SharePanel/e_logo", typeof(Sprite)) as Sprite;
        logo.SetNativeSize();
        transform.Find("desText").GetComponent<Text>().text = Controller._instance.languageList[21];
        transform.Find("curLvText").GetComponent<Text>().text = Controller._instance.languageList[22] + " " + PlayerPrefs.GetInt("curLevel");
        transform.Find("bestScoreText").GetComponent<Text>().text = PlayerPrefs.GetInt("bestScore_survival").ToString();
        transform.Find("QR").GetComponent<Image>().overrideSprite = Resources.Load("Texture/SharePanel/QR_android", typeof(Sprite)) as Sprite;
        StartCoroutine(Des());
    }

    IEnumerator Des()
    {
        // Waiting one frame lets the filled-in card render once before it is destroyed.
        yield return null;
        Destroy(this.gameObject);
    }
}
