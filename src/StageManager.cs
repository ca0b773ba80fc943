/*
 * Tracks the current stage and how many asteroids remain in it; each destroyed asteroid counts
 * down, and clearing a stage triggers effects, every third stage grants XP and may open the
 * upgrades screen, and the next stage gets more asteroids.
 */
using UnityEngine;

using UnityEngine.UI;

public class StageManager : MonoBehaviour {
    public static StageManager sm;

    public GameObject Explosion;
    public GameObject stageClearedTxtGo;
    public GameObject stageClearedPS;
    private float stage;
    private float asteroidsLeft;


    public GameObject arrowTuto;
    public GameObject interBT;
    public GameObject quitUpgradesBT;

    public Text asteroidsLeftTxt;
    public Text stageTxt;
    public Image progressBar;

    private void Awake()
    {
        if (sm == null)
        {
            // Only the first instance becomes the shared sm reference.
            sm = this.gameObject.GetComponent<StageManager>();
        }
    }

    // Use this for initialization
    void Start () {
        stage = 1f;
        asteroidsLeft = 4f;
        UpdateUI();
    }

    public void AsteroidDestroyed()
    {
        asteroidsLeft -= 1;
        if (asteroidsLeft == 0)
        {
            Instantiate(Explosion, Vector3.zero, Quaternion.identity);
            stageClearedTxtGo.SetActive(true);
            Instantiate(stageClearedPS, Vector3.zero, Quaternion.identity);
            // Checked before stage is incremented, so stages 3, 6, 9 and so on grant XP equal to
            // their number.
            if (stage % 3 == 0)
            {
                GameManager.gm.AddXp(stage);
                if (GameManager.gm.powerLvl < 3 || GameManager.gm.shieldLvl < 3 || GameManager.gm.chargesLvl < 3)
                {
                    GameManager.gm.pause = true;
                    quitUpgradesBT.SetActive(false);
                    // The upgrades screen opens after 1.5 seconds, and only while some level is
                    // still below 3.
                    Invoke("Pause", 1.5f);
                }
                if (Time.time > 90)
                {
                    interBT.SetActive(true);
                }
            }
            stage += 1;
            // Stage 1 starts with 4, so stage 2 needs 6 and stage 3 needs 8.
            asteroidsLeft = 2 + 2 * stage;
            Handheld.Vibrate();
        }
        UpdateUI();
    }

    void UpdateUI()
    {
        asteroidsLeftTxt.text = "x " + asteroidsLeft.ToString();
        stageTxt.text = "Stage " + stage.ToString();
        // Fraction destroyed so far: at stage 2 with 3 of 6 left the bar shows 0.5.
        progressBar.fillAmount = (2 + 2 * stage - asteroidsLeft) / (2 + 2 * stage);
    }

    void Pause()
    {
        if (GameManager.gm.tuto)
        {
            arrowTuto.SetActive(true);
        }
        GameManager.gm.UpgradesCanvas();
        GameManager.gm.continueStageBT.SetActive(true);
    }

    public void ShowInter()
    {
        GameObject.Find("AdManager").GetComponent<AdManager>().ShowInterstitial();
        interBT.SetActive(false);
    }

    public float GetStage()
    {
        return stage;
    }
}
