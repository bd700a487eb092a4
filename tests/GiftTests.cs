/*
 * Checks the daily gift panel and the rewarded-video button. Each test boots the game through
 * Play, drives it with host commands, then reads button states, crystals and saved PlayerPrefs.
 * The gift test walks one data folder through several days, rewriting date keys and restarting
 * between claims, so its steps depend on the order they run in.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GiftTests
{
    /// <summary>
    /// Slot numbers are child names under signPanel, counted from 0; true means that slot's claim
    /// button can be tapped.
    /// </summary>
    static bool Open(int slot) { return Host.Find("signPanel/" + slot + "/getBtn").GetComponent<Button>().interactable; }
    /// <summary>
    /// Looks for a queued SignBtnShakeAnim invoke in Engine.invokes, which means the menu's sign
    /// button is still set to shake.
    /// </summary>
    static bool SignShakes() { return Engine.invokes.Exists(i => i.method == "SignBtnShakeAnim"); }

    [Fact]
    public void TodaysGiftIsGrantedOnce()
    {
        using (Play play = new Play())
        {
            play.Do("wait 0.5");
            Assert.True(SignShakes());
            // Opened twice before the tap: still one grant.
            play.Do("tap menuPanel/signBtn", "wait 0.5", "tap signPanel/backBtn", "wait 1", "tap menuPanel/signBtn", "wait 0.5");
            Assert.Equal("Daily Gift", play.Text("signPanel/signImage/Text"));
            Assert.True(Open(0));
            for (int i = 1; i < 7; i++) Assert.False(Open(i));
            play.Do("tap signPanel/0/getBtn");
            Assert.Equal(100, Controller._instance.crystal);
            Assert.Equal(1, PlayerPrefs.GetInt("getGiftCount"));
            Assert.False(Open(0));
            Assert.False(SignShakes());

            play.Do("tap signPanel/backBtn", "wait 1", "tap menuPanel/signBtn", "wait 0.5");
            Assert.Contains("refused", play.Do("tap signPanel/0/getBtn"));
            Assert.Equal(100, Controller._instance.crystal);

            // The next day offers the next slot (in the first week, a theme): the claim was stored under yesterday's key.
            System.DateTime yesterday = System.DateTime.Now.AddDays(-1);
            // Clears today's claim under the key built from Menu's date fields (year, two-digit
            // month, two-digit day) and marks yesterday as claimed; Restart keeps the same data
            // folder, so these prefs survive it.
            PlayerPrefs.SetInt(Menu.year.ToString() + Menu.month.ToString("00") + Menu.day.ToString("00"), 0);
            PlayerPrefs.SetInt(yesterday.ToString("yyyyMMdd"), 1);
            play.Restart();
            play.Do("wait 0.5", "tap menuPanel/signBtn", "wait 0.5");
            Assert.True(Open(1));
            play.Do("tap signPanel/1/getBtn");
            Assert.Equal(1, PlayerPrefs.GetInt("theme_01"));
            Assert.Equal(2, PlayerPrefs.GetInt("getGiftCount"));

            // A claim on January 11 does not stand for November 1.
            for (int slot = 2; slot < 4; slot++)
            {
                play.Restart();
                play.Do("wait 0.5");
                // Slot 2 gets month 1 and day 11, slot 3 gets month 11 and day 1. Without zero
                // padding both dates would read 2026111, so slot 3 opening shows the two days keep
                // separate records. The panel is opened only after these fields are set.
                Menu.year = 2026; Menu.month = slot == 2 ? 1 : 11; Menu.day = 12 - Menu.month;
                play.Do("tap menuPanel/signBtn", "wait 0.5");
                Assert.True(Open(slot));
                play.Do("tap signPanel/" + slot + "/getBtn");
            }
            // Two claims before the loop plus one per pass gives 4.
            Assert.Equal(4, PlayerPrefs.GetInt("getGiftCount"));
        }
    }

    [Fact]
    public void RewardVideoPaysFiftyThenCountsDown()
    {
        using (Play play = new Play())
        {
            play.Do("wait 1.5");
            Assert.Equal("00 : 00", play.Text("menuPanel/rewardBtn/timeText"));
            Assert.Contains("[ad] rewarded video", play.Do("tap menuPanel/rewardBtn"));
            Assert.Equal(50, Controller._instance.crystal);
            Assert.Equal("x50", play.Text("menuPanel/hint/hintText"));
            play.Do("wait 2");
            // After a claim the timer counts down from about thirty minutes, so two seconds later
            // it reads 29 : 5x. A tap during the countdown shows no ad and pays nothing.
            Assert.StartsWith("29 : 5", play.Text("menuPanel/rewardBtn/timeText"));
            Assert.DoesNotContain("[ad]", play.Do("tap menuPanel/rewardBtn", "wait 1"));
            Assert.Equal(50, Controller._instance.crystal);
        }
    }
}
