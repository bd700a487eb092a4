/*
 * Drives the game from the menu into level mode through the Play harness and checks the death,
 * pause and restart panels. Each test keeps Play in a using block, sends commands through Do ("tap
 * path", "wait seconds", "screen"), and reads effects from the returned text, the printed log,
 * Host.Find and Controller._instance. The complexPlane buttons exist only after a level is started
 * and the ball is brought onto a Death tile with HitDeath and then Dead, so that order must be
 * kept.
 */
using UnityEngine;
using Xunit;

public class PanelTests
{
    [Fact]
    public void DeathOffersOneReviveThroughARewardedVideo()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            // The returned Death tile is kept so that, after the revive, the test can check its
            // tag and that the ball sits above it.
            Transform death = play.HitDeath(4);
            play.Dead();
            string screen = play.Do("screen");
            Assert.Contains("complexPlane/scoreText: 0", screen);
            Assert.Contains("[vibrate]", play.printed.ToString());
            Assert.Contains("[sound] death 1.0", play.printed.ToString());
            Assert.NotNull(GameObject.Find("deathAnim(Clone)"));
            // The first death offers reliveBtn; continueBtn appears only on the pause panel.
            Assert.Contains("complexPlane/reliveBtn", screen);
            Assert.DoesNotContain("complexPlane/continueBtn", screen);

            // The revive first plays a rewarded video; after two seconds the panel is hidden and
            // the run goes on.
            Assert.Contains("[ad] rewarded video", play.Do("tap complexPlane/reliveBtn", "wait 2"));
            Assert.False(Host.Find("complexPlane").activeSelf);
            Assert.False(Controller._instance.GameOver);
            // The tile that killed the ball is retagged Normal, so it can't end the run again.
            Assert.Equal("Normal", death.tag);
            Assert.True(Play.Ball.transform.position.y > death.position.y);

            // The revive's shield takes the next Death tile; the one after ends the run with no revive.
            Play.Align(1, 0);
            play.HitDeath(5);
            Assert.False(Controller._instance.GameOver);
            play.HitDeath(6);
            play.Dead();
            screen = play.Do("screen");
            // Once the single revive is spent, the panel offers restart instead.
            Assert.Contains("complexPlane/restartBtn", screen);
            Assert.DoesNotContain("complexPlane/reliveBtn", screen);
        }
    }

    [Fact]
    public void PauseStopsTheBallAndContinueResumes()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/levelModeBth", "wait 1", "tap pauseBtn");
            Assert.Contains("complexPlane/continueBtn", play.Do("screen"));
            float y = Play.Ball.transform.position.y;
            play.Do("wait 1");
            // While paused the ball's height stays exactly the same through a full second of
            // waiting.
            Assert.Equal(y, Play.Ball.transform.position.y);
            play.Do("tap complexPlane/continueBtn", "wait 0.5");
            Assert.False(Host.Find("complexPlane").activeSelf);
            Assert.NotEqual(y, Play.Ball.transform.position.y);
        }
    }

    [Fact]
    public void RestartBuildsAFreshLevelAndHomeKeepsCrystals()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            // Crystals are set, and the theme texture is captured, so the test can check that both
            // survive a restart.
            Controller._instance.crystal = 7;
            Texture theme = ((Material)Controller._instance.materialArray[1]).mainTexture;
            play.HitDeath(4);
            play.Dead();
            play.Do("tap complexPlane/restartBtn", "wait 1");
            Assert.Equal("Level 1", play.Text("progress/curLevel/Text"));
            // A restarted level 1 again has 20 layers.
            Assert.Equal(20, Play.Tower.childCount);
            Assert.Same(theme, ((Material)Controller._instance.materialArray[1]).mainTexture);

            play.Do("tap pauseBtn", "tap complexPlane/homeBtn", "wait 1");
            Assert.Contains("scene menu", play.Do("screen"));
            Assert.Equal(0, Play.Tower.childCount);
            // Restart rebuilds the menu from saved state, so reading 7 shows that the crystals
            // were persisted.
            play.Restart();
            Assert.Equal("7", play.Text("menuPanel/crystalText"));
        }
    }
}
