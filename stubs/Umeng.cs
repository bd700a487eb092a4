// Stand-in for the Umeng analytics SDK: level events are printed instead of sent.
using UnityEngine;

namespace Umeng
{
    public static class GA
    {
        public static void StartLevel(string level) { Debug.Log("[umeng] start " + level); }
        public static void FailLevel(string level) { Debug.Log("[umeng] fail " + level); }
        public static void FinishLevel(string level) { Debug.Log("[umeng] finish " + level); }
    }
}
