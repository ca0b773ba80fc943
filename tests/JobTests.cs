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
    readonly StringWriter console = new StringWriter();

    // Saved progress is set before the Boot scene loads MainScene.
    void Start(Action save = null)
    {
        Console.SetOut(console);
        PlayerPrefs.DeleteAll();
        save?.Invoke();
        Host.Start();
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    // An asteroid from the spawner's prefab, placed as the spawner would.
    static GameObject Place(Vector3 at, int life = 1)
    {
        GameObject asteroid = UnityEngine.Object.Instantiate(GameObject.Find("Spawner").GetComponent<Spawner>().asteroidPrefab, at, Quaternion.identity);
        asteroid.GetComponent<Ennemy>().life = life;
        return asteroid;
    }

    // An asteroid touching the planet: with no shield the run ends.
    static void Lose()
    {
        Place(new Vector3(0, 1.4f, 0));
        Host.Wait(0.1f);
    }

    [Fact]
    public void BootShowsTheSavedProgressInTheMenu()
    {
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
        Assert.Equal(4, GameManager.gm.moonsUI.Count(m => m.activeInHierarchy));
    }

    [Fact]
    public void MenuShowsTheInterstitialAfterTwoCountedLosses()
    {
        Start();
        Host.Press("Launch");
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
}
