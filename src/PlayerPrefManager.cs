/*
 * Reads and writes saved progress through Unity's PlayerPrefs, with one key per value. Every
 * getter checks HasKey and otherwise returns a default for a fresh install. The defaults are 0 for
 * the highscore, lose count, upgrade levels, level and xp, 50 for money, and true for the tutorial
 * flag.
 */
using UnityEngine;

public static class PlayerPrefManager
{
    public static int GetHighscore()
    {
        return (PlayerPrefs.HasKey("Highscore")) ? PlayerPrefs.GetInt("Highscore"): 0;
    }

    public static void SetHighScore(int Highscore)
    {
        PlayerPrefs.SetInt("Highscore", Highscore);
    }

    public static int GetLoseCount()
    {
        return (PlayerPrefs.HasKey("LoseCount")) ? PlayerPrefs.GetInt("LoseCount") : 0;
    }

    public static void SetLoseCount(int LoseCount)
    {
        PlayerPrefs.SetInt("LoseCount", LoseCount);
    }

    public static int GetPowerLvl()
    {
        return (PlayerPrefs.HasKey("PowerLvl")) ? PlayerPrefs.GetInt("PowerLvl") : 0;
    }

    public static void SetPowerLvl(int PowerLvl)
    {
        PlayerPrefs.SetInt("PowerLvl", PowerLvl);
    }

    public static int GetShieldLvl()
    {
        return (PlayerPrefs.HasKey("ShieldLvl")) ? PlayerPrefs.GetInt("ShieldLvl") : 0;
    }

    public static void SetShieldLvl(int ShieldLvl)
    {
        PlayerPrefs.SetInt("ShieldLvl", ShieldLvl);
    }

    public static int GetChargesLvl()
    {
        return (PlayerPrefs.HasKey("ChargesLvl")) ? PlayerPrefs.GetInt("ChargesLvl") : 0;
    }

    public static void SetChargesLvl(int ChargesLvl)
    {
        PlayerPrefs.SetInt("ChargesLvl", ChargesLvl);
    }

    public static float GetMoney()
    {
        // Money is stored as a float because rewards can be fractional, such as 37.5.
        return (PlayerPrefs.HasKey("Money")) ? PlayerPrefs.GetFloat("Money") : 50;
    }

    public static void SetMoney(float Money)
    {
        PlayerPrefs.SetFloat("Money", Money);
    }

    public static int GetLevel()
    {
        return (PlayerPrefs.HasKey("Level")) ? PlayerPrefs.GetInt("Level") : 0;
    }

    public static void SetLevel(int Level)
    {
        PlayerPrefs.SetInt("Level", Level);
    }

    public static float GetXp()
    {
        return (PlayerPrefs.HasKey("Xp")) ? PlayerPrefs.GetFloat("Xp") : 0;
    }

    public static void SetXp(float Xp)
    {
        PlayerPrefs.SetFloat("Xp", Xp);
    }

    /// <summary>
    /// Stored as int 1 or 0. A missing key means the tutorial still shows, and any stored value
    /// other than 1 reads as false.
    /// </summary>
    public static bool GetTuto()
    {
        if(PlayerPrefs.HasKey("tuto"))
        {
            if (PlayerPrefs.GetInt("tuto") == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    public static void SetTuto(bool tuto)
    {
        // GameManager writes false here once the first upgrade is bought.
        PlayerPrefs.SetInt("tuto", tuto ? 1 : 0);
    }
}
