// The game's two scenes, built in code as the Unity scene files would hold them (there are none
// here, and no art): every field that the scripts read is wired to an object named after it.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The boot scene holds a single object, which carries the Launch script.
    /// </summary>
    public static void Boot()
    {
        new GameObject("Launch").AddComponent<Launch>();
    }

    public static void MainScene()
    {
        // Orthographic size 5 makes the view reach 5 world units above and below the camera's
        // centre.
        new GameObject("Main Camera").AddComponent<Camera>().orthographicSize = 5;

        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        // The canvases are plain nodes with no RectTransform. Menu and upgrades start shown, while
        // the game, game-over and perks canvases start hidden, and all five are handed to
        // GameManager below.
        Transform menu = Node("menuCanvas", null, true).transform;
        Transform upgrades = Node("upgradesCanvas", null, true).transform;
        Transform game = Node("gameCanvas", null, false).transform;
        Transform gameOver = Node("gameOverCanvas", null, false).transform;
        Transform perks = Node("perksCanvas", null, false).transform;
        gm.menuCanvas = menu.gameObject;
        gm.upgradesCanvas = upgrades.gameObject;
        gm.gameCanvas = game.gameObject;
        gm.gameOverCanvas = gameOver.gameObject;
        gm.perksCanvas = perks.gameObject;

        gm.highscoreDisplay = Label("highscoreDisplay", "0", menu);
        gm.levelTxt = Label("levelTxt", "", menu);
        // moneyTxt sits at the root, so hiding a canvas leaves it shown. GameManager gets its
        // object, not the Text.
        gm.moneyTxt = Label("moneyTxt", "", null).gameObject;
        gm.powerLvlTxt = Label("powerLvlTxt", "", upgrades);
        gm.shieldLvlTxt = Label("shieldLvlTxt", "", upgrades);
        gm.chargesLvlTxt = Label("chargesLvlTxt", "", upgrades);
        gm.powerBuyTxt = Label("powerBuyTxt", "", upgrades);
        gm.shieldBuyTxt = Label("shieldBuyTxt", "", upgrades);
        gm.chargesBuyTxt = Label("chargesBuyTxt", "", upgrades);
        gm.continueStageBT = Label("continueStageBT", "Continue", upgrades, false).gameObject;
        gm.mainScoreDisplay = Label("mainScoreDisplay", "0", game);
        // This label is only shown content; no field keeps it.
        Label("gameOverTxt", "Game over", gameOver);
        gm.continueBT = Label("continueBT", "Continue (video)", gameOver, false).gameObject;
        gm.playAgainImg = Picture("playAgainImg", gameOver);
        // The panel and the XP bar start hidden, but their children keep their own flags. xpBar
        // shows as soon as XpBarWhole is activated, while xpBubble stays hidden until it is
        // activated itself.
        gm.rewardeMoneyPanel = Node("rewardeMoneyPanel", null, false);
        gm.watchVideoTxt = Label("watchVideoTxt", "", gm.rewardeMoneyPanel.transform);
        gm.XpBarWhole = Node("XpBarWhole", null, false);
        gm.xpBar = Picture("xpBar", gm.XpBarWhole.transform);
        gm.xpBubble = Picture("xpBubble", gm.XpBarWhole.transform, false);
        gm.tutoGO = Label("tutoGO", "Buy an upgrade", upgrades, false).gameObject;
        // This label is a hidden root object, and the RewardedMoneyTxt script goes onto the same
        // object after Label returns.
        gm.rewardedMoneyTxt = Label("rewardedMoneyTxt", "", null, false);
        gm.rewardedMoneyTxt.gameObject.AddComponent<RewardedMoneyTxt>();

        // Each of the five moon slots is a hidden root image holding an active charge image. A
        // charge is active in the hierarchy only once its slot is shown.
        gm.moonsUI = new GameObject[5];
        gm.moonCharges = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            gm.moonsUI[i] = Picture("moonsUI" + i, null, false).gameObject;
            gm.moonCharges[i] = Picture("moonCharges" + i, gm.moonsUI[i].transform).gameObject;
        }
        gm.perksDescriptions = new GameObject[7];
        gm.perksLockedDescriptions = new GameObject[7];
        // Each of the seven perks gets a hidden description and a shown locked text on
        // perksCanvas. For i = 0 these read "Perk 1" and "Perk 1: reach level 1".
        for (int i = 0; i < 7; i++)
        {
            gm.perksDescriptions[i] = Label("perksDescriptions" + i, "Perk " + (i + 1), perks, false).gameObject;
            gm.perksLockedDescriptions[i] = Label("perksLockedDescriptions" + i, "Perk " + (i + 1) + ": reach level " + (i + 1), perks).gameObject;
        }

        // Markers, effects and blasts are templates: Engine.Prefab takes them out of the scene, so
        // they get no messages and are not found until a copy is instantiated.
        gm.scoring1 = Marker("scoring1");
        gm.scoring2 = Marker("scoring2");
        gm.scoring4 = Marker("scoring4");
        gm.scoring8 = Marker("scoring8");
        gm.shieldAnim = Effect("shieldAnim", 1);
        gm.buyPS = Effect("buyPS", 1);
        gm.tapDescription = Effect("tapDescription", 3);
        // The object has no parent or children yet, so adding the RectTransform swaps its
        // Transform without rewiring anything else.
        gm.tapDescription.AddComponent<RectTransform>();
        gm.tapDescription.AddComponent<Text>().text = "Tap to fire a moon";
        gm.rewardedExplo = Blast("rewardedExplo");

        StageManager sm = new GameObject("StageManager").AddComponent<StageManager>();
        sm.Explosion = Blast("Explosion");
        sm.stageClearedTxtGo = Label("stageClearedTxtGo", "Stage cleared!", null, false).gameObject;
        sm.stageClearedTxtGo.AddComponent<StageCleared>();
        sm.stageClearedPS = Effect("stageClearedPS", 1);
        sm.arrowTuto = Picture("arrowTuto", upgrades, false).gameObject;
        sm.quitUpgradesBT = Label("quitUpgradesBT", "Back", upgrades).gameObject;
        sm.interBT = Label("interBT", "Watch an ad", game, false).gameObject;
        sm.asteroidsLeftTxt = Label("asteroidsLeftTxt", "", game);
        sm.stageTxt = Label("stageTxt", "", game);
        sm.progressBar = Picture("progressBar", game);

        new GameObject("AdManager").AddComponent<AdManager>();

        GameObject planet = new GameObject("Planet");
        // The planet is a radius-1 collider at the origin with no Rigidbody2D, so nothing ever
        // moves it.
        planet.tag = "Planet";
        planet.AddComponent<CircleCollider2D>().radius = 1;

        GameObject moon = Moon();
        Player player = new GameObject("Cannon").AddComponent<Player>();
        player.rotationSpeed = 120;
        player.projectilePrefab = moon;
        // This copy of the moon template is the moon shown on the cannon. It is made at the origin
        // and parented to the cannon, then placed 0.65 units along the cannon's local x axis, so
        // it turns with the cannon.
        GameObject shown = Object.Instantiate(moon, Vector3.zero, Quaternion.identity);
        shown.GetComponent<Projectile>().original = true;
        shown.transform.SetParent(player.transform);
        shown.transform.localPosition = new Vector3(0.65f, 0, 0);

        Spawner spawner = new GameObject("Spawner").AddComponent<Spawner>();
        spawner.asteroidPrefab = Asteroid();
        spawner.timeToSpawn = 2;
    }

    static GameObject Moon()
    {
        GameObject moon = new GameObject("Moon");
        moon.tag = "Projectile";
        Projectile projectile = moon.AddComponent<Projectile>();
        projectile.speed = 8;
        moon.AddComponent<Rigidbody2D>();
        moon.AddComponent<SpriteRenderer>();
        // With the moon's 0.3 radius and an asteroid's 0.5, the two overlap once their centres are
        // less than 0.8 apart.
        moon.AddComponent<CircleCollider2D>().radius = 0.3f;
        // The trail child is built hidden, while the four effect children start active.
        Node("trail", moon.transform, false);
        projectile.BGFX = Node("BGFX", moon.transform, true).AddComponent<SpriteRenderer>();
        projectile.GlowFX = Node("GlowFX", moon.transform, true);
        projectile.FireFX = Node("FireFX", moon.transform, true).AddComponent<ParticleSystem>();
        projectile.SmokeFX = Node("SmokeFX", moon.transform, true).AddComponent<ParticleSystem>();
        // Prefab runs last because it takes out of the scene only the children present at that
        // moment. A child added afterwards would stay in the scene as a live object.
        Engine.Prefab(moon);
        return moon;
    }

    static GameObject Asteroid()
    {
        GameObject asteroid = new GameObject("Asteroid");
        Ennemy ennemy = asteroid.AddComponent<Ennemy>();
        ennemy.life = 1;
        asteroid.AddComponent<Rigidbody2D>();
        asteroid.AddComponent<SpriteRenderer>();
        asteroid.AddComponent<CircleCollider2D>().radius = 0.5f;
        // The explosion and moon-blast effects are separate templates, not children of the
        // asteroid, and only the explosion carries a ParticleSystem.
        ennemy.ExplosionPrefab = Effect("ExplosionPrefab", 1);
        ennemy.ExplosionPrefab.AddComponent<ParticleSystem>();
        ennemy.MoonBlasted = Effect("MoonBlasted", 1);
        Engine.Prefab(asteroid);
        return asteroid;
    }

    // UI objects carry a RectTransform, added before they are parented.
    static GameObject Node(string name, Transform parent, bool active, bool ui = false)
    {
        GameObject node = new GameObject(name);
        if (ui)
        {
            node.AddComponent<RectTransform>();
        }
        // SetParent keeps the world position, which is the origin for a new object. A node
        // therefore lands at its parent's origin only when that parent sits at the world origin.
        node.transform.SetParent(parent);
        // The flag set here is the node's own; the node counts as active only while every ancestor
        // is active too.
        node.SetActive(active);
        return node;
    }

    static Text Label(string name, string text, Transform parent, bool active = true)
    {
        Text label = Node(name, parent, active, true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, bool active = true)
    {
        return Node(name, parent, active, true).AddComponent<Image>();
    }

    static GameObject Marker(string name)
    {
        GameObject marker = new GameObject(name);
        // Each scoring marker carries only a Scoring script and is a template like the effects.
        marker.AddComponent<Scoring>();
        Engine.Prefab(marker);
        return marker;
    }

    static GameObject Effect(string name, float seconds)
    {
        GameObject effect = new GameObject(name);
        // The seconds are handed to TimedDestroy.timeDestroy; tapDescription passes 3, and every
        // other caller passes 1.
        effect.AddComponent<TimedDestroy>().timeDestroy = seconds;
        Engine.Prefab(effect);
        return effect;
    }

    // An explosion whose collider covers the whole field, the ring where asteroids spawn included.
    static GameObject Blast(string name)
    {
        GameObject blast = Effect(name, 1);
        // Effect has already made this a template, so the tag and the radius-10 collider go onto
        // the template, and each copy also keeps the 1-second TimedDestroy.
        blast.tag = "Explosion";
        blast.AddComponent<CircleCollider2D>().radius = 10;
        return blast;
    }
}
