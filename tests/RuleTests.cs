/*
 * Checks, rule by rule, the numbers the job tests lean on: default saved values, prices doubling
 * up to level 3, rewarded-video money, asteroid life per stage, xp thresholds and the perk's
 * chance of absorbing a hit. Except for the first test, each case starts the game through
 * JobTests.Start with its own saved values. It then reads the result back from PlayerPrefs or the
 * scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, related cases grouped.
/// </summary>
public class RuleTests
{
    [Fact]
    public void MissingSavedKeysGiveTheDefaults()
    {
        Engine.Reset();
        // With no keys saved, money reads 50 and the tutorial reads as on; a stored tuto of 2
        // reads as done.
        Assert.Equal(50, PlayerPrefManager.GetMoney());
        Assert.True(PlayerPrefManager.GetTuto());
        Assert.Equal(0, PlayerPrefManager.GetHighscore() + PlayerPrefManager.GetLoseCount() + PlayerPrefManager.GetLevel() + PlayerPrefManager.GetXp());
        Assert.Equal(0, PlayerPrefManager.GetPowerLvl() + PlayerPrefManager.GetShieldLvl() + PlayerPrefManager.GetChargesLvl());
        PlayerPrefs.SetInt("tuto", 2);
        Assert.False(PlayerPrefManager.GetTuto());
    }

    [Fact]
    public void PricesDoubleUpToTheMaximumLevel()
    {
        JobTests.Start(() => PlayerPrefs.SetFloat("Money", 1000));
        for (int i = 0; i < 4; i++)
        {
            // Prices of 50, 100 and 200 buy levels 1 to 3. The fourth press, at the maximum, buys
            // nothing and opens the rewarded-money panel.
            Host.Press("BuyCharges");
        }
        Assert.Equal(3, PlayerPrefs.GetInt("ChargesLvl"));
        Assert.Equal(1000 - 50 - 100 - 200, PlayerPrefs.GetFloat("Money"));
        Assert.Equal("Buy 400", JobTests.Text("chargesBuyTxt"));
        Assert.True(JobTests.Shown("rewardeMoneyPanel"));
        Assert.Equal(5, JobTests.Gm.moonsUI.Count(m => JobTests.Shown(m.name)));
        // The 3.5 s wait lets the charges reach the 5 of level 3.
        Host.Wait(3.5f);
        Assert.Equal(5, JobTests.Gm.charges);
    }

    /// <summary>
    /// The lowest of the three levels sets the reward: 37.5 at level 1, 50 at level 2 and 0 once
    /// all three are at the maximum of 3. Level 0 pays 25, as in RewardedVideoPaysMoney.
    /// </summary>
    [Theory]
    [InlineData(1, 2, 3, 37.5f)]
    [InlineData(2, 3, 2, 50)]
    [InlineData(3, 3, 3, 0)]
    public void VideoMoneyFollowsTheLowestUpgrade(int power, int shield, int charges, float reward)
    {
        JobTests.Start(() =>
        {
            PlayerPrefs.SetInt("PowerLvl", power);
            PlayerPrefs.SetInt("ShieldLvl", shield);
            PlayerPrefs.SetInt("ChargesLvl", charges);
            PlayerPrefs.SetFloat("Money", 0);
        });
        Host.Press("ShowRewardedMoney");
        Assert.Equal(reward, PlayerPrefs.GetFloat("Money"));
    }

    [Theory]
    [InlineData(5, 1, 1)]
    [InlineData(6, 1, 2)]
    [InlineData(9, 2, 3)]
    [InlineData(12, 3, 4)]
    public void AsteroidLifeFollowsTheStage(int stage, int low, int high)
    {
        JobTests.Start();
        Host.Press("Launch");
        // Clearing stage - 1 stages lands on the given stage, and ContinueStage then resumes play.
        JobTests.ClearStages(stage - 1);
        Host.Press("ContinueStage");
        // Once the stage's explosion is over, an asteroid every frame.
        Host.Wait(1.1f);
        GameObject.Find("Spawner").GetComponent<Spawner>().timeToSpawn = 0;
        Host.Wait(0.5f);
        // Distinct on both sides lets a single-life stage such as 5 compare as one value, and the
        // spawned lives are sorted to match low before high.
        Assert.Equal(new[] { low, high }.Distinct(), JobTests.All<Ennemy>().Select(e => e.life).Distinct().OrderBy(l => l));
    }

    /// <summary>
    /// The first two cases show 3 xp gained at level 0 against a threshold of 25: 21 becomes 24,
    /// while 22 reaches 25 and levels up with 0 left.
    /// </summary>
    [Theory]
    [InlineData(0, 21, 0, 24)]
    [InlineData(0, 22, 1, 0)]
    [InlineData(2, 97, 3, 0.3f)]
    [InlineData(4, 147, 5, 0.6f)]
    [InlineData(6, 222, 7, 225.6f)]
    public void ThirdStageXpLevelsUpAtTheThreshold(int level, float xp, int newLevel, float newXp)
    {
        JobTests.Start(() =>
        {
            PlayerPrefs.SetInt("Level", level);
            PlayerPrefs.SetFloat("Xp", xp);
        });
        Host.Press("Launch");
        JobTests.ClearStages(3);
        Assert.Equal(newLevel, PlayerPrefs.GetInt("Level"));
        // Xp is compared to 3 decimal places.
        Assert.Equal(newXp, PlayerPrefs.GetFloat("Xp"), 3);
    }

    // From level 3 to 5 a planet hit is absorbed 1 time in 20: about 50 runs of 1000 go on.
    [Fact]
    public void PerkAbsorbsOnePlanetHitInTwenty()
    {
        int absorbed = 0;
        for (int i = 0; i < 1000; i++)
        {
            // Each run is a full Start at level 4, inside the perk's range, so runs share no
            // state. With no shield, one hit ends the game unless the perk absorbs it.
            JobTests.Start(() => PlayerPrefs.SetInt("Level", 4));
            JobTests.Gm.ChangeLife(-1);
            absorbed += JobTests.Gm.gameIsEnded ? 0 : 1;
        }
        // The range of 25 to 80 around the expected 50 leaves room for chance.
        Assert.InRange(absorbed, 25, 80);
    }
}
