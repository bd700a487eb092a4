/*
 * Plays level and endless modes through the Play harness and checks scoring, tower layout, saved
 * records, pickups and the help image. Play.Align and Play.Turn rotate chosen layers so the ball
 * falls through or lands on a given tile. Drop lets the ball pass one layer, and Until waits for a
 * condition up to a time limit. Results are read from UI text, PlayerPrefs keys and the printed
 * log. Each test runs inside its own using block, so every one starts again from the menu.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
    [Fact]
    public void LevelModeScoresCombosFireAndDeath()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            Assert.Equal("Level 1", play.Text("progress/curLevel/Text"));
            Assert.Equal(20, Play.Tower.childCount);
            // The last of the 20 layers, index 19, carries the Finish tile.
            Assert.Equal("Finish", Play.Tower.GetChild(19).Find("part").GetChild(0).tag);

            float yaw = Play.Tower.localEulerAngles.y;
            play.Do("drag -5");
            // A drag of -5 turns the tower by 30 degrees. The modulo keeps the expected angle in
            // range, so 345 becomes 15. It is compared to 3 decimals.
            Assert.Equal((yaw + 30) % 360, Play.Tower.localEulerAngles.y, 3);

            play.Drop();
            Assert.Equal("1", play.Text("curScore"));
            // One passed layer out of 20 puts the progress slider at 0.05.
            Assert.Equal(0.05f, Host.Find("progress/slider").GetComponent<UnityEngine.UI.Slider>().value, 3);
            Assert.False(Host.Find("bestScore").activeSelf);
            // Only the level-mode best is written; the survival key stays 0.
            Assert.Equal(1, PlayerPrefs.GetInt("bestScore"));
            Assert.Equal(0, PlayerPrefs.GetInt("bestScore_survival"));
            Assert.Contains("[sound] rebound 1.0", play.printed.ToString());
            // The face sits 0.15 in front of the ball, on negative z.
            Assert.Equal(Play.Ball.transform.position + new Vector3(0, 0, -0.15f), GameObject.Find("face").transform.position);

            // Three passes in a row (1 + 2 + 3) set the ball on fire; the tile it meets is smashed for 3.
            Play.Align(1, 0);
            Play.Align(2, 0);
            Play.Align(3, 90);
            Play.Align(4, 90);
            play.Turn(Play.NextLayer(), 315);
            play.Do("wait 2");
            // The earlier drop gave 1, the combo adds 1 + 2 + 3 and the smash adds 3: 1 + 6 + 3 =
            // 10. Five layers are gone, leaving 15 of the 20.
            Assert.Equal("10", play.Text("curScore"));
            Assert.Equal(15, Play.Tower.childCount);
            // The ball is still drawn after the smash.
            Assert.True(Play.Ball.GetComponent<MeshRenderer>().enabled);

            // A Death tile ends the run.
            play.HitDeath(4);
            // The run must end within half a second of touching the Death tile.
            play.Until(() => Controller._instance.GameOver, 0.5f);
            Assert.Contains("[umeng] fail level-1", play.printed.ToString());
        }
    }

    [Fact]
    public void FinishLayerCompletesTheLevel()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            // Layers 1 to 18 are lined up so the ball can fall straight down to the Finish layer.
            for (int i = 1; i < 19; i++) Play.Align(i, 0);
            play.Turn(Play.NextLayer(), 315);
            play.Until(() => Controller._instance.GameOver, 8);
            Assert.Equal("Passed level 1", play.Text("passCurLevel"));
            // Finishing saves curLevel as 2.
            Assert.Equal(2, PlayerPrefs.GetInt("curLevel"));
            Assert.Contains("[umeng] finish level-1", play.printed.ToString());
            play.Do("wait 2.5");
            Assert.Equal("Level 2", play.Text("progress/curLevel/Text"));
            // After 2.5 s level 2 is built with one more layer than level 1, so 21.
            Assert.Equal(21, Play.Tower.childCount);
        }
    }

    [Fact]
    public void EndlessModeBuildsBatchesAndKeepsTheBest()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/survivalModeBtn", "wait 1");
            Assert.False(Host.Find("progress").activeSelf);
            // Endless mode hides the progress bar and starts with 11 layers.
            Assert.Equal(11, Play.Tower.childCount);
            play.Drop();
            Assert.Equal("1", play.Text("curScore"));
            // After the first pass 10 layers remain and a batch of 15 is added, giving 25.
            Assert.Equal(10 + 15, Play.Tower.childCount);
            Assert.Equal(1, PlayerPrefs.GetInt("bestScore_survival"));
            Assert.Contains("[umeng] start Limitless", play.printed.ToString());
        }
    }

    [Fact]
    public void CrystalAndShieldPickups()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            Transform layer = Play.NextLayer();
            play.Turn(layer, 0);
            Transform tile = layer.Find("part").GetChild(0);
            // The crystal is placed as a child of the tile the ball will land on.
            Object.Instantiate(Resources.Load("Prefab/crystal", typeof(GameObject)), tile);
            play.Do("wait 1.5");
            Assert.Equal("1", play.Text("crystal/Text"));
            Assert.Equal(1, Controller._instance.crystal);

            // The grow pickup: the face keeps its grown size through the end shake, then returns.
            Transform face = GameObject.Find("face").transform;
            Vector3 normal = face.localScale;
            GameObject grow = (GameObject)Object.Instantiate(Resources.Load("Prefab/shield", typeof(GameObject)), tile);
            // A shield prefab retagged Scale serves as the grow pickup.
            grow.tag = "Scale";
            play.Until(() => face.localScale != normal, 1.5f);
            Vector3 grown = face.localScale;
            Object.Destroy(grow);
            // Five seconds in, the face is still grown; 1.5 s later it is back to normal.
            play.Do("wait 5");
            Assert.Equal(grown, face.localScale);
            play.Do("wait 1.5");
            Assert.Equal(normal, face.localScale);

            Object.Instantiate(Resources.Load("Prefab/shield", typeof(GameObject)), tile);
            play.Do("wait 1.5");
            Assert.True(Play.Ball.transform.Find("shield").gameObject.activeSelf);
            // The active shield absorbs this Death tile: the run goes on and the shield is
            // switched off.
            play.HitDeath(4);
            Assert.False(Controller._instance.GameOver);
            Assert.False(Play.Ball.transform.Find("shield").gameObject.activeSelf);
        }
    }

    [Fact]
    public void HelpImageShowsOnceAndHidesOnPress()
    {
        using (Play play = new Play())
        {
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            Assert.Contains("explainBtn", play.Do("screen"));
            play.Do("tap explainBtn", "wait 0.5");
            Assert.False(Host.Find("explainBtn").activeSelf);
            // After a restart the help image stays hidden, so the pressed state is persisted.
            play.Restart();
            play.Do("tap menuPanel/levelModeBth", "wait 1");
            Assert.False(Host.Find("explainBtn").activeSelf);
        }
    }
}
