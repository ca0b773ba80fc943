/*
 * Holds the central round and progress state in the static gm, which the enemies, projectiles and
 * player read for menu, gameIsEnded and pause and call back into for scoring, lives and charges.
 * Awake restores saved values through PlayerPrefManager. Update speeds the game up, drains the
 * play-again countdown and refills charges. Score, ChangeLife and EndGame run a round, and the Buy
 * methods spend money on three upgrades capped at level 3. AddXp and UpdateUI track a level that
 * unlocks perks and raises the score and XP rewards. Ads are reached by finding an object named
 * AdManager at each use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only by the first Awake; later instances leave it unchanged.
    /// </summary>
    public static GameManager gm;

    public Text mainScoreDisplay;
    public Text highscoreDisplay;
    public Text powerLvlTxt;
    public Text shieldLvlTxt;
    public Text chargesLvlTxt;
    public Text powerBuyTxt;
    public Text shieldBuyTxt;
    public Text chargesBuyTxt;
    public Text levelTxt;
    public Text rewardedMoneyTxt;
    public Text watchVideoTxt;

    public Image playAgainImg;
    public Image xpBar;
    public Image xpBubble;

    public RectTransform upgradePanelRT;

    public int charges;
    public int powerLvl;
    public int shieldLvl;
    public int chargesLvl;

    public GameObject gameOverCanvas;
    public GameObject gameCanvas;
    public GameObject menuCanvas;
    public GameObject upgradesCanvas;
    public GameObject perksCanvas;
    public GameObject scoring1;
    public GameObject scoring2;
    public GameObject scoring4;
    public GameObject scoring8;
    public GameObject moneyTxt;
    public GameObject continueBT;
    public GameObject shieldAnim;
    public GameObject rewardedExplo;
    public GameObject XpBarWhole;
    public GameObject tutoGO;
    public GameObject rewardeMoneyPanel;
    public GameObject buyPS;
    public GameObject continueStageBT;
    public GameObject tapDescription;

    /// <summary>
    /// Must hold at least five entries, since ChangeCharge hides five every call.
    /// </summary>
    public GameObject[] moonCharges;
    /// <summary>
    /// Needs 2 + chargesLvl entries, which is five at charges level 3.
    /// </summary>
    public GameObject[] moonsUI;
    /// <summary>
    /// Both perk arrays are indexed by level in UpdateUI, so they need an entry for every reachable
    /// level, up to 7.
    /// </summary>
    public GameObject[] perksDescriptions;
    public GameObject[] perksLockedDescriptions;

    private int playerLife;
    private int bonusPoints;
    private int score;
    private int highscore;
    private int loseCount;
    private int totalCharges;
    private int level;
    /// <summary>
    /// Random multiplier for the current kill, 1 or 2, chosen in Score.
    /// </summary>
    private int multi;

    /// <summary>
    /// Time.time at Launch, used by EndGame to tell a run under 70 seconds from a longer one.
    /// </summary>
    public float startTime;
    /// <summary>
    /// Time scale saved at game over so RewardedRestart can resume at the same speed.
    /// </summary>
    float lastTimeScale;
    private float money;
    private float chargeTimer;
    private float xp;

    public bool gameIsEnded;
    public bool menu;
    public bool pause;
    public bool tuto;

    void Awake()
    {
        menu = true;

        if (gm == null)
        {
            gm = gameObject.GetComponent<GameManager>();
        }

        highscore = PlayerPrefManager.GetHighscore();
        highscoreDisplay.text = highscore.ToString();

        powerLvl = PlayerPrefManager.GetPowerLvl();
        shieldLvl = PlayerPrefManager.GetShieldLvl();
        chargesLvl = PlayerPrefManager.GetChargesLvl();
        money = PlayerPrefManager.GetMoney();
        tuto = PlayerPrefManager.GetTuto();
        level = PlayerPrefManager.GetLevel();
        xp = PlayerPrefManager.GetXp();
        loseCount = PlayerPrefManager.GetLoseCount();
        UpdateUI();

        // Each shield level adds one hit. At shield level 2 the player survives two planet hits
        // and the third ends the game.
        playerLife = 1 + shieldLvl;
        // Two base charges plus one per charges level, and the round starts full.
        totalCharges = 2 + chargesLvl;
        charges = totalCharges;

        for (int i = 0; i < 2 + chargesLvl; i++)
        {
            moonsUI[i].SetActive(true);
        }

        pause = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!menu && !gameIsEnded)
        {
            // Grows by 0.0025 per scaled second, so the growth itself quickens as the scale rises.
            // Starting from 1, it reaches the 1.6 cap after roughly 190 real seconds.
            if (Time.timeScale < 1.6f)
            {
                Time.timeScale += 0.0025f * Time.deltaTime;
            }
        }

        if (gameIsEnded && playAgainImg != null)
        {
            // Drains 0.2 per scaled second, so a full image empties in five seconds at scale 1 and
            // is then destroyed. The null check then stops further work.
            playAgainImg.fillAmount -= 0.2f * Time.deltaTime;
            if (playAgainImg.fillAmount <= 0)
                Destroy(playAgainImg.gameObject);
        }

        // Recharge adds one charge per accumulated second of scaled time while below totalCharges,
        // and the timer restarts after each charge.
        if (charges < totalCharges)
        {
            if (chargeTimer < 1)
            {
                chargeTimer += Time.deltaTime;
            }
            else
            {
                ChangeCharge(1);
                chargeTimer = 0;
            }
        }
    }

    public void EndGame()
    {
        // Guard keeps repeated calls, such as several lethal hits, from counting one loss twice.
        if (!gameIsEnded)
        {
            if (GameObject.Find("AdManager").GetComponent<AdManager>().IsAvailable())
            {
                if(continueBT != null)
                    continueBT.SetActive(true);
            }

            if (tuto)
                tutoGO.SetActive(true);

            lastTimeScale = Time.timeScale;

            gameIsEnded = true;
            // A run over 70 seconds adds two to loseCount. Menu shows an interstitial once the
            // count reaches two.
            if (Time.time - startTime > 70)
                loseCount += 2;
            else
                loseCount++;

            gameOverCanvas.SetActive(true);
            upgradesCanvas.SetActive(true);
        }
    }

    public void Score(Vector3 pos)
    {
        // bonusPoints is the streak of kills since the last miss, and EnnemyMissed resets it.
        bonusPoints++;
        if (bonusPoints == 3 || bonusPoints == 5)
            Handheld.Vibrate();

        multi = 1;
        // Integer Random.Range excludes its maximum. A double is therefore a 1 in 20 chance at
        // levels 2 to 4, 1 in 10 at levels 5 and 6, and 3 in 20 at level 7. Below level 2 a kill
        // is never doubled.
        if (level >= 2 && level < 5 && Random.Range(0, 20) == 0)
            multi = 2;
        else if (level >= 5 && level < 7 && Random.Range(0, 10) == 0)
            multi = 2;
        else if (level == 7 && Random.Range(0, 20) < 3)
            multi = 2;

        // Kills one and two of a streak earn 1, kills three and four earn 2, and the fifth onward
        // earns 4, each times multi. For example, the fifth kill with multi 2 adds 8 and spawns
        // scoring8.
        if (bonusPoints < 3)
        {
            score += multi;
            money += multi;

            if(multi == 1)
                Instantiate(scoring1, pos, Quaternion.identity);
            else
                Instantiate(scoring2, pos, Quaternion.identity);
        }
        else if (bonusPoints < 5)
        {
            score += 2 * multi;
            money += 2 * multi;

            if (multi == 1)
                Instantiate(scoring2, pos, Quaternion.identity);
            else
                Instantiate(scoring4, pos, Quaternion.identity);
        }
        else if(bonusPoints >= 5)
        {
            score += 4 * multi;
            money += 4 * multi;

            if (multi == 1)
                Instantiate(scoring4, pos, Quaternion.identity);
            else
                Instantiate(scoring8, pos, Quaternion.identity);
        }

        // Money is saved on every kill, while the score reaches its label only through
        // ScoreDisplay.
        UpdateUI();
        PlayerPrefManager.SetMoney(money);

        StartCoroutine(ScoreDisplay());

        
    }

    /// <summary>
    /// Waits 90 frames before updating the score label and, if beaten, the saved highscore. Each
    /// kill starts its own coroutine, and each one shows the score as it stands when its wait ends.
    /// </summary>
    IEnumerator ScoreDisplay()
    {
        for (int i = 0; i < 90; i++)
        {
            yield return 0;
        }

        if (score > highscore)
        {
            highscore = score;
            highscoreDisplay.text = highscore.ToString();
            PlayerPrefManager.SetHighScore(highscore);
        }

        mainScoreDisplay.text = score.ToString();
    }

    public void Menu()
    {
        Time.timeScale = 1;
        // Shows at most one interstitial per two lose points. The counter is saved before the
        // MainScene reload, which re-runs Awake and rebuilds the round from saved values.
        if(loseCount >= 2)
        {
            loseCount = 0;
            GameObject.Find("AdManager").GetComponent<AdManager>().ShowInterstitial();
        }
        PlayerPrefManager.SetLoseCount(loseCount);
        SceneManager.LoadScene("MainScene");
    }

    public void Launch()
    {
        Instantiate(tapDescription, new Vector3(-6, 0, 0), Quaternion.identity);
        gameCanvas.SetActive(true);
        menuCanvas.SetActive(false);

        upgradesCanvas.SetActive(false);
        menu = false;

        startTime = Time.time;
    }

    public void RewardedRestart()
    {
        gameIsEnded = false;
        gameOverCanvas.SetActive(false);
        upgradesCanvas.SetActive(false);
        // Restores the speed saved in EndGame, and clearing gameIsEnded lets Update resume the
        // speed-up.
        Time.timeScale = lastTimeScale;
        Instantiate(rewardedExplo, transform.position, Quaternion.identity);
    }

    public void RewardedMoney()
    {
        // The first matching branch sets the reward. Any upgrade at 0 gives 25, otherwise any at 1
        // gives 37.5, otherwise any at 2 gives 50. With all three upgrades at 3, no money is
        // added.
        if (powerLvl == 0 || shieldLvl == 0 || chargesLvl == 0)
        {
            money += 25;
            rewardedMoneyTxt.gameObject.SetActive(true);
            rewardedMoneyTxt.text = "+50";
        }
        else if (powerLvl == 1 || shieldLvl == 1 || chargesLvl == 1)
        {
            money += 37.5f;
            rewardedMoneyTxt.gameObject.SetActive(true);
            rewardedMoneyTxt.text = "+75";
        }
        else if (powerLvl == 2 || shieldLvl == 2 || chargesLvl == 2)
        {
            money += 50;
            rewardedMoneyTxt.gameObject.SetActive(true);
            rewardedMoneyTxt.text = "+100";
        }
        UpdateUI();
        PlayerPrefManager.SetMoney(money);
    }

    public void EnnemyMissed()
    {
        bonusPoints = 0;
    }


    public int GetBonusPoints()
    {
        return bonusPoints;
    }

    /// <summary>
    /// Hides all five charge icons and then shows the first charges of them, so charges must stay
    /// between 0 and 5. Player only subtracts while charges is above 0, and Update only adds below
    /// totalCharges.
    /// </summary>
    public void ChangeCharge(int charge)
    {
        charges += charge;
        for (int i = 0; i < 5; i++)
        {
            moonCharges[i].SetActive(false);
        }

        for (int i = 0; i < charges; i++)
        {
            moonCharges[i].SetActive(true);
        }
    }

    public void BuyPower()
    {
        // The price doubles per level from 50, giving 50, 100 and 200 at levels 0, 1 and 2, and
        // level 3 is the cap. A refused purchase, for lack of money or at the cap, opens the
        // rewarded money panel instead.
        if (money >= 50 * Mathf.Pow(2, powerLvl) && powerLvl < 3)
        {
            Instantiate(buyPS, new Vector3(2.5f,-2,0), Quaternion.identity);
            money -= 50 * Mathf.Pow(2, powerLvl);
            powerLvl++;
            PlayerPrefManager.SetPowerLvl(powerLvl);
            PlayerPrefManager.SetMoney(money);
            // The first purchase of any upgrade ends the tutorial and saves that.
            if (tuto)
            {
                tutoGO.SetActive(false);
                tuto = false;
                PlayerPrefManager.SetTuto(tuto);
            }
            GameObject.Find("AdManager").GetComponent<AdManager>().ShowInterstitial();
        }
        else
        {
            rewardeMoneyPanel.SetActive(true);
        }
        UpdateUI();
    }

    public void BuyShield()
    {
        if (money >= 50 * Mathf.Pow(2, shieldLvl) && shieldLvl < 3)
        {
            Instantiate(buyPS, new Vector3(2.5f, -2, 0), Quaternion.identity);
            money -= 50 * Mathf.Pow(2, shieldLvl);
            shieldLvl++;
            // Raises the current life as well, so the new shield counts without waiting for Awake
            // to rebuild it.
            playerLife++;
            PlayerPrefManager.SetShieldLvl(shieldLvl);
            PlayerPrefManager.SetMoney(money);
            if (tuto)
            {
                tutoGO.SetActive(false);
                tuto = false;
                PlayerPrefManager.SetTuto(tuto);
            }
            GameObject.Find("AdManager").GetComponent<AdManager>().ShowInterstitial();
        }
        else
        {
            rewardeMoneyPanel.SetActive(true);
        }
        UpdateUI();
    }

    public void BuyCharges()
    {
        if (money >= 50 * Mathf.Pow(2, chargesLvl) && chargesLvl < 3)
        {
            Instantiate(buyPS, new Vector3(2.5f, -2, 0), Quaternion.identity);
            money -= 50 * Mathf.Pow(2, chargesLvl);
            chargesLvl++;
            // Raising totalCharges lets Update's recharge fill the new slot without a reload.
            totalCharges++;
            PlayerPrefManager.SetChargesLvl(chargesLvl);
            PlayerPrefManager.SetMoney(money);
            if (tuto)
            {
                tutoGO.SetActive(false);
                tuto = false;
                PlayerPrefManager.SetTuto(tuto);
            }
            GameObject.Find("AdManager").GetComponent<AdManager>().ShowInterstitial();
        }
        else
        {
            rewardeMoneyPanel.SetActive(true);
        }
        UpdateUI();
    }

    public void ChangeLife(int lifeChange)
    {
        // From level 3 some damage is ignored. At levels 3 to 5 the chance is 1 in 20. At level 6
        // and above, Random.Range(0, 25) must exceed 2, so 3 hits in 25 are ignored.
        if (level < 3)
            playerLife += lifeChange;
        else if (level < 6 && Random.Range(0, 20) != 0)
            playerLife += lifeChange;
        else if (level >= 6 && Random.Range(0, 25) > 2)
            playerLife += lifeChange;

        // The shield animation plays whenever the player survives, including when the damage was
        // ignored.
        if(playerLife <= 0)
        {
            EndGame();
        }
        else
        {
            Instantiate(shieldAnim, Vector3.zero, Quaternion.identity);
        }
    }

    public void ContinueStage()
    {
        continueStageBT.SetActive(false);
        rewardeMoneyPanel.SetActive(false);

        ExitUpgradesCanvas();

        pause = false;
    }

    public void ShowRewardedContinue()
    {
        GameObject.Find("AdManager").GetComponent<AdManager>().ShowRewarded(true);

        // Removes the countdown image as soon as the rewarded ad is requested.
        if (playAgainImg != null)
            Destroy(playAgainImg.gameObject);
    }

    public void ShowRewardedMoney()
    {
        rewardeMoneyPanel.SetActive(false);
        GameObject.Find("AdManager").GetComponent<AdManager>().ShowRewarded(false);
    }

    public void UpgradesCanvas()
    {
        upgradesCanvas.SetActive(true);
    }

    public void ExitUpgradesCanvas()
    {
        upgradesCanvas.SetActive(false);
    }

    public void PerksCanvas()
    {
        perksCanvas.SetActive(true);
    }

    public void ExitPerksCanvas()
    {
        perksCanvas.SetActive(false);
    }

    private void UpdateUI()
    {
        powerLvlTxt.text = "Power (" + powerLvl.ToString() + "/3)";
        shieldLvlTxt.text = "Shield (" + shieldLvl.ToString() + "/3)";
        chargesLvlTxt.text = "Charges (" + chargesLvl.ToString() + "/3)";

        // Labels show the next price, 50 times 2 to the level. At level 3 the label reads 400 even
        // though the purchase is refused.
        powerBuyTxt.text = "Buy " + (50 * Mathf.Pow(2, powerLvl)).ToString();
        shieldBuyTxt.text = "Buy " + (50 * Mathf.Pow(2, shieldLvl)).ToString();
        chargesBuyTxt.text = "Buy " + (50 * Mathf.Pow(2, chargesLvl)).ToString();

        for (int i = 0; i < 2 + chargesLvl; i++)
        {
            moonsUI[i].SetActive(true);
        }

        moneyTxt.GetComponent<Text>().text = money.ToString();

        // Thresholds per level are 25, 50, 100, 125, 150, 175 and 225 for levels 0 to 6, matching
        // AddXp. At level 7 the fill is left as it was.
        if (level == 0)
            xpBar.fillAmount = xp / 25;
        else if (level == 1)
            xpBar.fillAmount = xp / 50;
        else if (level == 2)
            xpBar.fillAmount = xp / 100;
        else if (level == 3)
            xpBar.fillAmount = xp / 125;
        else if (level == 4)
            xpBar.fillAmount = xp / 150;
        else if (level == 5)
            xpBar.fillAmount = xp / 175;
        else if (level == 6)
            xpBar.fillAmount = xp / 225;

        if (powerLvl == 0 || shieldLvl == 0 || chargesLvl == 0)
        {
            watchVideoTxt.text = "Watch a video for 50";
        }
        else if (powerLvl == 1 || shieldLvl == 1 || chargesLvl == 1)
        {
            watchVideoTxt.text = "Watch a video for 75";
        }
        else if (powerLvl == 2 || shieldLvl == 2 || chargesLvl == 2)
        {
            watchVideoTxt.text = "Watch a video for 100";
        }

        levelTxt.text = "Level " + level.ToString();

        // Each reached level unlocks one perk. At level 3, entries 0 to 2 show their description
        // instead of the locked one.
        for (int i = 0; i < level; i++)
        {
            perksDescriptions[i].SetActive(true);
            perksLockedDescriptions[i].SetActive(false);
        }
    }

    public void AddXp(float stage)
    {
        XpBarWhole.SetActive(true);
        StartCoroutine(XP());

        // XP gain grows with level. Level 0 adds stage unchanged, levels 1 to 3 add 10 percent,
        // and level 4 and up add 20 percent. For example, stage 20 at level 2 adds 22.
        if(level < 1) // Jusqu'à lvl 1
        {
            xp += stage;
        }
        else if(level < 4)
        {
            xp += stage + stage/10;
        }
        else
        {
            xp += stage + stage / 5;
        }

        // At most one level-up happens per call, and the surplus carries over. At level 1 with xp
        // 45, a stage of 10 adds 11 to reach 56, which becomes level 2 with xp 6.
        if (level == 0 && xp >= 25)
        {
            xp -= 25;
            level++;
        }
        else if (level == 1 && xp >= 50)
        {
            xp -= 50;
            level++;
        }
        else if (level == 2 && xp >= 100)
        {
            xp -= 100;
            level++;
        }
        else if (level == 3 && xp >= 125)
        {
            xp -= 125;
            level++;
        }
        else if (level == 4 && xp >= 150)
        {
            xp -= 150;
            level++;
        }
        else if (level == 5 && xp >= 175)
        {
            xp -= 175;
            level++;
        }
        else if (level == 6 && xp >= 225)
        {
            // Level 7 has no further threshold, so from here xp only accumulates.
            level++;
        }

        PlayerPrefManager.SetXp(xp);
        PlayerPrefManager.SetLevel(level);
    }

    /// <summary>
    /// Raises the bubble 4.5 units per frame while fading it over 100 frames. It refreshes the bar
    /// only afterwards, so the new xp appears once the bubble is gone, and it hides the whole bar
    /// 60 frames later.
    /// </summary>
    IEnumerator XP()
    {
        xpBubble.gameObject.SetActive(true);

        for (int i = 0; i < 100; i++)
        {
            xpBubble.rectTransform.anchoredPosition = Vector3.up * 4.5f * i;
            xpBubble.color = new Color(0.29f, 0.97f, 0.26f, 1 - 0.01f * i);
            yield return 0;
        }
        xpBubble.gameObject.SetActive(false);
        xpBubble.rectTransform.anchoredPosition = Vector3.zero;
        UpdateUI();

        for (int i = 0; i < 60; i++)
        {
            yield return 0;
        }

        XpBarWhole.SetActive(false);
    }
}
