/*
 * Exercises the shop: buying items with crystals, selecting them, free items that unlock after a
 * page is opened or a capture is shared, and crystal packs bought through Store. Each test sets
 * Controller._instance.crystal directly, taps shop paths through Play.Do, and checks PlayerPrefs
 * keys such as theme_03 or selected_theme_00 along with the UI text. Active is shorthand for
 * Host.Find(path).activeSelf.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static bool Active(string path) { return Host.Find(path).activeSelf; }

    [Fact]
    public void BuyingWithCrystalsRaisesTheNextPrice()
    {
        using (Play play = new Play())
        {
            Controller._instance.crystal = 120;
            play.Do("tap menuPanel/shopBtn", "wait 0.5");
            Assert.Equal("50", play.Text("shopPanel/theme/content/3/priceText"));
            play.Do("tap shopPanel/theme/content/3");
            // Theme 3 costs 50, so 120 drops to 70. It is then selected and its price is hidden,
            // and theme 4 shows a price of 100.
            Assert.Equal(70, Controller._instance.crystal);
            Assert.Equal("70", play.Text("menuPanel/crystalText"));
            Assert.True(Active("shopPanel/theme/content/3/selectBtn/selected"));
            Assert.False(Active("shopPanel/theme/content/3/priceText"));
            Assert.Equal("100", play.Text("shopPanel/theme/content/4/priceText"));
            play.Do("tap shopPanel/theme/content/4");
            // At 70 the 100-crystal theme can't be bought: nothing is charged and its key theme_03
            // stays 0.
            Assert.Equal(70, Controller._instance.crystal);
            Assert.Equal(0, PlayerPrefs.GetInt("theme_03"));

            play.Do("tap shopPanel/faceBtn", "tap shopPanel/face/content/2", "tap shopPanel/effectBtn", "tap shopPanel/effect/content/2");
            // Face 2 takes 50 of the 70; the 20 left don't buy effect 2, so effect_02 stays 0.
            Assert.Equal(70 - 50, Controller._instance.crystal);
            Assert.Equal(1, PlayerPrefs.GetInt("face_02"));
            Assert.Equal(0, PlayerPrefs.GetInt("effect_02"));
        }
    }

    [Fact]
    public void SelectionDrivesTheNextGame()
    {
        using (Play play = new Play())
        {
            Controller._instance.crystal = 50;
            play.Do("tap menuPanel/shopBtn", "wait 0.5", "tap shopPanel/theme/content/3", "tap shopPanel/theme/content/1/selectBtn");
            Assert.Equal(0, PlayerPrefs.GetInt("selected_theme_00"));
            play.Do("tap shopPanel/backBtn", "wait 1");
            // Leaving the shop fills themeList with the selected theme only, and the next level's
            // Normal material uses that theme's texture, itemNormal_02.
            Assert.Equal(new[] { "theme_02" }, Controller._instance.themeList.ToArray());
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            Assert.Equal("itemNormal_02", ((Material)Controller._instance.materialArray[1]).mainTexture.name);
        }
    }

    [Fact]
    public void FreeItemsUnlockAfterLikeFollowOrShare()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/shopBtn", "wait 0.5");
            Assert.Contains("[open] https://play.google.com/", play.Do("tap shopPanel/theme/content/0", "wait 1"));
            // Opening the page is logged at once, but the theme unlocks, and is selected, only
            // after a further 1.5 s.
            Assert.Equal(0, PlayerPrefs.GetInt("theme_01"));
            play.Do("wait 1.5");
            Assert.Equal(1, PlayerPrefs.GetInt("theme_01"));
            Assert.Equal(1, PlayerPrefs.GetInt("selected_theme_01"));

            Assert.Contains("[open] https://www.facebook.com/", play.Do("tap shopPanel/faceBtn", "tap shopPanel/face/content/0", "wait 2.5"));
            Assert.Equal(1, PlayerPrefs.GetInt("face_01"));

            string shared = play.Do("tap shopPanel/effectBtn", "tap shopPanel/effect/content/0", "wait 1");
            Assert.Contains("[share] ", shared);
            // Sharing writes capture.png to the data folder and closes the share panel. The effect
            // unlocks only after another 4.5 s.
            Assert.True(File.Exists(Path.Combine(play.data, "capture.png")));
            Assert.Null(Host.Find("sharePanel(Clone)"));
            Assert.Equal(0, PlayerPrefs.GetInt("effect_01"));
            play.Do("wait 4.5");
            Assert.Equal(1, PlayerPrefs.GetInt("effect_01"));
        }
    }

    [Fact]
    public void CrystalPacksAskTheStore()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/shopBtn", "wait 0.5", "tap shopPanel/crystalBtn");
            Assert.Equal("x1000", play.Text("shopPanel/crystal/content/1/count"));
            Assert.Contains("[store] buy x1000 for 6", play.Do("tap shopPanel/crystal/content/1/buyBtn"));
            // While Store.Paid is false the request is only logged and no crystals are added; once
            // it is set, the same tap adds 1000.
            Assert.Equal(0, Controller._instance.crystal);
            Store.Paid = true;
            play.Do("tap shopPanel/crystal/content/1/buyBtn");
            Assert.Equal(1000, Controller._instance.crystal);
            Assert.Equal("1000", play.Text("menuPanel/crystalText"));
        }
    }
}
