using UnityEngine;
using Xunit;

public class BoardTests
{
    [Fact]
    public void NameIsAskedOnceThenTheBoardShowsThePlayer()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/billboardPanel/billboardBtn", "wait 0.5");
            Assert.True(Host.Find("menuPanel/namePanel").activeSelf);
            Assert.Equal("Enter your name", play.Text("menuPanel/namePanel/Image/nameText"));
            play.Do("tap menuPanel/namePanel/Image/confirmBtn", "type menuPanel/namePanel/Image/nameText", "tap menuPanel/namePanel/Image/confirmBtn", "wait 0.5");
            Assert.True(Host.Find("menuPanel/namePanel").activeSelf);
            Assert.Equal("", PlayerPrefs.GetString("playerID"));

            play.Do("type menuPanel/namePanel/Image/nameText Ann", "tap menuPanel/namePanel/Image/confirmBtn", "wait 1");
            Assert.False(Host.Find("menuPanel/namePanel").activeSelf);
            string screen = play.Do("screen");
            Assert.Contains("menuPanel/billboardPanel/level/content/rankContainer(Clone)/name: Ann", screen);
            Assert.Contains("menuPanel/billboardPanel/level/self/rankNum: 1", screen);
            Assert.Contains("menuPanel/billboardPanel/survival/self/name: Ann", screen);
            Assert.Contains("menuPanel/billboardPanel/level/count: 1", screen);
            Assert.Equal(0, Host.Find("menuPanel/billboardPanel").transform.position.y);
        }
    }

    static LevelDataCallBack Upload(string id, int level)
    {
        LevelDataCallBack callBack = new LevelDataCallBack();
        DataManager.Instance.UpLoadLevelData(id, level, callBack);
        return callBack;
    }

    [Fact]
    public void TopTenRanksCountsAndUploadRules()
    {
        using (Play play = new Play())
        {
            int[] levels = { 5, 9, 9, 3, 12, 7, 7, 1, 4, 8, 6, 2 };
            for (int i = 0; i < levels.Length; i++) Upload("p" + i, levels[i]);

            LevelDataCallBack top = new LevelDataCallBack();
            DataManager.Instance.GetTopTenLevelData(7, top);
            Assert.Equal(10, top.TopTen.Count);
            Assert.Equal(new[] { 12, 9, 9, 8, 7, 7, 6, 5, 4, 3 }, top.TopTen.ConvertAll(m => m.levelIndex.Get()));
            Assert.Equal(5, top.ranking);
            CountDataCallBack count = new CountDataCallBack();
            DataManager.Instance.GetLevelUserCount(count);
            Assert.Equal(12, count.count);

            Assert.Equal(DataErrorType.UpdateDataError, Upload("p4", 11).dataErrorType);
            Assert.Equal(DataErrorType.Right, Upload("p4", 12).dataErrorType);
            LevelDataCallBack self = new LevelDataCallBack();
            DataManager.Instance.GetLevelByID("p4", self);
            Assert.Equal(12, self.self.levelIndex.Get());

            DataManager.Instance.UpLoadSurvivalData("p1", 40, null);
            SurvivaDataCallBack equal = new SurvivaDataCallBack();
            DataManager.Instance.UpLoadSurvivalData("p1", 40, equal);
            Assert.Equal(DataErrorType.UpdateDataError, equal.dataErrorType);

            // The store survives a restart of the program.
            play.Restart();
            play.Do("wait 0.1");
            DataManager.Instance.GetLevelUserCount(count);
            Assert.Equal(12, count.count);
        }
    }
}
