/*
 * Builds the two leaderboards. For the level table and the endless table alike, it uploads the
 * player's values when a playerID is stored and asks DataManager for the player's own row. It then
 * asks for the top ten relative to that row's value and fills the board with one copied row per
 * entry plus a separate self row. The player count arrives on its own callback. Every step is
 * chained through callback events, so each board fills whenever DataManager answers, in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboard: a level board and an endless board, each with the top ten, the player's own
/// row and the number of players, read from the Bmob tables through DataManager.
/// </summary>
public class BillboardPanel : MonoBehaviour {
    private GameObject rankContainer;
    private Transform level;
    private Transform survival;

    void Awake(){
        rankContainer = Resources.Load("Prefab/UI/rankContainer", typeof(GameObject)) as GameObject;
        level    = transform.Find("level");
        survival = transform.Find("survival");
        // Controller._instance must already exist when this wakes. The menu builds Manager, which
        // holds Controller, before the Canvas.
        level.Find("title").GetComponent<Text>().text    = Controller._instance.languageList[23];
        survival.Find("title").GetComponent<Text>().text = Controller._instance.languageList[24];
    }

    public void GetRankInfo(){
        string playerID = PlayerPrefs.GetString("playerID");
        // An empty or missing playerID means no uploads and no own row: the top ten are requested
        // with value 0 and the self row stays hidden.
        bool hasID = !string.IsNullOrEmpty(playerID);
        if (hasID) {
            // An upload's selfBackEvent is not raised on every failure, so nothing waits on it.
            DataManager.Instance.UpLoadLevelData(playerID, PlayerPrefs.GetInt("curLevel"), null);
            DataManager.Instance.UpLoadSurvivalData(playerID, PlayerPrefs.GetInt("bestScore_survival"), null);
        }

        //关卡排行
        LevelDataCallBack levelSelf = new LevelDataCallBack();
        levelSelf.selfBackEvent += delegate {
            // NotFindData is read as no row for this player, which hides the self row. Any other
            // outcome passes self on as it stands.
            LevelTopTen(levelSelf.dataErrorType == DataErrorType.NotFindData ? null : levelSelf.self);
        };
        if (hasID) {
            DataManager.Instance.GetLevelByID(playerID, levelSelf);
        } else {
            LevelTopTen(null);
        }
        CountDataCallBack levelCount = new CountDataCallBack();
        levelCount.countBackEvent += delegate { ShowCount(level, levelCount); };
        DataManager.Instance.GetLevelUserCount(levelCount);

        //无尽排行
        SurvivaDataCallBack survivalSelf = new SurvivaDataCallBack();
        survivalSelf.selfBackEvent += delegate {
            SurvivalTopTen(survivalSelf.dataErrorType == DataErrorType.NotFindData ? null : survivalSelf.self);
        };
        if (hasID) {
            DataManager.Instance.GetSurivalByID(playerID, survivalSelf);
        } else {
            SurvivalTopTen(null);
        }
        CountDataCallBack survivalCount = new CountDataCallBack();
        survivalCount.countBackEvent += delegate { ShowCount(survival, survivalCount); };
        DataManager.Instance.GetSurivalUserCount(survivalCount);
    }

    void LevelTopTen(LevelModel self){
        // The player's level, or 0 without a row, is sent with the top-ten request. The rank
        // DataManager returns for it becomes the self row's rank.
        int value = self == null ? 0 : self.levelIndex.Get();
        LevelDataCallBack topTen = new LevelDataCallBack();
        topTen.rankBackEvent += delegate {
            List<KeyValuePair<string, int>> rows = topTen.TopTen.ConvertAll(m => new KeyValuePair<string, int>(m.ID, m.levelIndex.Get()));
            ShowBoard(level, rows, self == null ? null : self.ID, topTen.ranking, value);
        };
        DataManager.Instance.GetTopTenLevelData(value, topTen);
    }

    void SurvivalTopTen(SurvivalModel self){
        int value = self == null ? 0 : self.theHighestScore.Get();
        SurvivaDataCallBack topTen = new SurvivaDataCallBack();
        topTen.rankBackEvent += delegate {
            List<KeyValuePair<string, int>> rows = topTen.TopTen.ConvertAll(m => new KeyValuePair<string, int>(m.ID, m.theHighestScore.Get()));
            ShowBoard(survival, rows, self == null ? null : self.ID, topTen.ranking, value);
        };
        DataManager.Instance.GetTopTenSurvivalData(value, topTen);
    }

    void ShowBoard(Transform board, List<KeyValuePair<string, int>> rows, string selfID, int selfRank, int selfValue){
        Transform content = board.Find("content");
        // Old rows are cleared before new ones are copied in, so asking again replaces the board
        // rather than adding to it.
        for (int i = 0; i < content.childCount; i++) {
            Destroy(content.GetChild(i).gameObject);
        }
        int rank = 0;
        for (int i = 0; i < rows.Count; i++) {
            // Equal values share a rank, as DataManager counts the player's own rank.
            if (i == 0 || rows[i].Value != rows[i - 1].Value) {
                // Worked example: values 9, 9, 7 get ranks 1, 1, 3. A tie keeps the first row's
                // rank, and the next value takes its own position.
                rank = i + 1;
            }
            GameObject row = Instantiate(rankContainer, content);
            row.GetComponent<RankContainer>().GetRankInfo(rank.ToString(), rows[i].Key, rows[i].Value.ToString());
        }
        Transform self = board.Find("self");
        self.gameObject.SetActive(selfID != null);
        if (selfID != null) {
            self.GetComponent<RankContainer>().GetRankInfo(selfRank.ToString(), selfID, selfValue.ToString());
        }
    }

    void ShowCount(Transform board, CountDataCallBack callBack){
        // On any error the count text is left as it was.
        if (callBack.dataErrorType == DataErrorType.Right) {
            board.Find("count").GetComponent<Text>().text = callBack.count.ToString();
        }
    }
}
