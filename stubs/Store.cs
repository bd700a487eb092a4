// Stand-in for the app store's billing, for the real-money crystal packs: nothing is charged; the
// answer is Paid, which only a test's own code sets.
using System;
using UnityEngine;

public static class Store
{
    public static bool Paid;

    public static void Buy(int count, int price, Action<bool> answer)
    {
        Debug.Log("[store] buy x" + count + " for " + price);
        answer(Paid);
    }

    public static void Reset() { Paid = false; }
}
