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
            Assert.Contains("buttons: menuPanel/levelModeBth menuPanel/survivalModeBtn menuPanel/KTplayBtn menuPanel/signBtn", screen);
        }
    }
}
