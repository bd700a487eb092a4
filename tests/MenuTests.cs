/*
 * Drives the main menu through Play and checks each feature by what it prints, what it saves in
 * PlayerPrefs and which objects it leaves active. The features are the settings toggles, the link
 * and community buttons, the rate prompt, the Game Center score and the background bubbles.
 * Several tests start a round from the menu and end it on a Death tile with HitDeath and Dead. The
 * game-over path then runs with the settings just changed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SettingsSwitchSoundShakeDeathAnimationAndMusic()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/setBtn", "wait 0.5");
            // A zero rotation after half a second shows the settings bar has finished opening
            // before its buttons are tapped.
            Assert.Equal(Vector3.zero, Host.Find("menuPanel/setBtn/setBar").transform.localEulerAngles);
            play.Do("tap menuPanel/setBtn/setBar/soundBtn", "tap menuPanel/setBtn/setBar/shakeBtn", "tap menuPanel/setBtn/setBar/deathAnimBtn", "tap menuPanel/setBtn/setBar/musicBtn");
            Assert.Equal("sound_off", Host.Find("menuPanel/setBtn/setBar/soundBtn").GetComponent<Image>().overrideSprite.name);
            Assert.Equal(0, PlayerPrefs.GetInt("music"));
            Assert.False(Controller._instance.GetComponent<MusicManager>().bgmAudio.enabled);
            play.Do("tap menuPanel/setBtn", "wait 0.5");
            Assert.False(Host.Find("menuPanel/setBtn/setBar").activeSelf);

            play.Do("tap menuPanel/levelModeBth", "wait 1");
            play.HitDeath(4);
            play.Dead();
            string printed = play.printed.ToString();
            // Sound is checked only from the round's start, since taps made while sound was still
            // on may print sound lines. Vibration is checked over the whole output, and the death
            // animation by the absence of its clone.
            Assert.DoesNotContain("[sound]", printed.Substring(printed.IndexOf("[umeng] start")));
            Assert.DoesNotContain("[vibrate]", printed);
            Assert.Null(GameObject.Find("deathAnim(Clone)"));
        }
    }

    [Fact]
    public void LinksAndCommunityOpen()
    {
        using (Play play = new Play())
        {
            string printed = play.Do("tap menuPanel/appBtn", "wait 0.5", "tap menuPanel/appBtn/appBar/facebookBtn",
                "tap menuPanel/appBtn/appBar/qqBtn", "tap menuPanel/appBtn/appBar/twitterBtn", "tap menuPanel/KTplayBtn");
            // Each link tap prints an [open] line with its target, and the community button prints
            // both a community line and a login view line.
            Assert.Contains("[open] https://www.facebook.example/player.page", printed);
            Assert.Contains("[open] www.baidu.com", printed);
            Assert.Contains("[open] https://twitter.example/PlayerPage", printed);
            Assert.Contains("[ktplay] community", printed);
            Assert.Contains("[ktplay] login view", printed);
        }
    }

    [Fact]
    public void RatePromptShowsOnceADayOnAnIPhone()
    {
        using (Play play = new Play("IPhonePlayer"))
        {
            // Game time is set before the first round, so the prompt shows when that round begins.
            Controller._instance.gameTime = 901;
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            Assert.Contains("rateFace/desText: Enjoying the game? Please rate it!", play.Do("screen"));
            play.Do("tap rateFace/refusedBtn");
            Assert.False(Host.Find("rateFace").activeSelf);

            play.Do("tap pauseBtn", "tap complexPlane/restartBtn", "wait 1");
            // Refusing leaves today marked, so a same-day restart shows no prompt. Resetting
            // today's rate key to 0 lets the next restart show it again.
            Assert.False(Host.Find("rateFace").activeSelf);
            PlayerPrefs.SetInt("rate" + System.DateTime.Now.ToString("yyyyMMdd"), 0);
            play.Do("tap pauseBtn", "tap complexPlane/restartBtn", "wait 1");
            Assert.Contains("[open] itms-apps://", play.Do("tap rateFace/acceptBtn"));
            Assert.Equal(1, PlayerPrefs.GetInt("rate"));
            // The prompt's day mark leaves today's gift to take.
            play.Do("tap pauseBtn", "tap complexPlane/homeBtn", "wait 1", "tap menuPanel/signBtn", "wait 0.5");
            // The prompt's key carries the rate prefix, so it does not mark today's gift as
            // claimed.
            Assert.True(Host.Find("signPanel/0/getBtn").GetComponent<Button>().interactable);
        }
    }

    [Fact]
    public void GameCenterSignsInAndTakesTheEndlessScore()
    {
        using (Play play = new Play())
        {
            Assert.Contains("[gamecenter] signed in Player", play.printed.ToString());
            play.Do("tap menuPanel/survivalModeBtn", "wait 1");
            // Drop lets the ball fall through one gap, so the round ends with a score of 1 once
            // HitDeath kills the ball.
            play.Drop();
            play.HitDeath(4);
            play.Dead();
            Assert.Contains("[gamecenter] score 1 to Score", play.printed.ToString());
        }
    }

    [Fact]
    public void MenuBackgroundBubblesMoveAndRespawn()
    {
        using (Play play = new Play())
        {
            Transform bubble = Camera.main.transform.Find("bg/coment_0");
            Assert.True(Camera.main.transform.Find("bg").GetComponent<Bg>().enabled);
            Assert.True(bubble.gameObject.activeSelf);
            Vector3 start = bubble.localPosition;
            bool moved = false, respawned = false;
            // 360 steps of about a sixtieth of a second cover roughly six seconds. moved turns
            // true once the bubble gets farther from its start, and respawned once it then gets
            // closer, as it does after being sent back.
            for (int i = 0; i < 360; i++)
            {
                float before = Vector3.Distance(start, bubble.localPosition);
                play.Do("wait 0.0167");
                float after = Vector3.Distance(start, bubble.localPosition);
                moved |= after > before;
                respawned |= moved && after < before;
            }
            Assert.True(respawned);
        }
    }
}
