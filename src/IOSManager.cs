/*
 * Signs the local player into Game Center at Start and reports scores to the "Score" leaderboard
 * once signed in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class IOSManager : MonoBehaviour
{
    public bool GameCenterState;//判断游戏中心是否启动

    public string userName;
    public string userID;

    private string leaderboardID = "Score";

    void Start()
    {
        Social.localUser.Authenticate(HandleAuthenticated); //游戏中心验证
    }

    /// <summary>
    /// GameCenterState holds the sign-in result; userName and userID are filled only on success.
    /// </summary>
    void HandleAuthenticated(bool success)
    {
        GameCenterState = success;
        if (success)
        {
            userName = Social.localUser.userName;//用户名
            userID = Social.localUser.id;//ID
        }
    }

    public void SetLeaderboardScore(long score)
    {
        // Without sign-in the score is dropped with no retry.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardID, HandleScoreReported);
        }
    }

    void HandleScoreReported(bool success)
    {
        // The outcome is only logged.
        Debug.Log("*** HandleScoreReported: success = " + success);
    }


    void HandleScoresBack(UnityEngine.SocialPlatforms.IScore[] scores)
    {
        Social.LoadScores(leaderboardID, HandleScoresBack);
    }
}
