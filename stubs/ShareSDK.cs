// Stand-in for the ShareSDK social sharing plug-in: the share sheet is only printed.
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public void ShowPlatformList(object platforms, ShareContent content, int x, int y)
        {
            Debug.Log("[share] " + content.shareType + " " + content.imagePath);
        }
    }

    public class ShareContent
    {
        internal string imagePath;
        internal int shareType;

        public void SetImagePath(string path) { imagePath = path; }
        public void SetShareType(int type) { shareType = type; }
    }

    public static class ContentType
    {
        public const int Image = 2;
    }
}
