/*
 * Checks the start menu a fresh Play shows: its labels, crystal count and button order, and that
 * the language file, font size and logo follow the culture given to Play.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void MenuShowsModesCrystalsAndButtons()
    {
        using (Play play = new Play())
        {
            string screen = play.Do("screen");
            Assert.Contains("scene menu", screen);
            Assert.Contains("menuPanel/levelModeBth/Text: Level Mode", screen);
            Assert.Contains("menuPanel/survivalModeBtn/Text: Endless Mode", screen);
            Assert.Contains("menuPanel/crystalText: 0", screen);
            // The buttons are listed in this exact order.
            Assert.Contains("buttons: menuPanel/levelModeBth menuPanel/survivalModeBtn menuPanel/KTplayBtn menuPanel/signBtn", screen);
        }
    }
}

public class LanguageTests
{
    [Theory]
    [InlineData("en-US", "Level Mode", 57, "e_logo")]
    [InlineData("zh-CN", "关卡模式", 80, "c_logo")]
    public void MenuTakesTheLanguageFileOfTheSystemLanguage(string culture, string levelMode, int fontSize, string logo)
    {
        using (Play play = new Play(culture: culture))
        {
            // Entry 9 of languageList is the level-mode label; each culture comes with its own
            // label, font size and logo sprite.
            Assert.Equal(levelMode, Controller._instance.languageList[9]);
            UnityEngine.UI.Text text = Host.Find("menuPanel/levelModeBth/Text").GetComponent<UnityEngine.UI.Text>();
            Assert.Equal(levelMode, text.text);
            Assert.Equal(fontSize, text.fontSize);
            Assert.Equal(logo, Host.Find("menuPanel/logo").GetComponent<UnityEngine.UI.Image>().overrideSprite.name);
        }
    }
}
