using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, through the scenes that example/ builds, the frames that the
/// stand-in runs and the buttons and taps of a player.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Shared across tests. Start empties its buffer instead of replacing the writer.
    /// </summary>
    static readonly StringWriter console = new StringWriter();

    // Saved progress is set before the Boot scene loads MainScene.
    internal static void Start(Action save = null)
    {
        // Emptied first so that a DoesNotContain check on ad lines never sees a previous test's
        // output.
        console.GetStringBuilder().Clear();
        Console.SetOut(console);
        // Reset must run before save, since it clears saved keys; MissingSavedKeysGiveTheDefaults
        // relies on that.
        Engine.Reset();
        save?.Invoke();
        Host.Start();
    }

    /// <summary>
    /// Throws if the object is hidden, since Find then returns null; check with Shown where the
    /// object may be off.
    /// </summary>
    internal static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    // An asteroid from the spawner's prefab, placed as the spawner would.
    internal static GameObject Place(Vector3 at, int life = 1)
    {
        // Needs MainScene loaded, because the prefab is read off the Spawner object; life then
        // overrides the prefab's value.
        GameObject asteroid = UnityEngine.Object.Instantiate(GameObject.Find("Spawner").GetComponent<Spawner>().asteroidPrefab, at, Quaternion.identity);
        asteroid.GetComponent<Ennemy>().life = life;
        return asteroid;
    }

    /// <summary>
    /// Looks at every engine object and keeps the ones that carry a T.
    /// </summary>
    internal static T[] All<T>() => Engine.Objects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>
    /// Only moons that have been fired count, so a rise in this count marks a tap that fired.
    /// </summary>
    internal static Projectile[] Moons() => All<Projectile>().Where(p => p.thrown).ToArray();

    internal static GameManager Gm => GameManager.gm;

    // Find sees only the objects that are shown.
    internal static bool Shown(string name) => GameObject.Find(name) != null;

    // Keeps the field for the asteroids that a test places.
    internal static void StopSpawns() => GameObject.Find("Spawner").GetComponent<Spawner>().timeToSpawn = 1000;

    // As the last asteroids of each stage would.
    internal static void ClearStages(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each outer pass calls AsteroidDestroyed until GetStage changes, so it ends only once
            // the stage advances.
            float stage = StageManager.sm.GetStage();
            while (StageManager.sm.GetStage() == stage)
            {
                StageManager.sm.AsteroidDestroyed();
            }
        }
    }

    // Taps, waits for the moon to leave the cannon and places an asteroid on its way.
    internal static GameObject Shoot(int life = 1)
    {
        int fired = Moons().Length;
        Engine.Tap();
        // Three frames at 60 per second let the new moon leave the cannon before its position is
        // read.
        Host.Wait(3 / 60f);
        Projectile moon = Moons().Last();
        Assert.Equal(fired + 1, Moons().Length);
        // The asteroid goes 2.5 units out on the line from the origin through the moon, so a moon
        // at (0, 1, 0) meets one at (0, 2.5, 0). The half second lets the hit resolve, after which
        // a destroyed asteroid compares equal to null.
        GameObject asteroid = Place(moon.transform.position.normalized * 2.5f, life);
        Host.Wait(0.5f);
        return asteroid;
    }

    // An asteroid touching the planet: with no shield the run ends.
    internal static void Lose()
    {
        // 1.4 units above the origin is in contact with the planet; 0.1 s lets the hit register.
        Place(new Vector3(0, 1.4f, 0));
        Host.Wait(0.1f);
    }

    [Fact]
    public void BootShowsTheSavedProgressInTheMenu()
    {
        // Levels 1 and 2 give prices of 100 and 200: each price is 50 doubled once per level, as
        // PricesDoubleUpToTheMaximumLevel shows.
        Start(() =>
        {
            PlayerPrefs.SetInt("Highscore", 42);
            PlayerPrefs.SetFloat("Money", 120);
            PlayerPrefs.SetInt("PowerLvl", 1);
            PlayerPrefs.SetInt("ChargesLvl", 2);
            PlayerPrefs.SetInt("Level", 3);
        });

        Assert.True(GameManager.gm.menu);
        Assert.Equal("42", Text("highscoreDisplay"));
        Assert.Equal("120", Text("moneyTxt"));
        Assert.Equal("Power (1/3)", Text("powerLvlTxt"));
        Assert.Equal("Buy 100", Text("powerBuyTxt"));
        Assert.Equal("Buy 200", Text("chargesBuyTxt"));
        Assert.Equal("Level 3", Text("levelTxt"));
        // The number of moon icons shown fits 2 plus ChargesLvl: 4 here, and 5 at level 3 in
        // RuleTests.
        Assert.Equal(4, GameManager.gm.moonsUI.Count(m => Shown(m.name)));
    }

    [Fact]
    public void MenuShowsTheInterstitialAfterTwoCountedLosses()
    {
        Start();
        Host.Press("Launch");
        // The Menu press after a loss counts it, and the first count plays no ad.
        Lose();
        Host.Press("Menu");
        Host.Wait(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("LoseCount"));
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("[ad video", console.ToString());

        Host.Press("Launch");
        Lose();
        Host.Press("Menu");
        Host.Wait(0.1f);
        // The second counted loss plays the interstitial and sets LoseCount back to 0.
        Assert.Contains("[ad video: Finished]", console.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("LoseCount"));
        Assert.True(GameManager.gm.menu);

        // A short run counts once, however long the app has been up.
        Host.Wait(71);
        Host.Press("Launch");
        Lose();
        Host.Press("Menu");
        Host.Wait(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("LoseCount"));
    }

    [Fact]
    public void ShotAsteroidsScoreByCombo()
    {
        Start();
        StopSpawns();
        Host.Press("Launch");
        // Shoot returns null once the moon has destroyed its asteroid, yet the display still reads
        // 0 right after the first hit.
        Assert.True(Shoot() == null);
        Assert.Equal("0", Text("mainScoreDisplay"));
        for (int i = 1; i < 5; i++)
        {
            Host.Wait(1);
            Assert.True(Shoot() == null);
        }
        // All five hits feed one Scoring object. The 1.5 s wait lets its total of 10 reach the
        // display, the highscore and the money: the default 50 plus 10 makes 60.
        Assert.Single(All<Scoring>());
        Host.Wait(1.5f);
        Assert.Equal("10", Text("mainScoreDisplay"));
        Assert.Equal(10, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal(60, PlayerPrefs.GetFloat("Money"));
        Assert.Equal("x 5", Text("asteroidsLeftTxt"));

        // A two-life asteroid survives one hit with one life left, and no fired moon stays within
        // radius 3.
        GameObject survivor = Shoot(2);
        Assert.Equal(1, survivor.GetComponent<Ennemy>().life);
        Assert.DoesNotContain(Moons(), m => m.transform.position.magnitude < 3);
    }

    [Fact]
    public void LaunchStartsTheRun()
    {
        Start();
        Host.Press("Launch");
        Host.Wait(0.1f);
        Assert.False(Shown("menuCanvas") || Shown("upgradesCanvas"));
        Assert.True(Shown("gameCanvas"));
        // Host.Show returns the visible text; the tap hint goes away after 3 more seconds.
        Assert.Contains("tapDescription", Host.Show());
        Host.Wait(3);
        Assert.DoesNotContain("tapDescription", Host.Show());
        Assert.Contains("asteroid life 1", Host.Show());
    }

    [Fact]
    public void TapsFireMoonsFromTheCannonWhileChargesLast()
    {
        Start();
        // A tap in the menu fires nothing.
        Engine.Tap();
        Host.Wait(0.1f);
        Assert.Empty(Moons());

        Host.Press("Launch");
        float cannon = GameObject.Find("Cannon").transform.eulerAngles.z;
        for (int i = 0; i < 3; i++)
        {
            Engine.Tap();
            Host.Wait(0.05f);
        }
        // Three quick taps fire only two moons: a run at ChargesLvl 0 starts with 2 charges, both
        // now used.
        Assert.Equal(2, Moons().Length);
        Assert.Equal(0, Gm.charges);
        Vector3 moon = Moons()[0].transform.position;
        double angle = System.Math.Atan2(moon.y, moon.x) * 180 / System.Math.PI;
        // Adding 720 keeps the difference positive before the modulo. With the cannon at 350
        // degrees and the moon at -5, (-5 - 350 + 720) % 360 gives 5, inside 0 to 10.
        Assert.InRange((angle - cannon + 720) % 360, 0, 10);
        Host.Wait(0.1f);
        // Within 0.1 s the moon moves more than 0.7 units outward on the same line, and one second
        // later a charge is back.
        Assert.True(Moons()[0].transform.position.magnitude > moon.magnitude + 0.7f);
        Assert.True((Moons()[0].transform.position.normalized - moon.normalized).magnitude < 0.01f);
        Host.Wait(1);
        Assert.Equal(1, Gm.charges);
    }

    [Fact]
    public void AsteroidsFlyFromTheRingToThePlanetUntilTheEnd()
    {
        Start();
        Host.Press("Launch");
        Host.Wait(2.1f);
        // By 2.1 s exactly one asteroid exists, 7.5 to 8 units out, and a second one appears by 5
        // s.
        Ennemy first = All<Ennemy>().Single();
        Assert.InRange(first.transform.position.magnitude, 7.5f, 8);
        Host.Wait(2.9f);
        Assert.Equal(2, All<Ennemy>().Length);
        Vector3 at = first.transform.position;
        Vector3 velocity = first.GetComponent<Rigidbody2D>().velocity;
        // The speed lies between the distance left divided by 14 and 5.8 divided by 14, and the
        // velocity points at the origin. At 5 units out that range is 0.357 to 0.414.
        Assert.InRange(velocity.magnitude, at.magnitude / 14, 5.8f / 14);
        Assert.True((velocity.normalized + at.normalized).magnitude < 0.01f);
        Assert.True(Time.timeScale > 1);

        // After the loss the asteroids stop and the time scale stays where it was.
        Lose();
        at = first.transform.position;
        float speed = Time.timeScale;
        Host.Wait(1);
        Assert.Equal(at, first.transform.position);
        Assert.Equal(speed, Time.timeScale);
    }

    [Fact]
    public void MissedMoonResetsTheComboAndMoonsShowTheTier()
    {
        Start();
        StopSpawns();
        Host.Press("Launch");
        for (int i = 0; i < 3; i++)
        {
            Shoot();
            Host.Wait(1);
        }
        // After three hits, a tap with no asteroid placed misses. The moon smokes instead of
        // burning, and a second later the combo bonus is 0 and the smoke is off.
        Engine.Tap();
        Host.Wait(0.1f);
        Projectile moon = Moons().Last();
        Assert.True(moon.SmokeFX.emission.enabled && !moon.FireFX.emission.enabled);
        Host.Wait(1);
        Assert.Equal(0, Gm.GetBonusPoints());
        Assert.False(moon.SmokeFX.emission.enabled);
    }

    [Fact]
    public void PlanetHitsTakeShieldLivesThenEndTheGame()
    {
        Start(() =>
        {
            // Shield level 1 costs 100, so BuyShield spends all the money. The run then absorbs
            // two hits, and the third ends the game.
            PlayerPrefs.SetInt("ShieldLvl", 1);
            PlayerPrefs.SetFloat("Money", 100);
        });
        // A shield bought in the menu counts in the run that follows.
        Host.Press("BuyShield");
        Host.Press("Launch");
        Lose();
        Lose();
        Assert.NotNull(GameObject.Find("shieldAnim"));
        Assert.False(Gm.gameIsEnded);

        Lose();
        Assert.True(Gm.gameIsEnded);
        Assert.True(Shown("gameOverCanvas") && Shown("upgradesCanvas"));
        Assert.True(Shown("continueBT") && !Shown("tutoGO"));
        // A tap after the end fires nothing. One second on, the play-again fill reads about 0.8,
        // and by 5.1 s the image is destroyed.
        Engine.Tap();
        Host.Wait(1);
        Assert.Empty(Moons());
        Assert.Null(GameObject.Find("shieldAnim"));
        Assert.InRange(Gm.playAgainImg.fillAmount, 0.75f, 0.85f);
        Host.Wait(4.1f);
        Assert.True(Gm.playAgainImg == null);
    }

    [Fact]
    public void ClearedStagesOpenTheNextAndEveryThirdGivesXp()
    {
        Start();
        Host.Wait(91);
        StopSpawns();
        Host.Press("Launch");
        for (int i = 0; i < 3; i++)
        {
            Shoot();
            Host.Wait(1);
        }
        // The fourth hit clears stage 1, and the asteroid placed 4 units out goes with it.
        GameObject far = Place(new Vector3(0, 4, 0));
        Shoot();
        Assert.True(far == null);
        Assert.True(Shown("stageClearedTxtGo"));
        Assert.Equal("Stage 2", Text("stageTxt"));
        Assert.Equal("x 6", Text("asteroidsLeftTxt"));
        // Stage 2 counts 6 asteroids, so each AsteroidDestroyed adds 1/6 to the bar.
        Assert.Equal(0, StageManager.sm.progressBar.fillAmount);
        StageManager.sm.AsteroidDestroyed();
        Assert.Equal(1 / 6f, StageManager.sm.progressBar.fillAmount, 3);
        Host.Wait(2.5f);
        Assert.False(Shown("stageClearedTxtGo"));

        // Clearing stages 2 and 3 reaches the third clear. That pauses the game and shows the xp
        // bubble and the interstitial button.
        ClearStages(2);
        Assert.True(Gm.pause && Shown("xpBubble"));
        Assert.True(Shown("interBT"));
        Host.Wait(1.6f);
        Assert.True(Shown("upgradesCanvas") && Shown("continueStageBT"));
        Host.Press("ShowInter");
        Assert.Contains("[ad video: Finished]", console.ToString());
        Assert.False(Shown("interBT"));
        Host.Press("ContinueStage");
        Assert.False(Gm.pause || Shown("upgradesCanvas"));
        Host.Wait(0.1f);
        // At level 0 the third stage gives 3 xp of the 25 needed, so the bar reads 3/25.
        Assert.Equal(3 / 25f, Gm.xpBar.fillAmount, 3);
    }

    [Fact]
    public void BuyingAnUpgradeSpendsTheMoneyAndEndsTheTutorial()
    {
        Start();
        // The first level costs 50, all of the default money, leaving 0. The purchase also ends
        // the tutorial and plays an interstitial.
        Host.Press("BuyPower");
        Assert.Equal("Power (1/3)", Text("powerLvlTxt"));
        Assert.Equal("Buy 100", Text("powerBuyTxt"));
        Assert.Equal("0", Text("moneyTxt"));
        Assert.Equal(1, PlayerPrefs.GetInt("PowerLvl"));
        Assert.Equal(0, PlayerPrefs.GetFloat("Money"));
        Assert.False(PlayerPrefManager.GetTuto());
        Assert.Contains("[ad video: Finished]", console.ToString());
        Assert.False(Shown("rewardeMoneyPanel"));

        // With no money the shield purchase is refused, and the rewarded-money panel opens
        // instead.
        Host.Press("BuyShield");
        Assert.Equal(0, PlayerPrefs.GetInt("ShieldLvl"));
        Assert.True(Shown("rewardeMoneyPanel"));
    }

    [Fact]
    public void RewardedVideoPaysMoney()
    {
        Start();
        // Buying charges spends the default 50, so the 25 afterwards is the reward alone.
        Host.Press("BuyCharges");
        Host.Press("ShowRewardedMoney");
        Assert.Contains("[ad rewardedVideo: Finished]", console.ToString());
        Assert.Equal(25, PlayerPrefs.GetFloat("Money"));
        Assert.Equal("+50", Text("rewardedMoneyTxt"));
        Host.Wait(2);
        Assert.False(Shown("rewardedMoneyTxt"));
    }

    [Fact]
    public void RewardedVideoContinuesTheRunAndClearsTheField()
    {
        Start();
        Host.Press("Launch");
        Host.Wait(5);
        // A loss after 5 s of play shows tutoGO. The continue video revives the run at the same
        // time scale and clears every asteroid within a frame.
        Lose();
        Assert.True(Shown("tutoGO"));
        float speed = Time.timeScale;
        Host.Press("ShowRewardedContinue");
        Assert.False(Gm.gameIsEnded || Shown("gameOverCanvas") || Shown("tutoGO"));
        Assert.Equal(speed, Time.timeScale);
        Host.Wait(0.1f);
        Assert.Empty(All<Ennemy>());
    }

    [Fact]
    public void PerksScreenShowsOnePerkPerLevel()
    {
        // At level 2 the first perk is unlocked and its description shows, while the second shows
        // only its locked text.
        Start(() => PlayerPrefs.SetInt("Level", 2));
        Host.Press("PerksCanvas");
        string screen = Host.Show();
        Assert.Contains("perksDescriptions1: Perk 2", screen);
        Assert.DoesNotContain("perksDescriptions2", screen);
        Assert.DoesNotContain("perksLockedDescriptions1", screen);
        Assert.Contains("perksLockedDescriptions2", screen);
        Host.Press("ExitPerksCanvas");
        Assert.DoesNotContain("perks", Host.Show());
    }
}
