/*
 * Each test starts from a deleted prefs file, rewarded ads reported ready and a freshly loaded
 * scene. Score stands for blocks by sending collisions straight to the keeper. Fail hits the hero
 * and then waits 0.2 s, which is 12 frames, before the asserts. The assertions read the
 * GameManager's fields and the saved "best" value.
 */
using System.Linq;
using Ads;
using UnityEngine;
using Xunit;

// One scene at a time, so the tests share this class and run in turn.
public class GameTests
{
    GameManager game;

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Advertisement.noneReady = false;
        game = Program.LoadScene();
    }

    /// <summary>
    /// Only active objects are found, so the inactive templates are never counted.
    /// </summary>
    static GameObject[] Shapes() => GameObject.FindGameObjectsWithTag("obs");

    static void Score(int blocks)
    {
        for(int i = 0; i < blocks; i++)
        {
            KeeperController.instance.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D());
        }
    }

    void Fail()
    {
        game.hero.SendMessage("OnCollisionEnter2D", new Collision2D());
        Program.Wait(0.2f);
    }

    [Fact]
    public void LobbyShowsSavedBest()
    {
        PlayerPrefs.SetInt("best", 12);
        // The constructor's load came before this value was saved, so only this second load can
        // read it.
        Assert.Equal("12", Program.LoadScene().bestText.text);
    }

    [Fact]
    public void StartSpawnsWaves()
    {
        game.clickedStart();
        int first = Shapes().Length;
        Program.Wait(2.1f);
        Assert.Equal((false, "0"), (game.lobbypanel.activeSelf, game.scoreText.text));
        // Passes when the first wave had at least one shape and, 126 frames later, there are
        // strictly more.
        Assert.InRange(first, 1, Shapes().Length - 1);
    }

    [Fact]
    public void DragMovesKeeperWithinBounds()
    {
        game.clickedStart();
        var keeper = KeeperController.instance.transform;
        Program.Drag(2);
        // Compared to 3 decimals, since 2 is reached in float steps of 0.2.
        Assert.Equal(2, keeper.position.x, 3);
        Program.Drag(9);
        // From 2, a drag of 9 would reach 11, so this expects a clamp at 3.5; the next drag of -20
        // would reach -16.5.
        Assert.Equal(3.5f, keeper.position.x);
        Program.Drag(-20);
        Assert.Equal((-3.5f, -3f), (keeper.position.x, keeper.position.y));
    }

    [Fact]
    public void BlockScoresAndTenthPointTints()
    {
        // Not counted before the start.
        Score(1);
        game.clickedStart();
        // A copy of the trigger template, active at once, as a spawned line would be.
        var line = MonoBehaviour.Instantiate(game.lineObs);
        KeeperController.instance.gameObject.SendMessage("OnTriggerEnter2D", line.GetComponent<Collider2D>());
        Assert.Equal(("1", false), (game.scoreText.text, line.activeSelf));
        Score(9);
        Program.Wait(0.6f);
        var c = game.bg.color;
        // Light, and no longer the starting white.
        Assert.All(new[] { c.r, c.g, c.b }, v => Assert.InRange(v, 150 / 255f, 254 / 255f));
    }

    [Fact]
    public void HitEndsRunAndSavesBest()
    {
        game.clickedStart();
        Score(3);
        Fail();
        Assert.Equal((true, true, "3", 3), (game.endpanel.activeSelf, game.contButton.activeSelf, game.endBestText.text, PlayerPrefs.GetInt("best")));
    }

    [Fact]
    public void ContinueRevivesOnce()
    {
        game.clickedStart();
        Score(4);
        Fail();
        // Not counted after failure.
        Score(1);
        var old = Shapes();
        game.clickedRevive();
        // The 4 scored before the failure plus this 1; the block after the failure added nothing.
        Score(1);
        Assert.Equal((false, "5"), (game.endpanel.activeSelf, game.scoreText.text));
        Assert.DoesNotContain(old, s => s.activeSelf);
        Fail();
        Assert.Equal((true, false), (game.endpanel.activeSelf, game.contButton.activeSelf));
    }

    [Fact]
    public void ContinueButtonCountsDownAndHides()
    {
        game.clickedStart();
        Fail();
        var text = game.contButton.GetComponent<ReviveButtonScript>().text.GetComponent<TMPro.TextMeshProUGUI>();
        Assert.Equal("5", text.text);
        // 420 frames, enough for the countdown from 5 to reach 0.
        Program.Wait(7);
        Assert.Equal(("0", false), (text.text, game.contButton.activeSelf));
    }

    [Fact]
    public void RestartReturnsToLobby()
    {
        game.clickedStart();
        Program.Drag(2);
        Score(2);
        Fail();
        game.clickedRestart();
        // The drag to 2 is undone: the keeper is back at x 0 and no shape is left.
        Assert.Equal((true, false, 0, 0f), (game.lobbypanel.activeSelf, game.endpanel.activeSelf, Shapes().Length, KeeperController.instance.transform.position.x));
        // Within the last run's spawn wait, whose end adds no wave.
        Program.Wait(0.6f);
        game.clickedStart();
        var shapes = Shapes();
        Score(1);
        Assert.Equal("1", game.scoreText.text);
        Program.Wait(1.1f);
        // Equal arrays mean no shape was added or removed during these 66 frames.
        Assert.Equal(shapes, Shapes());
    }

    [Fact]
    public void NoContinueWithoutRewardedAd()
    {
        // The field is static, and the constructor puts it back to false for the next test.
        Advertisement.noneReady = true;
        game.clickedStart();
        Fail();
        Assert.Equal((true, false), (game.endpanel.activeSelf, game.contButton.activeSelf));
    }

    [Fact]
    public void GravityStepsUpWithScore()
    {
        game.clickedStart();
        // Scores of 51, 101 and 151.
        foreach(var (blocks, gravity) in new[] { (51, 0.5f), (50, 0.7f), (50, 0.9f) })
        {
            Score(blocks);
            // Clears the shapes so that only waves spawned at the new score are checked.
            Shapes().ToList().ForEach(MonoBehaviour.Destroy);
            // Waits past waves of lines and arrows alone.
            for(int i = 0; i < 9 && Shapes().All(s => s.GetComponent<Collider2D>().isTrigger); i++)
            {
                Program.Wait(0.5f);
            }
            Assert.All(Shapes().Where(s => !s.GetComponent<Collider2D>().isTrigger), s => Assert.Equal(gravity, s.GetComponent<Rigidbody2D>().gravityScale));
        }
    }
}
