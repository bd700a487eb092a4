// Stand-in for the KTPlay community SDK: the community and login views are only printed; the
// delegates given are kept in fields so a test can call them.
using System;
using UnityEngine;

public static class KTPlay
{
    public static Action soundStartDelegate;
    public static Action soundStopDelegate;

    public static void Show() { Debug.Log("[ktplay] community"); }
    public static void SetSoundStartDelegate(Action d) { soundStartDelegate = d; }
    public static void SetSoundStopDelegate(Action d) { soundStopDelegate = d; }
}

public static class KTAccountManager
{
    public delegate void KTShowLoginViewDelegate(object user, object error);

    public static KTShowLoginViewDelegate showLoginViewDelegate;

    public static void ShowLoginView(bool closeable, KTShowLoginViewDelegate d)
    {
        Debug.Log("[ktplay] login view");
        showLoginViewDelegate = d;
    }
}
