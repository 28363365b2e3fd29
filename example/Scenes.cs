// The scenes, built as the engine would load them from the scene files: objects with the scripts of
// src/ and their inspector fields filled. Art, sounds and clips are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FENTEDOR.Data;
using IAP;
using Stubs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects and components in code. Each component's fields are filled right
/// after it is added, as a scene file would fill them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The clip names are used three ways. Keeper gives every keeper the first nine, through
    /// "Lose". Only the goal gets "Goal". Show scans the whole list to name the clip that is
    /// playing.
    /// </summary>
    public static readonly string[] Clips = { "Default", "MoveLeft", "MoveRight", "Block", "SpeedUpLeft", "SpeedUpRight", "Hit", "Win", "Lose", "Goal" };

    public static void Register()
    {
        // The numbers passed here are the scenes' build indices: Menu 0, Game 1, Pay 2.
        Host.RegisterScene("Menu", 0, Menu);
        Host.RegisterScene("Game", 1, Game);
        // The Pay script's type is looked up by its full name in the assembly that defines
        // Product.
        Host.RegisterScene("Pay", 2, () => Make("Pay Menu").AddComponent(typeof(Product).Assembly.GetType("Facebook.Unity.Example.Pay")));
    }

    #region Building blocks

    /// <summary>
    /// Objects with no parent become root objects. The tag is set first and the active state last.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Returns the same object, so the position can be set in a chain after Make.
    /// </summary>
    static GameObject At(this GameObject go, float x, float y, float z)
    {
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The label child is always named name + " Label"; Gacha's Host.Find of "Button_Share Label"
    /// depends on this. The onClick listeners are added in the order they are passed.
    /// </summary>
    static Button MakeButton(string name, GameObject parent, string text, params UnityAction[] onClick)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        Label(name + " Label", go, text);
        onClick.ToList().ForEach(button.onClick.AddListener);
        return button;
    }

    /// <summary>
    /// A private [SerializeField], as the scene file sets it.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        // Finds only non-public instance fields on the object's runtime type. A misspelled name
        // makes GetField return null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Sprite Blank(string name)
    {
        // Uses a 1×1 texture named after the sprite, so Show can name it; the pivot is the corner
        // (0, 0).
        return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2());
    }

    static List<T> Many<T>(int count, System.Func<int, T> make)
    {
        // make gets the indexes 0 to count − 1. For example, Many(3, i => Blank("Gem" + i)) gives
        // Gem0, Gem1 and Gem2.
        return Enumerable.Range(0, count).Select(make).ToList();
    }

    #endregion

    #region Menu

    /// <summary>
    /// The managers are created before the menu UI that uses them. Only CharacterUI starts active;
    /// the other panels start hidden.
    /// </summary>
    static void Menu()
    {
        Make("Game Manager").AddComponent<Game_Manager>();
        Make("Data Manager").AddComponent<Data_Manager>();
        Make("Audio Manager").AddComponent<AudioManager>().sounds = new[] { "Select", "GameOver", "GameOverWhistle" }
            .Select(n => new Sound { name = n, clip = new AudioClip { name = n } }).ToArray();
        var fbManager = Make("FB Manager");
        fbManager.AddComponent<FB_Manager>();
        var fbPurchase = fbManager.AddComponent<FB_Purchase>();
        // The Facebook product list starts empty.
        fbPurchase.productList = new List<Product>();
        fbPurchase.debugText = Label("FB Debug Text", fbManager);
        fbManager.AddComponent<FB_Friends>();
        Make("Leaderboard Manager").AddComponent<Leaderboard_Manager>();
        Make("Loading Manager").AddComponent<Loading_Manager>().loadingObject = Make("Loading", null, false);

        var menu = Make("Menu").AddComponent<Menu_Manager>();
        menu.titleText = Label("MenuTitle", null);
        menu.characterUI = Make("CharacterUI");
        menu.skillUI = Make("SkillUI", null, false);
        menu.gachaUI = Make("GachaUI", null, false);
        menu.storeUI = Make("StoreUI", null, false);
        menu.gachaInfo = Make("GachaInfo", menu.gachaUI, false);
        var tabs = new[] { "Character", "Skill", "Gacha", "Store" };
        // Each tab's buttonType is parsed from its tab name, so Menu_Manager.Menu must have the
        // members Character, Skill, Gacha and Store, or Enum.Parse throws. The Store tab's button
        // is named Button_PurchaseGem instead of "Tab Store".
        menu.menuButtonList = tabs.Select(t => new Menu_Manager.MenuBtn
        {
            button = MakeButton(t == "Store" ? "Button_PurchaseGem" : "Tab " + t, null, t),
            buttonType = (Menu_Manager.Menu)System.Enum.Parse(typeof(Menu_Manager.Menu), t),
            title = t.ToUpper()
        }).ToList();
        menu.menuButtonList.ForEach(m => m.button.gameObject.AddComponent<ImageSwap_Panel_Button>());
        // The last tab, Store, gets an EnableObject aimed at the hidden store panel. No click
        // listener is added for it here.
        menu.menuButtonList.Last().button.gameObject.AddComponent<EnableObject>().target = menu.storeUI;
        var exitStore = MakeButton("Button_ExitStore", menu.storeUI, "Exit").gameObject.AddComponent<EnableObject>();
        exitStore.target = menu.storeUI;
        // The exit button runs two listeners in order: DisableThis hides the store, then the
        // menu's exit handler runs.
        exitStore.GetComponent<Button>().onClick.AddListener(exitStore.DisableThis);
        exitStore.GetComponent<Button>().onClick.AddListener(menu.OnClicked_ExitButton);

        Character(menu.characterUI);
        Skill(menu.skillUI);
        // Gacha returns the share button's cooldown script, and the menu keeps it.
        menu.buttonShare_CD = Gacha(menu.gachaUI);
        Store(menu.storeUI);

        var leaderboard = Make("Leaderboard", null, false);
        leaderboard.AddComponent<LeaderboardUI>();
        var openLeaderboard = MakeButton("Button_Leaderboard", null, "Leaderboard").gameObject.AddComponent<EnableObject>();
        openLeaderboard.target = leaderboard;
        // Clicking opens the leaderboard, which starts hidden.
        openLeaderboard.GetComponent<Button>().onClick.AddListener(openLeaderboard.EnableThis);

        var play = MakeButton("Button_Play", null, "Play");
        var playSpecial = play.gameObject.AddComponent<PlayButton_Special>();
        // SceneChange and SaveData go on the Play button itself, and PlayButton_Special keeps
        // references to them for OnPlay.
        playSpecial.sceneChange = play.gameObject.AddComponent<SceneChange>();
        playSpecial.saveData = play.gameObject.AddComponent<SaveData>();
        play.onClick.AddListener(playSpecial.OnPlay);
    }

    static void Character(GameObject panel)
    {
        var kit = Make("Kit", panel).AddComponent<Player_TextMesh>();
        kit.nameMesh = Make("KitName", kit.gameObject).AddComponent<TextMesh>();
        kit.numberMesh = Make("KitNumber", kit.gameObject).AddComponent<TextMesh>();
        var richText = Make("RichText", panel).AddComponent<RichText_Test>();
        richText.text = Label("RichText Label", richText.gameObject);
        // Bold and color markup, for RichText_Test to show.
        richText.textValue = "<b>Kick</b> <color=yellow>out</color>";
    }

    static void Skill(GameObject panel)
    {
        var upgrade = MakeButton("Button_Upgrade", panel, "Upgrade");
        upgrade.gameObject.AddComponent<ImageSwap_Skill_Button>();
        upgrade.gameObject.AddComponent<Button_CD_General>().cd_time = 1f;
    }

    static ButtonShare_CD Gacha(GameObject panel)
    {
        var gacha = Make("Gacha Manager", panel).AddComponent<Gacha_Manager>();
        // The prize is a factor times baseGold, so one share pays 100, 200, 300 or 500 gold.
        gacha.factorList = new List<int> { 1, 2, 3, 5 };
        gacha.baseGold = 100;
        var share = MakeButton("Button_Share", panel, "");
        var shareCD = share.gameObject.AddComponent<ButtonShare_CD>();
        shareCD.gachaManager = gacha;
        shareCD.cooldownTime = 1f;
        shareCD.button = share;
        // The label was created by MakeButton a line above, so it can be found by name.
        shareCD.text_desc = Host.Find("Button_Share Label").GetComponent<Text>();
        share.onClick.AddListener(shareCD.ClickCoolDown);
        return shareCD;
    }

    static void Store(GameObject panel)
    {
        var store = Make("Store", panel);
        var productList = store.AddComponent<IAP_ProductList>();
        productList.productDetails = new List<ProductDetails>
        {
            new ProductDetails { title = "100 Gems", description = "A handful of gems", price = "0.99", currency = "USD", productId = "gem100", gem_value = 100, applePriceTier = AppleStoreTier.TIER1 },
            new ProductDetails { title = "550 Gems", description = "A bag of gems", price = "4.99", currency = "USD", productId = "gem550", gem_value = 550, applePriceTier = AppleStoreTier.TIER5 },
            new ProductDetails { title = "1200 Gems", description = "A chest of gems", price = "9.99", currency = "USD", productId = "gem1200", gem_value = 1200, applePriceTier = AppleStoreTier.TIER10 },
        };
        // IAP_Manager and Canvas_Payment share the same IAP_ProductList component.
        store.AddComponent<IAP_Manager>().productList = productList;
        var payment = store.AddComponent<Canvas_Payment>();
        payment.iap_productList = productList;
        payment.productUIPrefab = ProductRow("GemRow");
        payment.content = Make("GemContent", store).transform;
        // gemImage is a private serialized field, so it is set through reflection with three blank
        // sprites.
        Set(payment, "gemImage", Many(3, i => Blank("Gem" + i)));
        payment.targetCanvas = panel;
        payment.debugText = Label("StoreDebug", store);
        // The notice starts inactive, and its children are added under it.
        payment.noticePrefab = Make("Notice", store, false);
        var notice = payment.noticePrefab.AddComponent<NoticeRef>();
        notice.image = Make("NoticeImage", payment.noticePrefab).AddComponent<Image>();
        notice.header = Label("NoticeHeader", payment.noticePrefab, "Success");
        notice.contents = Label("NoticeContents", payment.noticePrefab);
        // Clicking the test button calls the payment script's BuyTest.
        MakeButton("Button_BuyTest", store, "Test pay", payment.BuyTest);

        var products = Make("FB Products", panel).AddComponent<Product_Manager>();
        products.productInfoPrefab = ProductRow("FBProductRow");
        products.IconPlaceHolder = Blank("Placeholder");
        products.productContent = Make("FBProductContent", products.gameObject);
    }

    static GameObject ProductRow(string name)
    {
        // Each row is built under a prefab from Host.Prefab: an icon, three labels and a Buy
        // button.
        var row = Host.Prefab(name);
        var ui = row.AddComponent<ProductUI_Ref>();
        ui.icon = Make(name + " Icon", row).AddComponent<Image>();
        ui.icon.gameObject.AddComponent<RectTransform>();
        ui.title = Label(name + " Title", row);
        ui.description = Label(name + " Description", row);
        ui.price = Label(name + " Price", row);
        ui.buyButton = MakeButton(name + " Buy", row, "Buy");
        ui.buyButton.gameObject.AddComponent<ImageSwap_Store_Button>();
        return row;
    }

    #endregion

    #region Game

    /// <summary>
    /// The layout runs along x. The player and the ball are at (0, 0, 5), the keepers are at x = 10
    /// and the goal is at (12, 0, 5).
    /// </summary>
    static void Game()
    {
        Make("Player Health").AddComponent<Player_Health>();
        Make("Level Bonus").AddComponent<Level_Bonus>();
        Make("Skill Manager").AddComponent<Skill_Manager>();
        var player = Make("Player").At(0, 0, 5);
        var camera = Make("Main Camera", null, true, "MainCamera").At(-5, 2, 5);
        camera.AddComponent<Camera>().fieldOfView = 33.8f;
        // The camera's zoom target sits at (10, 0, 3), near the keepers.
        camera.AddComponent<CameraZoom>().zoomTarget = Make("Zoom Target").At(10, 0, 3).transform;

        // Keepers are numbered 1 to 4. They must exist before skinList below, because it finds
        // their Body children by name.
        var keepers = Many(4, i => Keeper(i + 1));
        var enemies = Make("Enemies").AddComponent<Enemy_Manager>();
        enemies.enemyList = keepers;
        var looks = Make("Materials").AddComponent<Material_Ref>();
        looks.enemyManager = enemies;
        // Six head textures and six shirt textures, for Material_Ref to choose from.
        looks.headList = Many(6, i => (Texture)new Texture2D(1, 1) { name = "Head" + i });
        looks.shirtList = Many(6, i => (Texture)new Texture2D(1, 1) { name = "Shirt" + i });
        // Finds Body1 to Body4, which Keeper creates as children of each keeper.
        looks.skinList = Many(4, i => Host.Find("Body" + (i + 1)).GetComponent<SkinnedMeshRenderer>());

        // The Ball and Goal tags are set when these objects are created, as Make's tag argument.
        var ball = Make("Ball", null, true, "Ball").At(0, 0, 5);
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<Collider>();
        var shoot = ball.AddComponent<Shoot>();
        // The kick pushes the ball along +x, toward the goal at x = 12.
        shoot.kickVelocity = new Vector3(10, 0, 0);
        var goal = Make("Goal", null, true, "Goal").At(12, 0, 5);
        goal.AddComponent<Collider>();
        // The goal's only clip is "Goal", which lasts 1 second.
        goal.AddComponent<Animation>().AddClip(new AnimationClip { length = 1f }, "Goal");
        goal.AddComponent<Goal_Animation>();

        var game = Make("Game");
        var flow = game.AddComponent<Game_Flow>();
        var score = game.AddComponent<Score>();
        score.textScore = Label("ScoreText", null);
        var gold = game.AddComponent<Gold>();
        gold.textGold = Label("GoldText", null);
        var gem = game.AddComponent<Gem>();
        gem.textGem = Label("GemText", null);
        gem.gemValue = 10;
        var spawner = game.AddComponent<PowerUp_Manager>();
        var difficulty = game.AddComponent<Game_Difficulty>();
        // Keeper 1 is the main keeper; keepers 2 to 4 start inactive.
        difficulty.mainGoalKeeper = keepers[0].gameObject;
        difficulty.goalkeeper2 = keepers[1].gameObject;
        difficulty.goalkeeper3 = keepers[2].gameObject;
        difficulty.goalkeeper4 = keepers[3].gameObject;
        Spawning(spawner);

        var skills = Make("Skill Buttons").AddComponent<Skill_Button_Update>();
        skills.freeze_UI = MakeButton("Button_Freeze", null, "Freeze");
        skills.fireball_UI = MakeButton("Button_Fireball", null, "Fireball");
        // Clicking the Kick button calls shoot.ShootBall.
        MakeButton("Button_Kick", null, "Kick", shoot.ShootBall);

        var gameOver = Make("GameOver").AddComponent<GameoverScoreUI>();
        gameOver.gemScript = gem;
        gameOver.goldScript = gold;
        gameOver.scoreScript = score;
        gameOver.shoot = shoot;
        gameOver.scoreValue = Label("ScoreValue", gameOver.gameObject);
        gameOver.bestValue = Label("BestValue", gameOver.gameObject);
        gameOver.gemValue = Label("GemValue", gameOver.gameObject);
        gameOver.goldValue = Label("GoldValue", gameOver.gameObject);
        // Play again calls the game flow's FreshStart.
        MakeButton("Button_PlayAgain", gameOver.gameObject, "Play again", flow.FreshStart);
    }

    static Goalkeeper Keeper(int number)
    {
        // Only keeper 1 starts active. z = 2 + 1.5 × number, which gives 3.5, 5, 6.5 and 8.
        var go = Make("Keeper" + number, null, number == 1).At(10, 0, 2 + 1.5f * number);
        go.AddComponent<AudioSource>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>();
        var animation = go.AddComponent<Animation>();
        // The first nine clips are added, every one but "Goal", each lasting 0.5 seconds.
        Clips.Take(9).ToList().ForEach(c => animation.AddClip(new AnimationClip { length = 0.5f }, c));
        go.AddComponent<Goalkeeper_Animation>().goalkeeperAnimation = animation;
        var keeper = go.AddComponent<Goalkeeper>();
        // isMainGoalkeeper is private, so it is set through reflection; it is true only for keeper
        // 1.
        Set(keeper, "isMainGoalkeeper", number == 1);
        keeper.gruntFX = new AudioClip { name = "Grunt" };
        // Each keeper's ice cube is a hidden child.
        keeper.iceCube = Make("IceCube" + number, go, false);
        // The body has two materials, and the textures Show reports are read from these.
        Make("Body" + number, go).AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material(), new Material() };
        return keeper;
    }

    static void Spawning(PowerUp_Manager spawner)
    {
        spawner.powerUpSpawnRate = 0.5f;
        spawner.gemSpawnRate = 0.2f;
        spawner.lifeSpawnRate = 0.2f;
        spawner.bonusSpawnRate = 0.2f;
        // Spawn points are at x = 4, 6 and 8: the left ones at z = 0 and the right ones at z = 10.
        spawner.leftSpawnPointList = Many(3, i => Make("Left" + i).At(4 + 2 * i, 0, 0).transform);
        spawner.rightSpawnPointList = Many(3, i => Make("Right" + i).At(4 + 2 * i, 0, 10).transform);
        // One Sparkle prefab serves as the particle effect for every pickup below.
        var effect = Host.Prefab("Sparkle");
        effect.AddComponent<ParticleSystem>().duration = 1f;
        effect.AddComponent<CFX_AutoDestructShuriken>();
        // The power-up prefabs are a coin, a Freeze item and a Fireball item; the two skill items
        // differ only in selectedSkill.
        spawner.powerUpPrefab = new List<GameObject>
        {
            Item<Gold_Pickup>("Coin", effect, p => p.particleEffect = effect, p => p.shadow = Shadow(p)),
            Item<Item_Powerup>("FreezeItem", effect, p => p.particleEffect = effect, p => { p.shadow = Shadow(p); p.selectedSkill = MG.Enum.SkillTree.Freeze; }),
            Item<Item_Powerup>("FireballItem", effect, p => p.particleEffect = effect, p => { p.shadow = Shadow(p); p.selectedSkill = MG.Enum.SkillTree.Fireball; }),
        };
        spawner.gemPrefab = Item<Gem_Pickup>("Gem", effect, p => p.particleEffect = effect, p => p.shadow = Shadow(p));
        // Only the regular gem gets the Gem tag; the bonus gem uses the same script but stays
        // Untagged.
        spawner.gemPrefab.tag = "Gem";
        spawner.bonusPrefab = Item<Gem_Pickup>("BonusGem", effect, p => p.particleEffect = effect, p => p.shadow = Shadow(p));
        // The heart gets no fill actions, so Heal_PickUp keeps its default field values.
        spawner.lifePrefab = Item<Heal_PickUp>("Heart", effect);
    }

    /// <summary>
    /// A flying item prefab: the pickup script, its movement, sound, collider and sprite.
    /// </summary>
    static GameObject Item<T>(string name, GameObject effect, params System.Action<T>[] fill) where T : MonoBehaviour
    {
        var item = Host.Prefab(name);
        item.AddComponent<AudioSource>();
        item.AddComponent<Collider>();
        item.AddComponent<ItemMovement>().speed = 2f;
        Make(name + "Sprite", item).AddComponent<SpriteRenderer>();
        var pickup = item.AddComponent<T>();
        // The fill actions run in order, after the pickup component and the other parts have been
        // added. Each action gets the new pickup.
        fill.ToList().ForEach(f => f(pickup));
        return item;
    }

    static GameObject Shadow(Component pickup)
    {
        // The shadow is a child named after the pickup's object, with "Shadow" added.
        var shadow = Make(pickup.name + "Shadow", pickup.gameObject);
        shadow.AddComponent<SpriteRenderer>();
        return shadow;
    }

    #endregion
}
