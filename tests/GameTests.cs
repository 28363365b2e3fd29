/*
 * Drives the game scene through the Play and Host helpers and checks keeper sway and dives,
 * scoring, lives and game over, difficulty steps, item spawning and pickups, the freeze and
 * fireball skills, and how rivals look. Each test calls Play.Start, sometimes editing the saved
 * record first, and then Play.ToGame before it acts. Time moves forward through Host.Frame and
 * Host.Run, so every timing in an assertion is in simulated seconds. Objects are found by their
 * scene names. The helpers at the top read a keeper's depth, a playing clip, the life count and
 * the spawned items still alive.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Stubs;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Keepers sway and dive along z, so this is the coordinate that the sway and dive assertions
    /// compare.
    /// </summary>
    static float Z(string name) { return Play.Find(name).transform.position.z; }
    static bool Playing(string name, string clip) { return Play.Find(name).GetComponent<Animation>().IsPlaying(clip); }
    /// <summary>
    /// The tests compare this value after saves and pickups: it drops by one after a save and rises
    /// after a Heart.
    /// </summary>
    static int Lives { get { return Player_Health.Instance.GetMaxLifes(); } }
    /// <summary>
    /// Collects clones of the three item kinds that appear with no unlock. Gems, hearts and bonus
    /// gems are checked on their own, because they are absent at the start.
    /// </summary>
    static IEnumerable<GameObject> Items() { return Host.Objects("Coin(Clone)").Concat(Host.Objects("FreezeItem(Clone)")).Concat(Host.Objects("FireballItem(Clone)")); }

    [Fact]
    public void KeepersSwayWithinTheirBoundsAndDiveAtTheBall()
    {
        Play.Start();
        Play.ToGame();
        var sway = new List<float>();
        // 400 frames must cover at least one full swing each way, so that Min and Max catch both
        // ends of the sway.
        for (int i = 0; i < 400; i++)
        {
            Host.Frame();
            sway.Add(Z("Keeper1"));
        }
        // The sway ends are expected near 4 and 6, one unit on either side of 5. Each end gets
        // half a unit of slack for frame timing.
        Assert.InRange(sway.Min(), 3.5f, 4.5f);
        Assert.InRange(sway.Max(), 5.5f, 6.5f);
        Assert.True(Playing("Keeper1", "MoveLeft") || Playing("Keeper1", "MoveRight"));

        Play.Kick();
        float before = Z("Keeper1");
        // Entering the keeper's trigger is what starts the dive.
        Host.Trigger(Play.Find("Ball"), Play.Find("Keeper1"));
        Host.Run(0.1f);
        // In 0.1 s the keeper must close its gap to z = 5 by 0.2, or by the whole gap if it is
        // smaller. For example, from z = 5.8 the gap of 0.8 shrinks to 0.6; from z = 5.1 the
        // keeper reaches 5 exactly.
        Assert.Equal(System.Math.Min(0.2f, System.Math.Abs(before - 5)), System.Math.Abs(before - 5) - System.Math.Abs(Z("Keeper1") - 5), 3);
        // The Hit clip is checked after the physical contact, which follows the trigger.
        Host.Collide(Play.Find("Ball"), Play.Find("Keeper1"));
        Assert.True(Playing("Keeper1", "Hit"));
    }

    [Fact]
    public void AGoalScoresZoomsAndResetsForTheNextKick()
    {
        Play.Start();
        Play.ToGame();
        Play.Kick();
        Host.Trigger(Play.Find("Ball"), Play.Find("Goal"));
        Assert.Equal("SCORE : 1", Play.Text("ScoreText"));
        Assert.True(Playing("Goal", "Goal"));
        // 22 is the zoomed-in field of view right after the goal; 0.4 s later it has eased out to
        // 33.8.
        Assert.Equal(22f, Play.Find("Main Camera").GetComponent<Camera>().fieldOfView);

        var stopped = Play.Find("Ball").transform.position;
        // A kick during the goal sequence must leave the ball where it stopped.
        Play.Kick();
        Host.Run(0.4f);
        Assert.Equal(stopped, Play.Find("Ball").transform.position);
        Assert.Equal(33.8f, Play.Find("Main Camera").GetComponent<Camera>().fieldOfView);

        // After another 1.4 s, 1.8 s after the goal, the ball is back on the kick spot and a kick
        // moves it along +x again.
        Host.Run(1.4f);
        Assert.Equal(new Vector3(0, 0, 5), Play.Find("Ball").transform.position);
        Play.Kick();
        Assert.True(Play.Find("Ball").transform.position.x > 0);
    }

    [Fact]
    public void SavesTakeLivesAndTheLastEndsTheGameWithANewBest()
    {
        // With lifeLv 2 the player starts with two lives. The first save leaves one and resets the
        // ball; the second ends the game.
        Play.Start(record: r => r.lifeLv = 2);
        Play.ToGame();
        Play.Goal();
        Play.Pick("Coin");
        Play.KeeperSave();
        Assert.Equal(1, Lives);
        // ScoreValue stays empty until the game-over panel fills it in.
        Assert.Equal("", Play.Text("ScoreValue"));
        Assert.Equal(new Vector3(0, 0, 5), Play.Find("Ball").transform.position);

        Play.KeeperSave();
        // The game-over panel is read after 0.5 s.
        Host.Run(0.5f);
        Assert.Equal("1", Play.Text("ScoreValue"));
        // A score of 1 beats the default record, so it becomes the new best and is sent as the
        // graph score for user 100 and added to the friends list.
        Assert.Equal("1", Play.Text("BestValue"));
        Assert.Equal("1", Play.Text("GoldValue"));
        Assert.Equal("0", Play.Text("GemValue"));
        Assert.Equal(1, Play.Saved.score);
        // Saved gold of 101 is the default 100 plus the one coin picked. GoldValue shows just the
        // gold earned in this game.
        Assert.Equal(101, Play.Saved.gold);
        Assert.Equal(1, Graph.ScoreOf("100"));
        Assert.Contains(Play.Find("FB Manager").GetComponent<FB_Friends>().scoreList, f => f.id == "100" && f.score == 1);

        var stopped = Play.Find("Ball").transform.position;
        // After game over, a kick leaves the ball in place.
        Play.Kick();
        Assert.Equal(stopped, Play.Find("Ball").transform.position);
    }

    [Fact]
    public void AnEqualScoreSavesNoNewBest()
    {
        // A stored best equal to the new score is not a new best, so no score is posted.
        Play.Start(record: r => r.score = 1);
        Play.ToGame();
        Play.Goal();
        Play.KeeperSave();
        Host.Run(0.5f);

        Assert.Equal("1", Play.Text("ScoreValue"));
        Assert.Equal(0, Graph.ScoreOf("100"));
    }

    [Fact]
    public void PlayAgainStartsFresh()
    {
        Play.Start();
        Play.ToGame();
        // Ten goals reach the first difficulty step, which activates Keeper2 and raises keeper
        // speed above 1.
        for (int i = 0; i < 10; i++)
        {
            Play.Goal();
        }
        Play.Pick("Coin");
        Assert.True(Play.Active("Keeper2"));
        Assert.True(Play.Find("Keeper1").GetComponent<Goalkeeper>().moveSpeed > 1f);
        Assert.NotEmpty(Items());
        Play.KeeperSave();
        Host.Run(0.5f);

        // Play again must undo all of this: score, gold, lives, extra keepers, spawned items and
        // keeper speed.
        Play.Click("Button_PlayAgain");
        Host.Frame();
        Assert.Equal("SCORE : 0", Play.Text("ScoreText"));
        Assert.Equal("Gold : 0", Play.Text("GoldText"));
        Assert.Equal(1, Lives);
        Assert.False(Play.Active("Keeper2"));
        Assert.Empty(Items());
        Assert.True(Play.Find("Keeper1").GetComponent<Goalkeeper>().moveSpeed < 1f);
        Play.Kick();
        Assert.True(Play.Find("Ball").transform.position.x > 0);
    }

    [Fact]
    public void DifficultyAddsKeepersAtTenTwentyAndThirtyAndSwitchesSpawns()
    {
        Play.Start();
        Play.ToGame();
        var spawner = Play.Find("Game").GetComponent<PowerUp_Manager>();
        var joined = new Dictionary<int, int>();
        // Over scores 1 to 30, a keeper joins at 10, 20 and 30 in turn. Gems spawn at odd scores
        // above 10 and at every score from 20; hearts spawn at multiples of 5. For example, gems
        // are on at 13, off at 14 and on at 22.
        for (int score = 1; score <= 30; score++)
        {
            Play.Goal();
            // TryAdd keeps only the first score at which each keeper is seen active.
            new[] { 2, 3, 4 }.Where(k => Play.Active("Keeper" + k)).ToList().ForEach(k => joined.TryAdd(k, score));
            Assert.Equal(score > 10 && (score % 2 == 1 || score >= 20), spawner.isSpawnGem);
            Assert.Equal(score % 5 == 0, spawner.isSpawnLife);
        }
        Assert.Equal(new[] { 10, 20, 30 }, joined.Values);
    }

    [Fact]
    public void ItemsFlyAcrossAndNoneSpawnWhilePaused()
    {
        Play.Start();
        Play.ToGame();
        Host.Run(0.5f);
        var item = Items().First();
        float start = item.transform.position.z;
        Host.Run(1f);
        // In one second a live item moves between 0.5 and 9 units along z.
        Assert.InRange(System.Math.Abs(item.transform.position.z - start), 0.5f, 9f);
        Assert.Empty(Host.Objects("Gem(Clone)").Concat(Host.Objects("Heart(Clone)")).Concat(Host.Objects("BonusGem(Clone)")));

        // While the game is paused for 4 s no new item appears. After unpausing, 2 s are enough
        // for at least one.
        Host.Pause(true);
        var before = Items().ToList();
        Host.Run(4f);
        Assert.Empty(Items().Except(before));
        Host.Pause(false);
        Host.Run(2f);
        Assert.NotEmpty(Items().Except(before));
    }

    [Fact]
    public void PickupsPayGoldGemsAndALifeAndTheirEffectGoes()
    {
        Play.Start();
        Play.ToGame();
        var spawner = Play.Find("Game").GetComponent<PowerUp_Manager>();
        // Sets the unlock flags directly, so that gem, heart and bonus-gem pickups can be tested
        // without reaching a score first.
        spawner.isSpawnGem = spawner.isSpawnLife = spawner.isSpawnBonus = true;

        Play.Pick("Coin");
        Assert.Equal("Gold : 1", Play.Text("GoldText"));
        Assert.NotNull(Play.Find("Sparkle(Clone)"));
        // A repeat trigger against a coin clone right after the pick leaves the gold at 1.
        Host.Trigger(Play.Find("Ball"), Play.Find("Coin(Clone)"));
        Assert.Equal("Gold : 1", Play.Text("GoldText"));
        // The sparkle effect is gone 1.5 s later.
        Host.Run(1.5f);
        Assert.Null(Play.Find("Sparkle(Clone)"));

        Play.Pick("Gem");
        // A gem adds 10 to this count and a bonus gem adds 1. A heart takes the lives from 1 to 2.
        Assert.Equal("GEM : 10", Play.Text("GemText"));
        Play.Pick("BonusGem");
        Assert.Equal("GEM : 11", Play.Text("GemText"));
        Play.Pick("Heart");
        Assert.Equal(2, Lives);
    }

    [Fact]
    public void FreezeFreezesNoMoreKeepersThanAreActiveAndAResetThaws()
    {
        // At freezeLv 5 the skill covers more keepers than are active. With the inactive keepers
        // listed first, just IceCube1 may show and IceCube2 must stay off.
        Play.Start(record: r => r.freezeLv = 5);
        Play.ToGame();
        // The scene may list the keepers in any order: the inactive ones first here.
        Play.Find("Enemies").GetComponent<Enemy_Manager>().enemyList.Reverse();
        Play.Pick("FreezeItem");
        Host.Frame();
        Assert.True(Play.Interactable("Button_Freeze"));
        Play.Click("Button_Freeze");
        float frozenAt = Z("Keeper1");
        // After 0.5 s the frozen keeper has not moved and the button is locked.
        Host.Run(0.5f);

        Assert.True(Play.Active("IceCube1"));
        Assert.Equal(frozenAt, Z("Keeper1"));
        Assert.False(Play.Interactable("Button_Freeze"));
        Assert.False(Play.Find("IceCube2").activeSelf);

        // A goal ends the freeze: the ice cube goes, and the keeper moves again within 0.2 s.
        Play.Goal();
        Assert.False(Play.Active("IceCube1"));
        Host.Run(0.2f);
        Assert.NotEqual(frozenAt, Z("Keeper1"));
    }

    [Fact]
    public void AFireballCarriesTheKeeperAndTheGoalCounts()
    {
        Play.Start();
        Play.ToGame();
        Play.Pick("FireballItem");
        Host.Frame();
        Play.Click("Button_Fireball");
        // With the fireball active, hitting the keeper costs no life. The keeper is carried 0.1
        // behind the ball on x, and the goal still counts.
        Play.Kick();
        Host.Collide(Play.Find("Ball"), Play.Find("Keeper1"));
        Host.Run(0.2f);

        Assert.Equal(1, Lives);
        Assert.Equal(Play.Find("Ball").transform.position.x - 0.1f, Play.Find("Keeper1").transform.position.x, 3);
        Host.Trigger(Play.Find("Ball"), Play.Find("Goal"));
        Assert.Equal("SCORE : 1", Play.Text("ScoreText"));
    }

    [Fact]
    public void RivalsWearDistinctHeadsAndShirtsButNeverThePlayersCountry()
    {
        // Country 2 is the player's, so no rival may wear Shirt2. Material 0 holds the head
        // texture and material 1 the shirt, and each must differ across the four bodies.
        Play.Start(record: r => r.selectedCountry = 2);
        Play.ToGame();
        var looks = Enumerable.Range(1, 4).Select(i => Play.Find("Body" + i).GetComponent<SkinnedMeshRenderer>().materials).ToList();

        Assert.Equal(4, looks.Select(m => m[0].mainTexture.name).Distinct().Count());
        Assert.Equal(4, looks.Select(m => m[1].mainTexture.name).Distinct().Count());
        Assert.DoesNotContain("Shirt2", looks.Select(m => m[1].mainTexture.name));
    }
}
