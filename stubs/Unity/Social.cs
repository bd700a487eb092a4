// Stand-in for Unity's Social API on Game Center (a sign-in service, not rebuilt): a local player
// signs in at once; a reported score is printed and succeeds.
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine.SocialPlatforms
{
    public interface IScore { }
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get { return "Player"; } }
        public string id { get { return "G:1"; } }
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("[gamecenter] signed in " + userName);
            callback(true);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser = new GameCenterLocalUser();
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[gamecenter] score " + score + " to " + board);
            callback(true);
        }
        public static void LoadScores(string board, Action<IScore[]> callback) { callback(new IScore[0]); }
    }
}
