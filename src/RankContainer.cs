/*
 * Fills one leaderboard row by writing rank, name and score into its child Text objects named
 * rankNum, name and score.
 */
using UnityEngine;
using UnityEngine.UI;
public class RankContainer : MonoBehaviour {


    public void GetRankInfo(string rankNum, string playerName, string score)
    {
        transform.Find("rankNum").GetComponent<Text>().text = rankNum;
        transform.Find("name").GetComponent<Text>().text = playerName;
        transform.Find("score").GetComponent<Text>().text = score;
    }
}
