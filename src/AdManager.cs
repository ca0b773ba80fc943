using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the interstitial and rewarded videos; GameManager and StageManager find it by the name of
/// its object, "AdManager".
/// </summary>
public class AdManager : MonoBehaviour
{
    public string gameId;
    public bool testMode;

    const string interstitialPlacement = "video";
    const string rewardedPlacement = "rewardedVideo";

    void Start()
    {
        Advertisement.Initialize(gameId, testMode);
    }

    public bool IsAvailable()
    {
        return Advertisement.IsReady(rewardedPlacement);
    }

    public void ShowInterstitial()
    {
        if (Advertisement.IsReady(interstitialPlacement))
        {
            Advertisement.Show(interstitialPlacement);
        }
    }

    /// <summary>
    /// A finished video continues the ended run when restart is true, else pays currency; a skipped
    /// or failed one gives nothing.
    /// </summary>
    public void ShowRewarded(bool restart)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (result != ShowResult.Finished)
                return;

            if (restart)
                GameManager.gm.RewardedRestart();
            else
                GameManager.gm.RewardedMoney();
        };
        Advertisement.Show(rewardedPlacement, options);
    }
}
