/*
 * Drives the main menu and its services through the Play, Host and Graph helpers. It covers tab
 * switching and the saved record file, the daily share and its countdown across restarts, the gem
 * store when paid, unpaid and failed, Facebook products, the leaderboard, kit text, the login
 * before play and the button helpers. Calls such as PayNext, CancelNextShare and FailPictures
 * arrange the next outcome before the click that triggers it; some are passed as a seed to
 * Play.Start. Serve runs a local HTTP listener, so the gem-post tests can read the posted form and
 * choose the status code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Unity;
using Stubs;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TabsShowTheirPanelAndExitReturnsToTheTabBeforeTheStore()
    {
        Play.Start();
        Play.Click("Tab Skill");
        Host.Run(0.1f);
        Assert.True(Play.Active("SkillUI"));
        Assert.False(Play.Active("CharacterUI"));
        Assert.Equal("SKILL", Play.Text("MenuTitle"));
        Assert.False(Play.Interactable("Tab Skill"));
        // By this point the record has been written as playerData.json in the play folder.
        Assert.True(File.Exists(Path.Combine(Play.Folder, "playerData.json")));

        Play.Click("Button_PurchaseGem");
        Host.Run(0.1f);
        Assert.True(Play.Active("StoreUI"));
        Assert.False(Play.Active("SkillUI"));
        Assert.Equal("STORE", Play.Text("MenuTitle"));

        // Exit goes back to the tab that was open before the store, here SKILL.
        Play.Click("Button_ExitStore");
        Host.Run(0.1f);
        Assert.True(Play.Active("SkillUI"));
        Assert.False(Play.Active("StoreUI"));
        Assert.Equal("SKILL", Play.Text("MenuTitle"));
    }

    [Fact]
    public void DailySharePaysGoldLocksAndCountsDownAcrossARestart()
    {
        Play.Start();
        Play.Click("Tab Gacha");
        Host.Run(0.1f);
        // A fresh record allows four claims.
        Assert.Equal("Daily Share Free (4 times)", Play.Text("Button_Share Label"));

        Play.Click("Button_Share");
        Host.Run(1.5f);
        // A claim uses one of the four and locks the button for three hours. Starting from the
        // default 100, the total gold ends at 200, 300, 400 or 600.
        Assert.StartsWith("Daily Share Free 3 times remaining, please come back in 3 hours", Play.Text("Button_Share Label"));
        Assert.False(Play.Interactable("Button_Share"));
        Assert.Equal(3, Play.Saved.numberOfClaim);
        Assert.Contains(Play.Saved.gold, new[] { 200, 300, 400, 600 });

        // The next free share, while the tab stays open, takes the press again.
        Data_Manager.Instance.playerData.gotDailyShare = true;
        Host.Frame();
        Play.Click("Button_Share");
        Host.Run(1.5f);
        Assert.Equal(2, Play.Saved.numberOfClaim);

        // After a restart the countdown is rebuilt from the saved share time. About a second has
        // passed, so it reads 2 hours 59 minutes.
        Play.Restart();
        Play.Click("Tab Gacha");
        Host.Run(1.5f);
        Assert.StartsWith("Daily Share Free 2 times remaining, please come back in 2 hours 59 minutes", Play.Text("Button_Share Label"));
        Assert.False(Play.Interactable("Button_Share"));
    }

    [Fact]
    public void ACancelledShareKeepsTheClaimAndTheButtonFree()
    {
        // CancelNextShare makes the share report a cancel, so nothing is claimed or paid.
        Play.Start(seed: Graph.CancelNextShare);
        Play.Click("Tab Gacha");
        Play.Click("Button_Share");
        Host.Run(1.5f);

        Assert.True(Play.Interactable("Button_Share"));
        Assert.Equal(4, Data_Manager.Instance.playerData.numberOfClaim);
        Assert.Equal(100, Data_Manager.Instance.playerData.gold);
    }

    [Fact]
    public void TheLastClaimEndsTheDay()
    {
        Play.Start();
        // With one claim left, the share uses it. The label then shows that the day is finished,
        // and still does after a restart.
        Data_Manager.Instance.playerData.numberOfClaim = 1;
        Play.Click("Tab Gacha");
        Play.Click("Button_Share");
        Host.Run(1.5f);
        Assert.Equal("All Daily Share Claimed", Play.Text("Button_Share Label"));

        Play.Restart();
        Play.Click("Tab Gacha");
        Host.Run(0.1f);
        Assert.Equal("All Daily Share Claimed", Play.Text("Button_Share Label"));
        Assert.False(Play.Interactable("Button_Share"));
    }

    [Fact]
    public void TheShareButtonUnlocksWhenTheCountdownEnds()
    {
        // At local noon, three hours ago is still today, whatever the hour of the run.
        int hours = 12 - DateTime.UtcNow.Hour;
        // Etc/GMT signs are reversed: Etc/GMT-3 is three hours ahead of UTC. For example, at 09:00
        // UTC hours is 3, TZ becomes Etc/GMT-3, and local time is 12:00.
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (hours > 0 ? "-" : "+") + Math.Abs(hours));
        // Clears the cached zone data so that DateTime.Now picks up the new TZ.
        TimeZoneInfo.ClearCachedData();
        // The last share is set 0.5 s short of three hours (10800 s) ago, so the lock ends half a
        // second in. lastShareTime holds wall-clock ticks, so a real 700 ms sleep is needed to
        // pass that point.
        Play.Start(record: r => { r.numberOfClaim = 3; r.lastShareTime = DateTime.Now.AddSeconds(0.5 - 10800).Ticks; });
        Play.Click("Tab Gacha");
        Thread.Sleep(700);
        Host.Run(1.5f);

        Assert.Equal("Daily Share Free (3 times)", Play.Text("Button_Share Label"));
        Assert.True(Play.Interactable("Button_Share"));
    }

    [Fact]
    public void GemStoreListsItsProductsAndBuysUnpaid()
    {
        Play.Start();
        Play.Click("Button_PurchaseGem");
        Host.Run(0.1f);
        Assert.Equal(new[] { "100 Gems", "550 Gems", "1200 Gems" }, Host.Objects("GemRow Title").Select(t => t.GetComponent<Text>().text));
        Assert.Equal("0.99 USD", Play.Text("GemRow Price"));

        // Without PayNext the store purchase is declined and the test button's payment is
        // cancelled, so no gems arrive.
        Play.Click("GemRow Buy");
        Host.Run(0.1f);
        Assert.True(Play.Logged("Purchase failed : gem100, PaymentDeclined"));
        Play.Click("Button_BuyTest");
        Host.Run(0.1f);
        Assert.True(Play.Logged("User canceled payment"));
        Assert.Equal(0, Data_Manager.Instance.playerData.gem);
    }

    [Fact]
    public void APaidStorePurchaseDeliversExactlyItsGemsOnce()
    {
        Play.Start();
        Play.Click("Button_PurchaseGem");
        Host.Run(0.1f);
        // PayNext approves one purchase. The second click on the 550 row must not deliver again,
        // so the total stays 550 and does not reach 1100.
        UnityPurchasing.PayNext();
        Host.Click(Host.Objects("GemRow Buy").ElementAt(1));
        Host.Run(0.1f);
        Host.Click(Host.Objects("GemRow Buy").ElementAt(1));
        Host.Run(0.1f);

        Assert.Equal(550, Play.Saved.gem);
    }

    [Fact]
    public void AnUnconsumedPurchaseIsPostedConsumedAndShown()
    {
        var posts = new List<string>();
        // The seed leaves a paid gem550 purchase unconsumed. Opening the store posts it, consumes
        // it and shows a 550-gem notice.
        Play.Start(seed: () => { Graph.PayNext(); FB.Canvas.PayWithProductId("gem550"); });
        // Sends gem posts to a local listener that records each form and answers 200.
        Play.Find("Store").GetComponent<IAP_ProductList>().addGem_uri = Serve(200, posts);
        Play.Click("Button_PurchaseGem");
        Host.Run(0.2f);

        // The form carries user ID 100 and the gem count.
        Assert.Equal("UserID=100&Gem=550", posts.Single());
        Assert.True(Graph.Purchases.Single().Consumed);
        Assert.True(Play.Active("Notice"));
        Assert.Equal("550", Play.Text("NoticeContents"));
        Assert.Equal(550, Data_Manager.Instance.playerData.gem);
    }

    [Fact]
    public void AFailedGemPostShowsTheErrorNoticeAndGivesNoGems()
    {
        Play.Start();
        // A 500 answer shows the connection error, leaves the purchase unconsumed and adds no
        // gems.
        Play.Find("Store").GetComponent<IAP_ProductList>().addGem_uri = Serve(500, new List<string>());
        Play.Click("Button_PurchaseGem");
        Host.Run(0.1f);
        Graph.PayNext();
        Play.Click("Button_BuyTest");
        Host.Run(0.2f);

        Assert.Equal("Error : Connection Failure", Play.Text("NoticeHeader"));
        Assert.False(Graph.Purchases.Single().Consumed);
        Assert.Equal(0, Data_Manager.Instance.playerData.gem);
    }

    [Fact]
    public void FacebookProductsAreListedByPriceAndBoughtById()
    {
        Play.Start(seed: () => { Graph.AddProduct("fb100", "100 Gems", "Pack", "0.99", 99); Graph.AddProduct("fb50", "50 Gems", "Pack", "0.49", 49); });
        Play.Click("Button_PurchaseGem");
        Host.Run(0.1f);
        // Rows are ordered by price, so fb50 at 0.49 comes first. The first buy is cancelled, and
        // the paid one is recorded under fb50 and consumed.
        Assert.Equal(new[] { "50 Gems", "100 Gems" }, Host.Objects("FBProductRow Title").Select(t => t.GetComponent<Text>().text));

        Play.Click("FBProductRow Buy");
        Host.Run(0.1f);
        Assert.True(Play.Logged("User canceled payment"));
        Graph.PayNext();
        Play.Click("FBProductRow Buy");
        Host.Run(0.1f);
        Assert.Equal("fb50", Graph.Purchases.Single().ProductId);
        Assert.True(Graph.Purchases.Single().Consumed);
        Assert.Equal(100, Data_Manager.Instance.playerData.gem);
    }

    [Fact]
    public void LeaderboardReadsTheFriendsWithAScore()
    {
        // Ben, whose score is 0, is left out of the list.
        Play.Start(seed: () => { Graph.AddFriend("200", "Anna", 42); Graph.AddFriend("300", "Ben", 0); });
        Play.Click("Button_Leaderboard");
        Host.Run(0.1f);

        var friend = Play.Find("FB Manager").GetComponent<FB_Friends>().scoreList.Single();
        Assert.Equal("Anna", friend.name);
        Assert.Equal(42, friend.score);
        Assert.NotNull(friend.profilePic);

        // A picture that fails to come still ends the wait for the pictures.
        Play.Start(seed: () => { Graph.AddFriend("200", "Anna", 42); Graph.FailPictures(); });
        Play.Click("Button_Leaderboard");
        Host.Run(0.1f);
        Assert.True(Play.Find("FB Manager").GetComponent<FB_Friends>().receivedPicture);
    }

    [Fact]
    public void KitShowsTheRecordsNameAndNumber()
    {
        Play.Start(record: r => { r.name = "Sam"; r.number = "9"; });

        Assert.Equal("Sam", Play.Find("KitName").GetComponent<TextMesh>().text);
        Assert.Equal("9", Play.Find("KitNumber").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void PlayWaitsForTheLoginThenStartsTheGame()
    {
        // Pressing play before any time has run loads no ball by the next frame. 0.2 s later the
        // login has set user 100 and the match score shows.
        Play.Start(run: 0);
        Play.Click("Button_Play");
        Host.Frame();
        Assert.Null(Play.Find("Ball"));

        Host.Run(0.2f);
        Assert.Equal("SCORE : 0", Play.Text("ScoreText"));
        Assert.Equal("100", Data_Manager.Instance.userID);
    }

    [Fact]
    public void TheRecordStartsWithDefaultsAndIsLoadedAgain()
    {
        Play.Start();
        Play.Click("Tab Skill");
        Host.Run(0.1f);
        // A fresh record holds 100 gold, life level 1 and ball 0 unlocked.
        Assert.Equal(100, Play.Saved.gold);
        Assert.Equal(1, Play.Saved.lifeLv);
        Assert.Equal(new[] { 0 }, Play.Saved.unlockedBallList);

        Data_Manager.Instance.playerData.gold = 555;
        Data_Manager.Instance.playerData.unlockedBallList = new List<int> { 3, 0, 2 };
        // SortList orders the unlocked balls ascending, so 3, 0, 2 becomes 0, 2, 3. The tab switch
        // before the restart is followed by a reload that keeps both changes.
        Data_Manager.Instance.playerData.SortList();
        Play.Click("Tab Character");
        Play.Restart();

        Assert.Equal(555, Data_Manager.Instance.playerData.gold);
        Assert.Equal(new[] { 0, 2, 3 }, Data_Manager.Instance.playerData.unlockedBallList);
    }

    [Fact]
    public void ButtonHelpersCoolDownHoverAndFollowTheirText()
    {
        Play.Start();
        Play.Click("Tab Skill");
        Host.Run(0.1f);
        // Upgrade locks itself for about a second after a click.
        Play.Click("Button_Upgrade");
        Assert.False(Play.Interactable("Button_Upgrade"));
        Host.Run(1.1f);
        Assert.True(Play.Interactable("Button_Upgrade"));

        // Hover makes the button opaque with a green label. Leaving returns it to alpha 128/255
        // with green at 0. A tab instead goes from alpha 0 to full on hover and back.
        Host.PointerEnter(Play.Find("Button_Upgrade"));
        Assert.Equal(1f, Play.Find("Button_Upgrade").GetComponent<Image>().color.a);
        Assert.Equal(1f, Play.Find("Button_Upgrade Label").GetComponent<Text>().color.g);
        Host.PointerExit(Play.Find("Button_Upgrade"));
        Assert.Equal(128f / 255f, Play.Find("Button_Upgrade").GetComponent<Image>().color.a);
        Assert.Equal(0f, Play.Find("Button_Upgrade Label").GetComponent<Text>().color.g);

        Host.PointerEnter(Play.Find("Tab Gacha"));
        Assert.Equal(1f, Play.Find("Tab Gacha").GetComponent<Image>().color.a);
        Host.PointerExit(Play.Find("Tab Gacha"));
        Assert.Equal(0f, Play.Find("Tab Gacha").GetComponent<Image>().color.a);

        // The label must show the textValue set on the RichText_Test component.
        Assert.Equal(Play.Find("RichText").GetComponent<RichText_Test>().textValue, Play.Text("RichText Label"));
    }

    /// <summary>
    /// A local stand-in for the gem server: records each form posted and answers with the status.
    /// </summary>
    static string Serve(int status, List<string> posts)
    {
        // Binding to port 0 lets the OS choose a free port. The probe stops at once so that
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // The loop serves requests until the process ends. Each request body is read whole, stored
        // in posts and answered with the fixed status.
        Task.Run(async () =>
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                posts.Add(new StreamReader(context.Request.InputStream).ReadToEnd());
                context.Response.StatusCode = status;
                context.Response.Close();
            }
        });
        // HttpListener prefixes also match paths below the root, so requests to addGem.php reach
        // this listener.
        return "http://127.0.0.1:" + port + "/addGem.php";
    }
}
